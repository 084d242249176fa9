// Stand-in for the Unity engine's audio: clips and sources hold their state; nothing is played.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Resources makes the blank clips that stand in for missing sound files.
		internal AudioClip(string name) { this.name = name; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public bool playOnAwake { get; set; } = true;
		bool shown;

		// As the engine: a source that plays on awake starts its clip each time it becomes active and enabled.
		internal override void Refresh()
		{
			bool now = enabled && gameObject.activeInHierarchy;
			if (now && !shown && playOnAwake && clip != null)
				Play();
			shown = now;
		}

		internal bool paused;

		public void Play() { isPlaying = true; paused = false; }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { isPlaying = paused = false; }
		public void Pause() { paused |= isPlaying; isPlaying = false; }

		// As the engine does: a new "One shot audio" object plays the clip and goes when it ends;
		// a blank clip lasts no time, so it goes at the end of this frame.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go);
		}
	}
}
