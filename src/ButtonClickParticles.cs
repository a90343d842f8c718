/*
 * Keeps a pool of five touch-effect particle objects, created in Start, and plays them in turn at
 * the positions given to ShowParticleAt. Each play starts a coroutine that hides the object once
 * its effect should be over, and reusing a slot first cancels that slot's pending hide.
 * ShowParticleAt relies on Start having filled the pool.
 */
using UnityEngine;
using System.Collections;

public class ButtonClickParticles : MonoBehaviour {

	GameObject[] clickParticles;
	int arrIndex;
	Coroutine[] disableRoutines = new Coroutine[5];

	// Use this for initialization
	void Start () {
		clickParticles = new GameObject[5];

		for (int i = 0; i < 5; i++)
		{
			clickParticles[i] = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/Particles/Touch_effect") );
			clickParticles[i].SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ShowParticleAt(Vector3 worldPos)
	{
		clickParticles[arrIndex].SetActive(true);

		clickParticles[arrIndex].transform.position = worldPos;

		clickParticles[arrIndex].GetComponent<ParticleSystem>().Play();

		if (disableRoutines[arrIndex] != null) StopCoroutine(disableRoutines[arrIndex]);
		// The hide delay is the system's duration plus particle lifetime plus one second, e.g. 1 +
		// 0.5 + 1 = 2.5 seconds.
		disableRoutines[arrIndex] = StartCoroutine(WaitToDisable(clickParticles[arrIndex].GetComponent<ParticleSystem>().duration
		                             + clickParticles[arrIndex].GetComponent<ParticleSystem>().startLifetime + 1, clickParticles[arrIndex]));

		arrIndex++;

		if (arrIndex == clickParticles.Length)
		{
			arrIndex = 0;
		}
	}

	IEnumerator WaitToDisable(float seconds, GameObject particleGO)
	{
		yield return new WaitForSeconds(seconds);
		particleGO.SetActive(false);
	}
}
