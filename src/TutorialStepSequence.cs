/*
 * Base hooks a step calls to run, time and act; the defaults do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialStepSequence : MonoBehaviour
{
  virtual public void executeSequence()
  {

  }

  virtual public float getSequenceTotalDuration()
  {
    return 0;
  }

  virtual public void executeAction()
  {

  }
}
