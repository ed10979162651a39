/*
 * Shows or hides the whole menu panel, and fades a CanvasGroup to a target alpha while letting its
 * child buttons respond only at full opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuButtons : MonoBehaviour
{
    public Button playButton;
    public Button optionsButton;
    public Button cashShopButton;
    public Button[] characterSelectButton;
    public CanvasGroup groupCanvas;

    private Tweener groupCanvasTweener;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void setUiState(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
    public void setGroupCanvasAlpha(float v)
    {
        // Killing the previous fade first stops two tweens fighting over alpha when calls overlap.
        if (groupCanvasTweener != null)
        {
            groupCanvasTweener.Kill();
        }
        
        bool isInteractable = true;
        // Any alpha below 1, e.g. 0.5, disables every child button at once, before the fade even
        // starts.
        if (v < 1.0f)
        {
            isInteractable = false;
        }

        Button[] children = groupCanvas.gameObject.GetComponentsInChildren<Button>();
        if (children != null)
        {
            for (int i = 0; i < children.Length; i++)
            {
                children[i].interactable = isInteractable;
            }
        }

        groupCanvasTweener = groupCanvas.DOFade(v, 0.25f);
    }
}
