/*
 * First tutorial step: releases enemies and spawns wave pattern 1, a single row using RED. When
 * the first queued enemy falls to y -7.6, it freezes enemies, spotlights that enemy, slides the
 * mask down to the hero, then shows highlighters and a textbox. executeAction taps RED in lane 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialStepSeq01 : TutorialStepSequence
{
  public Image characterHighlighterEnemy;

  public Image characterHighlighterHero;

  public Image textbox;

  private StageManager stageManager;

  private TutorialManager tutorialManager;

  // Use this for initialization
  void Start()
  {
    stageManager = StageManager.Instance;

    tutorialManager = TutorialManager.Instance;
  }

  // Update is called once per frame
  void Update()
  {

  }

  public override void executeSequence()
  {
    stageManager.enemyTimeScale = 1;

    stageManager.setPatternData(tutorialManager.getTutorialWavePattern(1), tutorialManager.getTutorialWavePatternElements(1));
    stageManager.onEmit();

    StartCoroutine(showSingleMonsterKillTutorialSequence(-7.6f));
  } 

  public override float getSequenceTotalDuration()
  {
    return 0;
  }

  public override void executeAction()
  {
    GameManager.Instance.playerObject.OnTap(GameElement.RED, 0);
  }
  
  private IEnumerator showSingleMonsterKillTutorialSequence(float stopMonsterAtY)
  {
    StageManager stageManager = StageManager.Instance;

    EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();

    // Nothing happens if onEmit queued no enemy.
    if (firstEnemy != null) 
    {
      yield return new WaitUntil(()=> {        
        return firstEnemy.transform.localPosition.y <= stopMonsterAtY;
      });

      stageManager.enemyTimeScale = 0;

      yield return new WaitForSeconds(0.1f);

      // The mask snaps to (358, 509) at 480×480 and fades in. lingerTime is unused because fadeOut
      // is false.
      tutorialManager.showMask(1, 0, new Vector2(358f, 509f), new Vector2(480f, 480f), false);
      yield return new WaitForSeconds(1f);
      // After 1 s the mask shrinks to 376×470 and slides to x -340, y -659 over 0.35 s, the lane-0
      // position paired with the RED tap.
      tutorialManager.moveAndResizeMask(new Vector2(-340f, -659f), new Vector2(376f, 470f));

      yield return new WaitForSeconds(1.5f);

      tutorialManager.hideMask();
      characterHighlighterEnemy.gameObject.SetActive(true); 
      characterHighlighterHero.gameObject.SetActive(true);
      textbox.gameObject.SetActive(true);
    }
  }
}
