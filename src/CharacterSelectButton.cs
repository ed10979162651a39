/*
 * Drives one character tile in the character selection menu. It loads the character's data for its
 * uid and element, maps unlock and selection status to one of five button states, and sets the
 * button sprite, label and coin icon to match. Clicks are routed by state to equipping, opening
 * the cash shop, or a confirm dialog whose callback unlocks the character or opens an external
 * page. refreshSelectButton must run before OnClick or updateState, because it fills the cached
 * player data manager, panel and character data they use. Equipping one button demotes any other
 * Equipped button in the panel's active group.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CharacterSelectButton : MonoBehaviour
{
    /// <summary>
    /// Display and click behaviour of the button; updateState derives it from unlock status, the
    /// selected character and the character's unlock method.
    /// </summary>
    public enum ButtonState
    {
        CoinBuyable,
        IAPBuyable,
        UserActionable,
        Unequipped,
        Equipped
    }

    public ButtonState buttonState { get; private set; }

    /// <summary>
    /// Together with characterUid this identifies the character in every PlayerDataManager lookup,
    /// selection and unlock.
    /// </summary>
    public GameElement element;
    public int characterUid;

    public Image charImage;
    public Image buttonImage;
    public Image coinImage;
    public Text buttonLabel;

    public Sprite coinBuyableButtonSprite;
    public Sprite cashBuyableButtonSprite;
    public Sprite userActionableButtonSprite;
    public Sprite equippedButtonSprite;
    public Sprite unequippedButtonSprite;

    private CharacterData cData;
    private PlayerDataManager pdm;
    private CharacterSelectPanel cPanel;
    /// <summary>
    /// Attack clips for the character's gender and physique; one is picked at random each time the
    /// jump animation reaches its lift-off frame.
    /// </summary>
    private AudioClip[] animationAudioClip;

    /// <summary>
    /// Built on the first animation and kept alive so later calls only restart it.
    /// </summary>
    private Sequence charImageSeq = null;
    /// <summary>
    /// Loaded from a Resources folder named after the character's sprite name; indices 1 and 4 are
    /// read, so the sheet needs at least five sprites.
    /// </summary>
    private Sprite[] charImageSprite = null;

    /// <summary>
    /// The spiral image and particle system are created per unlock effect, then destroyed and
    /// nulled when the spiral sequence completes.
    /// </summary>
    private Image charImageSpiralEffect;
    private Sequence charSpiralSeq = null;
    private ParticleSystem charImagePfx;
	// Use this for initialization
	void Start ()
    {        
        // The initial state comes from saved player data as soon as the button starts.
        refreshSelectButton();
	}

    /// <summary>
    /// Plays a short jump: sprite frame 1, frame 4 with a sound at 0.1 s, rise to y 160 over 0.2 s,
    /// drop to y 115 over 0.15 s, frame 1 again at 0.45 s, then a 0.1 s pause, looped three times.
    /// With isEffect it also spawns a particle burst and a spiral image that grows in, spins and
    /// fades over about 5 seconds.
    /// </summary>
    public void animateCharacterImage(bool isEffect)
    {
        if (charImageSeq == null)
        {
            charImageSprite = Resources.LoadAll<Sprite>("Sprites/Characters/" + cData.gameSpriteName);

            // Only the x of the start position is reused; the y targets 160 and 115 are absolute,
            // so the jump ends at y 115 whatever the starting y was.
            Vector2 origin = charImage.rectTransform.anchoredPosition;
            
            charImageSeq = DOTween.Sequence();
            // With auto-kill on, the finished sequence would be destroyed and the Restart in the
            // else branch would act on a dead tween.
            charImageSeq.SetAutoKill(false);
            charImageSeq.SetLoops(3);
            charImageSeq.InsertCallback(0, () =>
                {
                    charImage.sprite = charImageSprite[1];
                });
            charImageSeq.InsertCallback(0.1f, () =>
                {
                    charImage.sprite = charImageSprite[4];
                    playAnimationAudioClip();
                });
            charImageSeq.Insert(0.1f, charImage.rectTransform.DOAnchorPos(new Vector2(origin.x, 160f), 0.2f));
            charImageSeq.Insert(0.3f, charImage.rectTransform.DOAnchorPos(new Vector2(origin.x, 115f), 0.15f));
            charImageSeq.InsertCallback(0.45f, () =>
                {
                    charImage.sprite = charImageSprite[1];
                });
            charImageSeq.AppendInterval(0.1f);
            charImageSeq.Play();            
        }
        else
        {
            // Later calls replay the cached sequence from its start, so the sprite sheet is loaded
            // only once per button.
            charImageSeq.Restart(true);
        }

        if (isEffect)
        {
            // Completing a still-running spiral fires its OnComplete, which destroys the previous
            // spiral and particle objects before new ones are created.
            if (charSpiralSeq != null)
            {              
                charSpiralSeq.Complete();
            }

            GameObject pfx = MojoHelper.Instance.createGameObjectPrefab("Prefabs/ParticleEffects/CharacterUnlocked", transform);
            charImagePfx = pfx.GetComponent<ParticleSystem>();

            GameObject go = MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/CharacterSelectSpiral", transform);
            // First among siblings, the spiral draws behind the button's other children; it starts
            // centered at zero scale.
            go.transform.SetAsFirstSibling();
            go.transform.localScale = Vector3.zero;
            ((RectTransform)go.transform).anchoredPosition = Vector2.zero;
            charImageSpiralEffect = go.GetComponent<Image>();
            charImageSpiralEffect.color = new Color(1, 1, 1, 0.8f);

            charSpiralSeq = DOTween.Sequence();
            charSpiralSeq.SetAutoKill(true);
            charSpiralSeq.InsertCallback(0, () =>
                {
                    charImagePfx.Stop();
                    charImagePfx.Play();
                });
            charSpiralSeq.Append(charImageSpiralEffect.rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack));
            charSpiralSeq.Append(charImageSpiralEffect.DOFade(0, 5));
            // Inserted at time 0, the 5-second rotation runs alongside the 0.2 s scale-in and the
            // following 5 s fade, so the spin ends just before the 5.2 s total.
            charSpiralSeq.Insert(0, charImageSpiralEffect.rectTransform.DOLocalRotate(new Vector3 (0, 0, -180), 5, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
            // Clearing the references lets a later call create fresh effect objects.
            charSpiralSeq.OnComplete(() =>
                {
                    Destroy(charImageSpiralEffect.gameObject);
                    charImageSpiralEffect = null;

                    Destroy(charImagePfx.gameObject);
                    charImagePfx = null;
                });
        }
    }

    protected void playAnimationAudioClip()
    {
        if (animationAudioClip != null)
        {
            // The integer overload of Random.Range excludes its upper bound, so each clip in the
            // array is equally likely.
            AudioManager.playOneShot(animationAudioClip[Random.Range(0,animationAudioClip.Length)]);
        }
    }

    /// <summary>
    /// Used for menus.
    /// When a new character is purchased the panel is refreshed which in turn
    /// cause all the buttons to refresh to make sure the reflect the correct state.
    /// </summary>
    public void refreshSelectButton()
    {
        // Singletons and character data are re-read on every refresh so a refresh after a purchase
        // sees current values.
        pdm = PlayerDataManager.Instance;
        cPanel = CharacterSelectPanel.Instance;
        cData = pdm.getCharacterData(characterUid, element);

        animationAudioClip = CharacterNode.getAudioClipAttackForCharacterArchetype(cData.gender, cData.physique);

        updateState();
    }
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Equipped does nothing; Unequipped selects the character at once and plays the jump without
    /// effects; the other states open the shop or a confirmation dialog, and any unlocking happens
    /// in the dialog callback.
    /// </summary>
    public void OnClick()
    {
        switch (buttonState)
        {
            case ButtonState.Equipped:
                break;
            case ButtonState.Unequipped:
                // updateState then recomputes the state from player data that selectCharacter has
                // just changed, and its Equipped branch demotes the previously equipped button.
                buttonState = ButtonState.Equipped;
                pdm.selectCharacter(element, characterUid);
                updateState();
                animateCharacterImage(false);
                break;
            case ButtonState.IAPBuyable:
                // Open shop panel
                MenuStateMainMenu.Instance.menuButtons.cashShopButton.onClick.Invoke();
                break;
            case ButtonState.CoinBuyable:
                // Open dialog to confirm spending coins
                string confirmDiag = LocalizationManager.Instance.getText("DiagUnlockChar");
                // The localized text's <value> placeholder becomes the coin cost, so a cost of 500
                // shows 500 in the message.
                confirmDiag = confirmDiag.Replace("<value>", cData.cost.ToString());
                // onCoinBuyClicked acts only on button index 1, the second label, YES.
                DialogManager.Instance.showMessageDualButtons(string.Empty,
                    confirmDiag, "NO", "YES", onCoinBuyClicked);

                break;
            case ButtonState.UserActionable:
                confirmDiag = LocalizationManager.Instance.getText("DiagSecretChar");
                DialogManager.Instance.showMessageDualButtons(string.Empty,
                    confirmDiag, "NO", "YES", onLureDiagClicked);
                break;
        }
    }

    /// <summary>
    /// Only stores the state; the visuals change only when updateState runs, and updateState
    /// recomputes the state from player data anyway.
    /// </summary>
    public void setState(ButtonState _state)
    {
        buttonState = _state;
    }

    /// <summary>
    /// Update this button based on the character being displayed.
    /// </summary>
	private void updateState()
	{
	    // Unlocked characters show in full colour, locked ones as a black silhouette.
	    if (pdm.isCharacterUnlocked(characterUid) == true)
	    {
	        charImage.color = Color.white;

            // Character is unlocked but also check if it is equipped.
	        if (pdm.getSelectedCharacter(element) == characterUid)
	        {
	            buttonState = ButtonState.Equipped;
	        }
	        else
	        {
	            buttonState = ButtonState.Unequipped;
	        }
	    }
	    else
	    {
	        charImage.color = Color.black;

            // If the unlock method matches none of the three checks, buttonState keeps its
            // previous value.
            if (cData.unlockMethod == CharacterData.UnlockMethod.CoinPurchase)
            {
                buttonState = ButtonState.CoinBuyable;
            }
            else if (cData.unlockMethod == CharacterData.UnlockMethod.IAP)
            {
                buttonState = ButtonState.IAPBuyable;
            }
            else if (cData.unlockMethod == CharacterData.UnlockMethod.UserAction)
            {
                buttonState = ButtonState.UserActionable;
            }              
        }

	    switch (buttonState)
	    {
            case ButtonState.Equipped:
                buttonImage.sprite = equippedButtonSprite;
                buttonLabel.gameObject.SetActive(false);
                coinImage.gameObject.SetActive(false);

                // Make sure to update the other buttons to indicate they are not equipped
                CharacterSelectButton[] charbuttons = cPanel.getCharacterSelectButtonsInPanel();
                if (charbuttons != null)
                {
                    for (int i = 0; i < charbuttons.Length; i++)
                    {
                        if (charbuttons[i].buttonState == ButtonState.Equipped
                        && charbuttons[i].characterUid != characterUid)
                        {
                            charbuttons[i].setState(ButtonState.Unequipped);
                            charbuttons[i].updateState();
                        }
                    }
                }
                break;
            case ButtonState.Unequipped:
                buttonImage.sprite = unequippedButtonSprite;
                buttonLabel.gameObject.SetActive(true);
                buttonLabel.text = "USE";
                coinImage.gameObject.SetActive(false);
                break;
            case ButtonState.IAPBuyable:
                buttonImage.sprite = cashBuyableButtonSprite;
                buttonLabel.gameObject.SetActive(false);
                coinImage.gameObject.SetActive(false);
                break;
            case ButtonState.CoinBuyable:
                buttonImage.sprite = coinBuyableButtonSprite;
                buttonLabel.gameObject.SetActive(true);
                buttonLabel.text = cData.cost.ToString();
                coinImage.gameObject.SetActive(true);
                break;
            case ButtonState.UserActionable:
                buttonImage.sprite = userActionableButtonSprite;
                buttonLabel.gameObject.SetActive(false);
                coinImage.gameObject.SetActive(false);
                break;
            default:
                break;
        }        
	}
	
    /// <summary>
    /// Result 0 means success, -1 shows the not-enough-coins message, and any other value a generic
    /// error. On success the button becomes Unequipped rather than equipped, the panel's revive
    /// display is refreshed, and the jump plays with the unlock effects.
    /// </summary>
    private void onCoinBuyClicked(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 1)
        {
            int ret = pdm.unlockCharacter(characterUid, element, false);
            if (ret == 0)
            {
                AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiCosmeticUnlocked);
                this.setState(CharacterSelectButton.ButtonState.Unequipped);
                this.updateState();
                CharacterSelectPanel.Instance.updateReviveText();
                this.animateCharacterImage(true);                
            }
            else if (ret == -1)
            {
                DialogManager.Instance.showMessage(string.Empty,
                    LocalizationManager.Instance.getText("DiagUnlockFailCoins"));
            }
            else
            {
                DialogManager.Instance.showMessage(string.Empty,
                    LocalizationManager.Instance.getText("DiagErrorTry"));
            }
        }
    }

    /// <summary>
    /// Confirming opens an external web page in the system browser; nothing is unlocked here.
    /// </summary>
    private void onLureDiagClicked(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 1)
        {
			Application.OpenURL("https://www.facebook.com/examplegamestudio");
        }
    }
}
