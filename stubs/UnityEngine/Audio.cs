// Stands in for Unity's engine (UnityEngine): audio as data holders. An AudioSource keeps its clip,
// volume and play state; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; 0 for a blank clip, whose length is unknown.
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float position, playStart;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		// A clip of known length stops playing at its end unless it loops.
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && clip.length > 0f && time >= clip.length) playing = false;
				return playing;
			}
		}

		public float time
		{
			get { return playing ? position + Time.time - playStart : position; }
			set { position = value; playStart = Time.time; }
		}

		public void Play()
		{
			if (!playing) { playStart = Time.time; if (clip != null && clip.length > 0f && position >= clip.length) position = 0f; }
			playing = true;
		}

		public void Pause()
		{
			if (playing) position = time;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			position = 0f;
		}

		// As Unity does: a temporary object that plays the clip and goes away when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip != null ? clip.length : 0f);
		}
	}
}
