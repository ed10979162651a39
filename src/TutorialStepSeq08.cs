/*
 * Tutorial step for wave 8: enemies resume and the wave is emitted. When the first enemy's local y
 * reaches -7.6 or below, enemies freeze, a mask shows for 0.35 s and the enemy highlighter
 * appears; its action is a green tap with index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialStepSeq08 : TutorialStepSequence {

	public Image characterHighlighterEnemy;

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

		stageManager.setPatternData(tutorialManager.getTutorialWavePattern(8), tutorialManager.getTutorialWavePatternElements(8));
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
		// If the wave yields no queued enemy, enemies keep moving and no highlight appears.
		if (firstEnemy != null) {
			yield return new WaitUntil(() => firstEnemy.transform.localPosition.y <= stopMonsterAtY);
			stageManager.enemyTimeScale = 0f;

			yield return new WaitForSeconds(0.1f);
			tutorialManager.showMask(2f, 0f, new Vector2(0f, -92f), new Vector2(361f, 1622f), false);

			// The highlighter shows about 0.45 s after the freeze: 0.1 s plus 0.35 s.
			yield return new WaitForSeconds(0.35f);	
			tutorialManager.hideMask();
			
			characterHighlighterEnemy.gameObject.SetActive(true);
		}
	}
}
