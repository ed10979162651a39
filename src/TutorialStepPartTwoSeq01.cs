/*
 * Tutorial part-two step that lets enemies move and spawns wave pattern 21. Once the first queued
 * enemy falls to y -6.3, it freezes enemies and shows a mask, a textbox and then highlighters in
 * timed order. executeAction performs the RED tap in lane 0 on the player's behalf.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialStepPartTwoSeq01 : TutorialStepSequence
{
  public Image characterHighlighterEnemyBomb;

  public Image characterHighlighterEnemyOthers;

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

  public override void executeSequence()
  {
    Debug.Log(" Tutorial Manger Step Part Two Step 01");

    stageManager.enemyTimeScale = 1;   
    
    Pattern pattern = tutorialManager.getTutorialWavePattern(21);
    stageManager.setPatternData(pattern, tutorialManager.getTutorialWavePatternElements(21));
    stageManager.onEmit();

    // Row 0 is emitted at once and each later row i at 0.65·i s, and Invoke finds emitRow by name.
    // Pattern 21 has one row, so the loop does not run.
    for (int i = 1; i < pattern.rowList.Count; i++)
    {
      Invoke("emitRow", 0.65f * i);
    }

    StartCoroutine(showSingleMonsterKillTutorialSequence(-6.3f));
  }  

  private void emitRow()
  {
    stageManager.onEmit();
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

    // The enemy is fetched right after onEmit. If none is queued, the coroutine ends and nothing
    // else is shown.
    if (firstEnemy != null) 
    {
      yield return new WaitUntil(()=> {        
        return firstEnemy.transform.localPosition.y <= stopMonsterAtY;
      });

      stageManager.enemyTimeScale = 0;

      yield return new WaitForSeconds(0.1f);

      tutorialManager.showMask(1, 0, new Vector2(358f, 663f), new Vector2(480f, 480f), false);
      textbox.gameObject.SetActive(true);  

      yield return new WaitForSeconds(2f);

      tutorialManager.hideMask();

      yield return new WaitForSeconds(0.5f);

      characterHighlighterEnemyOthers.gameObject.SetActive(true);
      characterHighlighterHero.gameObject.SetActive(true);
    }
  }
}
