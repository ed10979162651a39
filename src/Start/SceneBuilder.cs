/*
 * Assembles the main scene graph under one root: singletons, camera, scenery, the play area, touch
 * lanes, and then the whole UI canvas. Each component's public references are set directly, and
 * each button's onClick is bound to its handler component or lambda. Creation order matters in two
 * ways. Singletons come before their users, and later UI siblings draw over earlier ones, which is
 * how the overlay, dialogs and modal end up on top. buildStageTest makes a minimal root for the
 * row-generation check. Both register the prefabs first, and both return the root without
 * activating it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Builds the scenes as the editor would have saved them: every object under one asset root, the
/// public fields the code reads wired, each button wired to its handler. Host.LoadScene makes the
/// root live. World layout (camera size 11): enemies leave the emitters at y 9 (above the 8.5
/// line), the heroes stand at y -9.8, so rows reach them at -7.9, below the tutorial stops at
/// -7.6 and -6.3. Lanes are x -3.9, 0, 3.9.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// Also the width of each touch lane's collider, so the three lanes meet edge to edge.
	/// </summary>
	public const float LANE_X = 3.9f;
	/// <summary>
	/// Used as a local y under GameStage.
	/// </summary>
	public const float EMIT_Y = 9f;
	/// <summary>
	/// Also a local y under the Player, which sits under GameStage.
	/// </summary>
	public const float HERO_Y = -9.8f;

	public static GameObject buildMain()
	{
		// Must come first because later steps, such as the character list, load from Resources.
		Prefabs.register();
		GameObject root = Host.Prefab("Scene");
		Transform r = root.transform;

		// Singletons first: later objects reach them from their own Awake.
		obj("MojoHelper", r).AddComponent<MojoHelper>();
		LocalizationManager loc = obj("LocalizationManager", r).AddComponent<LocalizationManager>();
		// Both fonts are created from a name only.
		loc.primaryFont = new Font("PrimaryFont");
		loc.secondaryFont = new Font("SecondaryFont");
		obj("MainLoader", r).AddComponent<MainLoader>();
		MenuStateManager msm = obj("MenuStateManager", r).AddComponent<MenuStateManager>();
		obj("CashShopManager", r).AddComponent<CashShopManager>();
		obj("PowerSkill", r).AddComponent<PowerSkill>();

		GameObject camObj = obj("Main Camera", r, 0f, 0f);
		// At z -10 the camera looks at sprites on z 0. Orthographic size 11 shows 22 units of
		// height, from y -11 to 11.
		camObj.transform.position = new Vector3(0f, 0f, -10f);
		camObj.tag = "MainCamera";
		Camera cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 11f;
		camObj.AddComponent<AudioListener>();
		obj("EventSystem", r).AddComponent<EventSystem>();

		// Backdrops and clouds.
		SceneryManager sceneryManager = obj("Scenery", r).AddComponent<SceneryManager>();
		sceneryManager.scenery = new Scenery[3];
		for (int i = 0; i < 3; i++) {
			GameObject s = obj("Scenery" + (i + 1), sceneryManager.transform);
			spriteObj("Backdrop", s.transform, 0f, 0f, "backdrop_" + (i + 1));
			sceneryManager.scenery[i] = s.AddComponent<Scenery>();
			// Only the first backdrop starts active.
			s.SetActive(i == 0);
		}
		SceneryCloud clouds = obj("Clouds", r).AddComponent<SceneryCloud>();
		clouds.ySpeedMin = 0.2f;
		clouds.ySpeedMax = 0.6f;
		clouds.cloud = new Transform[3];
		for (int i = 0; i < 3; i++) {
			// Clouds are spread by index: (-6, 6), (-1, 4) and (4, 2).
			clouds.cloud[i] = spriteObj("Cloud" + (i + 1), clouds.transform, -6f + i * 5f, 6f - i * 2f, "cloud").transform;
		}

		// The play area: up by 2.4 on the menu, slid to 0 when a round starts.
		GameObject stage = obj("GameStage", r, 0f, 2.4f);
		Transform[] emitters = new Transform[3];
		string[] laneNames = { "Red", "Green", "Blue" };
		for (int i = 0; i < 3; i++) {
			// Lane index i maps to x (i - 1) × 3.9, so Red sits at -3.9, Green at 0 and Blue at
			// 3.9. The laneNames and elements arrays share this index order.
			emitters[i] = obj("Emitter" + laneNames[i], stage.transform, (i - 1) * LANE_X, EMIT_Y).transform;
		}
		GameObject enemies = obj("Enemies", stage.transform);
		PlayerObject player = obj("Player", stage.transform).AddComponent<PlayerObject>();
		CharacterNode[] heroes = new CharacterNode[3];
		player.efxFainted = new ParticleSystem[3];
		// This array runs parallel to laneNames. The same index picks the hero, the touch lane,
		// the colour panel and the select button.
		GameElement[] elements = { GameElement.RED, GameElement.GREEN, GameElement.BLUE };
		for (int i = 0; i < 3; i++) {
			// All three heroes start with the same "hero_0" sprite.
			GameObject h = spriteObj("Hero" + laneNames[i], player.transform, (i - 1) * LANE_X, HERO_Y, "hero_0");
			CharacterNode node = h.AddComponent<CharacterNode>();
			node.element = elements[i];
			node.animator = h.AddComponent<Animator>();
			node.sRenderer = h.GetComponent<SpriteRenderer>();
			node.reskinAnimation = h.AddComponent<ReskinAnimation>();
			// The speech bubble sits 1.5 units above its hero.
			node.speechBubble = spriteObj("SpeechBubble", h.transform, 0f, 1.5f, "bubble_stunned");
			player.efxFainted[i] = obj("FaintFx", h.transform).AddComponent<ParticleSystem>();
			heroes[i] = node;
		}
		player.characterRed = heroes[0];
		player.characterGreen = heroes[1];
		player.characterBlue = heroes[2];
		player.bombTriggerEffect = obj("BombFx", stage.transform).AddComponent<ParticleSystem>();
		GameObject angelObj = spriteObj("Angel", stage.transform, 0f, -1.03f, "angel");
		ResurrectionAngel angel = angelObj.AddComponent<ResurrectionAngel>();
		angel.sRenderer = angelObj.GetComponent<SpriteRenderer>();
		// The angel and its glow start at zero alpha, so they are invisible until faded in.
		angel.sRenderer.color = new Color(1f, 1f, 1f, 0f);
		angel.animator = angelObj.AddComponent<Animator>();
		angel.glowSpiral = spriteObj("GlowSpiral", angelObj.transform, 0f, 0f, "glow_spiral").GetComponent<SpriteRenderer>();
		angel.glowSpiral.color = new Color(1f, 1f, 1f, 0f);
		angel.heartContainer = obj("HeartContainer", angelObj.transform).AddComponent<ParticleSystem>();
		angel.heartStream = obj("HeartStream", angelObj.transform).AddComponent<ParticleSystem>();
		player.resurrectionAngel = angel;

		ErrorHighlighter[] errorHighlighters = new ErrorHighlighter[3];
		for (int i = 0; i < 3; i++) {
			// All three highlighters start at the stage origin.
			GameObject e = spriteObj("ErrorHighlight" + (i + 1), stage.transform, 0f, 0f, "error_highlight");
			errorHighlighters[i] = e.AddComponent<ErrorHighlighter>();
			errorHighlighters[i].highlight = e.GetComponent<SpriteRenderer>();
		}
		SpriteRenderer errorLine = spriteObj("ErrorLine", stage.transform, 0f, 0f, "error_line").GetComponent<SpriteRenderer>();
		errorLine.color = new Color(1f, 1f, 1f, 0f);
		// The score and stage labels are world text under GameStage, so they move with it, at
		// local y 8 and 7.
		TextMeshPro scoreLabel = obj("Score", stage.transform, 0f, 8f).AddComponent<TextMeshPro>();
		TextMeshPro stageLabel = obj("Stage", stage.transform, 0f, 7f).AddComponent<TextMeshPro>();

		StageManager stageManager = obj("StageManager", r).AddComponent<StageManager>();
		stageManager.stageParent = stage.transform;
		stageManager.enemyEmitter = emitters;
		// The pooler puts enemies under "Enemies", which sits inside the stage.
		obj("GamePooler", r).AddComponent<GamePooler>().enemyParent = enemies.transform;

		// One touch lane per hero: EventManager sends the press to the collider's PlayerInputNormal.
		EventManager eventManager = obj("EventManager", r).AddComponent<EventManager>();
		// -1 sets every bit of the mask, so every layer is hit.
		eventManager.layerMask = -1;
		eventManager.eventCamera = cam;
		for (int i = 0; i < 3; i++) {
			// The lanes sit under EventManager, not under the stage, so they stay put when the
			// stage slides.
			GameObject lane = obj("Lane" + laneNames[i], eventManager.transform, (i - 1) * LANE_X, 0f);
			// Each lane is 3.9 wide, so the lane at -3.9 spans -5.85 to -1.95 and the next spans
			// -1.95 to 1.95, with no gap and no overlap. A height of 24 covers the 22-unit view.
			lane.AddComponent<BoxCollider2D>().size = new Vector2(LANE_X, 24f);
			PlayerInputNormal input = lane.AddComponent<PlayerInputNormal>();
			input.inputElement = elements[i];
			input.inputLane = i;
			input.playerObject = player;
		}

		GameManager gm = obj("GameManager", r).AddComponent<GameManager>();
		gm.playerObject = player;
		gm.gameStageTransform = stage.transform;
		gm.cameraTransform = camObj.transform;
		gm.scoreLabel = scoreLabel;
		gm.stageLabel = stageLabel;
		gm.errorLine = errorLine;
		gm.errorHighlighter = errorHighlighters;

		// The UI. "Content Root" receives the LoadText broadcast after a language change.
		GameObject canvasObj = ui("Canvas", r);
		canvasObj.tag = "Content Root";
		Transform canvas = canvasObj.transform;
		((RectTransform)canvas).sizeDelta = new Vector2(Screen.width, Screen.height);
		gm.mainUiCanvas = canvasObj.AddComponent<CanvasGroup>();

		// Game HUD (MenuStateGame shows it during a round).
		GameObject hud = ui("GameHUD", canvas);
		RectTransform hudRect = (RectTransform)hud.transform;
		hudRect.anchorMin = Vector2.zero;
		hudRect.anchorMax = new Vector2(1f, 1f);
		// With stretched anchors and a zero sizeDelta, the HUD fills the canvas exactly.
		hudRect.sizeDelta = Vector2.zero;
		MenuStateGame gameState = hud.AddComponent<MenuStateGame>();
		gameState.gameStageTransform = stage.transform;
		// The combo panel hangs from the left edge; hideComboLabel slides it out to x -468, its width.
		GameObject combo = ui("ComboPanel", hud.transform);
		gm.comboPanel = combo.AddComponent<CanvasGroup>();
		RectTransform comboRect = (RectTransform)combo.transform;
		comboRect.anchorMin = comboRect.anchorMax = comboRect.pivot = new Vector2(0f, 0.5f);
		comboRect.sizeDelta = new Vector2(468f, 100f);
		// With the pivot on its left edge and its width matching the offset, the panel starts with
		// its right edge on the canvas's left edge, fully out of view.
		comboRect.anchoredPosition = new Vector2(-468f, 0f);
		gm.comboLabel = ui("Combo", combo.transform).AddComponent<TextMeshProUGUI>();
		gm.enemyCounterLabel = ui("EnemyCounter", hud.transform).AddComponent<TextMeshProUGUI>();
		GameObject revive = ui("RevivePanel", hud.transform);
		gm.revivePanel = revive.AddComponent<CanvasGroup>();
		text("ReviveLabel", revive.transform, "REVIVED!");
		revive.SetActive(false);
		GameObject nextStage = ui("NextStagePanel", hud.transform);
		gm.nextStageNotificationPanel = nextStage.AddComponent<CanvasGroup>();
		gm.nextStageHeader = text("NextStageHeader", nextStage.transform, "");
		// The revive and next-stage panels both start inactive.
		nextStage.SetActive(false);

		GameObject pauseObj = ui("PausePanel", hud.transform);
		GamePausePopupPanel pause = pauseObj.AddComponent<GamePausePopupPanel>();
		pause.canvasGroup = pauseObj.AddComponent<CanvasGroup>();
		pause.dimmer = ui("PauseDimmer", pauseObj.transform).AddComponent<Image>();
		GameObject pauseContent = ui("PauseContent", pauseObj.transform);
		pause.contentNode = pauseContent;
		pause.pauseTextLabel = text("PauseTitle", pauseContent.transform, "");
		pause.textLabel = ui("Countdown", pauseContent.transform).AddComponent<TextMeshProUGUI>();
		Button resume = button("Resume", pauseContent.transform, pause.hidePanel);
		pause.buttonImage = resume.GetComponent<Image>();
		// The pause panel starts inactive. Pause calls showPanel and Resume calls hidePanel.
		pauseObj.SetActive(false);
		button("Pause", hud.transform, pause.showPanel);
		Button restart = button("Restart", hud.transform, null);
		// The handler component has to be added to the button's object before its OnClick can be
		// bound, hence the null handler passed to button.
		restart.onClick.AddListener(restart.gameObject.AddComponent<ButtonRestartGame>().OnClick);

		GameObject flash = ui("FlashFilter", canvas);
		// The flash overlay belongs to the angel and starts hidden.
		angel.flashFilter = flash.AddComponent<Image>();
		flash.SetActive(false);

		// Coins; moved to the overlay while a panel dims the menu.
		GameObject wallet = ui("CoinWallet", canvas);
		CoinWalletPanel coinWallet = wallet.AddComponent<CoinWalletPanel>();
		coinWallet.coinLabel = text("Coins", wallet.transform, "0");
		// The overlay target is set near the end, once "Overlay" exists as a later sibling of the
		// menu.
		coinWallet.defaultCanvas = canvas;
		gm.coinWalletPanel = coinWallet;

		// Main menu: the title or the results, with the menu buttons below both.
		GameObject menu = ui("MainMenu", canvas);
		MenuStateMainMenu mainState = menu.AddComponent<MenuStateMainMenu>();
		msm.mainMenuState = mainState;
		msm.gameState = gameState;

		GameObject title = ui("Title", menu.transform);
		mainState.titleNode = title;
		GameObject logo = ui("Logo", title.transform);
		logo.AddComponent<Image>().sprite = sprite("logo");
		logo.AddComponent<Logo>();
		// The title's Play button switches straight to the GAME state.
		Button play = button("Play", title.transform, () => msm.changeState(MenuScene.GAME));

		GameObject results = ui("Results", menu.transform);
		mainState.resultsNode = results;
		text("ScoreHeader", results.transform, "SCORE");
		mainState.resultsScoreLabel = text("ResultScore", results.transform, "0");
		text("BestHeader", results.transform, "BEST");
		mainState.resultsBestLabel = text("ResultBest", results.transform, "0");
		Button retry = button("Retry", results.transform, null);
		ButtonRestartGame retryHandler = retry.gameObject.AddComponent<ButtonRestartGame>();
		// Unlike the HUD's Restart, Retry on the results skips the confirmation.
		retryHandler.suppressConfirmationDialog = true;
		retry.onClick.AddListener(retryHandler.OnClick);
		Button home = button("Home", results.transform, null);
		ButtonGoToScene goHome = home.gameObject.AddComponent<ButtonGoToScene>();
		// The string matches the MainMenu member name of MenuScene.
		goHome.goToScene = "MAIN";
		home.onClick.AddListener(goHome.OnClick);
		Button share = button("Share", results.transform, null);
		ButtonShareScreenshot shareHandler = share.gameObject.AddComponent<ButtonShareScreenshot>();
		share.onClick.AddListener(shareHandler.OnClick);
		ScreenshotSharer sharer = obj("ScreenshotSharer", results.transform).AddComponent<ScreenshotSharer>();
		sharer.captureCamera = cam;
		// Screenshots render into a 540×960 texture with a 24-bit depth buffer.
		sharer.screenCaptureRenderTex = new RenderTexture(540, 960, 24);
		shareHandler.screenshotSharer = sharer;
		Button invite = button("Invite", results.transform, null);
		ButtonInviteFriends inviteHandler = invite.gameObject.AddComponent<ButtonInviteFriends>();
		inviteHandler.inviteImage = sprite("invite_image");
		invite.onClick.AddListener(inviteHandler.OnClick);

		Button chest = button("Chest", results.transform, null);
		ButtonPostGameViewAd chestHandler = chest.gameObject.AddComponent<ButtonPostGameViewAd>();
		chest.onClick.AddListener(chestHandler.OnClick);
		chestHandler.button = chest;
		chestHandler.spiral = image("ChestSpiral", chest.transform, "spiral");
		chestHandler.rewardResultEfx = obj("RewardFx", chest.transform).AddComponent<ParticleSystem>();
		mainState.chestButton = chestHandler;
		mainState.rewardedChestFxLinger = obj("ChestFx", results.transform).AddComponent<ParticleSystem>();
		GameObject reward = ui("RewardResult", results.transform);
		chestHandler.rewardResult = reward.AddComponent<CanvasGroup>();
		Text rewardText = text("RewardText", reward.transform, "+10");
		chestHandler.rewardTextTransform = rewardText.rectTransform;
		Button closeReward = button("CloseReward", reward.transform, null);
		ButtonDestroyOnClick closeRewardHandler = closeReward.gameObject.AddComponent<ButtonDestroyOnClick>();
		closeRewardHandler.obj = reward;
		closeRewardHandler.isDisableInstead = true;
		closeReward.onClick.AddListener(closeRewardHandler.OnClick);
		// The reward result panel starts inactive; its close button acts on it with
		// isDisableInstead set.
		reward.SetActive(false);
		// Results is left active so its buttons wake at load (AdListeners reaches ButtonPostGameViewAd.Instance
		// from any screen); entering the title state hides it.

		// Popups opened from the menu buttons.
		PopupPanel options = popup<PopupPanel>("OptionsPanel", menu.transform, out Transform optionsContent);
		gm.optionsPanel = options;
		LanguageSelectPanel languagePanel = popup<LanguageSelectPanel>("LanguagePanel", menu.transform, out Transform languageContent);
		PopupPanel shop = popup<PopupPanel>("ShopPanel", menu.transform, out Transform shopContent);
		PopupPanel progress = popup<PopupPanel>("ProgressPanel", menu.transform, out Transform progressContent);

		Button language = button("Language", optionsContent, null);
		ButtonLanguage languageHandler = language.gameObject.AddComponent<ButtonLanguage>();
		languageHandler.languagePanel = languagePanel;
		languageHandler.buttonLabel = text("LanguageLabel", language.transform, "");
		language.onClick.AddListener(languageHandler.OnClick);
		// Sprite names come from the lower-cased name, so "AllAudio" uses "allaudio_on" and
		// "allaudio_off".
		audioToggle("Music", optionsContent, AudioType.BGM);
		audioToggle("Sound", optionsContent, AudioType.SFX);
		audioToggle("AllAudio", optionsContent, AudioType.ALL);
		Button tutorial = button("Tutorial", optionsContent, null);
		tutorial.onClick.AddListener(tutorial.gameObject.AddComponent<ButtonTutorial>().OnClick);
		button("CloseOptions", optionsContent, options.hidePanel);

		// One button per language key, named "Lang" plus the key, with the key itself as its
		// label.
		foreach (string key in loc.AppLanguages) {
			Button b = button("Lang" + key, languageContent, null);
			ButtonLanguageSelect select = b.gameObject.AddComponent<ButtonLanguageSelect>();
			select.languageKey = key;
			select.buttonImage = b.GetComponent<Image>();
			select.buttonDefault = sprite("lang_button");
			select.buttonSelected = sprite("lang_button_selected");
			text("Lang" + key + "Label", b.transform, key);
			b.onClick.AddListener(select.OnClick);
		}

		Button restore = button("RestorePurchases", shopContent, null);
		restore.onClick.AddListener(restore.gameObject.AddComponent<ButtonRestorePurchases>().OnClick);
		button("CloseShop", shopContent, shop.hidePanel);

		// Progress info: three pages that snap, with one bullet per page.
		GameObject scroll = ui("ProgressPages", progressContent);
		((RectTransform)scroll.transform).sizeDelta = new Vector2(800f, 600f);
		ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
		scrollRect.vertical = false;
		HorizontalScrollSnap snap = scroll.AddComponent<HorizontalScrollSnap>();
		GameObject pages = ui("Pages", scroll.transform);
		((RectTransform)pages.transform).sizeDelta = new Vector2(2400f, 600f);
		((RectTransform)pages.transform).anchoredPosition = new Vector2(800f, 0f);
		scrollRect.content = (RectTransform)pages.transform;
		snap.ScreensContainer = pages.transform;
		snap.Screens = 3;
		string[] pageTexts = { "Slay monsters to earn XP.", "Chestlings drop coins.", "Unlock heroes to raise the revive chance." };
		for (int i = 0; i < 3; i++) {
			GameObject page = ui("Page" + (i + 1), pages.transform);
			((RectTransform)page.transform).anchoredPosition = new Vector2(-800f + i * 800f, 0f);
			text("Page" + (i + 1) + "Text", page.transform, pageTexts[i]);
		}
		// The bullets sit under the panel's content, beside the scroll view rather than inside it.
		snap.BulletContainer = (RectTransform)ui("Bullets", progressContent).transform;
		button("CloseProgress", progressContent, progress.hidePanel);

		// Character select: one page of buttons per colour, parked above the screen when closed.
		GameObject charPanelObj = ui("CharacterSelectPanel", menu.transform);
		CharacterSelectPanel charPanel = charPanelObj.AddComponent<CharacterSelectPanel>();
		((RectTransform)charPanelObj.transform).anchoredPosition = new Vector2(0f, 3000f);
		charPanel.dimmer = ui("CharacterDimmer", charPanelObj.transform).AddComponent<Image>();
		charPanel.dimmer.color = new Color(0f, 0f, 0f, 0f);
		GameObject charContent = ui("CharacterContent", charPanelObj.transform);
		charPanel.contentNode = (RectTransform)charContent.transform;
		charPanel.reviveMeter = ui("ReviveMeter", charContent.transform).AddComponent<Slider>();
		charPanel.reviveChanceText = text("ReviveChance", charContent.transform, "");
		charPanel.reviveNextLevelText = text("ReviveNextLevel", charContent.transform, "");
		RectTransform[] colourPanels = new RectTransform[3];
		for (int i = 0; i < 3; i++) {
			GameObject p = ui(laneNames[i] + "Panel", charContent.transform);
			colourPanels[i] = (RectTransform)p.transform;
			p.SetActive(false);
		}
		charPanel.redPanel = colourPanels[0];
		charPanel.greenPanel = colourPanels[1];
		charPanel.bluePanel = colourPanels[2];
		// Each line is trimmed, which also drops a trailing carriage return, and blank lines and
		// lines starting with "#" are skipped. The hero's element picks its panel through the
		// elements array, so only RED, GREEN or BLUE heroes have a panel.
		foreach (string line in Resources.Load<TextAsset>("Data/characters").text.Split('\n')) {
			if (line.Trim().Length == 0 || line.Trim().StartsWith("#")) continue;
			CharacterData data = CharacterData.parse(line.Trim());
			characterButton(colourPanels[System.Array.IndexOf(elements, data.element)], data);
		}
		Button closeChar = button("CloseCharacterSelect", charContent.transform, null);
		closeChar.onClick.AddListener(closeChar.gameObject.AddComponent<ButtonCloseCharacterSelect>().OnClick);

		// The menu buttons, locked together while the character panel is open.
		GameObject menuButtonsObj = ui("MenuButtons", menu.transform);
		MenuButtons menuButtons = menuButtonsObj.AddComponent<MenuButtons>();
		menuButtons.groupCanvas = menuButtonsObj.AddComponent<CanvasGroup>();
		// The title's Play button, built earlier, is also handed to MenuButtons.
		menuButtons.playButton = play;
		menuButtons.optionsButton = button("Options", menuButtonsObj.transform, options.showPanel);
		menuButtons.cashShopButton = button("Shop", menuButtonsObj.transform, shop.showPanel);
		menuButtons.characterSelectButton = new Button[3];
		for (int i = 0; i < 3; i++) {
			// One open button per colour, each carrying its element for the character panel.
			Button b = button("Select" + laneNames[i], menuButtonsObj.transform, null);
			ButtonOpenCharacterSelect open = b.gameObject.AddComponent<ButtonOpenCharacterSelect>();
			open.element = elements[i];
			b.onClick.AddListener(open.OnClick);
			menuButtons.characterSelectButton[i] = b;
		}
		Button progressButton = button("Progress", menuButtonsObj.transform, null);
		ButtonXpMeter xpMeter = progressButton.gameObject.AddComponent<ButtonXpMeter>();
		xpMeter.progressInfoPanel = progress;
		xpMeter.progressPanelBadge = image("ProgressBadge", progressButton.transform, "badge_new");
		xpMeter.doubleIndicatorLabel = text("DoubleXp", progressButton.transform, "x2");
		progressButton.onClick.AddListener(xpMeter.onXpProgressInfoClick);
		// Listeners run in the order added: the XP info handler first, then the page snap resets.
		progressButton.onClick.AddListener(snap.reset);
		overlayButton("Achievements", menuButtonsObj.transform, ButtonOSGameOverlay.OverlayType.ACHIEVEMENTS);
		overlayButton("Leaderboards", menuButtonsObj.transform, ButtonOSGameOverlay.OverlayType.LEADERBOARDS);
		mainState.menuButtons = menuButtons;

		// Created after the menu so that the overlay draws above it.
		coinWallet.overlayCanvas = ui("Overlay", canvas).transform;

		// Debug panel: its Start runs the row generator check; "Debug" shows its buttons.
		GameObject debugObj = ui("DebugPanel", canvas);
		ButtonDebug debug = debugObj.AddComponent<ButtonDebug>();
		GameObject debugContent = ui("DebugContent", debugObj.transform);
		// Toggling also calls the debug handler's own OnClick first.
		button("Debug", debugObj.transform, () => { debug.OnClick(); debugContent.SetActive(!debugContent.activeSelf); });
		GameObject autoPlay = ui("AutoPlay", debugContent.transform);
		autoPlay.AddComponent<Image>();
		autoPlay.AddComponent<Toggle>().onValueChanged.AddListener(debug.OnAutoToggle);
		button("DebugTutorial", debugContent.transform, debug.OnTutorialClick);
		button("ShowRewarded", debugContent.transform, debug.OnShowAdRewarded);
		button("ShowStatic", debugContent.transform, debug.OnShowAdStatic);
		button("ShowVideo", debugContent.transform, debug.OnShowAdVideo);
		button("ShowRate", debugContent.transform, debug.onClickShowRate);
		button("ShowAlert", debugContent.transform, debug.onClickShowAlert);
		// The scene names are passed as strings matching MenuScene member names.
		button("GoToMain", debugContent.transform, () => debug.OnGoToScene("MAIN"));
		button("GoToGame", debugContent.transform, () => debug.OnGoToScene("GAME"));
		debugContent.SetActive(false);

		// Dialogs are created under DialogManager, above everything but the system modal.
		ui("Dialogs", canvas).AddComponent<DialogManager>();
		GameObject modalObj = ui("SystemModal", canvas);
		SystemModalManager modal = modalObj.AddComponent<SystemModalManager>();
		modal.modalPanel = ui("ModalPanel", modalObj.transform);
		modal.messageLabel = text("ModalMessage", modal.modalPanel.transform, "");
		// The modal panel starts hidden.
		modal.modalPanel.SetActive(false);

		return root;
	}

	/// <summary>
	/// The row-generation check: StageManager_Test writes its results under
	/// Application.dataPath/debuglogs when it starts.
	/// </summary>
	public static GameObject buildStageTest()
	{
		Prefabs.register();
		// CreateDirectory does nothing if the folder already exists.
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "debuglogs"));
		GameObject root = Host.Prefab("StageTest");
		obj("MojoHelper", root.transform).AddComponent<MojoHelper>();
		// The test camera keeps its default position and size; only orthographic mode is set.
		GameObject camObj = obj("Main Camera", root.transform);
		camObj.tag = "MainCamera";
		camObj.AddComponent<Camera>().orthographic = true;
		camObj.AddComponent<AudioListener>();
		obj("StageManager_Test", root.transform).AddComponent<StageManager_Test>();
		return root;
	}

	public static Sprite sprite(string name)
	{
		// Names are relative to "Sprites/", so "Characters/" plus a sprite name loads from
		// "Sprites/Characters/".
		return Resources.Load<Sprite>("Sprites/" + name);
	}

	/// <summary>
	/// Z is always 0, and SetParent with false keeps the given local position.
	/// </summary>
	static GameObject obj(string name, Transform parent, float x = 0f, float y = 0f)
	{
		GameObject g = Host.Prefab(name);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, 0f);
		return g;
	}

	static GameObject spriteObj(string name, Transform parent, float x, float y, string spriteName)
	{
		GameObject g = obj(name, parent, x, y);
		g.AddComponent<SpriteRenderer>().sprite = sprite(spriteName);
		return g;
	}

	static GameObject ui(string name, Transform parent)
	{
		GameObject g = Host.Prefab(name);
		g.AddComponent<RectTransform>();
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	/// <summary>
	/// Uses the legacy UI Text, not TextMeshPro.
	/// </summary>
	public static Text text(string name, Transform parent, string s)
	{
		Text t = ui(name, parent).AddComponent<Text>();
		t.text = s;
		return t;
	}

	public static Image image(string name, Transform parent, string spriteName)
	{
		Image i = ui(name, parent).AddComponent<Image>();
		i.sprite = sprite(spriteName);
		return i;
	}

	/// <summary>
	/// A button with its Image; onClick is wired to the handler when one is given.
	/// </summary>
	public static Button button(string name, Transform parent, UnityAction onClick)
	{
		GameObject g = ui(name, parent);
		g.AddComponent<Image>();
		Button b = g.AddComponent<Button>();
		// With a null handler, onClick is left empty, so the caller can bind a component's OnClick
		// afterwards.
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	static T popup<T>(string name, Transform parent, out Transform content) where T : PopupPanel
	{
		GameObject g = ui(name, parent);
		T panel = g.AddComponent<T>();
		panel.canvasGroup = g.AddComponent<CanvasGroup>();
		// Replace rewrites every "Panel" in the name, so "OptionsPanel" yields "OptionsDimmer" and
		// "OptionsContent".
		panel.dimmer = ui(name.Replace("Panel", "Dimmer"), g.transform).AddComponent<Image>();
		// The content node is returned through the out parameter and the whole popup starts
		// inactive.
		panel.contentNode = ui(name.Replace("Panel", "Content"), g.transform);
		content = panel.contentNode.transform;
		g.SetActive(false);
		return panel;
	}

	static void audioToggle(string name, Transform parent, AudioType type)
	{
		Button b = button(name, parent, null);
		// The toggle swaps the button's own Image between the on and off sprites.
		ButtonToggleAudio toggle = b.gameObject.AddComponent<ButtonToggleAudio>();
		toggle.audioType = type;
		toggle.buttonImage = b.GetComponent<Image>();
		toggle.imageOn = sprite(name.ToLower() + "_on");
		toggle.imageOff = sprite(name.ToLower() + "_off");
		b.onClick.AddListener(toggle.OnClick);
	}

	static void overlayButton(string name, Transform parent, ButtonOSGameOverlay.OverlayType type)
	{
		Button b = button(name, parent, null);
		ButtonOSGameOverlay overlay = b.gameObject.AddComponent<ButtonOSGameOverlay>();
		overlay.overlay = type;
		b.onClick.AddListener(overlay.OnClick);
	}

	static void characterButton(Transform panel, CharacterData data)
	{
		// Child names come from the uid, so uid 3 gives "Char3", "Char3Image", "Char3Coin" and
		// "Char3Label".
		Button b = button("Char" + data.uid, panel, null);
		CharacterSelectButton c = b.gameObject.AddComponent<CharacterSelectButton>();
		c.element = data.element;
		c.characterUid = data.uid;
		c.buttonImage = b.GetComponent<Image>();
		c.charImage = image("Char" + data.uid + "Image", b.transform, "Characters/" + data.gameSpriteName);
		c.coinImage = image("Char" + data.uid + "Coin", b.transform, "coin");
		c.buttonLabel = text("Char" + data.uid + "Label", b.transform, "");
		// Five state sprites are assigned: coin buy, cash buy, user action, equipped and
		// unequipped.
		c.coinBuyableButtonSprite = sprite("button_coin");
		c.cashBuyableButtonSprite = sprite("button_cash");
		c.userActionableButtonSprite = sprite("button_secret");
		c.equippedButtonSprite = sprite("button_equipped");
		c.unequippedButtonSprite = sprite("button_use");
		b.onClick.AddListener(c.OnClick);
	}
}
