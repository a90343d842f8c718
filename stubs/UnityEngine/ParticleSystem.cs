// Stands in for Unity's engine (UnityEngine): a particle system as a data holder that keeps its
// settings and play state; no particle is simulated or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing, paused;
		float playStart;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public int maxParticles { get; set; } = 1000;
		public int particleCount { get; private set; }

		// A system that does not loop stops once its last particles have lived out.
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && Time.time - playStart >= startDelay + duration + startLifetime) playing = false;
				return playing;
			}
		}
		public bool isPaused { get { return paused; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (!ps.paused) ps.playStart = Time.time;
				ps.playing = true;
				ps.paused = false;
			}
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) { ps.playing = false; ps.paused = false; }
		}

		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) if (ps.playing) { ps.playing = false; ps.paused = true; }
		}

		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.particleCount = 0;
		}

		public void Emit(int count) { particleCount = Mathf.Min(particleCount + count, maxParticles); }

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
