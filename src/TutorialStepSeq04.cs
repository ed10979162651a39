/*
 * Fourth tutorial step: releases enemies and spawns the two rows of wave pattern 4, mixing RED and
 * GREEN, with the second row 0.65 s after the first. When the first queued enemy falls to y -7.6,
 * enemies freeze and textbox1 appears. A wide mask then highlights one band and slides up, and
 * textbox2 replaces textbox1 alongside the highlighters. executeAction taps RED in lane 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialStepSeq04 : TutorialStepSequence
{
  public Image characterHighlighterEnemy;

  public Image characterHighlighterHero;

  public Image textbox1;

  public Image textbox2;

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
    
    stageManager.setPatternData(tutorialManager.getTutorialWavePattern(4), tutorialManager.getTutorialWavePatternElements(4));
    stageManager.onEmit();

    // Invoke looks up emitRow by name, so renaming that method stops the second row from spawning.
    Invoke("emitRow", 0.65f);

    StartCoroutine(showSingleMonsterKillTutorialSequence(-7.6f));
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

    // Read right after the first onEmit, before the second row exists.
    EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();

    if (firstEnemy != null) 
    {
      yield return new WaitUntil(()=> {        
        return firstEnemy.transform.localPosition.y <= stopMonsterAtY;
      });

      stageManager.enemyTimeScale = 0;
      textbox1.gameObject.SetActive(true);

      yield return new WaitForSeconds(1.5f);

      tutorialManager.showMask(2, 0, new Vector2(0f, 509f), new Vector2(1036f, 330f), false); 

      yield return new WaitForSeconds(1.5f);
      // The size equals the showMask size, 1036×330, so only the position tweens, from y 509 up to
      // 742.
      tutorialManager.moveAndResizeMask(new Vector2(0f, 742f), new Vector2(1036f, 330f));

      yield return new WaitForSeconds(1f);

      tutorialManager.hideMask();
      textbox1.gameObject.SetActive(false);
      textbox2.gameObject.SetActive(true);
      characterHighlighterEnemy.gameObject.SetActive(true); 
      characterHighlighterHero.gameObject.SetActive(true);
    }
  }
}
