using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job for J2-J12, through the start's scene and the console host's commands.
/// </summary>
public class JobTestsA : GameTest
{
	static readonly string[] keys = { "key Fire1", "key Fire2", "key Fire3" };
	static readonly string[] touches = { "touch 200 960", "touch 540 960", "touch 880 960" };

	PlayerDataManager pdm { get { return PlayerDataManager.Instance; } }
	GameManager gm { get { return GameManager.Instance; } }
	StageManager sm { get { return StageManager.Instance; } }

	public JobTestsA() { ButtonDebug.isAutoPlay = false; }

	/// <summary>Boots on the save of a player who has done the tutorials.</summary>
	void bootReturning()
	{
		boot();
		pdm.playerData.isInitialTutorialComplete = true;
		pdm.playerData.isPartTwoTutorialComplete = true;
	}

	void waitFor(System.Func<bool> done, float max)
	{
		for (float t = 0f; t < max && !done(); t += 0.1f) run("wait 0.1");
	}

	bool onResults() { return MenuStateManager.isMenuScene(MenuScene.MAIN) && MenuStateMainMenu.menuState == MenuStateMainMenu.MainMenuSubState.MenuResults; }

	EnemyEntity front() { return sm.getFirstEnemyInQueue(); }

	/// <summary>Waits for the front row to come in reach and taps it away with the lanes' commands,
	/// a colour on its lane, a white or chest enemy on its own lane (as PlayerAI picks them).</summary>
	void tapFrontRow(string[] lanes)
	{
		waitFor(() => front() != null && front().transform.position.y <= 8f, 10f);
		List<EnemyEntity> row = sm.getFirstEnemyRowInQueue();
		for (int n = 0; n < 6 && sm.getFirstEnemyRowInQueue() == row && row.Count > 0; n++) {
			EnemyEntity e = row.Find(x => x.element != GameElement.BOMB_RED && x.element != GameElement.BOMB_GREEN && x.element != GameElement.BOMB_BLUE);
			if (e == null) break;
			int lane = (e.element == GameElement.WHITE || e.element == GameElement.UNDEF) ? e.laneId : (int)e.element - 1;
			run(lanes[lane]);
		}
	}

	[Fact]
	public void J02_taps_clear_rows_and_score()
	{
		bootReturning();
		run("click Play");
		Assert.True(MenuStateManager.isMenuScene(MenuScene.GAME));
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		tapFrontRow(keys);
		tapFrontRow(touches);
		tapFrontRow(keys);
		Assert.Equal(3, gm.playerObject.killCount);
		Assert.True(gm.gameStats.score >= 15);
		Assert.Equal(gm.gameStats.score.ToString(), gm.scoreLabel.text);
		Assert.Equal("3 / 50", gm.enemyCounterLabel.text);
		Assert.StartsWith("COMBO ", gm.comboLabel.text);

		// A tap on a lane with nothing of its colour freezes input and breaks the combo.
		waitFor(() => front() != null && front().transform.position.y <= 8f, 10f);
		List<EnemyEntity> row = sm.getFirstEnemyRowInQueue();
		int wrong = 0;
		while (wrong < 3 && row.Exists(e => (int)e.element - 1 == wrong || (int)e.element - 4 == wrong || (e.element >= GameElement.UNDEF && e.laneId == wrong))) wrong++;
		Assert.True(wrong < 3, "every lane has something to hit");
		run(keys[wrong]);
		Assert.True(gm.playerObject.isInputFrozen);
		Assert.Equal(0, gm.playerObject.comboCount);
		run("wait 1.1");
		Assert.False(gm.playerObject.isInputFrozen);
	}

	[Fact]
	public void J03_fifty_rows_clear_the_stage()
	{
		bootReturning();
		run("click Debug", "click AutoPlay", "click Debug", "click Play");
		try {
			waitFor(() => gm.nextStageNotificationPanel.gameObject.activeSelf, 60f);
			Assert.Equal("Stage 2", gm.nextStageHeader.text);
			Assert.Equal(0, sm.stageId);
			run("wait 2.5");
			Assert.Equal(1, sm.stageId);
			Assert.Equal("Stage 2", gm.stageLabel.text);
			Assert.Equal(GameState.Playing, gm.gameStats.gameState);
			Assert.Equal(50, gm.playerObject.accumulatedKillCount);
		} finally {
			ButtonDebug.isAutoPlay = false;
		}
	}

	/// <summary>A seed whose next draws all fall within the chance (a fraction), so a roll made
	/// within the next few draws succeeds.</summary>
	static int luckySeed(float chance)
	{
		for (int seed = 1; ; seed++) {
			Random.InitState(seed);
			int n = 0;
			while (n < 6 && Random.value <= chance) n++;
			if (n == 6) return seed;
		}
	}

