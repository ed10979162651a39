/*
 * Second tutorial step: releases enemies and spawns wave pattern 2, a single row using BLUE. When
 * the first queued enemy falls to y -7.6, it freezes enemies, spotlights that enemy, slides the
 * mask to the hero, then shows highlighters. executeAction taps BLUE in lane 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialStepSeq02 : TutorialStepSequence
{
  public Image characterHighlighterEnemy;

  public Image characterHighlighterHero;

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

    stageManager.setPatternData(tutorialManager.getTutorialWavePattern(2), tutorialManager.getTutorialWavePatternElements(2));
    stageManager.onEmit();

    StartCoroutine(showSingleMonsterKillTutorialSequence(-7.6f));
  } 

  public override float getSequenceTotalDuration()
  {
    return 0;
  }

  public override void executeAction()
  {
    GameManager.Instance.playerObject.OnTap(GameElement.BLUE, 2);
  }

  private IEnumerator showSingleMonsterKillTutorialSequence(float stopMonsterAtY)
  {
    StageManager stageManager = StageManager.Instance;

    EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();

    if (firstEnemy != null) 
    {
      yield return new WaitUntil(()=> {        
        return firstEnemy.transform.localPosition.y <= stopMonsterAtY;
      });

      stageManager.enemyTimeScale = 0;

      yield return new WaitForSeconds(0.1f);

      // lingerTime 2 differs from the first step's 1 but has no effect, because with fadeOut false
      // showMask never schedules a fade out.
      tutorialManager.showMask(2, 0, new Vector2(0f, 509f), new Vector2(480f, 480f), false);
      yield return new WaitForSeconds(1f);
      // x 340 is the lane-2 mask position, paired with the BLUE tap on lane 2.
      tutorialManager.moveAndResizeMask(new Vector2(340f, -659f), new Vector2(376f, 470f));

      yield return new WaitForSeconds(1.5f);

      tutorialManager.hideMask();

      characterHighlighterEnemy.gameObject.SetActive(true); 
      characterHighlighterHero.gameObject.SetActive(true);
    }
  }
}
