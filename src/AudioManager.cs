/*
 * Plays game audio in two ways, each gated by the player's sound settings. Static playOneShot
 * calls fire clips through an AudioSource added to the scene's AudioListener object. Dedicated
 * channels are integer-keyed AudioSources that are created and configured by
 * setDedicatedClipChannel and then played, paused, stopped or queried by key. Every
 * dedicated-channel method except setDedicatedClipChannel returns null, false or does nothing
 * until that channel has been set up. The lazily created singleton survives scene loads and owns
 * both the bank and the channel sources.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// A channel's type picks the setting that playDedicatedClip checks: BGM uses settingBGM and SFX
/// uses settingSFX, so a channel of any other type never plays there.
/// </summary>
public enum AudioType {
	BGM,
	SFX,
	ALL
}

public class AudioChannel {

	public AudioType channelType;
	public AudioSource audioSource;
	
	public AudioChannel(AudioType cType, AudioSource cSource) {
		channelType = cType;
		audioSource = cSource;
	}
}

public class AudioManager : MonoBehaviour {

	AudioSource bgmAudioSource;

	/// <summary>
	/// A listener destroyed with its scene compares equal to null in Unity, so playOneShot looks it
	/// up again after a scene change.
	/// </summary>
	public static AudioListener audioListener;

	//clipChannelNo (int), AudioChannel
	public Dictionary<int, AudioChannel> dedicatedAudioSource;

	AudioBank audioBank;

	private static AudioManager instance = null;

	static PlayerDataManager pdm;

	/// <summary>
	/// The first access builds a new GameObject, loads the AudioBank prefab under it and keeps it
	/// across scene loads.
	/// </summary>
	public static AudioManager Instance {

		get{ 

			if(instance == null) {
				GameObject gameObj = new GameObject();
				instance = gameObj.AddComponent<AudioManager>();
				gameObj.name = "singleton_audiomanager";
				instance.getAudioBank();
				DontDestroyOnLoad(gameObj);
			}

			return instance;
		}
	}

	public static void playOneShotDelayed(AudioClip clip, float delay) {
		playOneShotDelayed(clip, delay, 1f);
	}
	
	/// <summary>
	/// Passing true makes the DOTween delay run on unscaled time, so it still fires while
	/// Time.timeScale is 0; the SFX setting is checked when it fires, not when it is scheduled.
	/// </summary>
	public static void playOneShotDelayed(AudioClip clip, float delay, float cPitch) {
		DOVirtual.DelayedCall(delay, delegate {
			playOneShot(clip, cPitch);
		}, true);
	}

	public static AudioSource playOneShot(AudioClip clip) {
		return playOneShot(clip, 1f);
	}

	public static AudioSource playOneShot(AudioClip clip, float cPitch) {
		return playOneShot(clip, cPitch, 1f);
	}

	/// <summary>
	/// Returns null when SFX is off, the clip is null or no listener exists. The listener comes
	/// from the MainCamera-tagged object's children, else from any listener in the scene. A volume
	/// of 0 or below becomes 0.1, and pitch is set on the shared source, so it also shifts
	/// one-shots still playing there.
	/// </summary>
	public static AudioSource playOneShot(AudioClip clip, float cPitch, float cVolume) {
		if(!getPdm().playerData.settingSFX) {
			return null;
		}


		if(clip != null) {
			if(audioListener == null) {
				GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
				if(cam == null) {
					audioListener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
				} else {
					audioListener = cam.GetComponentInChildren<AudioListener>();
				}
			}

			if(audioListener!= null) {

				AudioSource objectAS = audioListener.GetComponent<AudioSource>();

				if(objectAS == null) {
					objectAS = audioListener.gameObject.AddComponent<AudioSource>();
				}

				float volume = cVolume;
				if(volume <= 0f) volume = 0.1f;
				
				objectAS.rolloffMode = AudioRolloffMode.Logarithmic;
				objectAS.pitch = cPitch;
				objectAS.PlayOneShot(clip, volume);
	
				return objectAS;
			}
			
		}
		return null;
	}

	/// <summary>
	/// Instance calls this once on creation, so later calls return the cached bank.
	/// </summary>
	public AudioBank getAudioBank() {
		if(audioBank == null) {
			GameObject ab = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/AudioBank", transform);
			audioBank = ab.GetComponent<AudioBank>();
		}
		return audioBank;
	}

	private static PlayerDataManager getPdm() {
		if(pdm == null) {
			pdm = PlayerDataManager.Instance;
		}
		return pdm;
	}

	/******************************************************************************
	 * Functions
	 * 
	 */

	//called if the audio is a static state and will not be animated
	public AudioSource setDedicatedClipChannel(int clipChannel, AudioType channelType, AudioClip clip = null, float volume = 1f, bool isLoop = false) {

		// The first call for a key instantiates a source under this manager; later calls reuse it.
		// A null clip keeps the earlier clip, but volume, loop and channel type are overwritten
		// every time, so calling again with defaults resets loop to false and volume to 1.
		if(dedicatedAudioSource == null) {
			dedicatedAudioSource = new Dictionary<int, AudioChannel>();
		}

		AudioChannel audioChannel = null;
		AudioSource audioSource = null;

		if(!dedicatedAudioSource.ContainsKey(clipChannel)) {
			GameObject gameObj = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/AudioSource", gameObject.transform);
			audioSource = gameObj.GetComponent<AudioSource>();
			audioSource.playOnAwake = false;
			audioChannel = new AudioChannel(channelType, audioSource);
			dedicatedAudioSource.Add(clipChannel, audioChannel);
		} else {
			audioChannel = dedicatedAudioSource[clipChannel];
			audioSource = audioChannel.audioSource;
		}

		if(clip != null) {
			audioSource.clip = clip;
		}

		audioSource.volume = volume;
		audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
		audioSource.loop = isLoop;
		audioChannel.channelType = channelType;

		return audioSource;
	}

	/// <summary>
	/// An unknown channel is silently ignored.
	/// </summary>
	public void setDedicatedChannelVolume(int clipChannel, float volumeLevel)  {
		AudioSource audioSource = getDedicatedClipChannel(clipChannel);
		if(audioSource != null) {
			audioSource.volume = volumeLevel;
		}
	}

	public AudioSource getDedicatedClipChannel(int clipChannel) {
		if(dedicatedAudioSource == null) {
			return null;
		}
	
		if(!dedicatedAudioSource.ContainsKey(clipChannel)) {
			return null;
		}

		return dedicatedAudioSource[clipChannel].audioSource;
	}

	//pass in -1 as volume to use the volume already set
	public AudioSource playDedicatedClip(int clipChannel, float volume = -1f, AudioClip clip = null, float pitch = 1f) {
		if(dedicatedAudioSource == null) {
			return null;
		}

		if(!dedicatedAudioSource.ContainsKey(clipChannel)) {
			return null;
		}

		AudioChannel audioChannel = dedicatedAudioSource[clipChannel];

		if(audioChannel != null) {

			// The clip and pitch change even when the setting then blocks playback, e.g. a BGM
			// channel with settingBGM off gets its new clip and returns null.
			if(clip != null) {
				audioChannel.audioSource.clip = clip;
			}

			audioChannel.audioSource.pitch = pitch;
			
			
			if(audioChannel.channelType == AudioType.BGM && getPdm().playerData.settingBGM) {
				
				// -1 keeps the source's current volume; any other value replaces it before
				// playing.
				if(volume != -1f) {
					audioChannel.audioSource.volume = volume;
				}
				
				audioChannel.audioSource.Play();
				return audioChannel.audioSource;

			} else if(audioChannel.channelType == AudioType.SFX && getPdm().playerData.settingSFX) {
				
				if(volume != -1f) {
					audioChannel.audioSource.volume = volume;
				}

				audioChannel.audioSource.Play();
				return audioChannel.audioSource;

			}
			
		}
		return null;
	}

	public void pauseDedicatedClip(int clipChannel) {
		if(dedicatedAudioSource == null) {
			return;
		}

		if(dedicatedAudioSource.ContainsKey(clipChannel)) {
			dedicatedAudioSource[clipChannel].audioSource.Pause();
		}
	}

	public void stopDedicatedClip(int clipChannel) {
		if(dedicatedAudioSource == null) {
			return;
		}

		if(dedicatedAudioSource.ContainsKey(clipChannel)) {
			dedicatedAudioSource[clipChannel].audioSource.Stop();
		}
	}

	public bool isDedicatedClipPlaying(int clipChannel) {
		if(dedicatedAudioSource == null) {
			return false;
		}

		if(dedicatedAudioSource.ContainsKey(clipChannel)) {
			return dedicatedAudioSource[clipChannel].audioSource.isPlaying;
		}

		return false;
	}

	public void playButtonSfx() {
		// Plays only if the SFX_BUTTON_02 channel was set up beforehand, with a random pitch from
		// 0.7 to 1.2 so repeated clicks vary.
		AudioManager.Instance.playDedicatedClip((int) ClipChannel.SFX_BUTTON_02, 1f, audioBank.uiGenericButton, Random.Range(0.7f, 1.2f));
	}
}
