/*
 * Scrolls the vertical texture offset of the first child's shared material over time, wrapping
 * from 1 back to 0, so every renderer using that material scrolls together.
 */
using UnityEngine;

[AddComponentMenu("Jalvovik/3DSprites/ResearchCenterGlow")]
public class ResearchCenterGlow : MonoBehaviour {
	private Transform myTransform;

	private Material sharedMaterialGlowColor;

	private float offset = 0;

	private float offsetYMin = 0;
	private float offsetYMax = 1;
	public float speed = 1;

	Vector2 offsetVector2 = Vector2.zero;
	// Use this for initialization
	void Awake () {
		myTransform = transform;
	}
	void Start () {
		sharedMaterialGlowColor = myTransform.GetChild (0).GetComponent<Renderer> ().sharedMaterial;
	}
	// Update is called once per frame
	void Update () {

		offset += Time.deltaTime * speed;
		
		// Resets to the minimum instead of subtracting, so any overshoot past 1 is dropped.
		if (offset > offsetYMax) {
			offset = offsetYMin;
		}
		
		offsetVector2.y = offset;
		
		sharedMaterialGlowColor.SetTextureOffset("_MainTex", offsetVector2);
	}
}
