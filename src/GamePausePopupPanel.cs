/*
 * Shows a pause popup that pauses the game and, when dismissed, plays a 3‑2‑1 countdown before the
 * game resumes. showPanel saves the current game state in originalState and switches it to Paused,
 * but only when no countdown sequence exists. hidePanel builds that countdown sequence. Its
 * completion callback fades the panel out, clears the sequence, restores the saved state and tells
 * GameManager to unpause. isPopupActive blocks a repeated showPanel while the popup is up.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// this class governs the game menu popup 
/// </summary>
public class GamePausePopupPanel : PopupPanel {

    public Text pauseTextLabel;
    public Image buttonImage;
    public TextMeshProUGUI textLabel;

    GameState originalState;
    private Sequence hiddenCountDownSeq;
    private bool isPopupActive = false;

    public override void showPanel()
    {
		if (isPopupActive || GameManager.Instance.isGameOverAnimationPlaying) {
			return;
		}

		if (contentNodeTweener != null) {
			contentNodeTweener.Kill ();
		}

		if (dimmerTweener != null) {
			dimmerTweener.Kill ();
		}

		AudioManager.Instance.pauseDedicatedClip (0);
		// A non-null sequence means the popup is reopened during the resume countdown. Killing it
		// skips onResumeCountDownComplete, so the game stays paused and originalState keeps the
		// value saved on the first open instead of being overwritten with Paused.
		if (hiddenCountDownSeq != null) {
			hiddenCountDownSeq.Kill ();
		} else {
			if (GameManager.Instance.gameStats != null) {
				originalState = GameManager.Instance.gameStats.gameState;
				GameManager.Instance.gameStats.gameState = GameState.Paused;
			}
            
            GameManager.Instance.onPauseGameFromPausePopup(true);
			dimmer.color = new Color (0, 0, 0, 0);
            dimmerTweener = dimmer.DOFade(1, 0.15f);
        }

		DialogManager.registerSecondaryDialog (this);

		pauseTextLabel.text = LocalizationManager.Instance.getText ("Paused");
		pauseTextLabel.gameObject.SetActive (true);
		buttonImage.gameObject.SetActive (true);
		textLabel.gameObject.SetActive (false);
		this.canvasGroup.alpha = 1;
		this.gameObject.SetActive (true);
		contentNode.transform.localScale = Vector3.zero;
		contentNodeTweener = contentNode.transform.DOScale (Vector3.one, 0.2f).SetEase (Ease.OutBack);
        isPopupActive = true;
	}

    public override void hidePanel()
    {
		// Ignore close requests while the countdown runs, so it cannot be restarted halfway.
		if (hiddenCountDownSeq != null && hiddenCountDownSeq.IsPlaying()) {
			return;
		}

		if (contentNodeTweener != null) {
			contentNodeTweener.Kill ();
		}

		if (dimmerTweener != null) {
			dimmerTweener.Kill ();
		}
		DialogManager.unregisterSecondaryDialog(this);

        hiddenCountDownSeq = DOTween.Sequence();
        pauseTextLabel.gameObject.SetActive(false);
        buttonImage.gameObject.SetActive(false);
        textLabel.gameObject.SetActive(true);
        textLabel.text = "3";
        textLabel.fontSize = 100;
        // Each tween grows the font from 100 to 340 over one second. They are inserted at 0, 1 and
        // 2 seconds, so they play back to back, and each completion swaps in the next digit at
        // size 100: 3, 2, 1 over three seconds.
        hiddenCountDownSeq.Insert(0, DOTween.To(() => textLabel.fontSize, x => textLabel.fontSize = x, 340f, 1f).SetEase(Ease.OutCirc).OnComplete(
			() => {
                textLabel.text = "2";
                textLabel.fontSize = 100;
            }
        ));
        hiddenCountDownSeq.Insert(1, DOTween.To(() => textLabel.fontSize, x => textLabel.fontSize = x, 340f, 1f).SetEase(Ease.OutCirc).OnComplete(
			() => {
                textLabel.text = "1";
                textLabel.fontSize = 100;
            }
        ));
        hiddenCountDownSeq.Insert(2, DOTween.To(() => textLabel.fontSize, x => textLabel.fontSize = x, 340f, 1f).SetEase(Ease.OutCirc));
		hiddenCountDownSeq.OnComplete(onResumeCountDownComplete);
        hiddenCountDownSeq.Play();

        // Cleared when the countdown starts, not when it ends, so showPanel can reopen the popup
        // during the countdown.
        this.isPopupActive = false;
    }

    private void onResumeCountDownComplete()
    {
		contentNodeTweener = canvasGroup.DOFade (0, 0.2f).OnComplete(() =>
		{
			gameObject.SetActive(false);
		});

        // Nulling the sequence makes the next showPanel take the save-state-and-pause branch
        // again.
        hiddenCountDownSeq = null;
		AudioManager.Instance.playDedicatedClip (0);
		if (GameManager.Instance.gameStats != null) {
			GameManager.Instance.gameStats.gameState = originalState;
		}
        GameManager.Instance.onPauseGameFromPausePopup(false);
	}
}
