/*
 * Shows and hides one tutorial panel and hands timing to its attached TutorialStepSequence.
 * showStep fades the panel in, starts the sequence once the panel is fully visible, then waits for
 * the sequence's reported duration plus endDelay before calling back. hideStep fades the panel out
 * and deactivates it. Both reuse one DOTween sequence, so each call kills the other's pending
 * callback.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TutorialStep : MonoBehaviour
{
  public CanvasGroup canvasGroup;

  public float startDelay;

  public float endDelay;

  public bool isAuto;

  public TutorialStepSequence stepSequenceScript;

  private Sequence seq;

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  public void showStep(Action onComplete)
  {
    if (seq != null)
    {
      seq.Kill(false);
    }

    canvasGroup.alpha = 0f;

    gameObject.SetActive(true);

    seq = DOTween.Sequence();

    // If timeScale = 0, then timeScale of sequence is Infinity.
    seq.timeScale = 1 / DOTween.timeScale;

    seq.Insert(startDelay, canvasGroup.DOFade(1, 0.5f));

    if (stepSequenceScript != null)
    {
      seq.InsertCallback(startDelay + 0.5f, () =>
      {
        stepSequenceScript.executeSequence();
      });

      // The interval starts at the sequence end, startDelay + 0.5. For example, startDelay 1,
      // endDelay 2 and duration 0 call onComplete at 3.5 s.
      seq.AppendInterval(stepSequenceScript.getSequenceTotalDuration() + endDelay);
    }
    else
    {
      MojoHelper.LogError("stepSequenceScript not assigned.");
    }

    seq.OnComplete(() =>
    {
      onComplete();
    });
  }

  public void hideStep(Action onComplete = null)
  {
    if (seq != null)
    {
      seq.Kill(false);
    }

    seq = DOTween.Sequence();

    // If timeScale = 0, then timeScale of sequence is Infinity.
    seq.timeScale = 1 / DOTween.timeScale;

    seq.Append(canvasGroup.DOFade(0, 0.35f));

    seq.OnComplete(() =>
    {
      if (onComplete != null)
      {
        onComplete();
      }

      gameObject.SetActive(false);
    });
  }

  public void executeAction()
  {
    if (stepSequenceScript != null)
    {
      stepSequenceScript.executeAction();
    }
  }
}
