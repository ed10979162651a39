/*
 * Loops a pulse on this object's Image, growing its size to 110% and back every half second for as
 * long as the object is enabled. OnEnable builds the sequence only when none exists. init kills
 * the current sequence, sets a new base size, then calls OnEnable to rebuild the pulse around that
 * size.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialHighlighter : MonoBehaviour
{

    Image highlight;
    Sequence seq;

    Vector2 originalSize;

    void Start()
    {

    }

    private void OnEnable()
    {
        // The base size is read only on the first enable; after that, only init replaces it.
        if (highlight == null)
        {
            highlight = gameObject.GetComponent<Image>();
            originalSize = highlight.rectTransform.sizeDelta;
        }

        if (seq == null)
        {
            seq = DOTween.Sequence();
            // Dividing by the global scale cancels it, so the pulse keeps its real speed: with a
            // global timeScale of 2, this sequence runs at 0.5.
            seq.timeScale = 1 / DOTween.timeScale;
            // A loop count of -1 repeats without end, until OnDestroy or init kills the sequence.
            seq = seq.SetLoops(-1);
            seq.Append(highlight.rectTransform.DOSizeDelta(originalSize * 1.1f, 0.25f, false).SetEase(Ease.InOutSine));
            seq.Append(highlight.rectTransform.DOSizeDelta(originalSize, 0.25f, false).SetEase(Ease.InOutSine));
            seq.Play();
        }
    }

    public void init(Vector2 startSize)
    {
        if (seq != null)
        {
            seq.Kill();
            seq = null;
        }

        if (highlight == null)
        {
            highlight = gameObject.GetComponent<Image>();
        }

        originalSize = startSize;
        highlight.rectTransform.sizeDelta = startSize;

        // seq is null at this point, so OnEnable builds a new pulse around startSize.
        OnEnable();
    }

    private void OnDestroy()
    {
        if (seq != null) seq.Kill();
    }

    void Update()
    {

    }
}
