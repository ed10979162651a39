/*
 * xUnit tests that play the game headlessly through the GameTest base. boot loads the start scene,
 * and run feeds it console commands such as clicks, key presses, taps at screen points and timed
 * waits. screen gives a text dump of what is shown, and all holds the accumulated output that
 * assertions search. Helpers wrap common sequences: polling a condition in 0.1-second waits,
 * tapping away the front enemy row, measuring row speed, finding a random seed that makes a chance
 * roll succeed, and setting up a save that is due for an interstitial. Tests that turn on the
 * static ButtonDebug.isAutoPlay reset it in finally.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job for J1-J12, through the start's scene and the console host's commands.
/// </summary>
public class JobTestsA : GameTest
{
	/// <summary>
	/// Indexed by lane 0 to 2. tapFrontRow and the wrong-tap check in J02 pick an entry by lane
	/// number, so the order must stay lane order.
	/// </summary>
	static readonly string[] keys = { "key Fire1", "key Fire2", "key Fire3" };
	/// <summary>
	/// One tap point per lane, from left to right, all at the same height. The secret-code test in
	/// J10 also indexes this array by lane.
	/// </summary>
	static readonly string[] touches = { "touch 200 960", "touch 540 960", "touch 880 960" };

	/// <summary>
	/// These are properties, so Instance is read on every use and the current singletons are
	/// reached after boot or restart, instead of ones cached before.
	/// </summary>
	PlayerDataManager pdm { get { return PlayerDataManager.Instance; } }
	GameManager gm { get { return GameManager.Instance; } }
	StageManager sm { get { return StageManager.Instance; } }

	/// <summary>
	/// xUnit builds a new instance for each test, so this resets the static flag before every test,
	/// whatever an earlier test left behind.
	/// </summary>
	public JobTestsA() { ButtonDebug.isAutoPlay = false; }

	/// <summary>Boots on the save of a player who has done the tutorials.</summary>
	void bootReturning()
	{
		boot();
		pdm.playerData.isInitialTutorialComplete = true;
		pdm.playerData.isPartTwoTutorialComplete = true;
	}

	/// <summary>
	/// The condition is checked before each 0.1-second wait, so max is an upper bound in simulated
	/// seconds: with max 10 there are at most 100 waits. On timeout it returns silently, and the
	/// caller's following asserts catch the failure.
	/// </summary>
	void waitFor(System.Func<bool> done, float max)
	{
		for (float t = 0f; t < max && !done(); t += 0.1f) run("wait 0.1");
	}

	/// <summary>
	/// The results screen counts only when the main menu scene is current and its substate is
	/// MenuResults, not merely when the round has ended.
	/// </summary>
	bool onResults() { return MenuStateManager.isMenuScene(MenuScene.MAIN) && MenuStateMainMenu.menuState == MenuStateMainMenu.MainMenuSubState.MenuResults; }

	EnemyEntity front() { return sm.getFirstEnemyInQueue(); }

	/// <summary>Waits for the front row to come in reach and taps it away with the lanes' commands,
	/// a colour on its lane, a white or chest enemy on its own lane (as PlayerAI picks them).</summary>
	void tapFrontRow(string[] lanes)
	{
		// A row counts as in reach once its front enemy is at y 8 or lower. The wait is capped at
		// 10 seconds.
		waitFor(() => front() != null && front().transform.position.y <= 8f, 10f);
		List<EnemyEntity> row = sm.getFirstEnemyRowInQueue();
		// The row list is compared by reference, so the loop stops once the next row becomes the
		// front one. The cap of 6 bounds it if a tap fails to clear anything.
		for (int n = 0; n < 6 && sm.getFirstEnemyRowInQueue() == row && row.Count > 0; n++) {
			EnemyEntity e = row.Find(x => x.element != GameElement.BOMB_RED && x.element != GameElement.BOMB_GREEN && x.element != GameElement.BOMB_BLUE);
			// A row holding only the three bomb kinds is left alone, because no tap is chosen for
			// a bomb.
			if (e == null) break;
			// A colour's numeric element value minus one is its lane, so an element of value 1
			// sends lanes[0] and one of value 3 sends lanes[2].
			int lane = (e.element == GameElement.WHITE || e.element == GameElement.UNDEF) ? e.laneId : (int)e.element - 1;
			run(lanes[lane]);
		}
	}

	[Fact]
	public void J01_boot_shows_the_title_menu()
	{
		boot();
		string s = screen();
		Assert.Contains("audio: play menuBgm", all);
		Assert.Contains("--------- End Test. -----------", all);
		Assert.DoesNotContain(">Error<", all);
		Assert.Contains("button Play", s);
		Assert.Contains("label Coins: \"0\"", s);
		Assert.Contains("sprite HeroRed (hero_red_", s);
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
		// Three tapFrontRow calls clear three rows, so the kill count, and the "3 / 50" counter
		// below, count rows cleared.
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
		// The freeze is expected to have lifted within 1.1 seconds of the wrong tap.
		run("wait 1.1");
		Assert.False(gm.playerObject.isInputFrozen);
	}

	/// <summary>Units a second that the next row moves down.</summary>
	float rowSpeed()
	{
		// The front row's transform is kept, and its drop over 0.5 seconds is doubled. For
		// example, y going from 8 to 7 gives 2 units a second.
		waitFor(() => front() != null, 5f);
		Transform row = front().transform;
		float y = row.position.y;
		run("wait 0.5");
		return (y - row.position.y) / 0.5f;
	}

	[Fact]
	public void J03_fifty_rows_clear_the_stage()
	{
		bootReturning();
		// The first click opens the debug panel, the second toggles AutoPlay, the third closes the
		// panel, and then the round starts.
		run("click Debug", "click AutoPlay", "click Debug", "click Play");
		try {
			float speed = rowSpeed();
			waitFor(() => gm.nextStageNotificationPanel.gameObject.activeSelf, 60f);
			Assert.Equal("Stage 2", gm.nextStageHeader.text);
			// While the notification shows, the stage index is still 0. It is expected to move to
			// 1 within 2.5 seconds.
			Assert.Equal(0, sm.stageId);
			run("wait 2.5");
			Assert.Equal(1, sm.stageId);
			Assert.Equal("Stage 2", gm.stageLabel.text);
			Assert.Equal(GameState.Playing, gm.gameStats.gameState);
			Assert.Equal(50, gm.playerObject.accumulatedKillCount);
			// Rows on stage 2 must run 7 to 13 percent faster. With a first speed of 2.0, the
			// accepted range is 2.14 to 2.26.
			Assert.InRange(rowSpeed(), speed * 1.07f, speed * 1.13f);

			// A restart during the next notification starts the new round at stage 1.
			waitFor(() => gm.gameStats.gameState == GameState.Idle, 90f);
			run("click Restart", "click Yes", "wait 2.5");
			Assert.Equal(0, sm.stageId);
			Assert.Equal("Stage 1", gm.stageLabel.text);
		} finally {
			ButtonDebug.isAutoPlay = false;
		}
	}

	/// <summary>A seed whose next draws all fall within the chance (a fraction), so a roll made
	/// within the next few draws succeeds.</summary>
	static int luckySeed(float chance)
	{
		// Seeds are tried from 1 upward with no limit, and a seed passes only if six straight
		// Random.value draws are at or below chance. With 0.2, each seed passes with probability
		// 0.2^6, about 1 in 15,600.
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
		// Each unlock must return 0, paid from the 1350 coins set above. The six heroes together
		// are expected to bring getReviveChance to 20, which luckySeed(0.2f) later matches as a
		// fraction.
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
		// Each 0.01-second wait measures how far the row moved, and the loop stops when one and a
		// half more such steps would take it to -7.9. For example, at y -7.6 with a step of 0.2,
		// -7.6 - 0.3 = -7.9 is not above -7.9, so it stops.
		for (float y = front().transform.position.y, step = 0f; y - 1.5f * step > -7.9f; ) {
			run("wait 0.01");
			step = y - front().transform.position.y;
			y -= step;
		}
		// Seeding here makes the draws of the next 0.1 seconds fall within the 20 percent chance,
		// so the revive roll succeeds.
		Random.InitState(luckySeed(0.2f));
		run("wait 0.1");
		Assert.True(gm.playerObject.isReviveUsed);
		Assert.Equal(1, pdm.securePlayerData.resurrectionCounter);
		run("wait 5");
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		// After the revive, rows must have been pushed back above y 0 and play must go on.
		Assert.True(front().transform.position.y > 0f, "rows pushed back");

		// The next reach ends the round: the revive is used.
		waitFor(() => gm.gameStats.gameState == GameState.Ended, 30f);
		// Ended comes before the results screen, which must then appear within 5 seconds.
		Assert.False(onResults());
		waitFor(onResults, 5f);
		Assert.True(onResults());
		gm.onGameOver();
		Assert.Equal(score, pdm.securePlayerData.highscore);
		Assert.Equal(1, pdm.securePlayerData.roundsPlayed);
	}

	[Fact]
	public void J05_results_show_scores_and_the_chest_gives_coins()
	{
		bootReturning();
		// The preset best is expected to stay above a one-row score, so ResultBest must still show
		// 900.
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
		// The save starts with 0 coins, so the free chest gives 10.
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
		// The test expects the "Oops!" dialog, no coins paid, and the rewarded video still
		// reported as loaded.
		Assert.Contains("label Title: \"Oops!\"", screen());
		Assert.Equal(10, pdm.securePlayerData.coins);
		Assert.True(AdManager.Instance.IsRewardedVideoLoaded());
	}

	/// <summary>Ends a round that the save has made due for an interstitial.</summary>
	string adRound(int chestSkipped = 0)
	{
		// Three rounds played, a free chest already claimed, an ad-free time of 0 and one session
		// round together make the save due for an interstitial after this round.
		pdm.securePlayerData.roundsPlayed = 3;
		pdm.securePlayerData.freeChestClaimed = true;
		pdm.playerData.rewardedChestSkipped = chestSkipped;
		pdm.playerData.adFreeInitiateTime = 0;
		pdm.tempSessionGameRounds = 1;
		// The output length is marked before the round, so the returned text holds only what this
		// round logged.
		int mark = all.Length;
		run(onResults() ? "click Retry" : "click Play");
		waitFor(onResults, 40f);
		// The extra half second lets the post-game ad, if any, start before the output is read.
		run("wait 0.5");
		return all.Substring(mark);
	}

	[Fact]
	public void J06_post_game_interstitial_cross_promotion_then_mediation_none_with_golden_pass()
	{
		bootReturning();
		string s = adRound();
		Assert.Contains("palantir: interstitial ", s);
		Assert.Contains("button CloseAd", screen());
		run("click CloseAd", "wait 1");

		// Once every promo title was shown this session, the mediation's video plays.
		while (DrariVo.Palantir.Instance.isEligibleToShowInterstitial()) DrariVo.Palantir.Instance.showInterstitial();
		AdManager.Instance.FetchVideoInterstitial();
		s = adRound();
		Assert.DoesNotContain("palantir: interstitial ", s);
		Assert.Contains("ads: showing video interstitial", s);
		// After the video interstitial, time scale must be back to 1.
		Assert.Equal(1f, Time.timeScale);

		// None when the chest is due (the round makes it the third skipped), nor for golden pass owners.
		AdManager.Instance.FetchVideoInterstitial();
		s = adRound(2);
		Assert.DoesNotContain("ads: showing", s);
		Assert.Contains("button Chest", screen());
		// With golden pass owned, no ad shows and the fetched video interstitial stays loaded.
		pdm.addGameShopItem("dobu.goldenpass");
		s = adRound();
		Assert.DoesNotContain("ads: showing", s);
		Assert.True(AdManager.Instance.IsVideoInterstitialLoaded());
	}

	[Fact]
	public void J07_pause_stops_the_round_and_resume_counts_down()
	{
		bootReturning();
		run("click Play");
		waitFor(() => front() != null, 5f);
		run("click Pause");
		Assert.Equal(GameState.Paused, gm.gameStats.gameState);
		Assert.Contains("button Resume", screen());
		float y = front().transform.position.y;
		run("wait 2");
		// While paused, the front row must not move at all, so exact equality is asserted.
		Assert.Equal(y, front().transform.position.y);

		run("click Resume");
		// The waits of 1.2, 1 and 1.2 seconds land between ticks: 1.2 seconds in the countdown
		// shows 2, 2.2 shows 1, and 3.4 is past the end. The state stays Paused until the
		// countdown finishes.
		Assert.Contains("label Countdown: \"3\"", screen());
		run("wait 1.2");
		Assert.Contains("label Countdown: \"2\"", screen());
		run("wait 1");
		Assert.Contains("label Countdown: \"1\"", screen());
		Assert.Equal(GameState.Paused, gm.gameStats.gameState);
		run("wait 1.2");
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		Assert.DoesNotContain("Countdown", screen());
		run("wait 0.5");
		Assert.True(front().transform.position.y < y);
	}

	[Fact]
	public void J08_restart_asks_then_starts_a_new_round()
	{
		bootReturning();
		run("click Play");
		tapFrontRow(keys);
		GameStats round = gm.gameStats;
		run("click Restart");
		Assert.Contains("label Body: \"", screen());
		run("click No");
		// No keeps the very same GameStats object. Yes replaces it with a fresh one, as the
		// NotSame check below shows.
		Assert.Same(round, gm.gameStats);
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);

		run("click Restart", "click Yes", "wait 1");
		Assert.NotSame(round, gm.gameStats);
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		Assert.Equal(0, gm.playerObject.killCount);
		Assert.Equal("0", gm.scoreLabel.text);
		run("wait 3");
		// Rows of a new round start above 8.9, so a front row below it after 3 seconds shows the
		// round is moving.
		Assert.True(front().transform.position.y < 8.9f, "the new round runs");
	}

	[Fact]
	public void J09_first_game_runs_tutorial_part_one_step_by_step()
	{
		boot();
		// boot alone leaves the tutorial flags unset, so the first Play is a tutorial game.
		run("click Play", "wait 2");
		Assert.True(gm.isTutorialGame);
		Assert.NotNull(TutorialManager.Instance);
		Assert.Contains("button Next", screen());
		// At most 20 Next clicks, each followed by 2 seconds. The loop stops as soon as the
		// tutorial manager is gone.
		for (int i = 0; i < 20 && TutorialManager.Instance != null; i++) run("click Next", "wait 2");
		Assert.Null(TutorialManager.Instance);
		Assert.False(gm.isTutorialGame);
		Assert.True(gm.gameStats.score > 0);
		Assert.True(pdm.playerData.isInitialTutorialComplete);
	}

	[Fact]
	public void J09_part_two_starts_once_the_score_reaches_120()
	{
		boot();
		pdm.playerData.isInitialTutorialComplete = true;
		// AutoPlay plays on its own until the score reaches 120, which is what starts part two.
		run("click Debug", "click AutoPlay", "click Debug", "click Play");
		try {
			waitFor(() => TutorialManager.Instance != null, 60f);
		} finally {
			ButtonDebug.isAutoPlay = false;
		}
		Assert.True(gm.gameStats.score >= 120);
		// The flow object is an instantiated clone, hence the "(Clone)" suffix on its name.
		Assert.Equal("TutorialFlowPartTwo(Clone)", TutorialManager.Instance.currentTutorialFlow.name);
		for (int i = 0; i < 20 && TutorialManager.Instance != null; i++) run("click Next", "wait 2");
		Assert.Contains("analytics: Tutorial (Part 2) Complete", all);
		Assert.True(pdm.playerData.isPartTwoTutorialComplete);
	}

	[Fact]
	public void J10_character_select_buys_with_coins_and_equips()
	{
		boot();
		// With 200 coins, hero 9 at 150 leaves 50, which is too few for hero 4 below.
		gm.creditCoins(200);
		run("click SelectRed", "wait 1");
		Assert.Contains("button Char9", screen());
		Assert.Contains("label Char9Label: \"150\"", screen());
		run("click Char9");
		Assert.Contains("label Body: \"Unlock this hero for 150 coins?\"", screen());
		run("click Yes", "wait 0.5");
		Assert.True(pdm.isCharacterUnlocked(9));
		Assert.Equal(50, pdm.securePlayerData.coins);
		Assert.Contains("label Char9Label: \"USE\"", screen());
		Assert.Contains("label Coins: \"50\"", screen());

		run("click Char4", "click Yes");
		Assert.Contains("label Body: \"Not enough coins.\"", screen());
		run("click OK");
		Assert.False(pdm.isCharacterUnlocked(4));
		Assert.Equal(50, pdm.securePlayerData.coins);

		// Clicking an owned hero, now labelled USE, selects it. restart then shows the selection
		// was saved.
		run("click Char9", "click CloseCharacterSelect", "wait 1");
		Assert.Equal(9, pdm.getSelectedCharacter(GameElement.RED));
		Assert.Contains("sprite HeroRed (hero_red_torvik", screen());
		Assert.Contains("label Coins: \"50\"", screen());
		restart();
		Assert.Equal(9, pdm.getSelectedCharacter(GameElement.RED));
	}

	[Fact]
	public void J10_store_and_secret_heroes()
	{
		boot();
		// Hero 12 opens the shop, where RestorePurchases is shown. Hero 24 only opens a link and
		// stays locked.
		run("click SelectRed", "wait 1", "click Char12", "wait 0.5");
		Assert.Contains("button RestorePurchases", screen());
		run("click CloseShop", "click Char24", "click Yes");
		Assert.Contains("open url: ", all);
		Assert.False(pdm.isCharacterUnlocked(24));
		run("click CloseCharacterSelect", "wait 1");

		// The nine-tap code on the title: red blue green green red blue green blue red.
		foreach (int lane in new[] { 0, 2, 1, 1, 0, 2, 1, 2, 0 }) run(touches[lane]);
		Assert.True(pdm.isCharacterUnlocked(24));
		Assert.Contains("label Body: \"" + LocalizationManager.Instance.getText("DiagSecretCharUnlocked") + "\"", screen());
		run("click OK");

		// The lineup 9, 7 and 17 at game over unlocks hero 25.
		foreach (var hero in new[] { (9, GameElement.RED), (7, GameElement.GREEN), (17, GameElement.BLUE) }) {
			pdm.unlockCharacter(hero.Item1, hero.Item2, true);
			pdm.selectCharacter(hero.Item2, hero.Item1);
		}
		// With part one of the tutorial done, the round is a normal one. Left without taps, it
		// ends and shows the results with the lineup selected.
		pdm.playerData.isInitialTutorialComplete = true;
		run("click Play");
		waitFor(onResults, 40f);
		Assert.True(pdm.isCharacterUnlocked(25));
	}

	[Fact]
	public void J11_restore_purchases_reports_and_marks_owned()
	{
		boot();
		run("click Shop", "wait 0.5", "click RestorePurchases");
		Assert.Contains("label Body: \"Your purchases have been restored.\"", screen());
		// The restore message shows even when nothing is owned.
		Assert.Empty(pdm.securePlayerData.ownedShopItems);
		run("click OK");
		// The purchase is recorded in the store first, so the next restore has something to mark
		// as owned.
		UnityEngine.Purchasing.Store.RecordPurchase("dobu.goldenpass");
		run("click RestorePurchases");
		Assert.True(pdm.isGameShopItemOwned("dobu.goldenpass"));
	}

	[Fact]
	public void J12_audio_toggles_flip_settings_music_and_images_and_save()
	{
		boot();
		run("click Options", "wait 0.5");
		// In these checks clip 1 follows the music setting: it stops with Music off and plays
		// again with AllAudio.
		Assert.True(AudioManager.Instance.isDedicatedClipPlaying(1));
		Assert.Contains("image Music (music_on)", screen());
		run("click Music");
		Assert.False(pdm.playerData.settingBGM);
		Assert.False(AudioManager.Instance.isDedicatedClipPlaying(1));
		Assert.Contains("image Music (music_off)", screen());
		run("click Sound");
		Assert.False(pdm.playerData.settingSFX);
		Assert.Contains("image Sound (sound_off)", screen());
		// With both settings off, AllAudio turns both on.
		run("click AllAudio");
		Assert.True(pdm.playerData.settingBGM);
		Assert.True(pdm.playerData.settingSFX);
		Assert.True(AudioManager.Instance.isDedicatedClipPlaying(1));
		Assert.Contains("image AllAudio (allaudio_on)", screen());
		// Music is turned off once more so that, after restart, the saved settings differ: music
		// off, sound on.
		run("click Music");
		restart();
		Assert.False(pdm.playerData.settingBGM);
		Assert.True(pdm.playerData.settingSFX);
		Assert.False(AudioManager.Instance.isDedicatedClipPlaying(1));
	}
}
