/*
 * Tutorial step that emits nothing and does not wait on position: if an enemy is queued, it shows
 * a mask for 1 s after a 0.1 s pause, then the enemy highlighter; its action is a blue tap with
 * index 2.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialStepSeq09 : TutorialStepSequence {

	public Image characterHighlighterEnemy;

	private TutorialManager tutorialManager;

	// Use this for initialization
	void Start () {
		tutorialManager = TutorialManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void executeSequence() {
		StartCoroutine(showSingleMonsterKillTutorialSequence(-7.6f));
	}

	public override float getSequenceTotalDuration() {
		return 0f;
	}

	public override void executeAction() {
		GameManager.Instance.playerObject.OnTap(GameElement.BLUE, 2);
	}

	private IEnumerator showSingleMonsterKillTutorialSequence(float stopMonsterAtY) {
		StageManager stageManager = StageManager.Instance;

		EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();
		// The queued enemy is only checked for existence; this step does not change the enemy time
		// scale.
		if (firstEnemy != null) {
			yield return new WaitForSeconds(0.1f);
			tutorialManager.showMask(2f, 0f, new Vector2(358f, -92f), new Vector2(361f, 1622f), false);

			yield return new WaitForSeconds(1f);	
			tutorialManager.hideMask();
			characterHighlighterEnemy.gameObject.SetActive(true);
		}
	}
}
