/*
 * Tutorial step that unfreezes enemies and emits tutorial wave 5. It waits for the first enemy to
 * reach local y -7.6, freezes it, then moves a mask over two screen rects before showing the enemy
 * and hero highlighters and a textbox.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialStepSeq05 : TutorialStepSequence {

	public Image characterHighlighterEnemy;
	public Image characterHighlighterHero;

	public Image textbox;

	private StageManager stageManager;
	private TutorialManager tutorialManager;

	// Use this for initialization
	void Start () {
		stageManager = StageManager.Instance;
		tutorialManager = TutorialManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void executeSequence() {
		stageManager.enemyTimeScale = 1f;

		// The pattern must be set before onEmit, and the coroutine reads the queue right after,
		// since StartCoroutine runs synchronously up to its first yield.
		stageManager.setPatternData(tutorialManager.getTutorialWavePattern(5), tutorialManager.getTutorialWavePatternElements(5));
		stageManager.onEmit();

		StartCoroutine(showSingleMonsterKillTutorialSequence(-7.6f));
	}

	public override float getSequenceTotalDuration() {
		return 0f;
	}

	public override void executeAction() {
		GameManager.Instance.playerObject.OnTap(GameElement.GREEN, 1);
	}

	private IEnumerator showSingleMonsterKillTutorialSequence(float stopMonsterAtY) {
		StageManager stageManager = StageManager.Instance;

		EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();
		// With no queued enemy the coroutine ends and no highlighter or textbox appears.
		if (firstEnemy != null) {
			yield return new WaitUntil(() => firstEnemy.transform.localPosition.y <= stopMonsterAtY);
			stageManager.enemyTimeScale = 0f;

			yield return new WaitForSeconds(0.1f);
			tutorialManager.showMask(2f, 0f, new Vector2(182f, 509f), new Vector2(680f, 480f), false);

			yield return new WaitForSeconds(1f);
			tutorialManager.moveAndResizeMask(new Vector2(0f, -659f), new Vector2(376f, 470f));	
			
			// Mask timing after the freeze: 0.1 s, then 1 s before the move, then 1.5 s before
			// hiding, so the highlights appear about 2.6 s after the freeze.
			yield return new WaitForSeconds(1.5f);
			tutorialManager.hideMask();

			characterHighlighterEnemy.gameObject.SetActive(true);
			characterHighlighterHero.gameObject.SetActive(true);
			textbox.gameObject.SetActive(true);
		}
	}
}
