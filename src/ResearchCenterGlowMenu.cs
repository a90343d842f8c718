/*
 * Each frame, copies the grandparent ResearchCenterGlowMenuHandler's offset into this renderer's
 * material, so all menu pieces scroll in step; without a handler nothing moves.
 */
using UnityEngine;

public class ResearchCenterGlowMenu : MonoBehaviour {

	private ResearchCenterGlowMenuHandler researchCenterGlowMenuHandler;
	
	void Start () {
	
		researchCenterGlowMenuHandler = transform.parent.parent.GetComponent<ResearchCenterGlowMenuHandler>();
	}
	void Update () {
	
		if (researchCenterGlowMenuHandler != null) {
		
			transform.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", researchCenterGlowMenuHandler.offsetVector2);
		}
	}
}
