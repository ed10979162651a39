/*
 * Tutorial step with no new wave and no enemy wait: it shows a mask, moves and resizes it, hides
 * it, then shows the enemy and hero highlighters; its action is a blue tap with index 2.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialStepSeq06 : TutorialStepSequence {

	public Image characterHighlighterEnemy;
	public Image characterHighlighterHero;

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
		yield return new WaitForSeconds(0.1f);
		tutorialManager.showMask(2f, 0f, new Vector2(-358f, 509f), new Vector2(480f, 480f), false);

		yield return new WaitForSeconds(1f);
		tutorialManager.moveAndResizeMask(new Vector2(340f, -659f), new Vector2(376f, 470f));	

		// Highlighters appear about 2.1 s after executeSequence: 0.1 s, then 1 s, then 1 s.
		yield return new WaitForSeconds(1f);
		tutorialManager.hideMask();

		characterHighlighterEnemy.gameObject.SetActive(true);
		characterHighlighterHero.gameObject.SetActive(true);
	}
}
