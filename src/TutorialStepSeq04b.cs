/*
 * Spawns nothing. It resumes enemy movement and waits for whichever enemy is first in the queue to
 * reach y -7.6. It then freezes enemies and shows textbox1, and a second later shows two enemy
 * highlighters and the hero highlighter. executeAction taps RED in lane 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialStepSeq04b : TutorialStepSequence
{
  public Image characterHighlighterEnemy1;

  public Image characterHighlighterEnemy2;

  public Image characterHighlighterHero;

  public Image textbox1;

  private StageManager stageManager;

  // Use this for initialization
  void Start()
  {
    stageManager = StageManager.Instance;
  }

  // Update is called once per frame
  void Update()
  {

  }

  public override void executeSequence()
  {
    stageManager.enemyTimeScale = 1;    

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

    // The queue is read once when the coroutine starts, so it finds only enemies emitted earlier;
    // with none queued, nothing is shown.
    EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();

    if (firstEnemy != null) 
    {
      yield return new WaitUntil(()=> {        
        return firstEnemy.transform.localPosition.y <= stopMonsterAtY;
      });

      stageManager.enemyTimeScale = 0;

      yield return new WaitForSeconds(0.1f);

      textbox1.gameObject.SetActive(true);

      yield return new WaitForSeconds(1f);

      characterHighlighterEnemy1.gameObject.SetActive(true); 
      characterHighlighterEnemy2.gameObject.SetActive(true); 
      characterHighlighterHero.gameObject.SetActive(true);
    }
  }
}
