/*
 * Scrolls the renderer's main texture by Scroll units per second, keeping the offset below one,
 * and destroys in OnDestroy the instance material taken in Start.
 */
using UnityEngine;

public class TextureOffsetAnimation : MonoBehaviour {
	
	private Material material;
	
	
	public Vector2 Scroll = new Vector2(0.05f, 0.05f);
    private Vector2 offset = new Vector2(0f,0f);
	
	// Use this for initialization
	void Start () {
		material = GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
		offset += Scroll * Time.deltaTime;
		offset.x = offset.x % 1;
		offset.y = offset.y % 1;
		
		material.SetTextureOffset("_MainTex", offset);
	}
	
	void OnDestroy()
	{
		if(material != null)
			Destroy(material);
	}
}
