/*
 * Singleton panel that shows one element's group of character buttons together with the player's
 * revive chance and progress toward the next revive level. showPanel activates the group for the
 * element, refreshes its buttons and the revive readout, animates the content in and registers
 * itself as a secondary dialog; hidePanel animates it off-screen and unregisters it. Buttons call
 * back into getCharacterSelectButtonsInPanel and updateReviveText, so the button lookup depends on
 * the elementCategory set by the last showPanel. The open and hide animations kill each other, so
 * only the latest one runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Single instance panel that shows the characters of one element
/// and the player's revive chance.
/// </summary>
public class CharacterSelectPanel : MonoBehaviour,  SecondaryDialog
{
    /// <summary>
    /// Set in Awake to the most recently awakened panel; the buttons reach the panel through it.
    /// </summary>
    public static CharacterSelectPanel Instance
    {
        get { return CharacterSelectPanel.instance; }
    }

    public Image dimmer;
    public RectTransform contentNode;

    public RectTransform redPanel;
    public RectTransform greenPanel;
    public RectTransform bluePanel;

    public Slider reviveMeter;
    public Text reviveChanceText;
    public Text reviveNextLevelText;

    /// <summary>
    /// Chooses which of the three group panels is active and which buttons
    /// getCharacterSelectButtonsInPanel returns.
    /// </summary>
    public GameElement elementCategory { get; private set; }
    public bool isOpened { get; private set; }
    private static CharacterSelectPanel instance = null;

    private Sequence openPanelSeq = null;
    private Sequence hidePanelSeq = null;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void showPanel(GameElement _elementCategory)
    {
        if (hidePanelSeq != null)
        {
            // Killing without completing skips the hide's OnComplete, which would otherwise move
            // the reopened panel back off-screen.
            hidePanelSeq.Kill(false);
        }

        CoinWalletPanel.Instance.switchToCanvas(true);

        updateReviveText();

        elementCategory = _elementCategory;
        switch (elementCategory)
        {
            case GameElement.RED:
                redPanel.gameObject.SetActive(true);
                greenPanel.gameObject.SetActive(false);
                bluePanel.gameObject.SetActive(false);
                break;
            case GameElement.GREEN:
                redPanel.gameObject.SetActive(false);
                greenPanel.gameObject.SetActive(true);
                bluePanel.gameObject.SetActive(false);
                break;
            case GameElement.BLUE:
                redPanel.gameObject.SetActive(false);
                greenPanel.gameObject.SetActive(false);
                bluePanel.gameObject.SetActive(true);
                break;
        }
        // This must follow the element switch, because the button lookup reads elementCategory.
        refreshCharacterSelectButtonsInActivePanel();

        // The panel returns to the origin, since hiding leaves it at y 3000, and the content
        // starts at zero scale before bouncing up to full size.
        RectTransform rectT = (RectTransform)gameObject.transform;
        contentNode.localScale = Vector3.zero;
        contentNode.anchoredPosition = Vector2.zero;
        rectT.anchoredPosition = Vector2.zero;

        Sequence seq = DOTween.Sequence();
        seq.Insert(0, dimmer.DOColor(Color.black, 0.5f));
        seq.Insert(0, contentNode.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce));
        openPanelSeq = seq;

        DialogManager.registerSecondaryDialog(this);

        isOpened = true;
    }

    public void hidePanel()
    {
        if (openPanelSeq != null)
        {
            openPanelSeq.Kill(false);
        }

        CoinWalletPanel.Instance.switchToCanvas(false);

        RectTransform rectTransform = (RectTransform)gameObject.transform;

        // The content slides to y 3000 and the dimmer fades over 0.5 s; only when that finishes is
        // the whole panel moved to y 3000, keeping it out of view while closed.
        hidePanelSeq = DOTween.Sequence();
        hidePanelSeq.Insert(0, contentNode.DOAnchorPos(new Vector2(0, 3000f), 0.5f));
        hidePanelSeq.Insert(0, dimmer.DOFade(0f, 0.5f));
        hidePanelSeq.OnComplete(() =>
            {
                rectTransform.anchoredPosition = new Vector2(0, 3000f);
            });


        DialogManager.unregisterSecondaryDialog(this);

        isOpened = false;
    }

    /// <summary>
    /// Returns the buttons under the active element's group, or null if elementCategory matches
    /// none of the three; GetComponentsInChildren without arguments skips inactive objects.
    /// </summary>
    public CharacterSelectButton[] getCharacterSelectButtonsInPanel()
    {
        RectTransform rt = null;

        switch (elementCategory)
        {
            case GameElement.RED:
                rt = redPanel;
                break;
            case GameElement.GREEN:
                rt = greenPanel;
                break;
            case GameElement.BLUE:
                rt = bluePanel;
                break;
        }

        if (rt != null)
        {
            return rt.GetComponentsInChildren<CharacterSelectButton>();
        }

        return null;
    }

    public void refreshCharacterSelectButtonsInActivePanel()
    {
        CharacterSelectButton[] charButtons = getCharacterSelectButtonsInPanel();
        if (charButtons != null)
        {
            for (int i = 0; i < charButtons.Length; i++)
            {
                charButtons[i].refreshSelectButton();
            }
        }
    }

    /// <summary>
    /// The secondary dialog close path, which also restores the main menu buttons' canvas alpha to
    /// 1.
    /// </summary>
    public void closeDialog()
    {
        hidePanel();
        MenuStateMainMenu.Instance.menuButtons.setGroupCanvasAlpha(1.0f);
    }

    public void updateReviveText()
    {
        // Update the Revive chance and progress

        string reviveChance = LocalizationManager.Instance.getText("ReviveChance");
        string nextRevive = LocalizationManager.Instance.getText("ReviveTillNext");

        PlayerDataManager pdm = PlayerDataManager.Instance;

        float reviveChanceFloat = pdm.getReviveChance();
        // The raw float is inserted with a percent sign, so 12.5 shows as 12.5%.
        reviveChance = reviveChance.Replace("<value>", reviveChanceFloat + "%");

        int totalNeeded = pdm.getTotalCharactersNeededForNextReviveLevel();
        int charsToNext = pdm.getCharactersToNextReviveLevel();

        // Example: 5 needed with 2 to go gives 3 / 5 and a meter of 0.6. Max keeps the count at
        // zero if charsToNext exceeds totalNeeded.
        int currChars = Mathf.Max(0, totalNeeded - charsToNext);

        // Either count at zero shows MAXED. The meter is then full in both cases: totalNeeded 0
        // sets it to 1, and charsToNext 0 makes currChars equal totalNeeded.
        if (charsToNext == 0 || totalNeeded == 0)
        {
            nextRevive = "MAXED";
        }
        else
        {
            nextRevive = nextRevive.Replace("<value>", currChars + " / " + totalNeeded);
        }


        reviveChanceText.text = reviveChance;
        reviveNextLevelText.text = nextRevive;

        reviveMeter.value = (totalNeeded == 0) ? 1f : (float)currChars / (float)totalNeeded;

    }
}
