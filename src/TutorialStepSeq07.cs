/*
 * Tutorial step that resumes enemies and emits tutorial wave 7. When the first enemy's local y
 * drops to -7.6 or below it freezes enemies, shows one mask rect for 1 s, then shows the enemy
 * highlighter and a textbox; its action is a red tap with index 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialStepSeq07 : TutorialStepSequence {

	public Image characterHighlighterEnemy;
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

		stageManager.setPatternData(tutorialManager.getTutorialWavePattern(7), tutorialManager.getTutorialWavePatternElements(7));
		stageManager.onEmit();

		StartCoroutine(showSingleMonsterKillTutorialSequence(-7.6f));
	}

	public override float getSequenceTotalDuration() {
		return 0f;
	}

	public override void executeAction() {
		GameManager.Instance.playerObject.OnTap(GameElement.RED, 0);
	}

	private IEnumerator showSingleMonsterKillTutorialSequence(float stopMonsterAtY) {
		StageManager stageManager = StageManager.Instance;

		EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();
		// No queued enemy means nothing is frozen and no guide is shown.
		if (firstEnemy != null) {
			// The lambda captures firstEnemy, so the wait tracks that one enemy and is checked
			// each frame.
			yield return new WaitUntil(() => firstEnemy.transform.localPosition.y <= stopMonsterAtY);
			stageManager.enemyTimeScale = 0f;

			yield return new WaitForSeconds(0.1f);
			tutorialManager.showMask(2f, 0f, new Vector2(-358f, -92f), new Vector2(361f, 1622f), false);

			yield return new WaitForSeconds(1f);	
			tutorialManager.hideMask();
			
			characterHighlighterEnemy.gameObject.SetActive(true);
			textbox.gameObject.SetActive(true);
		}
	}
}
