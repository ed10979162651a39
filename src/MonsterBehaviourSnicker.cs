/*
 * Rocks the animated object's local z rotation to -8, 8, -8 and 8 degrees and then back to 0, over
 * 0.8 s in total, while the Animator state is active. Entering the state kills and rebuilds the
 * sequence, and leaving it jumps the sequence to its end.
 */
using UnityEngine;
using DG.Tweening;

public class MonsterBehaviourSnicker : StateMachineBehaviour
{
	private Sequence seq;

	override public void OnStateEnter (Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		if(seq != null)
		{
			seq.Kill();
		}

		GameObject monsterObj = animator.gameObject;

		seq = DOTween.Sequence();

		seq.Append(monsterObj.transform.DOLocalRotate(new Vector3(0, 0, -8), 0.1f));
		seq.Append(monsterObj.transform.DOLocalRotate(new Vector3(0, 0, 8), 0.2f));
		seq.Append(monsterObj.transform.DOLocalRotate(new Vector3(0, 0, -8), 0.2f));
		seq.Append(monsterObj.transform.DOLocalRotate(new Vector3(0, 0, 8), 0.2f));
		seq.Append(monsterObj.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f));

		seq.Play ();
	}

	override public void OnStateExit (Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		if(seq != null)
		{
			// Complete applies the final tween at once, so leaving the state early still leaves
			// the rotation at 0.
			seq.Complete();
		}
	}
}
