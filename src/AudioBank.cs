/*
 * Holds the game's music, sound-effect and UI clip references as serialized fields, filled in on a
 * prefab rather than in code. AudioManager instantiates that prefab under itself and hands this
 * component out through getAudioBank, and callers read single clips such as uiGenericButton from
 * it.
 */
using UnityEngine;

public class AudioBank : MonoBehaviour
{
    public AudioClip menuBgm;
    public AudioClip bgm;

    /// <summary>
    /// Array fields hold several clips for one kind of event, and nothing here chooses an entry, so
    /// the code that reads an array decides which clip plays.
    /// </summary>
    public AudioClip[] critterVictory;
    public AudioClip[] critterVictoryEnd;

    public AudioClip[] critterDeath;
    public AudioClip[] critterAppear;

    public AudioClip[] critterMysteryReveal;

    public AudioClip[] critterBombDeath;
    public AudioClip bombTriggered;
    public AudioClip bombAttack;

    public AudioClip[] heroAttack;
    public AudioClip heroStunned;
    public AudioClip sfxHeroRevive;

    public AudioClip chestlingDeath;
    public AudioClip chestlingAppear;
    public AudioClip sfxCombo;

    public AudioClip sfxWalletUpdate;
    public AudioClip coinChestAppear;
    public AudioClip coinChestOpen;
    public AudioClip uiGenericButton;
    public AudioClip uiCosmeticUnlocked;

    public AudioClip sfxNextStage;

    /// <summary>
    /// Voice sets come in L, M and S sizes for each gender, each with its own attack and stun
    /// arrays.
    /// </summary>
    public AudioClip[] sfxFemaleLAttack;
    public AudioClip[] sfxFemaleLStun;

    public AudioClip[] sfxFemaleMAttack;
    public AudioClip[] sfxFemaleMStun;

    public AudioClip[] sfxFemaleSAttack;
    public AudioClip[] sfxFemaleSStun;

    public AudioClip[] sfxMaleLAttack;
    public AudioClip[] sfxMaleLStun;

    public AudioClip[] sfxMaleMAttack;
    public AudioClip[] sfxMaleMStun;

    public AudioClip[] sfxMaleSAttack;
    public AudioClip[] sfxMaleSStun;


    // Use this for initialization
    void Start()
    {
	
    }

    // Update is called once per frame
    void Update()
    {
	
    }

}
