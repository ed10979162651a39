/*
 * Builds every prefab in code and registers it with Resources under the path the game later loads
 * it by. register must therefore run before any such load, and both scene builders call it first.
 * Each helper creates a hierarchy of objects, wires the public fields its components read, and
 * registers the root. AudioBank and the tutorial step scripts are filled through reflection, so a
 * new public AudioClip, Image or CanvasGroup field gets a value without any change here.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DrariVo;

/// <summary>
/// The prefab assets the code loads by path, built as the editor would have saved them and
/// registered with Resources. Art is blank placeholder sprites named after the piece.
/// </summary>
public static class Prefabs
{
	public static void register()
	{
		// The registered path is "Prefabs/Game/EnemyEntity" plus the kind, so "BombRed" is stored
		// as "Prefabs/Game/EnemyEntityBombRed", with element BOMB_RED and sprite "enemy_bombred".
		enemy("Red", GameElement.RED);
		enemy("Green", GameElement.GREEN);
		enemy("Blue", GameElement.BLUE);
		enemy("BombRed", GameElement.BOMB_RED);
		enemy("BombGreen", GameElement.BOMB_GREEN);
		enemy("BombBlue", GameElement.BOMB_BLUE);
		enemy("Undef", GameElement.UNDEF);
		enemy("White", GameElement.WHITE);

		GameObject floaty = Host.Prefab("FloatyText");
		// Parked at the same far-off position as the enemy templates.
		floaty.transform.localPosition = new Vector3(99999f, 99999f, 0f);
		// The TextMeshPro added to this same object becomes the FloatyText's label.
		floaty.AddComponent<FloatyText>().textLabel = floaty.AddComponent<TextMeshPro>();
		Resources.Register("Prefabs/Game/FloatyText", floaty);

		// Every clip of the bank is a short silent placeholder named after its field.
		GameObject bankObj = Host.Prefab("AudioBank");
		AudioBank bank = bankObj.AddComponent<AudioBank>();
		// GetFields returns only public instance fields. A single-clip field gets a clip named
		// after the field, and an array field gets two clips suffixed "_0" and "_1". Fields of any
		// other type keep their default.
		foreach (FieldInfo f in typeof(AudioBank).GetFields()) {
			if (f.FieldType == typeof(AudioClip)) f.SetValue(bank, clip(f.Name));
			else if (f.FieldType == typeof(AudioClip[])) f.SetValue(bank, new AudioClip[] { clip(f.Name + "_0"), clip(f.Name + "_1") });
		}
		Resources.Register("Prefabs/Game/AudioBank", bankObj);

		GameObject source = Host.Prefab("AudioSource");
		source.AddComponent<AudioSource>();
		Resources.Register("Prefabs/Game/AudioSource", source);

		tutorialManager();
		// Step order in tutorialSteps follows the argument order here, so inserting a type here
		// shifts the index of every later step.
		tutorialFlow("TutorialFlowBasic", typeof(TutorialStepSeq01), typeof(TutorialStepSeq02), typeof(TutorialStepSeq03),
			typeof(TutorialStepSeq04), typeof(TutorialStepSeq04b), typeof(TutorialStepSeq04c), typeof(TutorialStepSeq05),
			typeof(TutorialStepSeq06), typeof(TutorialStepSeq07), typeof(TutorialStepSeq08), typeof(TutorialStepSeq09),
			typeof(TutorialStepSeq10));
		tutorialFlow("TutorialFlowPartTwo", typeof(TutorialStepPartTwoSeq01), typeof(TutorialStepPartTwoSeq02), typeof(TutorialStepPartTwoSeq03));
		tutorialFlow("TutorialFlowPartThree", typeof(TutorialStepPartThreeSeq01));

		GameObject bullet = ui("ScrollPanelBullet", null);
		// The bullet graphic is a child Image, not an Image on the bullet root itself.
		SceneBuilder.image("Bullet", bullet.transform, "bullet");
		Resources.Register("Prefabs/UI/ScrollPanelBullet", bullet);

		GameObject spiral = ui("CharacterSelectSpiral", null);
		spiral.AddComponent<Image>().sprite = SceneBuilder.sprite("spiral");
		Resources.Register("Prefabs/UI/CharacterSelectSpiral", spiral);

		GameObject unlocked = Host.Prefab("CharacterUnlocked");
		unlocked.AddComponent<ParticleSystem>();
		Resources.Register("Prefabs/ParticleEffects/CharacterUnlocked", unlocked);

		GameObject wall = Host.Prefab("Wall");
		wall.AddComponent<SpriteRenderer>().sprite = SceneBuilder.sprite("wall");
		wall.AddComponent<Wall>();
		// Registered under the skills path even though it carries a sprite rather than a particle
		// system.
		Resources.Register("Prefabs/ParticleEffects/Skills/Wall", wall);

		appWallNode();
		appWall();
		interstitial();

		// Button index follows argument order, so in DialogDual "No" is index 0 and "Yes" is index
		// 1.
		dialog("DialogSingle", "OK");
		dialog("DialogDual", "No", "Yes");
		dialog("DialogViewAd", "No", "Watch");
	}

	/// <summary>
	/// The RectTransform is added before parenting. SetParent with false keeps the local values,
	/// and a null parent leaves the object as a root.
	/// </summary>
	static GameObject ui(string name, Transform parent)
	{
		GameObject g = Host.Prefab(name);
		g.AddComponent<RectTransform>();
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	static AudioClip clip(string name)
	{
		// 4410 mono samples at 44100 Hz make a clip 0.1 seconds long.
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}

	static void enemy(string kind, GameElement element)
	{
		GameObject g = Host.Prefab("EnemyEntity" + kind);
		// The pool's parking spot, where GamePooler's template copy stays.
		g.transform.localPosition = new Vector3(99999f, 99999f, 0f);
		Animator animator = g.AddComponent<Animator>();
		// The enemies snicker at a wrong tap.
		animator.AddBehaviour("PlayerError", new MonsterBehaviourSnicker());
		g.AddComponent<SpriteRenderer>().sprite = SceneBuilder.sprite("enemy_" + kind.ToLower());
		EnemyEntity e = g.AddComponent<EnemyEntity>();
		e.element = element;
		e.animator = animator;
		Resources.Register("Prefabs/Game/EnemyEntity" + kind, g);
	}

	/// <summary>
	/// The cut-out starts fully transparent and inactive, so nothing is drawn until the manager
	/// shows it.
	/// </summary>
	static void tutorialManager()
	{
		GameObject g = ui("TutorialManager", null);
		TutorialManager tm = g.AddComponent<TutorialManager>();
		GameObject cutOut = ui("CutOut", g.transform);
		tm.cutOutRect = cutOut.AddComponent<Image>();
		tm.cutOutCanvasGroup = cutOut.AddComponent<CanvasGroup>();
		tm.cutOutCanvasGroup.alpha = 0f;
		cutOut.SetActive(false);
		Resources.Register("Prefabs/Tutorial/TutorialManager", g);
	}

	/// <summary>
	/// One step object per sequence script, hidden until shown. Each Image or CanvasGroup field of
	/// the script gets a hidden child of that name; each step has a "Next" button whose tap runs
	/// TutorialFlow.nextStep, which performs the step's tap.
	/// </summary>
	static void tutorialFlow(string name, params System.Type[] steps)
	{
		// One hidden child per step type is added under the flow's root.
		GameObject g = ui(name, null);
		TutorialFlow flow = g.AddComponent<TutorialFlow>();
		flow.tutorialSteps = new TutorialStep[steps.Length];
		for (int i = 0; i < steps.Length; i++) {
			// The child is named after the type with "TutorialStep" shortened, so
			// TutorialStepPartTwoSeq01 becomes "StepPartTwoSeq01".
			GameObject s = ui(steps[i].Name.Replace("TutorialStep", "Step"), g.transform);
			TutorialStep step = s.AddComponent<TutorialStep>();
			step.canvasGroup = s.AddComponent<CanvasGroup>();
			// The cast requires every listed type to derive from TutorialStepSequence; any other
			// type throws here.
			step.stepSequenceScript = (TutorialStepSequence)s.AddComponent(steps[i]);
			foreach (FieldInfo f in steps[i].GetFields()) {
				if (f.FieldType == typeof(Image)) {
					GameObject h = ui(f.Name, s.transform);
					Image img = h.AddComponent<Image>();
					img.sprite = SceneBuilder.sprite("tutorial_" + f.Name);
					img.rectTransform.sizeDelta = new Vector2(200f, 200f);
					// "ighlighter" matches both "Highlighter" and "highlighter" in a field name.
					// Those images also get a TutorialHighlighter.
					if (f.Name.Contains("ighlighter")) h.AddComponent<TutorialHighlighter>();
					f.SetValue(step.stepSequenceScript, img);
					h.SetActive(false);
				} else if (f.FieldType == typeof(CanvasGroup)) {
					GameObject h = ui(f.Name, s.transform);
					h.AddComponent<Image>().sprite = SceneBuilder.sprite("tutorial_" + f.Name);
					// Unlike the Image children, these stay active; they are hidden only through
					// their inactive parent step.
					f.SetValue(step.stepSequenceScript, h.AddComponent<CanvasGroup>());
				}
			}
			SceneBuilder.button("Next", s.transform, flow.nextStep);
			flow.tutorialSteps[i] = step;
			// The step is deactivated only after all its children are built, so the whole subtree
			// starts hidden.
			s.SetActive(false);
		}
		Resources.Register("Prefabs/Tutorial/" + name, g);
	}

	static void appWallNode()
	{
		// This prefab and the two after it are registered at bare root paths, without the
		// "Prefabs/" prefix.
		GameObject g = ui("PalantirAppWallNode", null);
		PalantirAppWallNode node = g.AddComponent<PalantirAppWallNode>();
		node.appIcon = ui("AppIcon", g.transform).AddComponent<RawImage>();
		node.appTitle = SceneBuilder.text("AppTitle", g.transform, "");
		node.appDesc = SceneBuilder.text("AppDesc", g.transform, "");
		node.badgeContainer = (RectTransform)ui("Badge", g.transform).transform;
		node.badgeIcon = ui("BadgeIcon", node.badgeContainer).AddComponent<Image>();
		// A Button on the node's root forwards every tap on the node to node.OnClick.
		g.AddComponent<Button>().onClick.AddListener(node.OnClick);
		Resources.Register("PalantirAppWallNode", g);
	}

	static void appWall()
	{
		GameObject g = ui("PalantirAppWall", null);
		PalantirAppWall wall = g.AddComponent<PalantirAppWall>();
		GameObject dimmer = ui("WallDimmer", g.transform);
		wall.dimmer = dimmer.AddComponent<Image>();
		// The dimmer starts transparent and inactive.
		wall.dimmer.color = new Color(0f, 0f, 0f, 0f);
		dimmer.SetActive(false);
		// The banner rests where show() lands it, so the entries that loadData adds sit on it.
		wall.bannerRectTransform = (RectTransform)ui("WallBanner", g.transform).transform;
		wall.headerText = SceneBuilder.text("Header", wall.bannerRectTransform, "");
		GameObject content = ui("Content", wall.bannerRectTransform);
		wall.contentVerticalLayoutGroup = content.AddComponent<VerticalLayoutGroup>();
		wall.contentContentSizeFitter = content.AddComponent<ContentSizeFitter>();
		wall.badgeNew = SceneBuilder.sprite("badge_new");
		wall.badgeHot = SceneBuilder.sprite("badge_hot");
		Resources.Register("PalantirAppWall", g);
	}

	static void interstitial()
	{
		GameObject g = ui("PalantirInterstitial", null);
		PalantirInterstitial ad = g.AddComponent<PalantirInterstitial>();
		GameObject dimmer = ui("AdDimmer", g.transform);
		ad.dimmer = dimmer.AddComponent<Image>();
		ad.dimmer.color = new Color(0f, 0f, 0f, 0f);
		dimmer.SetActive(false);
		GameObject banner = ui("Banner", g.transform);
		ad.bannerRectTransform = (RectTransform)banner.transform;
		// The banner starts 1600 units to the right of its anchor.
		ad.bannerRectTransform.anchoredPosition = new Vector2(1600f, 0f);
		ad.banner = banner.AddComponent<RawImage>();
		banner.AddComponent<Button>().onClick.AddListener(ad.OnBannerClick);
		// The close button is a sibling of the banner, so it stays on the root and does not move
		// with the banner.
		SceneBuilder.button("CloseAd", g.transform, ad.hide);
		Resources.Register("PalantirInterstitial", g);
	}

	/// <summary>
	/// A DialogBox with its dimmer, title, body and buttons; DialogManager fills in the texts and
	/// the buttons' index and callback.
	/// </summary>
	static void dialog(string name, params string[] buttons)
	{
		GameObject g = ui(name, null);
		DialogBox box = g.AddComponent<DialogBox>();
		GameObject dimmer = ui("Dimmer", g.transform);
		// A black dimmer at 0.65 alpha.
		dimmer.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.65f);
		dimmer.AddComponent<CanvasGroup>();
		dimmer.AddComponent<DialogDimmer>();
		box.background = ui("Background", g.transform).AddComponent<Image>();
		box.titleLabel = SceneBuilder.text("Title", g.transform, "");
		box.bodyLabel = SceneBuilder.text("Body", g.transform, "");
		box.button = new DialogButton[buttons.Length];
		// Each button stores its position as buttonIndex and its box as parent. Its label is named
		// after it, so "Yes" gets "YesLabel".
		for (int i = 0; i < buttons.Length; i++) {
			GameObject b = ui(buttons[i], g.transform);
			b.AddComponent<Image>();
			DialogButton db = b.AddComponent<DialogButton>();
			db.buttonIndex = i;
			db.parent = box;
			db.buttonLabel = SceneBuilder.text(buttons[i] + "Label", b.transform, "");
			b.AddComponent<Button>().onClick.AddListener(db.OnClick);
			box.button[i] = db;
		}
		Resources.Register("Prefabs/UI/" + name, g);
	}
}
