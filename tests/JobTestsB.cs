/*
 * More xUnit tests through the GameTest base, covering menus, dialogs, sharing, social overlays,
 * the progress panel, debug tools, the promo app wall, power skills, the stage test scene and save
 * persistence. Components are looked up under the GameObject named Scene, inactive ones included,
 * so hidden panels can be checked too. toResults boots a save with tutorial part one done and lets
 * a round run without input until the results substate, for tests that start from the results
 * screen. run returns the output of its own commands, which tests match against, while all holds
 * everything logged so far.
 */
using System;
using System.IO;
using System.Linq;
using DrariVo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTestsB : GameTest
{
	static T[] inScene<T>() where T : Component
	{
		// GameObject.Find finds only active objects, so the Scene root must be active. Passing
		// true includes inactive children.
		return GameObject.Find("Scene").GetComponentsInChildren<T>(true);
	}

	static T find<T>(string name) where T : Component
	{
		// When several components share the name, the last one in hierarchy order is taken. If
		// none matches, LINQ's Last throws.
		return inScene<T>().Last(c => c.name == name);
	}

	/// <summary>Plays a round with no taps until the results show (tutorial part one already done).</summary>
	void toResults()
	{
		boot();
		PlayerDataManager.Instance.playerData.isInitialTutorialComplete = true;
		run("click Play");
		// At most 120 half-second waits, that is 60 simulated seconds, before the assert.
		for (int i = 0; i < 120 && MenuStateMainMenu.menuState != MenuStateMainMenu.MainMenuSubState.MenuResults; i++) Host.Wait(0.5f);
		Assert.Equal(MenuStateMainMenu.MainMenuSubState.MenuResults, MenuStateMainMenu.menuState);
	}

	[Fact]
	public void J13_language_select_sets_saves_and_reloads()
	{
		boot();
		// The "screen" command makes run return the screen dump along with the click's output.
		Assert.Contains("label LanguageLabel: \"English\"", run("click Options", "screen"));
		run("click Language", "click LangGerman", "wait 1");
		Assert.Equal("German", LocalizationManager.Instance.getLanguage());
		// Reading playerData back through DataManager shows the language was saved, not only set
		// in memory.
		Assert.Equal("German", DataManager.Load<PlayerData>("playerData").settingLanguage);
		Assert.Equal("de", Palantir.Instance.getLanguageKey());
		Assert.False(find<LanguageSelectPanel>("LanguagePanel").gameObject.activeSelf);
		string s = run("click Tutorial", "screen");
		Assert.Contains("label LanguageLabel: \"Deutsch\"", s);
		DialogBox box = inScene<DialogBox>().Single();
		// After the switch, a newly opened dialog must use the secondary font for both its title
		// and its button.
		Assert.Same(LocalizationManager.Instance.secondaryFont, box.titleLabel.font);
		Assert.Same(LocalizationManager.Instance.secondaryFont, box.button[1].buttonLabel.font);
	}

	[Fact]
	public void J14_dialog_buttons_and_back_key_close_the_newest()
	{
		boot();
		run("click Options", "click Tutorial");
		DialogBox box = inScene<DialogBox>().Single();
		Assert.Equal("Tutorial", box.titleLabel.text);
		Assert.Equal("YES", box.button[1].buttonLabel.text);
		run("click No", "wait 0.5");
		Assert.Empty(inScene<DialogBox>());
		Assert.True(MenuStateManager.isMenuScene(MenuScene.MAIN));

		GameObject options = find<PopupPanel>("OptionsPanel").gameObject;
		LanguageSelectPanel language = find<LanguageSelectPanel>("LanguagePanel");
		// Each back closes only the newest panel: first the language panel, then options. A third
		// back, with nothing open, must log no error.
		run("click Language", "wait 1", "back", "wait 1");
		Assert.False(language.gameObject.activeSelf);
		Assert.True(options.activeSelf);
		run("back", "wait 1");
		Assert.False(options.activeSelf);
		run("back", "wait 0.2");
		Assert.DoesNotContain("error: ", all);
	}

	[Fact]
	public void J15_share_score_asks_permission_then_shares_png()
	{
		toResults();
		int score = PlayerDataManager.Instance.tempGameStats.score;
		string png = Path.Combine(saveDir, "scoreshare.png");
		Assert.False(File.Exists(png));
		run("click Share", "wait 0.5");
		DialogBox box = inScene<DialogBox>().Single();
		Assert.Equal(LocalizationManager.Instance.getText("PermPromptHeader"), box.titleLabel.text);
		string s = run("click Yes");
		Assert.Contains("android: permissions granted: android.permission.WRITE_EXTERNAL_STORAGE", s);
		// Single requires exactly one output line carrying the image path.
		string line = s.Split('\n').Single(l => l.Contains("image " + png));
		// The text is either of two messages, both followed by a link.
		Assert.Matches("text \"(I scored " + score + " points!|Come and smash monsters with me!) https://", line);
		// These are the first four bytes of the standard PNG file signature.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
		Assert.True(find<SystemModalManager>("SystemModal").modalPanel.activeSelf);
		// The modal is expected to close by itself within 1.2 seconds.
		run("wait 1.2");
		Assert.False(find<SystemModalManager>("SystemModal").modalPanel.activeSelf);
		// One share sheet: the invite button must not answer the share button's permission request.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(s, "android share "));
	}

	[Fact]
	public void J16_invite_friends_shares_the_invite_image()
	{
		toResults();
		run("click Invite", "wait 0.2");
		Assert.Single(inScene<DialogBox>());
		string s = run("click Yes");
		string png = Path.Combine(saveDir, "shareimg.png");
		Assert.Contains("Come and smash monsters with me! https://play.google.com/store/apps/details?id=", s);
		Assert.Contains("image " + png, s);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
		// Permission granted now: a second invite shares at once.
		s = run("click Invite");
		Assert.Contains("image " + png, s);
		Assert.Empty(inScene<DialogBox>());
	}

	[Fact]
	public void J17_overlay_signs_in_first_and_shows_reported_scores()
	{
		toResults();
		string s = run("click Leaderboards");
		Assert.True(Social.localUser.authenticated);
		// [\s\S]* spans line breaks, so the sign-in must be logged before the leaderboard line
		// that reports the round's score.
		Assert.Matches("social: signed in as Player[\\s\\S]*social: leaderboards: YOUR_LEADERBOARD_HIGHSCORES_ID "
			+ PlayerDataManager.Instance.tempGameStats.score, s);
		s = run("click Achievements");
		// Once signed in, the next overlay must not sign in again.
		Assert.DoesNotContain("signed in", s);
		Assert.Contains("social: achievements: ", s);
	}

	[Fact]
	public void J18_progress_panel_clears_badge_and_pages_snap()
	{
		boot();
		GameObject badge = find<Image>("ProgressBadge").gameObject;
		Assert.True(badge.activeSelf);
		run("click Progress", "wait 0.5");
		Assert.False(badge.activeSelf);
		Assert.True(PlayerDataManager.Instance.getMiscMetaDataFlag("progressPanelBadge"));
		HorizontalScrollSnap snap = find<HorizontalScrollSnap>("ProgressPages");
		// The panel opens on page index 1, and the three bullets stand for three pages. A drag of
		// -300 must snap to index 2, with the container's x settling within 1 of 0.
		Assert.Equal(1, snap.getCurrentScreenIndex());
		Assert.Equal(3, find<RectTransform>("Bullets").childCount);
		run("drag ProgressPages -300", "wait 2");
		Assert.Equal(2, snap.getCurrentScreenIndex());
		Assert.InRange(snap.ScreensContainer.localPosition.x, -1f, 1f);
		restart();
		// The hidden badge is saved, so it stays hidden after restart.
		Assert.False(find<Image>("ProgressBadge").gameObject.activeSelf);
	}

	[Fact]
	public void J19_debug_panel_autoplay_ads_and_scene_switch()
	{
		try {
			boot();
			PlayerDataManager.Instance.playerData.isInitialTutorialComplete = true;
			// Here the debug panel stays open after AutoPlay. The PlayerAI component found on the
			// player object is what plays the round.
			run("click Debug", "click AutoPlay", "click Play", "wait 12");
			Assert.NotNull(GameManager.Instance.playerObject.GetComponent<PlayerAI>());
			Assert.Equal(GameState.Playing, GameManager.Instance.gameStats.gameState);
			Assert.True(GameManager.Instance.gameStats.score > 0);
			run("click GoToMain", "wait 1");
			Assert.True(MenuStateManager.isMenuScene(MenuScene.MAIN));
			AdManager.Instance.FetchStaticInterstitial();
			AdManager.Instance.FetchVideoInterstitial();
			AdManager.Instance.FetchRewardedVideoAds();
			// Each ad type is fetched first, so all three shows find a loaded ad. Afterwards, time
			// scale must be back to 1.
			string s = run("click ShowStatic", "click ShowVideo", "click ShowRewarded");
			Assert.Contains("ads: showing static interstitial", s);
			Assert.Contains("ads: showing video interstitial", s);
			Assert.Contains("ads: showing rewarded video", s);
			Assert.Equal(1f, Time.timeScale);
			run("click GoToGame", "wait 1");
			Assert.True(MenuStateManager.isMenuScene(MenuScene.GAME));
		} finally {
			ButtonDebug.isAutoPlay = false;
		}
	}

	[Fact]
	public void J20_app_wall_lists_titles_in_order_and_opens_links()
	{
		boot();
		PalantirAppWall wall = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("PalantirAppWall"))).GetComponent<PalantirAppWall>();
		Transform content = wall.contentVerticalLayoutGroup.transform;
		wall.loadData(Palantir.Instance.titles);
		wall.show();
		run("wait 1");
		Assert.Equal("More Games", wall.headerText.text);
		string[] nodes = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name).ToArray();
		// The nodes must follow the order of Palantir's titles, one child per title.
		Assert.Equal(new[] { "node_title_lantern", "node_title_pebble", "node_title_moss" }, nodes);
		Assert.Contains("button node_title_lantern", screen());
		PalantirAppWallNode lantern = content.GetChild(0).GetComponent<PalantirAppWallNode>();
		Assert.Equal("Lantern Lagoon", lantern.appTitle.text);
		Assert.Same(wall.badgeHot, lantern.badgeIcon.sprite);
		Assert.False(content.GetChild(2).GetComponent<PalantirAppWallNode>().badgeContainer.gameObject.activeSelf);
		Assert.InRange(wall.bannerRectTransform.anchoredPosition.y, -1f, 1f);
		Assert.True(wall.dimmer.gameObject.activeSelf);
		Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.example.pebblepilot", run("click node_title_pebble"));
		wall.hide();
		run("wait 1.5");
		// Unity's overloaded == makes a destroyed object equal null, so this checks that hide
		// destroyed the wall within 1.5 seconds.
		Assert.True(wall == null);
	}

	[Fact]
	public void J21_power_skills_wall_expires_and_slow_waits_out_push_back()
	{
		boot();
		PowerSkill.Wall(2f, new[] { 0, 5, 2 });
		// Sorting by x lets the two walls expected at -LANE_X and LANE_X be compared in order.
		Wall[] walls = inScene<Wall>().OrderBy(w => w.transform.position.x).ToArray();
		Assert.Equal(new[] { -SceneBuilder.LANE_X, SceneBuilder.LANE_X }, walls.Select(w => w.transform.position.x));
		Assert.All(walls, w => Assert.Equal(4.7f, w.transform.position.y));
		run("wait 1.5");
		// The walls must still be there at 1.5 seconds and gone by 2.5.
		Assert.Equal(2, inScene<Wall>().Length);
		run("wait 1");
		Assert.Empty(inScene<Wall>());

		StageManager sm = StageManager.Instance;
		PowerSkill.Slow(1f, 0.5f);
		Assert.True(PowerSkill.Instance.isSlowActivated());
		// While forward movement is frozen, the slow must outlast its 1-second length. It must end
		// within 1.2 seconds once the freeze is lifted.
		sm.enemyForwardMovementFreeze = true;
		run("wait 2");
		Assert.True(PowerSkill.Instance.isSlowActivated());
		Assert.Equal(0.5f, sm.enemyTimeScale);
		sm.enemyForwardMovementFreeze = false;
		run("wait 1.2");
		Assert.False(PowerSkill.Instance.isSlowActivated());
		Assert.Equal(1f, sm.enemyTimeScale);
	}

	[Fact]
	public void J22_stage_test_scene_writes_its_logs()
	{
		// The StageTest scene is expected to write both log files during boot, with the csv
		// holding at least two lines.
		boot("StageTest");
		string dir = Path.Combine(Application.dataPath, "debuglogs");
		Assert.NotEmpty(File.ReadAllText(Path.Combine(dir, "stagemanager_results.txt")));
		Assert.True(File.ReadAllLines(Path.Combine(dir, "stagemanager_test.csv")).Length > 1);
	}

	[Fact]
	public void J23_progress_survives_restart_encrypted_and_data_manager_round_trips()
	{
		boot();
		PlayerDataManager pdm = PlayerDataManager.Instance;
		pdm.securePlayerData.coins = 98765;
		pdm.securePlayerData.highscore = 4321;
		pdm.securePlayerData.freeChestClaimed = true;
		pdm.playerData.isInitialTutorialComplete = true;
		pdm.addGameShopItem("dobu.goldenpass");
		Assert.Equal(0, pdm.unlockCharacter(17, GameElement.BLUE, true));
		// A save without a starter (one added to the list later) gets it back on load.
		pdm.securePlayerData.unlockedCharacters.Remove(2);
		pdm.playerData.settingBGM = false;
		pdm.setMiscMetaDataFlag("progressPanelBadge", false);
		pdm.selectCharacter(GameElement.BLUE, 17);

		// The prefs file is URL-escaped, so it is unescaped first. The selected hero appears in
		// plain text, while the secure values and their field names must not appear at all.
		string disk = Uri.UnescapeDataString(File.ReadAllText(Path.Combine(saveDir, "playerprefs.txt")));
		Assert.Contains("<selectedCharacterBlue>17</selectedCharacterBlue>", disk);
		foreach (string plain in new[] { "98765", "4321", "coins", "highscore", "dobu.goldenpass", "unlockedCharacters" }) {
			Assert.DoesNotContain(plain, disk);
		}

		restart();
		pdm = PlayerDataManager.Instance;
		Assert.Equal(98765, pdm.securePlayerData.coins);
		Assert.Equal(4321, pdm.securePlayerData.highscore);
		Assert.True(pdm.securePlayerData.freeChestClaimed);
		Assert.True(pdm.playerData.isInitialTutorialComplete);
		Assert.True(pdm.isGameShopItemOwned("dobu.goldenpass"));
		pdm.securePlayerData.unlockedCharacters.Sort();
		Assert.Equal(new[] { 1, 2, 3, 17 }, pdm.securePlayerData.unlockedCharacters);
		Assert.False(pdm.playerData.settingBGM);
		Assert.True(pdm.getMiscMetaDataFlag("progressPanelBadge"));
		Assert.Equal(17, pdm.getSelectedCharacter(GameElement.BLUE));
		Assert.Contains("label Coins: \"98765\"", screen());

		// The round trip uses a key of its own. After Delete, Load must give null.
		DataManager.Save("stats", new GameStats { score = 77 });
		Assert.Equal(77, DataManager.Load<GameStats>("stats").score);
		DataManager.Delete("stats");
		Assert.Null(DataManager.Load<GameStats>("stats"));
	}
}
