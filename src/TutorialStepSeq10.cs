/*
 * Final tutorial step: plays a pop-in and fade-out tween on the go image, then hides it and ends
 * the tutorial.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialStepSeq10 : TutorialStepSequence {

	public CanvasGroup goImage;

	private TutorialManager tutorialManager;

	// Use this for initialization
	void Start () {
		tutorialManager = TutorialManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void executeSequence() {
		goImage.alpha = 0f;
		goImage.gameObject.transform.localScale = Vector2.zero;

		Sequence seq = DOTween.Sequence();
		seq.Insert(0f, goImage.DOFade(1f, 0.1f));
		seq.Insert(0f, goImage.gameObject.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBounce));

		// At 3.2 s the image grows to 1.5 over 1 s while fading over 0.5 s, so the sequence lasts
		// 4.2 s before OnComplete runs.
		seq.Insert(3.2f, goImage.gameObject.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 1f).SetEase(Ease.OutExpo));
		seq.Insert(3.2f, goImage.DOFade(0f, 0.5f).SetEase(Ease.OutExpo));

		seq.OnComplete(() => {
			goImage.gameObject.SetActive(false);
			tutorialManager.endTutorial();
		});
	}

	public override float getSequenceTotalDuration() {
		return 0f;
	}

	public override void executeAction() {
		
	}
}
