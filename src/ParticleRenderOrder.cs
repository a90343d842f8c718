/*
 * Gives this object's renderer a private copy of its material with the chosen render queue, and
 * destroys that copy when the object is destroyed.
 */
using UnityEngine;

public class ParticleRenderOrder : MonoBehaviour 
{
	private Material mMat;

	public int renderQueue = 3000;
	
	void Start () {
		
		Renderer ren = GetComponent<Renderer>();
		if (ren == null)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if (ps != null)
			{
				ren = ps.GetComponent<Renderer>();
			}
		}
		
		if (ren)
		{
			mMat = new Material(ren.sharedMaterial);
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}
	
	void OnDestroy()
	{
		if (mMat != null)
			Destroy(mMat);
	}
}
