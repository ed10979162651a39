using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the save data: unlocking heroes, revive levels, when chests and ads are due, the
/// selected heroes, and the secure data's encryption.
/// </summary>
public class PlayerDataRuleTests : GameTest
{
	// Every hero of Resources/Data/characters: the three starters first, then the rest.
	static readonly (int uid, GameElement element)[] heroes = {
		(1, GameElement.RED), (2, GameElement.GREEN), (3, GameElement.BLUE), (4, GameElement.RED), (9, GameElement.RED),
		(12, GameElement.RED), (24, GameElement.RED), (7, GameElement.GREEN), (13, GameElement.GREEN), (25, GameElement.GREEN),
		(17, GameElement.BLUE), (18, GameElement.BLUE), (19, GameElement.BLUE)
	};

	[Fact]
	public void unlockCharacter_refuses_owned_unknown_and_store_only_heroes_unless_free()
	{
		PlayerDataManager pdm = PlayerDataManager.Instance;
		pdm.securePlayerData.coins = 1000;

		// -2: already owned, unknown (a hero of another colour), or sold only in the store.
		Assert.Equal(-2, pdm.unlockCharacter(1, GameElement.RED, false));
		Assert.Equal(-2, pdm.unlockCharacter(7, GameElement.RED, false));
		Assert.Equal(-2, pdm.unlockCharacter(12, GameElement.RED, false));
		Assert.False(pdm.isCharacterUnlocked(7));
		Assert.False(pdm.isCharacterUnlocked(12));
		Assert.Equal(1000, pdm.securePlayerData.coins);

		// A free unlock skips both the price and the store-only check.
		Assert.Equal(0, pdm.unlockCharacter(12, GameElement.RED, true));
		Assert.Equal(1000, pdm.securePlayerData.coins);
	}

	/// <summary>Levels need 4, 6, 9 and 13 heroes in all; the chances are 0, 10, 15, 20 and 25 percent.</summary>
	[Theory]
	[InlineData(3, 0f, 1, 1)]
	[InlineData(4, 10f, 2, 2)]
	[InlineData(13, 25f, 0, 4)]
	public void revive_chance_rises_with_the_heroes_unlocked(int unlocked, float chance, int toNext, int stepSize)
	{
		PlayerDataManager pdm = PlayerDataManager.Instance;
		Assert.Equal(3, pdm.securePlayerData.unlockedCharacters.Count);
		for (int i = 3; i < unlocked; i++) {
			Assert.Equal(0, pdm.unlockCharacter(heroes[i].uid, heroes[i].element, true));
		}
		Assert.Equal(unlocked, pdm.securePlayerData.unlockedCharacters.Count);
		Assert.Equal(chance, pdm.getReviveChance());
		Assert.Equal(toNext, pdm.getCharactersToNextReviveLevel());
		Assert.Equal(stepSize, pdm.getTotalCharactersNeededForNextReviveLevel());
	}

	[Fact]
	public void a_chest_is_due_first_for_free_then_every_third_round_and_the_results_show_it()
	{
		boot();
		PlayerDataManager pdm = PlayerDataManager.Instance;
		GameManager.Instance.gameStats = new GameStats();
		MenuStateMainMenu menu = MenuStateMainMenu.Instance;

		// The free first chest waits for tutorial part two before its own tutorial starts.
		Assert.True(pdm.isRewardedChestDue());
		menu.showState(MenuStateMainMenu.MainMenuSubState.MenuResults);
		Assert.Contains("button Chest", screen());
		Assert.True(TutorialManager.Instance == null);

		pdm.playerData.isPartTwoTutorialComplete = true;
		menu.showState(MenuStateMainMenu.MainMenuSubState.MenuResults);
		Assert.False(TutorialManager.Instance == null);
		Assert.Equal("TutorialFlowPartThree(Clone)", TutorialManager.Instance.currentTutorialFlow.name);
		UnityEngine.Object.Destroy(TutorialManager.Instance.gameObject);
		Host.Frame();

		// After the free one: due again after three rounds without a chest, and no tutorial then.
		pdm.securePlayerData.freeChestClaimed = true;
		pdm.playerData.rewardedChestSkipped = 2;
		Assert.False(pdm.isRewardedChestDue());
		menu.showState(MenuStateMainMenu.MainMenuSubState.MenuResults);
		Assert.DoesNotContain("button Chest", screen());

		pdm.playerData.rewardedChestSkipped = 3;
		Assert.True(pdm.isRewardedChestDue());
		menu.showState(MenuStateMainMenu.MainMenuSubState.MenuResults);
		Assert.Contains("button Chest", screen());
		Assert.True(TutorialManager.Instance == null);
	}

	/// <summary>
	/// Interstitials: never in the first three rounds ever played, nor within 10 minutes of a chest,
	/// and then only on every second round of the session.
	/// </summary>
	[Theory]
	[InlineData(2, 60, 2, false)]
	[InlineData(3, 9, 2, false)]
	[InlineData(3, 11, 4, true)]
	[InlineData(3, 11, 3, false)]
	public void non_rewarded_ads_are_due_after_the_first_rounds_and_the_chest_pause_every_second_round(
		int roundsPlayed, int minutesSinceChest, int sessionRounds, bool due)
	{
		PlayerDataManager pdm = PlayerDataManager.Instance;
		pdm.securePlayerData.roundsPlayed = roundsPlayed;
		pdm.playerData.adFreeInitiateTime = DateTime.UtcNow.AddMinutes(-minutesSinceChest).Ticks;
		pdm.tempSessionGameRounds = sessionRounds;
		Assert.Equal(due, pdm.isNonRewardedAdsDue());
	}

	[Fact]
	public void a_saved_hero_that_is_locked_or_of_another_colour_gives_way_to_the_starter()
	{
		PlayerDataManager pdm = PlayerDataManager.Instance;
		pdm.playerData.selectedCharacterBlue = 17;
		pdm.playerData.selectedCharacterGreen = 9;
		Assert.Equal(0, pdm.unlockCharacter(9, GameElement.RED, true));
		boot();
		string s = screen();
		Assert.Contains("sprite HeroBlue (hero_blue_dune_", s);
		Assert.Contains("sprite HeroGreen (hero_green_fenna_", s);
	}

	[Fact]
	public void encrypt_and_decrypt_round_trip_across_block_sizes()
	{
		// Empty, exactly one 16-byte block, and several blocks with multi-byte characters.
		foreach (string s in new[] { "", "<coins>12</coins", "Ünïcödé 金币 <coins>" + new string('x', 100) }) {
			string secret = DataManager.Encrypt(s);
			Assert.NotEqual(s, secret);
			Assert.DoesNotContain("coins", secret);
			Assert.Equal(s, DataManager.Decrypt(secret));
		}
	}
}
