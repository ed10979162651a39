/*
 * Closing step of tutorial part two. No wave is spawned: enemies are frozen at once and the first
 * queued enemy's element is recorded. A mask and textbox appear, then highlighters, with the hero
 * highlighter moved to that element's lane. executeAction taps the matching lane and ends the
 * tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialStepPartTwoSeq03 : TutorialStepSequence
{
  public Image characterHighlighterEnemy;

  public Image characterHighlighterHero;

  public Image textbox;
  

  private StageManager stageManager;

  private TutorialManager tutorialManager;

  /// <summary>
  /// Set by the coroutine and read by executeAction, so a tap before the coroutine reaches that
  /// point uses the field's current value.
  /// </summary>
  private GameElement enemyElement;

  // Use this for initialization
  void Start()
  {
    stageManager = StageManager.Instance;

    tutorialManager = TutorialManager.Instance;
  }

  public override void executeSequence()
  {
    Debug.Log(" Tutorial Manger Step Part Two Step 03");

    // Enemies already on screen are frozen immediately, since this step emits no new wave.
    stageManager.enemyTimeScale = 0;   
    
    StartCoroutine(showSingleMonsterKillTutorialSequence());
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
    // Lane by element: RED 0, GREEN 1, BLUE 2. Any other element taps nothing, but endTutorial
    // still runs.
    switch (enemyElement)
    {
      case GameElement.RED:
        GameManager.Instance.playerObject.OnTap(GameElement.RED, 0); 
        break;
      case GameElement.GREEN:
        GameManager.Instance.playerObject.OnTap(GameElement.GREEN, 1); 
        break;
      case GameElement.BLUE:
        GameManager.Instance.playerObject.OnTap(GameElement.BLUE, 2); 
        break;
    }

    tutorialManager.endTutorial();
  } 

  private IEnumerator showSingleMonsterKillTutorialSequence()
  {
    StageManager stageManager = StageManager.Instance;

    EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();

    // With no queued enemy nothing is shown and enemyElement keeps its previous value.
    if (firstEnemy != null) 
    {     
      enemyElement = firstEnemy.element;

      yield return new WaitForSeconds(0.1f);

      tutorialManager.showMask(1, 0, new Vector2(0f, 663f), new Vector2(480f, 480f), false);
      textbox.gameObject.SetActive(true);  

      yield return new WaitForSeconds(1f);

      tutorialManager.hideMask();

      float highlighterHeroX = 0;

      // x per lane: RED -340, GREEN 0, BLUE 340. These are the x values the part-one steps slide
      // the mask to for lanes 0, 1 and 2; other elements stay at 0.
      switch (enemyElement)
      {
        case GameElement.RED:
          highlighterHeroX = -340; 
          break;
        case GameElement.GREEN:
          highlighterHeroX = 0; 
          break;
        case GameElement.BLUE:
          highlighterHeroX = 340; 
          break;
      }

      Vector2 highlighterHeroPos = characterHighlighterHero.rectTransform.anchoredPosition;
      highlighterHeroPos.x = highlighterHeroX;
      characterHighlighterHero.rectTransform.anchoredPosition = highlighterHeroPos;

      characterHighlighterEnemy.gameObject.SetActive(true); 
      characterHighlighterHero.gameObject.SetActive(true); 
    }
  }

}
