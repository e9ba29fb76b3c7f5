// Stand-in for the Unity engine's audio types: they hold their values and play nothing.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;

		public void Play() { }
		public void Stop() { }

		/// <summary>Plays the clip once over whatever this source plays (here nothing plays).</summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	/// <summary>A sound. The game's sounds are not shipped, so every clip is a silent placeholder.</summary>
	public class AudioClip : Object
	{
		/// <summary>Length in seconds; 0 for a placeholder.</summary>
		public float length { get; internal set; }
	}
}
