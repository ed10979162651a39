/*
 * Tutorial step that freezes enemies by zeroing the enemy time scale and, 0.1 s later, shows the
 * enemy and hero highlighters; its action is a green tap with index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialStepSeq04c : TutorialStepSequence {

	public Image characterHighlighterEnemy;
	public Image characterHighlighterHero;

	private StageManager stageManager;

	// Use this for initialization
	void Start () {
		// Cached in Start, so executeSequence must not run before this object's Start.
		stageManager = StageManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void executeSequence() {
		stageManager.enemyTimeScale = 0f;

		StartCoroutine(showSingleMonsterKillTutorialSequence(-7.6f));
	}

	public override float getSequenceTotalDuration() {
		return 0f;
	}

	public override void executeAction() {
		GameManager.Instance.playerObject.OnTap(GameElement.GREEN, 1);
	}

	private IEnumerator showSingleMonsterKillTutorialSequence(float stopMonsterAtY) {
		yield return new WaitForSeconds(0.1f);

		characterHighlighterEnemy.gameObject.SetActive(true);
		characterHighlighterHero.gameObject.SetActive(true);
	}
}
