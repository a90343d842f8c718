using UnityEngine;

/*
 * One pooled particle effect. ParticleManager creates a few of each kind and parks them at
 * ParticleManager.particleInactivePosition; a Play call moves the effect to where it happens and
 * plays all its particle systems, and when they are done it goes back to the parking position and
 * waits to be used again.
 */
public class ParticleSetInactive : MonoBehaviour
{
	private Transform myTransform;
	private ParticleSystem[] particleSystems;
	private bool isPlaying = false;
	private float delayToSetInactive = 0.0f;
	private Transform followTarget;
	private Vector3 followTargetLastPosition;

	void Awake()
	{
		myTransform = transform;
		particleSystems = GetComponentsInChildren<ParticleSystem>();
	}

	void Update()
	{
		if (!isPlaying)
		{
			return;
		}

		if (followTarget != null)
		{
			myTransform.position += followTarget.position - followTargetLastPosition;
			followTargetLastPosition = followTarget.position;
		}

		delayToSetInactive -= Time.deltaTime;
		if (delayToSetInactive <= 0.0f)
		{
			SetInactive();
		}
	}

	public void PlayNormalParticle(Vector3 position)
	{
		Play(position, GetPlayingTime());
	}

	public void PlayMineParticle(Vector3 position)
	{
		Play(position, GetPlayingTime());
	}

	/// <summary>
	/// A battle card's effect stays for the time ParticleManager read from its prefab.
	/// </summary>
	public void PlayBattleCardParticle(Vector3 position, float delayToSetInactive)
	{
		Play(position, delayToSetInactive);
	}

	/// <summary>
	/// The explosion of an AA missile moves on with the aircraft it hit.
	/// </summary>
	public void PlayAAMissileParticle(Vector3 position, Transform target)
	{
		Play(position, GetPlayingTime());
		followTarget = target;
		if (target != null)
		{
			followTargetLastPosition = target.position;
		}
	}

	/// <summary>
	/// Sends out a part of the particles at once: amount 1 is a full burst (collecting a full
	/// store), 0.5 half of one.
	/// </summary>
	public void EmitAmount(Vector3 position, float amount)
	{
		myTransform.position = position;
		for (int i = 0; i < particleSystems.Length; i++)
		{
			particleSystems[i].Emit(Mathf.Max(1, Mathf.RoundToInt(particleSystems[i].maxParticles * amount)));
		}
		followTarget = null;
		delayToSetInactive = GetPlayingTime();
		isPlaying = true;
	}

	private void Play(Vector3 position, float playingTime)
	{
		myTransform.position = position;
		for (int i = 0; i < particleSystems.Length; i++)
		{
			particleSystems[i].Play();
		}
		followTarget = null;
		delayToSetInactive = playingTime;
		isPlaying = true;
	}

	private void SetInactive()
	{
		for (int i = 0; i < particleSystems.Length; i++)
		{
			particleSystems[i].Stop();
		}
		myTransform.position = ParticleManager.particleInactivePosition;
		followTarget = null;
		isPlaying = false;
	}

	/// <summary>
	/// The effect lasts until its longest particle system has started and run through.
	/// </summary>
	private float GetPlayingTime()
	{
		float playingTime = 0.0f;
		for (int i = 0; i < particleSystems.Length; i++)
		{
			playingTime = Mathf.Max(playingTime, particleSystems[i].startDelay + particleSystems[i].duration + particleSystems[i].startLifetime);
		}
		return playingTime;
	}
}
