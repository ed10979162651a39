/*
 * Loops a punch-scale pulse on the attached Image forever: a 2 s wait, a 2 s pulse and a 4 s wait,
 * so each cycle lasts 8 s. Enabling the object resumes the loop and disabling it pauses it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Logo : MonoBehaviour
{
    private Image image;

    Sequence seq;
    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        if (image != null)
        {
            seq = DOTween.Sequence();
            seq.AppendInterval(2.0f);
            seq.Append(image.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.0f), 2.0f, 5, 1.0f));
            seq.AppendInterval(4.0f);
            seq.SetLoops(-1);
            seq.SetAutoKill(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnEnable()
    {
        // OnEnable runs before Start on first activation, so seq is still null then.
        if (seq != null)
        {
            seq.Play();
        }
    }
    void OnDisable()
    {
        if (seq != null)
        {
            seq.Pause();
        }
    }
}
