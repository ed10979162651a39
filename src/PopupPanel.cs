/*
 * Shows and hides a modal popup with DOTween animations, registering it with DialogManager while
 * it is visible. showPanel fades the dimmer in and scales the content node up from zero. hidePanel
 * fades the whole canvas group out and deactivates the object when the fade ends. Both methods
 * share the two tweener fields, so either call first stops whatever animation the other left
 * running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupPanel : MonoBehaviour, SecondaryDialog
{

	public GameObject contentNode;
	public Image dimmer;
	public CanvasGroup canvasGroup;
	private Vector3 endPos;

	protected Tweener contentNodeTweener;
	protected Tweener dimmerTweener;


	void Start()
	{

	}

	void OnDestroy() { 
		DialogManager.unregisterSecondaryDialog(this);
	}

	public virtual void showPanel()
	{
		// Killing the earlier tweens matters when a show interrupts a hide: a plain Kill does not
		// run OnComplete, so the pending deactivation is dropped.
		if (contentNodeTweener != null) {
			contentNodeTweener.Kill();
		}
		if (dimmerTweener != null) {
			dimmerTweener.Kill();
		}
		DialogManager.registerSecondaryDialog(this);
        dimmer.color = new Color(0.11f, 0.11f, 0.14f, 0f);
        // A previous hide faded the canvas group to 0, so alpha is restored here.
        canvasGroup.alpha = 1;
		gameObject.SetActive(true);
		dimmerTweener = dimmer.DOFade(0.65f, 0.15f);
        contentNode.transform.localScale = Vector3.zero;
		contentNodeTweener = contentNode.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        

	}

	public virtual void hidePanel()
	{
		if (contentNodeTweener != null)
		{
			contentNodeTweener.Kill();
		}
		if (dimmerTweener != null)
		{
			dimmerTweener.Kill();
		}
		DialogManager.unregisterSecondaryDialog(this);
		// The fade is stored in contentNodeTweener so that a later showPanel can kill it.
		contentNodeTweener = canvasGroup.DOFade(0.0f, 0.2f).OnComplete(() => { gameObject.SetActive(false); });
	}

	public void closeDialog()
	{
		hidePanel();
	}
}
