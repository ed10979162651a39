using UnityEngine;
using DG.Tweening;

/// <summary>
/// Marks an enemy that a wrong tap hit, in the colour that was tapped. Lasts about a second,
/// shorter at a higher animSpeed, as the stun does.
/// </summary>
public class ErrorHighlighter : MonoBehaviour {

	public SpriteRenderer highlight;

	private Transform target;
	private Vector3 offset;
	private Sequence seq;

	void Start() {
		if(seq == null) gameObject.SetActive(false);
	}

	void LateUpdate() {
		// Follows the enemy while it moves.
		if(target != null) {
			transform.position = target.position + offset;
		}
	}

	public void show(Transform _target, GameElement elem, float animSpeed, Vector3 _offset) {
		target = _target;
		offset = _offset;
		transform.position = target.position + offset;

		Color col = getElementColor(elem);
		col.a = 0f;
		highlight.color = col;
		gameObject.SetActive(true);

		if(seq != null) seq.Kill();
		seq = DOTween.Sequence();
		seq.Insert(0, highlight.DOFade(1f, 0.1f));
		seq.Insert(0.8f, highlight.DOFade(0f, 0.2f));
		seq.OnComplete(() => {
			target = null;
			gameObject.SetActive(false);
		});
		seq.timeScale = animSpeed;
		seq.Play();
	}

	private Color getElementColor(GameElement elem) {
		switch(elem) {
			case GameElement.RED: return new Color(1f, 0.2f, 0.2f);
			case GameElement.GREEN: return new Color(0.2f, 1f, 0.2f);
			case GameElement.BLUE: return new Color(0.2f, 0.4f, 1f);
		}
		return Color.white;
	}
}
