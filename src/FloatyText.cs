/*
 * Shows a text label that rises two units over one second, fades out in its last 0.2 seconds, then
 * returns itself to GamePooler for reuse.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class FloatyText : MonoBehaviour
{

    public TextMeshPro textLabel;
    Sequence moveSeq;

    // Use this for initialization
    void Start()
    {

    }

    public void OnSpawned()
    {
        
        this.textLabel.color = Color.white;
    }

    public void init(string text, Vector3 startPos)
    {
        // Killing the old sequence keeps its completion callback from despawning this object
        // mid-run.
        if(moveSeq != null) {
            moveSeq.Kill();
        }

        this.textLabel.text = text;
        this.textLabel.color = Color.white;
        this.gameObject.transform.position = startPos;

        Vector3 moveTo = startPos + new Vector3(0, 2, 0);
        moveSeq = DOTween.Sequence();
        moveSeq.Insert(0, textLabel.transform.DOMove(moveTo, 1).SetEase(Ease.InCubic));
        // Starting at 0.8 s for 0.2 s, the fade ends with the move at 1 s.
        moveSeq.Insert(0.8f, textLabel.DOFade(0, 0.2f).SetEase(Ease.InCubic));
        moveSeq.OnComplete(
            () => GamePooler.Instance.despawnFloatyText(this)
        );
    }
}
