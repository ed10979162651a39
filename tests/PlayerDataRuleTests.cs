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
	public void unlockCharacter_takes_the_price_or_answers_short_of_coins_or_refused()
	{
		PlayerDataManager pdm = PlayerDataManager.Instance;
		pdm.securePlayerData.coins = 200;

		// 0: unlocked and the price (150) taken.
		Assert.Equal(0, pdm.unlockCharacter(9, GameElement.RED, false));
		Assert.True(pdm.isCharacterUnlocked(9));
		Assert.Equal(50, pdm.securePlayerData.coins);

		// -1: 300 needed, 50 held; nothing taken, nothing unlocked.
		Assert.Equal(-1, pdm.unlockCharacter(4, GameElement.RED, false));
		Assert.False(pdm.isCharacterUnlocked(4));
		Assert.Equal(50, pdm.securePlayerData.coins);

		// -2: already owned (bought or starter), unknown, the wrong colour, or sold only in the store.
		pdm.securePlayerData.coins = 1000;
		Assert.Equal(-2, pdm.unlockCharacter(9, GameElement.RED, false));
		Assert.Equal(-2, pdm.unlockCharacter(1, GameElement.RED, true));
		Assert.Equal(-2, pdm.unlockCharacter(99, GameElement.RED, true));
		Assert.Equal(-2, pdm.unlockCharacter(7, GameElement.RED, false));
		Assert.Equal(-2, pdm.unlockCharacter(12, GameElement.RED, false));
		Assert.False(pdm.isCharacterUnlocked(7));
		Assert.False(pdm.isCharacterUnlocked(12));
		Assert.Equal(1000, pdm.securePlayerData.coins);

		// A free unlock skips both the price and the store-only check.
		Assert.Equal(0, pdm.unlockCharacter(12, GameElement.RED, true));
		Assert.Equal(0, pdm.unlockCharacter(18, GameElement.BLUE, true));
		Assert.Equal(1000, pdm.securePlayerData.coins);

		// Each unlock is saved at once.
		Host.Reset(saveDir);
		pdm = PlayerDataManager.Instance;
		Assert.True(pdm.isCharacterUnlocked(9) && pdm.isCharacterUnlocked(12) && pdm.isCharacterUnlocked(18));
		Assert.False(pdm.isCharacterUnlocked(4));
		Assert.Equal(1000, pdm.securePlayerData.coins);
	}

	/// <summary>Levels need 4, 6, 9 and 13 heroes in all; the chances are 0, 10, 15, 20 and 25 percent.</summary>
	[Theory]
	[InlineData(3, 0f, 1, 1)]
	[InlineData(4, 10f, 2, 2)]
	[InlineData(5, 10f, 1, 2)]
	[InlineData(8, 15f, 1, 3)]
	[InlineData(9, 20f, 4, 4)]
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
	public void the_selected_hero_falls_back_to_the_colours_starter()
	{
		PlayerDataManager pdm = PlayerDataManager.Instance;
		Assert.Equal(0, pdm.unlockCharacter(9, GameElement.RED, true));

		pdm.selectCharacter(GameElement.RED, 9);
		Assert.Equal(9, pdm.getSelectedCharacter(GameElement.RED));
		// Nothing saved, a locked hero, or a hero of another colour: the starter.
		Assert.Equal(3, pdm.getSelectedCharacter(GameElement.BLUE));
		pdm.playerData.selectedCharacterBlue = 17;
		Assert.Equal(3, pdm.getSelectedCharacter(GameElement.BLUE));
		pdm.playerData.selectedCharacterGreen = 9;
		Assert.Equal(2, pdm.getSelectedCharacter(GameElement.GREEN));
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
