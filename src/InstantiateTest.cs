/*
 * Measures the per-step cost of spawning particle effects in one of three modes: reusing pooled
 * ParticleSetInactive objects, creating a new object with Instantiate, or comparing high and low
 * prefab variants selected by highFlag. Start builds the pools of 500 objects. FixedUpdate waits
 * out a start delay and then plays one effect per fixed step. The pools are played in round-robin
 * order.
 */
using UnityEngine;

public class InstantiateTest : MonoBehaviour
{
	public GameObject particleGameObjectForInstantiate;

	public GameObject particleGameObjectForNotInstantiate;

	private int counter = 0;

	/// <summary>
	/// Seconds to wait before the first effect plays. FixedUpdate counts this down.
	/// </summary>
	private float delayToStart = 1;

	private ParticleSetInactive[] particles;

	private int particlesIndex = 0;

	public bool useInstantiate;
	
	public GameObject particleGameObjectHigh;
	
	public GameObject particleGameObjectLow;
	
	public bool lowHighParticleTest;
	
	public bool highFlag;

	private ParticleSetInactive[] particlesHigh;
	
	private int particlesHighIndex = 0;

	private float particlesHighDelayToSetInactive = 0;

	private ParticleSetInactive[] particlesLow;
	
	private int particlesLowIndex = 0;
	
	private float particlesLowDelayToSetInactive = 0;
	
	void Awake()
	{
		// Awake runs before any Start, so ControllerHelper.Init has finished before the pools are
		// instantiated.
		ControllerHelper.Init();
	}

	void Start()
	{
		if(lowHighParticleTest)
		{
			// Each pool is a set of 500 copies created once at Vector3.zero with the prefab's
			// rotation. The play indices wrap within this length.
			particlesHigh = new ParticleSetInactive[500];
			for(int i = 0; i < particlesHigh.Length; i++)
			{
				particlesHigh[i] = ( (GameObject)GameObject.Instantiate(particleGameObjectHigh, Vector3.zero, particleGameObjectHigh.transform.rotation) ).GetComponent<ParticleSetInactive>();
			}

			particlesLow = new ParticleSetInactive[500];
			for(int i = 0; i < particlesLow.Length; i++)
			{
				particlesLow[i] = ( (GameObject)GameObject.Instantiate(particleGameObjectLow, Vector3.zero, particleGameObjectLow.transform.rotation) ).GetComponent<ParticleSetInactive>();
			}

			// The duration of the prefab's "Hit" child ParticleSystem becomes the delay passed to
			// PlayBattleCardParticle. Without such a child, the delay stays 0.
			Transform hitHigh = particleGameObjectHigh.transform.FindChild("Hit");
			if(hitHigh != null && hitHigh.GetComponent<ParticleSystem>() != null)
			{
				particlesHighDelayToSetInactive = hitHigh.GetComponent<ParticleSystem>().duration;
			}

			Transform hitLow = particleGameObjectLow.transform.FindChild("Hit");
			if(hitLow != null && hitLow.GetComponent<ParticleSystem>() != null)
			{
				particlesLowDelayToSetInactive = hitLow.GetComponent<ParticleSystem>().duration;
			}
		}
		else
		{
			particles = new ParticleSetInactive[500];
			for(int i = 0; i < particles.Length; i++)
			{
				particles[i] = ( (GameObject)GameObject.Instantiate(particleGameObjectForNotInstantiate, Vector3.zero, particleGameObjectForNotInstantiate.transform.rotation) ).GetComponent<ParticleSetInactive>();
			}
		}
	}
	
	void FixedUpdate()
	{
		if(delayToStart > 0)
		{	
			// Inside FixedUpdate, Time.deltaTime equals the fixed timestep. At 0.02 s, for
			// example, this takes 50 steps to reach zero.
			delayToStart -= Time.deltaTime;
			return;
		}
		
		if(lowHighParticleTest)
		{
			if(counter % 1 == 0)
			{
				if(highFlag)
				{
					particlesHigh[particlesHighIndex].PlayBattleCardParticle(Vector3.zero, particlesHighDelayToSetInactive);
					particlesHighIndex++;
					// After index 499 the index wraps to 0, so the 501st play reuses the first
					// pooled object.
					particlesHighIndex %= particlesHigh.Length;	
				}
				else
				{
					particlesLow[particlesLowIndex].PlayBattleCardParticle(Vector3.zero, particlesLowDelayToSetInactive);
					particlesLowIndex++;
					particlesLowIndex %= particlesLow.Length;		
				}
			}	
		}
		else
		{
			if(counter % 1 == 0)
			{
				if(!useInstantiate)
				{
					particles[particlesIndex].PlayNormalParticle(Vector3.zero);
					particlesIndex++;
					particlesIndex %= particles.Length;
				}
				else
				{
					// Creates a fresh object on every step and keeps no reference to it.
					GameObject.Instantiate(particleGameObjectForInstantiate, Vector3.zero, particleGameObjectForInstantiate.transform.rotation);
				}
			}
		}


		counter++;
	}
}
