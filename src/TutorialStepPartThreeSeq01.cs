/*
 * Last tutorial step: the sequence only reveals the highlighter, and the player action clicks the
 * post-game view-ad button, then ends the tutorial through TutorialManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialStepPartThreeSeq01 : TutorialStepSequence
{
  public Image highlighter;

  private TutorialManager tutorialManager;

  // Use this for initialization
  void Start()
  {
    tutorialManager = TutorialManager.Instance;
  }

  public override void executeSequence()
  {
    showTutorialSequence();
  }

  public override float getSequenceTotalDuration()
  {
    return 0;
  }

  public override void executeAction()
  {
    ButtonPostGameViewAd.Instance.OnClick();

    tutorialManager.endTutorial();
  }

  private void showTutorialSequence()
  {
    highlighter.gameObject.SetActive(true);
  }
}
