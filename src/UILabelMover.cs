/*
 * Lets a UI label remove its whole GameObject by calling DestroyItself.
 */
using UnityEngine;

public class UILabelMover : MonoBehaviour {


	public void Init(Vector3 newTarget, float lifeTime) {

	}

	public void DestroyItself() {
		Destroy(gameObject);
	}
}
