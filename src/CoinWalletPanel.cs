using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows the player's coins. Moves to the overlay canvas while a panel that dims the menu is open,
/// so the wallet stays visible above the dimmer.
/// </summary>
public class CoinWalletPanel : MonoBehaviour {

	public Text coinLabel;
	public Transform defaultCanvas;
	public Transform overlayCanvas;

	private Tweener punchTweener;
	private int shownCoins;

	private static CoinWalletPanel instance = null;

	public static CoinWalletPanel Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	void Start() {
		updateLabel(false);
	}

	void Update() {
		// A coin unlock spends without calling updateLabel; credits refresh through it, on their own timing.
		if(PlayerDataManager.Instance.securePlayerData.coins < shownCoins) updateLabel(false);
	}

	/// <summary>
	/// isAnimate adds a bump and the wallet sound.
	/// </summary>
	public void updateLabel(bool isAnimate) {
		shownCoins = PlayerDataManager.Instance.securePlayerData.coins;
		coinLabel.text = shownCoins.ToString();

		if(isAnimate) {
			if(punchTweener != null) punchTweener.Complete();
			punchTweener = coinLabel.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0f), 0.3f, 5, 1f);
			AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxWalletUpdate);
		}
	}

	public void switchToCanvas(bool isOverlay) {
		Transform canvas = isOverlay ? overlayCanvas : defaultCanvas;
		if(canvas != null) {
			transform.SetParent(canvas);
		}
	}
}
