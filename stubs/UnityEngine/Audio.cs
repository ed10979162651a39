// Stand-in for Unity's audio (UnityEngine): AudioSource keeps its play state on simulated unscaled time and prints what it plays and stops;
// AudioClip carries name and length (no samples are kept); AudioListener marks where sound is heard.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic }

	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioRolloffMode rolloffMode { get; set; }

		[NonSerialized] bool playing, paused;
		[NonSerialized] float startedAt;

		// Audio runs on unscaled time, faster or slower with pitch.
		public bool isPlaying => playing && !paused && clip != null && (loop || (Time.unscaledTime - startedAt) * Math.Abs(pitch) < clip.length);

		public void Play()
		{
			if (!canPlay(clip)) return;
			playing = true; paused = false; startedAt = Time.unscaledTime;
			say(clip);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (canPlay(clip)) say(clip); }
		public void Stop()
		{
			if (isPlaying) Console.WriteLine($"audio: stop {clip.name} ({gameObject.name})");
			playing = false; paused = false;
		}
		public void Pause() { if (isPlaying) paused = true; }

		bool canPlay(AudioClip c)
		{
			if (c == null) return false;
			if (enabled && gameObject.activeInHierarchy) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		void say(AudioClip c) => Console.WriteLine($"audio: play {c.name} ({gameObject.name})");
	}
}
