using UnityEngine;
using DG.Tweening;

/// <summary>
/// One pooled enemy. StageManager moves it and decides when it dies; a dying enemy shrinks away
/// and goes back to GamePooler.
/// </summary>
public class EnemyEntity : MonoBehaviour {

	// Coins for a slain chestling. The golden pass / rewarded video chest gives 10 for a whole
	// round, while several chestlings can show up in one round, so each is worth a single coin.
	public const int CHEST_COIN_REWARD = 1;
	private const float DEATH_DURATION = 0.2f;

	public GameElement element;
	public Animator animator;

	public int laneId;
	public int entityId;
	// Set on the coloured enemy that a white enemy turned into.
	public bool initialFormWhite;

	private SpriteRenderer[] sRenderers;
	private Tweener deathTweener;
	private Transform replacement;
	private bool isDead;
	// The whole queue poses at once; one victory sound is enough for that moment.
	private static float lastVictorySfxTime = -1f;

	void Update() {
		// A revealed white enemy dies where its replacement now walks.
		if(isDead && replacement != null) {
			transform.position = replacement.position;
		}
	}

	public void setSortOrder(int order) {
		if(sRenderers == null || sRenderers.Length == 0) {
			sRenderers = GetComponentsInChildren<SpriteRenderer>();
		}
		for(int i = 0; i < sRenderers.Length; i++) {
			sRenderers[i].sortingOrder = order;
		}
	}

	/// <summary>
	/// Called by GamePooler before the object is activated.
	/// </summary>
	public void OnSpawned() {
		if(deathTweener != null) deathTweener.Kill();
		deathTweener = null;
		replacement = null;
		isDead = false;
		initialFormWhite = false;
		transform.localScale = Vector3.one;
		if(animator != null) animator.SetFloat("AnimSpeed", 1f);

		AudioBank audioBank = AudioManager.Instance.getAudioBank();
		if(element == GameElement.UNDEF) {
			AudioManager.playOneShot(audioBank.chestlingAppear);
		} else {
			playRandom(audioBank.critterAppear);
		}
	}

	/// <summary>
	/// Slain by the player (or by a revive): death sound, round stats, chest coins, then back to
	/// the pool.
	/// </summary>
	public void kill() {
		if(isDead) return;

		AudioBank audioBank = AudioManager.Instance.getAudioBank();
		GameManager gameManager = GameManager.Instance;
		GameStats stats = (gameManager != null) ? gameManager.gameStats : null;

		if(element == GameElement.UNDEF) {
			AudioManager.playOneShot(audioBank.chestlingDeath);
			if(stats != null) stats.chestlingSlained++;
			if(gameManager != null) gameManager.creditCoins(CHEST_COIN_REWARD);
		} else if(isBomb()) {
			playRandom(audioBank.critterBombDeath);
			if(stats != null) stats.bombEnemySlained++;
		} else {
			playRandom(audioBank.critterDeath);
			if(stats != null && initialFormWhite) stats.whiteEnemySlained++;
		}

		playDeath();
	}

	/// <summary>
	/// A white enemy revealed: its coloured replacement takes its place in the row, and this one
	/// plays its death on top of it. The kill is counted when the replacement is slain.
	/// </summary>
	public void kill(Transform replacementTransform) {
		if(isDead) return;

		playRandom(AudioManager.Instance.getAudioBank().critterMysteryReveal);
		replacement = replacementTransform;
		playDeath();
	}

	/// <summary>
	/// Straight back to the pool, without sound or counting.
	/// </summary>
	public void destroy() {
		if(deathTweener != null) deathTweener.Kill();
		deathTweener = null;
		replacement = null;
		isDead = true;
		GamePooler.Instance.despawnEnemyObject(element, this);
	}

	public void doVictoryPose() {
		if(isDead) return;
		if(animator != null) animator.SetTrigger("Victory");
		if(lastVictorySfxTime != Time.timeSinceLevelLoad) {
			lastVictorySfxTime = Time.timeSinceLevelLoad;
			playRandom(AudioManager.Instance.getAudioBank().critterVictory);
		}
	}

	private void playDeath() {
		isDead = true;
		deathTweener = transform.DOScale(Vector3.zero, DEATH_DURATION).SetEase(Ease.InCubic).OnComplete(() => {
			deathTweener = null;
			replacement = null;
			GamePooler.Instance.despawnEnemyObject(element, this);
		});
	}

	private bool isBomb() {
		return element == GameElement.BOMB_RED || element == GameElement.BOMB_GREEN || element == GameElement.BOMB_BLUE;
	}

	private static void playRandom(AudioClip[] clips) {
		if(clips != null && clips.Length > 0) {
			AudioManager.playOneShot(clips[Random.Range(0, clips.Length)]);
		}
	}
}
