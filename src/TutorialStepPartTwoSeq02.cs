/*
 * Tutorial part-two step that lets enemies move and spawns wave pattern 22. Once the first queued
 * enemy falls to y -6.3, it freezes enemies and shows a mask, a textbox and then one enemy
 * highlighter. executeAction performs the GREEN tap in lane 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialStepPartTwoSeq02 : TutorialStepSequence
{
  public Image characterHighlighterEnemy;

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
    Debug.Log(" Tutorial Manger Step Part Two Step 02");

    stageManager.enemyTimeScale = 1;   
    
    Pattern pattern = tutorialManager.getTutorialWavePattern(22);
    stageManager.setPatternData(pattern, tutorialManager.getTutorialWavePatternElements(22));
    stageManager.onEmit();

    // Pattern 22 has a single row, so only the immediate onEmit spawns. Any further rows would
    // follow every 0.65 s via emitRow, which Invoke finds by name.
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
    GameManager.Instance.playerObject.OnTap(GameElement.GREEN, 1);
  }  

  private IEnumerator showSingleMonsterKillTutorialSequence(float stopMonsterAtY)
  {
    StageManager stageManager = StageManager.Instance;

    EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();

    // If no enemy is queued right after onEmit, the coroutine ends and nothing is shown.
    if (firstEnemy != null) 
    {
      yield return new WaitUntil(()=> {        
        return firstEnemy.transform.localPosition.y <= stopMonsterAtY;
      });

      stageManager.enemyTimeScale = 0;

      yield return new WaitForSeconds(0.1f);

      // lingerTime 1 has no effect because fadeOut is false, so the mask stays until hideMask two
      // seconds later.
      tutorialManager.showMask(1, 0, new Vector2(0f, 663f), new Vector2(480f, 480f), false);
      textbox.gameObject.SetActive(true);  

      yield return new WaitForSeconds(2f);

      tutorialManager.hideMask();

      yield return new WaitForSeconds(0.5f);

      characterHighlighterEnemy.gameObject.SetActive(true); 
    }
  }
}
