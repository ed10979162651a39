using UnityEngine;
using DG.Tweening;

/// <summary>
/// The hero of one colour under PlayerObject. Wears the character equipped for that colour: its
/// sprite sheet through ReskinAnimation and its voice by gender and physique.
/// </summary>
public class CharacterNode : MonoBehaviour {

	public GameElement element;
	public Animator animator;
	public SpriteRenderer sRenderer;
	public ReskinAnimation reskinAnimation;
	// Shown for a moment when the heroes are stunned; optional.
	public GameObject speechBubble;

	public CharacterData characterData { get; private set; }
	public AudioClip[] sfxAttackArray { get; private set; }
	public AudioClip[] sfxStunArray { get; private set; }

	private PlayerDataManager pdm;
	private Tween speechBubbleTween;

	// Loaded in Awake so the reskin is ready before ReskinAnimation's first LateUpdate.
	void Awake() {
		pdm = PlayerDataManager.Instance;
		if(speechBubble != null) speechBubble.SetActive(false);
		loadCharacter();
	}

	void Update() {
		// Picks up a hero equipped on the character select screen.
		if(characterData == null || pdm.getSelectedCharacter(element) != characterData.uid) {
			loadCharacter();
		}
	}

	private void loadCharacter() {
		characterData = pdm.getCharacterData(pdm.getSelectedCharacter(element), element);
		if(characterData == null) return;

		if(reskinAnimation != null) {
			reskinAnimation.spriteSheetName = characterData.gameSpriteName;
			reskinAnimation.init();
		}

		sfxAttackArray = getAudioClipAttackForCharacterArchetype(characterData.gender, characterData.physique);
		sfxStunArray = getAudioClipStunForCharacterArchetype(characterData.gender, characterData.physique);
	}

	public void showSpeechBubbleStunned(float animSpeed) {
		if(speechBubble == null) return;

		if(speechBubbleTween != null) speechBubbleTween.Kill();
		speechBubble.SetActive(true);
		// Hidden when the stun ends; a faster stun (higher animSpeed) is shorter.
		speechBubbleTween = DOVirtual.DelayedCall(1f / animSpeed, () => {
			speechBubble.SetActive(false);
		}, false);
	}

	public static AudioClip[] getAudioClipAttackForCharacterArchetype(CharacterData.Gender gender, CharacterData.Physique physique) {
		AudioBank ab = AudioManager.Instance.getAudioBank();
		if(gender == CharacterData.Gender.Female) {
			switch(physique) {
				case CharacterData.Physique.L: return orNull(ab.sfxFemaleLAttack);
				case CharacterData.Physique.M: return orNull(ab.sfxFemaleMAttack);
				default: return orNull(ab.sfxFemaleSAttack);
			}
		}
		switch(physique) {
			case CharacterData.Physique.L: return orNull(ab.sfxMaleLAttack);
			case CharacterData.Physique.M: return orNull(ab.sfxMaleMAttack);
			default: return orNull(ab.sfxMaleSAttack);
		}
	}

	// Callers index a random clip of any array that is not null, so an empty one counts as none.
	private static AudioClip[] orNull(AudioClip[] clips) {
		return (clips != null && clips.Length > 0) ? clips : null;
	}

	private static AudioClip[] getAudioClipStunForCharacterArchetype(CharacterData.Gender gender, CharacterData.Physique physique) {
		AudioBank ab = AudioManager.Instance.getAudioBank();
		if(gender == CharacterData.Gender.Female) {
			switch(physique) {
				case CharacterData.Physique.L: return orNull(ab.sfxFemaleLStun);
				case CharacterData.Physique.M: return orNull(ab.sfxFemaleMStun);
				default: return orNull(ab.sfxFemaleSStun);
			}
		}
		switch(physique) {
			case CharacterData.Physique.L: return orNull(ab.sfxMaleLStun);
			case CharacterData.Physique.M: return orNull(ab.sfxMaleMStun);
			default: return orNull(ab.sfxMaleSStun);
		}
	}
}