	[Fact]
	public void J04_a_row_reaching_the_heroes_revives_once_then_ends_the_round()
	{
		bootReturning();
		pdm.securePlayerData.coins = 1350;
		foreach (int uid in new[] { 4, 9 }) Assert.Equal(0, pdm.unlockCharacter(uid, GameElement.RED, false));
		foreach (int uid in new[] { 7, 13 }) Assert.Equal(0, pdm.unlockCharacter(uid, GameElement.GREEN, false));
		foreach (int uid in new[] { 17, 18 }) Assert.Equal(0, pdm.unlockCharacter(uid, GameElement.BLUE, false));
		Assert.Equal(20f, pdm.getReviveChance());
		run("click Play");
		tapFrontRow(keys);
		int score = gm.gameStats.score;
		Assert.True(score > 0);

		// The roll is seeded on the frame before the front row reaches the heroes (y -7.9).
		waitFor(() => front() != null && front().transform.position.y < -7.5f, 30f);
		while (front().transform.position.y > -7.88f) run("wait 0.01");
		Random.InitState(luckySeed(0.2f));
		float y0 = front().transform.position.y; GameState g0 = gm.gameStats.gameState;
		run("wait 0.1");
		Assert.True(gm.playerObject.isReviveUsed, y0 + " " + g0 + " " + gm.gameStats.gameState + " " + front().transform.position.y + " " + all.Substring(all.Length - 2000));
		Assert.Equal(1, pdm.securePlayerData.resurrectionCounter);
		run("wait 5");
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		Assert.True(front().transform.position.y > 0f, "rows pushed back");

		// The next reach ends the round: the revive is used.
		waitFor(() => gm.gameStats.gameState == GameState.Ended, 30f);
		Assert.False(onResults());
		waitFor(onResults, 5f);
		Assert.True(onResults());
		Assert.Equal(score, pdm.securePlayerData.highscore);
		Assert.Equal(1, pdm.securePlayerData.roundsPlayed);
		restart();
		Assert.Equal(score, pdm.securePlayerData.highscore);
		Assert.Equal(1, pdm.securePlayerData.roundsPlayed);
		Assert.Equal(1, pdm.securePlayerData.resurrectionCounter);
	}

	[Fact]
	public void J05_results_show_scores_and_the_chest_gives_coins()
	{
		bootReturning();
		pdm.securePlayerData.highscore = 900;
		run("click Play");
		tapFrontRow(keys);
		int score = gm.gameStats.score;
		waitFor(onResults, 40f);
		string s = screen();
		Assert.Contains("label ResultScore: \"" + score + "\"", s);
		Assert.Contains("label ResultBest: \"900\"", s);

		// The first chest is free.
		run("click Chest", "wait 1");
		Assert.Equal(10, pdm.securePlayerData.coins);
		Assert.True(pdm.securePlayerData.freeChestClaimed);
		Assert.Contains("label Coins: \"10\"", screen());

		// Two rounds later the chest is due again and asks for a rewarded video.
		pdm.playerData.rewardedChestSkipped = 2;
		run("click Retry");
		waitFor(onResults, 40f);
		run("click Chest");
		Assert.Contains("button Watch", screen());
		run("click Watch");
		Assert.Contains("label Title: \"Oops!\"", screen());
		Assert.Equal(10, pdm.securePlayerData.coins);
		run("click OK", "click Chest", "click Watch", "wait 1");
		Assert.Contains("ads: showing rewarded video", all);
		Assert.Equal(20, pdm.securePlayerData.coins);
		Assert.Contains("label Coins: \"20\"", screen());
	}

	/// <summary>Ends a round that the save has made due for an interstitial.</summary>
	string adRound()
	{
		pdm.securePlayerData.roundsPlayed = 3;
		pdm.securePlayerData.freeChestClaimed = true;
		pdm.playerData.rewardedChestSkipped = 0;
		pdm.playerData.adFreeInitiateTime = 0;
		pdm.tempSessionGameRounds = 1;
		string s = run(MenuStateManager.isMenuScene(MenuScene.MAIN) && onResults() ? "click Retry" : "click Play");
		waitFor(onResults, 40f);
		return s + run("wait 0.5");
	}

	[Fact]
	public void J06_post_game_interstitial_cross_promotion_then_mediation_none_with_golden_pass()
	{
		bootReturning();
		string s = adRound();
		Assert.Contains("palantir: interstitial ", s);
		Assert.Equal(0f, Time.timeScale == 0f ? 1f : 0f);

		// Once every promo title was shown this session, the mediation's video plays.
		while (DrariVo.Palantir.Instance.isEligibleToShowInterstitial()) DrariVo.Palantir.Instance.showInterstitial();
		AdManager.Instance.FetchVideoInterstitial();
		s = adRound();
		Assert.DoesNotContain("palantir: interstitial ", s);
		Assert.Contains("ads: showing video interstitial", s);
		Assert.Equal(1f, Time.timeScale);

		// None for golden pass owners.
		pdm.addGameShopItem("dobu.goldenpass");
		AdManager.Instance.FetchVideoInterstitial();
		s = adRound();
		Assert.DoesNotContain("ads: showing", s);
		Assert.True(AdManager.Instance.IsVideoInterstitialLoaded());
	}
}
