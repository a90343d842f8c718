/*
 * Flashes muzzle sprites on a defensive building at random. Start hides every muzzle and picks a
 * delay and a muzzle. Update then shows that muzzle with a random texture quadrant and a jitter,
 * hides it 0.1 seconds later, and picks a new delay.
 */
using UnityEngine;

[AddComponentMenu("Jalvovik/Buildings/DefensiveBuilding")]
public class DefensiveBuilding : MonoBehaviour {

	Transform myTransform;

	public Transform[] muzzle;

	float muzzleTimeCounter = 0.0f;

	float randomTime = 0.0f;

	int randomInt = 0;

	float intTimeCounter = 0.0f;

	Vector3 originalLocalPosition = new Vector3();

	void Awake() {
		myTransform = transform;
	}

	void Start () {

		randomTime = Random.Range(0.1f, 0.3f);
		// Integer Random.Range excludes the upper bound, so the index stays within the array.
		randomInt = Random.Range(0, muzzle.Length);

		for (int i = 0; i < muzzle.Length; i++) {
			muzzle[i].GetComponent<Renderer>().enabled = false;
		}
	}

	void Update() {

		if (muzzle.Length > 0) {
			muzzleTimeCounter += Time.deltaTime;

			intTimeCounter += Time.deltaTime;

			if (muzzleTimeCounter >= randomTime) {

				// Saves the rest position only on the first frame of a flash, while the renderer
				// is still hidden, so the jitter added on every frame can be undone.
				if (!(muzzle[randomInt].GetComponent<Renderer>().enabled)) {
					originalLocalPosition = muzzle[randomInt].localPosition;
				}

				Vector2 muzzleUVCoords = new Vector2();
				// Values 0 to 2 pick one of three atlas quadrants, so the default case is never
				// reached.
				int randomCoords = Random.Range(0, 3);
				switch (randomCoords) {
				case 0:
					muzzleUVCoords = new Vector2(0.0f, 0.0f);
					break;
				case 1:
					muzzleUVCoords = new Vector2(0.0f, 0.5f);
					break;
				case 2:
					muzzleUVCoords = new Vector2(0.5f, 0.5f);
					break;
				default:
					muzzleUVCoords = new Vector2(0.0f, 0.0f);
					break;
				}

				muzzle[randomInt].GetComponent<Renderer>().material.mainTextureOffset = muzzleUVCoords;
				muzzle[randomInt].GetComponent<Renderer>().enabled = true;

				Vector3 translation = Vector3.zero;
				translation += muzzle[randomInt].transform.parent.right * Random.Range(-0.125f, 0.125f);
				translation += muzzle[randomInt].transform.parent.up * Random.Range(-0.05f, 0.05f);
				muzzle[randomInt].Translate(translation, Space.World);

				if (muzzleTimeCounter >= randomTime + 0.1f) {
					muzzle[randomInt].GetComponent<Renderer>().enabled = false;
					muzzle[randomInt].localPosition = originalLocalPosition;
					muzzleTimeCounter = 0.0f;

					randomTime = Random.Range(0.1f, 0.3f);

					// The flashing muzzle changes only when more than 2 seconds have passed since
					// the last change.
					if (intTimeCounter > 2.0f) {
						randomInt = Random.Range(0, muzzle.Length);
						intTimeCounter = 0.0f;
					}
				}
			}
		}
	}
}
