/*
 * Loops a tutorial hand from a start point toward a target, pausing and restarting after each
 * arrival, and lets callers fire a particle ripple on the hand. The target endPos is a main-camera
 * world point, mapped through viewport space into the GUI camera's world, so the hand lands on
 * screen where that point appears. StartAnimation, StopAnimation and the coroutine share the
 * animationRunning flag, which the outer loop checks once per pass.
 */
using System.Collections;
using UnityEngine;

public class TutorialHandSwipe : MonoBehaviour
{
	private Transform myTransform;
	private Vector3 startPos;
	private bool animationRunning;
	private Coroutine animationRoutine;
	private GameObject guiCamera;
	private GameObject mainCamera;
	
	private GameObject handRipple;
	private ParticleSystem handRippleParticleSystem;

	//tweakable things
	public float speed = 0.001f;
	public Vector3 endPos = new Vector3(0,-13f,0);
	
	void Awake()
	{
		myTransform = transform;
	}
	
	void Start() 
	{
		startPos = myTransform.position;
		guiCamera = GameObject.FindGameObjectWithTag("SecondCamera");
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		
		GameObject particlePrefab = Resources.Load(ParticleManager.handRipple) as GameObject;
		if (particlePrefab != null)
		{
			handRipple = Instantiate(particlePrefab, myTransform.position, particlePrefab.transform.rotation) as GameObject;
			if (handRipple != null)
			{
				handRippleParticleSystem = handRipple.GetComponent<ParticleSystem>();
				handRipple.transform.parent = myTransform;
				// The y offset is divided by the hand's y scale so that it stays 81.6 world units,
				// e.g. a scale of 2 gives 40.8 locally.
				handRipple.transform.localPosition = new Vector3(-83.3f, 81.6f/myTransform.localScale.y,0f);
			}
		}
	}
	
	public void StartAnimation(Vector3 startPos)
	{
		this.startPos = startPos;
		
		// The flag stops a second coroutine from starting, so a repeated call only updates the
		// start point.
		if (!animationRunning)
		{
			animationRunning = true;
			animationRoutine = StartCoroutine(RunAnimation());
		}
	}
	
	public void StopAnimation()
	{
		animationRunning = false;
		if (animationRoutine != null)
		{
			StopCoroutine(animationRoutine);
			animationRoutine = null;
		}
		myTransform.position = startPos;
	}
	
	IEnumerator RunAnimation()
	{
		while(animationRunning)
		{
			myTransform.position = startPos;
			yield return new WaitForSeconds(0.5f);
			
    		float distance = 999f;
	    	while (distance > 0.1f)
			{
				// The target is recomputed every frame, so it follows any camera movement.
				Vector3 finalPos = mainCamera.GetComponent<Camera>().WorldToViewportPoint(endPos);
				finalPos = guiCamera.GetComponent<Camera>().ViewportToWorldPoint(finalPos);
				finalPos.z = 0f;
				
      			// Step length is speed*deltaTime*100, so the defaults at 60 fps give about 0.0017
      			// units per frame.
      			Vector3 movement = (finalPos - myTransform.position).normalized * speed * Time.deltaTime* 100f;
	      		distance = Vector3.Distance(myTransform.position, finalPos);
      			// Snapping to the target when a step would overshoot lets the distance fall under
      			// 0.1 so the inner loop ends.
      			if (movement.magnitude > distance)
	      		    myTransform.position = finalPos;
		      	else
      		    	myTransform.position += movement;
			
	      	distance = Vector3.Distance(myTransform.position, finalPos);
	        yield return null;
    		}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	
	public void PlayRipple()
	{
		if (handRippleParticleSystem != null)
		{
			//maybe we still have the previous ripple running - turn of the last one and play a new one!
			if (handRippleParticleSystem.isPlaying)
			{		
				handRippleParticleSystem.Stop();
			}
			handRippleParticleSystem.Play();
		}
	}
}
