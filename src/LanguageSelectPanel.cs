/*
 * Language selection popup reachable through a static Instance, which each Awake overwrites with
 * its own object. showPanel scales the content in with a bounce while the dimmer darkens.
 * hidePanel slides the content up 3000 units and fades the dimmer, then moves the panel off screen
 * and deactivates it. Each method kills the other's sequence, so opening or closing mid-animation
 * does not leave two sequences running.
 */
using UnityEngine;
using DG.Tweening;

public class LanguageSelectPanel : PopupPanel
{
    private static LanguageSelectPanel instance = null;

    public bool isOpened { get; private set; }

    public static LanguageSelectPanel Instance
    {
        get
        {
            return instance;
        }
    }

    Sequence openPanelSeq = null;
    Sequence hidePanelSeq = null;
    RectTransform contentNodeRect;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    public override void showPanel()
    {
        if (hidePanelSeq != null)
            hidePanelSeq.Kill(false);

        // Cached here on open because hidePanel reuses it.
        contentNodeRect = (RectTransform)contentNode.transform;
        gameObject.SetActive(true);

        RectTransform rectTransform =(RectTransform)gameObject.transform;

        contentNodeRect.transform.localScale = Vector3.zero;
        // Undoes the 3000-unit offset applied to the content and to the panel by the last
        // hidePanel.
        contentNodeRect.anchoredPosition = Vector2.zero;

        rectTransform.anchoredPosition = Vector2.zero;

        Sequence openSequence = DOTween.Sequence();
        openSequence.Insert(0, dimmer.DOColor(Color.black, 0.5f));
        openSequence.Insert(0, contentNodeRect.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce));
        openPanelSeq = openSequence;

        DialogManager.registerSecondaryDialog(this);

        isOpened = true;
    }

    public override void hidePanel()
    {
        if (openPanelSeq != null)
            openPanelSeq.Kill(false);

        RectTransform rectTransform = gameObject.transform as RectTransform;

        Sequence hidSeq = DOTween.Sequence();
        // The slide and fade share a 0.5 s start at time 0, so both finish together before the
        // completion callback runs.
        hidSeq.Insert(0, contentNodeRect.DOAnchorPos(new Vector2(0, 3000), 0.5f, false));
        hidSeq.Insert(0, dimmer.DOFade(0, 0.5f));
        hidSeq.OnComplete(() =>
            {
                rectTransform.anchoredPosition = new Vector2(0, 3000);
                gameObject.SetActive(false);
            }
        );
        hidePanelSeq = hidSeq;

        DialogManager.unregisterSecondaryDialog(this);

        isOpened = false;
    }

    public void closeDialog()
    {
        hidePanel();
    }
}
