// Stand-in for the Unity engine's audio types: they hold their values and play nothing.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		bool playing;
		AudioClip lastOneShot;

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		/// <summary>Plays the clip once over whatever this source plays (here only remembered).</summary>
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
	}

	/// <summary>A sound. The game's sounds are not shipped, so every clip is a silent placeholder.</summary>
	public class AudioClip : Object
	{
		/// <summary>Length in seconds; 0 for a placeholder.</summary>
		public float length { get; internal set; }
	}
}
