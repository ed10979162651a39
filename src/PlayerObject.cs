/*
 * Drives the three-character player party: it reads the three tap buttons each frame, resolves
 * each tap against the front enemy through StageManager, and reacts with combos, stun freezes,
 * damage, revive and game over. OnTap is the hub. A wrong tap sets isInputFrozen and a countdown
 * that Update drains. A right tap grows comboCount, and a cleared row feeds OnEnemyRowCleared and
 * its stage-clear check. damagePlayer branches into an immediate normal faint or a timed bomb
 * coroutine. Both may roll the one-time revive, whose callback unfreezes input and restores
 * Playing.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;

public class PlayerObject : MonoBehaviour
{
	/// <summary>
	/// While true, game-scene taps are ignored; Update clears it when inputFreezeTimer runs out,
	/// and onResurrectionComplete clears it on the revive path.
	/// </summary>
	public bool isInputFrozen { get; private set; }
	/// <summary>
	/// Base stun length in seconds; OnTap shortens it by 0.1 per stage, down to a floor of 0.65.
	/// </summary>
	public const float INPUT_FREEZE_DURATION = 1f;
	/// <summary>
	/// Set when a revive fires, so a run revives at most once until init clears it again.
	/// </summary>
	public bool isReviveUsed { get; private set; }
		
	/// <summary>
	/// OnHold adds to holdWarmup on each call and sets isInputHeld once it passes 0.15 s; OnRelease
	/// clears both.
	/// </summary>
	protected bool isInputHeld;
	protected float holdWarmup;

	protected GameManager gameManager;
	protected StageManager stageManager;

	public CharacterNode characterRed, characterGreen, characterBlue;
	public ParticleSystem[] efxFainted;

	private TextMeshPro scoreLabel;
	public int score;
	public int comboCount;
	public int killCount;
	/// <summary>
	/// Sum of killCount over cleared stages, since killCount itself restarts at zero on each stage
	/// clear.
	/// </summary>
	public int accumulatedKillCount;

	public ResurrectionAngel resurrectionAngel;
	public ParticleSystem bombTriggerEffect;
	
	/// <summary>
	/// Treated as a percentage: a faint rolls a number from 0 to 100 and revives when the roll is
	/// at or below this value, so 0 disables revive.
	/// </summary>
	private float reviveChance;
	
	// Sound
	private PlayerDataManager pdm;
	private AudioManager audioManager;
	private AudioBank audioBank;
	
	/// <summary>
	/// The last nine main-menu taps, oldest first; the queue is created on first use.
	/// </summary>
	private Queue<GameElement> secretCodeEntry;
	
	private void Start()
	{
		// Caches the singletons. Update, OnTap and init all dereference these, so none of them may
		// run before Start.
		gameManager = GameManager.Instance;
		stageManager = StageManager.Instance;
		
		pdm = PlayerDataManager.Instance;
		
		// Sound
		audioManager = AudioManager.Instance;
		audioBank = audioManager.getAudioBank();
	}
	/// <summary>
	/// While a hold is active, Update adds frame time to this and wraps it back to zero each time
	/// it passes 0.2 s; OnRelease resets it.
	/// </summary>
	private float holdMoveTimer;

	private float inputFreezeTimer;
	private void Update()
	{
		// Nothing runs outside the game scene or while the state is not Playing, which also stops
		// the freeze countdown during AnimationPause.
		if (!MenuStateManager.isMenuScene(MenuScene.GAME)) return;
		if (gameManager.gameStats.gameState != GameState.Playing) return;
	
		// Input freeze if the player taps the wrong input
		if (isInputFrozen)
		{
			inputFreezeTimer -= Time.deltaTime;
			if (inputFreezeTimer <= 0)
			{
				inputFreezeTimer = 0f;
				isInputFrozen = false;
			}
		}
		
		if (isInputHeld)
		{
			holdMoveTimer += Time.deltaTime;
			if (holdMoveTimer > 0.2f) holdMoveTimer = 0;
		}	
		
		// Each button maps to one element and its lane: Fire1 is red in lane 0, Fire2 is green in
		// lane 1, Fire3 is blue in lane 2.
		if (Input.GetButtonDown("Fire1")) OnTap(GameElement.RED, 0);
		if (Input.GetButtonDown("Fire2")) OnTap(GameElement.GREEN, 1);
		if (Input.GetButtonDown("Fire3")) OnTap(GameElement.BLUE, 2);
		
		// Runs on every playing frame so the error line follows the front enemy as it moves.
		updateErrorLine();
	}
	
	public bool OnPowerSkillTriggered()
	{
		return false;
	}
	
	public void playSfxAttack(GameElement elem)
	{
		// Layers two sounds: a random generic hero attack, then a random clip from the matching
		// character's own array when that character has one.
		audioManager.playDedicatedClip(101, 1f, audioBank.heroAttack[Random.Range(0, audioBank.heroAttack.Length)]);
		
		CharacterNode charNode = null;
		switch (elem)
		{
			case GameElement.RED: charNode = characterRed; break;
			case GameElement.GREEN: charNode = characterGreen; break;
			case GameElement.BLUE: charNode = characterBlue; break;
		}
		
		if (charNode != null)
		{
			if (charNode.sfxAttackArray != null)
				audioManager.playDedicatedClip(102, 0.75f, charNode.sfxAttackArray[Random.Range(0, charNode.sfxAttackArray.Length)]);
		}		
	}
	
	/// <summary>
	/// Stun sound: a random clip from the matching character's stun array when it has one, plus the
	/// shared hero-stunned one-shot.
	/// </summary>
	public void playSfxStunned(GameElement elem)
	{
		CharacterNode charNode = null;
		switch (elem)
		{
			case GameElement.RED: charNode = characterRed; break;
			case GameElement.GREEN: charNode = characterGreen; break;
			case GameElement.BLUE: charNode = characterBlue; break;
		}
		
		if (charNode != null)
		{
			if (charNode.sfxStunArray != null)
				audioManager.playDedicatedClip(102, 1f, charNode.sfxStunArray[Random.Range(0, charNode.sfxStunArray.Length)]);
		}	
		
		AudioManager.playOneShot(audioBank.heroStunned);
	}
	
	public void OnTap(GameElement elem, int laneId)
	{
		// In the main menu, taps are cosmetic: the character swings and the tap is recorded for
		// the nine-tap sequence check.
		if (MenuStateManager.isMenuScene(MenuScene.MAIN))
		{
			switch (elem)
			{
				case GameElement.RED: characterRed.animator.SetTrigger("SwingWeapon"); break;
				case GameElement.GREEN: characterGreen.animator.SetTrigger("SwingWeapon"); break;
				case GameElement.BLUE: characterBlue.animator.SetTrigger("SwingWeapon"); break;
			}
			
			playSfxAttack(elem);
			
			if (secretCodeEntry == null) secretCodeEntry = new Queue<GameElement>();
			secretCodeEntry.Enqueue(elem);
			// Drops the oldest tap once the queue holds more than nine, so it acts as a sliding
			// window and the check below fires on the tap that completes the sequence.
			if (secretCodeEntry.Count > 9) secretCodeEntry.Dequeue();
			if (secretCodeEntry.Count == 9)
			{
				var a = secretCodeEntry.ToArray();
				if (a[0] == GameElement.RED && a[1] == GameElement.BLUE && a[2] == GameElement.GREEN &&
					a[3] == GameElement.GREEN && a[4] == GameElement.RED && a[5] == GameElement.BLUE &&
					a[6] == GameElement.GREEN && a[7] == GameElement.BLUE && a[8] == GameElement.RED)
				{
					// Unlocks only once; entering the sequence again after the unlock does
					// nothing.
					if (!pdm.isCharacterUnlocked(24))
					{
						pdm.unlockCharacter(24, GameElement.RED, false);
						DialogManager.Instance.showMessage(string.Empty, LocalizationManager.Instance.getText("DiagSecretCharUnlocked"));
					}
				}
			}
		}
		else if (MenuStateManager.isMenuScene(MenuScene.GAME) && gameManager.gameStats.gameState == GameState.Playing)
		{
			// Taps during a stun are dropped entirely, with no animation or sound.
			if (isInputFrozen) return;
			
			var firstEnemy = stageManager.getFirstEnemyInQueue();
			// With no enemy, or with the front enemy still above y 8.5, the tap is a free swing
			// that never reaches popEnemy, so it can neither miss nor score.
			if ((firstEnemy == null) || ((firstEnemy != null) && (firstEnemy.transform.position.y > 8.5f)))
			{
				switch (elem)
				{
					case GameElement.RED: characterRed.animator.SetTrigger("SwingWeapon"); break;
					case GameElement.GREEN: characterGreen.animator.SetTrigger("SwingWeapon"); break;
					case GameElement.BLUE: characterBlue.animator.SetTrigger("SwingWeapon"); break;
				}
				
				playSfxAttack(elem);
				return;
			}
			// popEnemy resolves the tap against the front row: -1 is a wrong tap, 1 means the row
			// is now cleared, and any other value is a plain hit.
			int attackResult = stageManager.popEnemy(elem, laneId);
			if (attackResult == -1)
			{
				// Reset combo
				comboCount = 0;
				gameManager.hideComboLabel();
				
				// Set freeze duration
				isInputFrozen = true;
				// Stun time shrinks by 0.1 s per stage and never drops below 0.65 s. Stage 2 gives
				// 1 - 0.2 = 0.8 s; stage 4 would give 0.6 s, so it is raised to 0.65 s.
				inputFreezeTimer = Mathf.Max(INPUT_FREEZE_DURATION - (stageManager.stageId * 0.1f), 0.65f);
				
				// Shorter freezes play faster: the speed is 1 plus how far the freeze fell below 1
				// s. A 0.8 s freeze gives 1.2, so the stun animations, error line and highlights
				// finish in step with the freeze.
				float animSpeed = 1f + (1f - inputFreezeTimer);
				showErrorLine(true, animSpeed);
				var enemies = stageManager.getFirstEnemyRowInQueue();
				for (int i = 0; i < enemies.Count; i++)
				{
					enemies[i].animator.SetFloat("AnimSpeed", animSpeed);
					enemies[i].animator.SetTrigger("PlayerError");
					// Expects gameManager.errorHighlighter to have at least as many entries as the
					// front row; each highlight sits 0.8 above its enemy.
					gameManager.errorHighlighter[i].show(enemies[i].transform, elem, animSpeed, new Vector3(0f, 0.8f, 0f));
				}
				shakeCameraError();
				
				AudioManager.playOneShot(audioBank.critterVictoryEnd[Random.Range(0, audioBank.critterVictoryEnd.Length)]);
				playSfxStunned(elem);
				
				characterRed.animator.SetFloat("AnimSpeed", animSpeed);
				characterGreen.animator.SetFloat("AnimSpeed", animSpeed);
				characterBlue.animator.SetFloat("AnimSpeed", animSpeed);
				
				characterRed.animator.SetTrigger("IsStunned");
				characterGreen.animator.SetTrigger("IsStunned");
				characterBlue.animator.SetTrigger("IsStunned");
				
				characterRed.showSpeechBubbleStunned(animSpeed);
				characterGreen.showSpeechBubbleStunned(animSpeed);
				characterBlue.showSpeechBubbleStunned(animSpeed);
			}
			else
			{
				playSfxAttack(elem);
			
				switch (elem)
				{
					case GameElement.RED: characterRed.animator.SetTrigger("SwingWeapon"); break;
					case GameElement.GREEN: characterGreen.animator.SetTrigger("SwingWeapon"); break;
					case GameElement.BLUE: characterBlue.animator.SetTrigger("SwingWeapon"); break;
				}
				// Every non-error tap counts, including the one that clears a row; the combo label
				// appears only from the third hit on.
				comboCount++;
				if (comboCount >= 3) gameManager.showComboLabel(comboCount);
				if (comboCount > gameManager.gameStats.highestCombo) gameManager.gameStats.highestCombo = comboCount;
				
				// Play Social Achievement: 50 Combo
				if (comboCount >= 50)
				{
					// The checks use >=, so every hit past 50, 200 or 500 reports that achievement
					// again at 100 percent, not only the first hit past it.
					string achID = "ACHIEVEMENT_ID_COMBO_50";
					Social.ReportProgress(achID, 100, (bool isSuccess) => {
						string resultMsg = isSuccess ? "Achievement Success!" : "Achievement Failed.";
						Debug.Log(resultMsg);
					});
						
				}
				
				// Play Social Achievement: 200 Combo
				if (comboCount >= 200)
				{
					string achID = "ACHIEVEMENT_ID_COMBO_200";
					Social.ReportProgress(achID, 100, (bool isSuccess) => {
						string resultMsg = isSuccess ? "Achievement Success!" : "Achievement Failed.";
						Debug.Log(resultMsg);
					});
						
				}
				// Play Social Achievement: 500 Combo
				if (comboCount >= 500)
				{
					string achID = "ACHIEVEMENT_ID_COMBO_500";
					Social.ReportProgress(achID, 100, (bool isSuccess) => {
						string resultMsg = isSuccess ? "Achievement Success!" : "Achievement Failed.";
						Debug.Log(resultMsg);
					});
						
				}
			}
			
			// Runs after the hit bookkeeping, so the clearing tap has already added to the combo.
			if (attackResult == 1) OnEnemyRowCleared();
		}
	}
	
	/// <summary>
	/// Meant to be called on every frame the input is held; a hold only counts after 0.15 s of
	/// accumulated frame time.
	/// </summary>
	public void OnHold ()
	{
		holdWarmup += Time.deltaTime;
		if (holdWarmup > 0.15f) isInputHeld = true;
	}
	
	public void OnRelease()
	{
		holdWarmup = 0f;
		isInputHeld = false;
		
		holdMoveTimer = 0f;
	}
	
	private Sequence scoreLabelSeq;
	/// <summary>
	/// Writes the current score field to the label and replays a pop. The label jumps to alpha 0.95
	/// and scale 1.1 in 0.05 s, then at 0.5 s eases back to alpha 0.5 and scale 1 over 0.15 s. It
	/// needs init to have assigned scoreLabel.
	/// </summary>
	public void updateScoreLabel(int _newScore)
	{
		if (scoreLabelSeq == null)
		{
			scoreLabelSeq = DOTween.Sequence();
			// With auto-kill off, the sequence survives completion, so every update restarts it
			// instead of rebuilding it.
			scoreLabelSeq.SetAutoKill(false);
			scoreLabelSeq.Insert(0, scoreLabel.DOFade(0.95f, 0.05f));
			scoreLabelSeq.Insert(0, scoreLabel.rectTransform.DOScale(1.1f, 0.05f));
			scoreLabelSeq.Insert(0.5f, scoreLabel.DOFade(0.5f, 0.15f));
			scoreLabelSeq.Insert(0.5f, scoreLabel.rectTransform.DOScale(1f, 0.15f));
		}
		
		scoreLabel.text = score.ToString();
		scoreLabelSeq.Restart(true);
	}
	
	public void OnEnemyRowCleared()
	{
		killCount++;
		gameManager.setEnemyCounterLabel(killCount);
		// killCount counts cleared rows. The stage ends only when StageManager's queue is empty
		// and that count has reached the stage maximum; the count then rolls into
		// accumulatedKillCount and restarts at zero.
		if (stageManager.isEnemyQueueEmpty() && killCount >= stageManager.getMaxEnemies())
		{
			gameManager.onStageClear();
			accumulatedKillCount += killCount;
			killCount = 0;
		}
	}
	
	/// <summary>
	/// Resets per-run state and restores the party's visuals. It must follow Start, because it
	/// reads gameManager and pdm.
	/// </summary>
	public void init ()
	{
		score = 0;
		killCount = 0;
		accumulatedKillCount = 0;
		scoreLabel = gameManager.scoreLabel;
		scoreLabel.text = score.ToString();

		isInputFrozen = false;
		inputFreezeTimer = 0f;
		isReviveUsed = false;
		
		reviveChance = pdm.getReviveChance();
		
		characterRed.gameObject.SetActive(true);
		characterGreen.gameObject.SetActive(true);
		characterBlue.gameObject.SetActive(true);
		
		characterRed.animator.SetBool("IsFainted", false);
		characterGreen.animator.SetBool("IsFainted", false);
		characterBlue.animator.SetBool("IsFainted", false);
		playParticleEffectPlayerFaint(false);
	}
	
	public void damagePlayer(bool isBombDamage, GameElement bombElemPressed)
	{
		// Ignored once the game has ended, so late hits cannot restart a faint sequence.
		if (gameManager.gameStats.gameState == GameState.Ended) return;
		
		if (isBombDamage)	StartCoroutine(damagePlayerBombCoroutine(bombElemPressed));
		else				damagePlayerNormalAttack();
	}
	
	/// <summary>
	/// Timed bomb sequence in real seconds, unaffected by Time.timeScale. It marks the bomb (1 s),
	/// lunges it at the party (0.5 s) and faints the party. It then either revives after 0.5 s and
	/// removes the bomb 2.7 s later, or after 0.5 s explodes the bomb and ends the game.
	/// </summary>
	private IEnumerator damagePlayerBombCoroutine(GameElement bombElemPressed)
	{
		// Reset combo
		comboCount = 0;
		gameManager.hideComboLabel();
		
		// AnimationPause makes Update and the game branch of OnTap ignore input, and it stops the
		// freeze countdown while the sequence plays.
		gameManager.gameStats.gameState = GameState.AnimationPause;
		
		isInputFrozen = true;
		// Long enough that the freeze cannot expire on its own; on the revive path,
		// onResurrectionComplete clears it.
		inputFreezeTimer = 50f;
		
		// The bomb is the first front-row enemy whose element equals the one StageManager pairs
		// with the pressed element. If none matches, the bomb's own visuals are skipped but the
		// party still faints.
		GameElement bombElement = stageManager.getElementBombOpposites(bombElemPressed);
		EnemyEntity bombEnemyEntity = null;
		int bombEnemyEntityListIndex = -1;
		var enemies = stageManager.getFirstEnemyRowInQueue();
		for (int i = 0; i < enemies.Count; i++)
		{
			if (enemies[i].element == bombElement)
			{
				bombEnemyEntity = enemies[i];
				bombEnemyEntityListIndex = i;
				break;
			}
		}
		
		if (bombEnemyEntity != null)
		{
			bombEnemyEntity.animator.SetFloat("AnimSpeed", 1f);
			bombEnemyEntity.animator.SetTrigger("PlayerError");
			gameManager.errorHighlighter[bombEnemyEntityListIndex].show(bombEnemyEntity.transform, bombElemPressed, 1f, new Vector3(0f, 0.8f, 0f));
			AudioManager.playOneShot(audioBank.bombTriggered);
		}
		
		// Delay before showing the bomb lunge
		yield return new WaitForSecondsRealtime(1f);
		
		if (bombEnemyEntity != null)
		{
			// The lunge target is 1.9 above the red character, read through GameManager's player
			// reference.
			float lungeTargetY = GameManager.Instance.playerObject.characterRed.transform.position.y + 1.9f;
			bombEnemyEntity.transform.DOMoveY(lungeTargetY, 0.5f).SetEase(Ease.InExpo);
			AudioManager.playOneShotDelayed(audioBank.bombAttack, 0.1f);
		}
		
		// Delay before checking revive chance
		yield return new WaitForSecondsRealtime(0.5f);

		characterRed.animator.SetBool("IsFainted", true);
		characterGreen.animator.SetBool("IsFainted", true);
		characterBlue.animator.SetBool("IsFainted", true);
		playParticleEffectPlayerFaint(true);
		
		shakeCameraError();
		
		gameManager.gameStageTransform.DOLocalMoveY(-0.9f, 0.75f).SetEase(Ease.OutQuart);
		
		if (!isReviveUsed && reviveChance > 0)
		{
			// Random.Range on floats includes both ends, so with reviveChance 30 any roll from 0
			// to 30 revives, about a 30 percent chance.
			float rand = Random.Range(0f, 100f);
			if (rand <= reviveChance)
			{
				yield return new WaitForSecondsRealtime(0.5f);
				
				// Revive
				resurrectionAngel.doResurrectionAnimation(onResurrectionComplete);
				isReviveUsed = true;

				// Waits out the resurrection before removing the bomb enemy from the row list
				// captured earlier.
				yield return new WaitForSecondsRealtime(2.7f);
				
				// Kill the neutralized enemy
				if (bombEnemyEntity != null) bombEnemyEntity.kill();
				// The index is checked again because the captured row list may no longer hold that
				// many entries after the waits.
				if (bombEnemyEntityListIndex >= 0 && enemies.Count > bombEnemyEntityListIndex) enemies.RemoveAt(bombEnemyEntityListIndex);
				
				yield break;
			}
		}

		yield return new WaitForSecondsRealtime(0.5f);

		if (bombEnemyEntity != null)
		{
			bombTriggerEffect.gameObject.transform.position = bombEnemyEntity.transform.position + new Vector3(0f, 0.7f, 0f);
			bombTriggerEffect.Stop();
			bombTriggerEffect.Play();
			
			bombEnemyEntity.gameObject.SetActive(false);
		}
		
		// Greys the party instantly before handing over to game over.
		setCharactersColor(new Color(0.45f, 0.45f, 0.45f), 0f);
		gameManager.onGameOver();
	}
	
	/// <summary>
	/// Immediate faint from a normal hit: the party flashes white, then either the one-time revive
	/// starts or the game ends at once.
	/// </summary>
	private void damagePlayerNormalAttack()
	{
		// Reset combo
		comboCount = 0;
		gameManager.hideComboLabel();

		characterRed.animator.SetBool("IsFainted", true);
		characterGreen.animator.SetBool("IsFainted", true);
		characterBlue.animator.SetBool("IsFainted", true);
		playParticleEffectPlayerFaint(true);
		
		// Sets the flash to 0.85 at once, then fades it to 0 over 1 s after a 0.3 s delay; the
		// second call replaces any running tint tween.
		setCharactersFlashColor(Color.white, 0.85f);
		setCharactersFlashColor(Color.white, 0f, 1f, 0.3f);
		
		if (!isReviveUsed && reviveChance > 0)
		{
			float rand = Random.Range(0f, 100f);
			if (rand <= reviveChance)
			{
				AudioManager.playOneShot(audioBank.critterVictoryEnd[Random.Range(0, audioBank.critterVictoryEnd.Length)]);
			
				// Freeze Input
				isInputFrozen = true;
				// Held until onResurrectionComplete clears it.
				inputFreezeTimer = 50f;
				
				// Revive
				resurrectionAngel.doResurrectionAnimation(onResurrectionComplete);
				isReviveUsed = true;
				// Adds one to the resurrection counter in the player's stored data.
				pdm.securePlayerData.resurrectionCounter += 1;
				
				Analytics.CustomEvent("Player Resurrected", null);
				// Play Social Achievement
				string achID = "ACHIEVEMENT_ID_RESURRECTION";
				// Incremental achievement through the Play Games plugin, one step per revive.
				GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achID, 1, (bool isSuccess) => {
					string resultMsg = isSuccess ? "Achievement Success!" : "Achievement Failed.";
					MojoHelper.Log(resultMsg);
				});
				return;
			}
		}
		
		gameManager.onGameOver();
	}
	
	public void playParticleEffectPlayerFaint(bool isPlay)
	{
		// Stopping first makes a replay start from the beginning; with isPlay false, every effect
		// is simply stopped.
		for (int i = 0; i < efxFainted.Length; i++)
		{
			efxFainted[i].Stop();
			if (isPlay) efxFainted[i].Play();
		}
	}
	
	/// <summary>
	/// Callback handed to the angel. It returns control to the player by clearing the freeze,
	/// restoring Playing and lifting the faint.
	/// </summary>
	private void onResurrectionComplete()
	{
		isInputFrozen = false;
		inputFreezeTimer = 0f;
		gameManager.gameStats.gameState = GameState.Playing;
		
		characterRed.animator.SetBool("IsFainted", false);
		characterGreen.animator.SetBool("IsFainted", false);
		characterBlue.animator.SetBool("IsFainted", false);
		playParticleEffectPlayerFaint(false);
	}
	
	/// <summary>
	/// One tween per character, shared by the tint and flash methods, so either method kills the
	/// other's running tween before starting its own.
	/// </summary>
	private Tweener charRedTintTweener;
	private Tweener charGreenTintTweener;
	private Tweener charBlueTintTweener;
	public void setCharactersColor(Color col, float colorOverTime = 0)
	{
		if (charRedTintTweener != null) charRedTintTweener.Kill(false);
		if (charGreenTintTweener != null) charGreenTintTweener.Kill(false);
		if (charBlueTintTweener != null) charBlueTintTweener.Kill(false);
		
		// A zero duration sets the colour immediately without creating a tween.
		if (colorOverTime == 0f)
		{
			characterRed.sRenderer.color = characterBlue.sRenderer.color = characterGreen.sRenderer.color = col;
		}
		else
		{
			charRedTintTweener = characterRed.sRenderer.DOColor(col, colorOverTime).SetEase(Ease.Linear);
			charGreenTintTweener = characterGreen.sRenderer.DOColor(col, colorOverTime).SetEase(Ease.Linear);
			charBlueTintTweener = characterBlue.sRenderer.DOColor(col, colorOverTime).SetEase(Ease.Linear);
		}
	}
	
	public void setCharactersFlashColor(Color col, float flashMagnitude, float colorOverTime = 0f, float startDelay = 0f)
	{
		if (charRedTintTweener != null) charRedTintTweener.Kill(false);
		if (charGreenTintTweener != null) charGreenTintTweener.Kill(false);
		if (charBlueTintTweener != null) charBlueTintTweener.Kill(false);
		
		// Renderer.material gives each renderer its own material instance, so the flash affects
		// only these three characters.
		characterRed.sRenderer.material.SetColor("_FlashColor", col);
		characterGreen.sRenderer.material.SetColor("_FlashColor", col);
		characterBlue.sRenderer.material.SetColor("_FlashColor", col);
		if (colorOverTime == 0f)
		{
			characterRed.sRenderer.material.SetFloat("_FlashAmount", flashMagnitude);
			characterGreen.sRenderer.material.SetFloat("_FlashAmount", flashMagnitude);
			characterBlue.sRenderer.material.SetFloat("_FlashAmount", flashMagnitude);
		}
		else
		{
			charRedTintTweener = characterRed.sRenderer.material.DOFloat(flashMagnitude, "_FlashAmount", colorOverTime).SetDelay(startDelay);
			charGreenTintTweener = characterGreen.sRenderer.material.DOFloat(flashMagnitude, "_FlashAmount", colorOverTime).SetDelay(startDelay);
			charBlueTintTweener = characterBlue.sRenderer.material.DOFloat(flashMagnitude, "_FlashAmount", colorOverTime).SetDelay(startDelay);
		}
	}
	
	private void updateErrorLine()
	{
		EnemyEntity firstEnemy = stageManager.getFirstEnemyInQueue();
		if (firstEnemy == null) return;
		gameManager.errorLine.transform.position = new Vector3(0f, firstEnemy.transform.position.y + 2f, 0f);
	}
	
	private Sequence errorLineSeq;
	public void showErrorLine(bool isVisible, float animTimeScale)
	{
		if (errorLineSeq == null)
		{
			errorLineSeq = DOTween.Sequence();
			errorLineSeq.SetAutoKill(false);
			errorLineSeq.Insert(0, gameManager.errorLine.DOFade(1f, 0.1f));
			errorLineSeq.Insert(0.9f, gameManager.errorLine.DOFade(0f, 0.1f));
		}
		
		// The time scale stretches or squeezes the 1 s fade-in, hold and fade-out: at 1.35 it
		// lasts about 0.74 s.
		errorLineSeq.timeScale = animTimeScale;
		errorLineSeq.Restart(true);
	}
	
	public void shakeCameraError()
	{
		// One-second shake used for mistakes and faints, stronger and slower than the combo shake.
		Camera.main.transform.DOShakePosition(1f, 0.25f, 20);
	}
	
	public void shakeCameraCombo()
	{
		// Short, light shake with snapping and fade-out both turned off.
		Camera.main.transform.DOShakePosition(0.2f, 0.1f, 30, 90f, false, false);
	}
	
	/// <summary>
	/// Rotates point about pivot by Euler angles in degrees: take the offset from the pivot, rotate
	/// it, then add the pivot back.
	/// </summary>
	private Vector3 getRotatedPointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angleDegree)
	{
	    Vector3 dir = point - pivot;
	    dir = Quaternion.Euler(angleDegree) * dir;
	    point = dir + pivot;
	    return point;
	}
	
	/// <summary>
	/// In play mode, draws the 2D gravity vector from the world origin in the scene view.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			Gizmos.color = Color.yellow;
			Vector2 gravity = Physics2D.gravity; 
			Gizmos.DrawLine(Vector3.zero, gravity);
			Gizmos.color = Color.green;
		}
	}
	
	/// <summary>
	/// Union of all child sprite bounds. It starts as a zero-size box at the object's position, so
	/// that point is always included even when no sprite covers it.
	/// </summary>
	public Bounds GetMaxBounds() 
	{
		var b = new Bounds(gameObject.transform.position, Vector3.zero);
		var rList = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer r in rList) 
		{
			b.Encapsulate(r.bounds);
		}
		return b;
	}
	
}
