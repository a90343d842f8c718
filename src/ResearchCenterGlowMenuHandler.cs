/*
 * Advances one shared vertical texture offset at 0.5 per second, wrapping past 1 back to 0 (about
 * a two-second cycle); menu pieces read offsetVector2 each frame.
 */
using UnityEngine;

public class ResearchCenterGlowMenuHandler : MonoBehaviour {

	private float offset = 0;
	
	private float offsetYMin = 0;
	private float offsetYMax = 1;
	
	private float speed = 0.5f;
	
	public Vector2 offsetVector2 = Vector2.zero;
	
	void Update () {
	
		offset += Time.deltaTime * speed;
		
		if (offset > offsetYMax) {
			offset = offsetYMin;
		}
		
		offsetVector2.y = offset;
	}
}
