/*
 * Makes two copies of the renderer's material, one on renderQueue1 and one on renderQueue2, and
 * starts on the first. SwitchRenderOrder(true) selects the first and false the second. With no
 * renderer found, switching does nothing.
 */
using UnityEngine;

public class ParticleRenderOrderSwitcher : MonoBehaviour 
{
	private Renderer ren;
	private Material mMat1;
	private Material mMat2;
	private ParticleSystem sys;

	public int renderQueue1 = 3000;
	public int renderQueue2 = 2995;

	/// <summary>
	/// When this object has no Renderer, the lookup falls back to the renderer of its
	/// ParticleSystem.
	/// </summary>
	void Start () {
		
		ren = GetComponent<Renderer>();
		if (ren == null)
		{
			sys = GetComponent<ParticleSystem>();
			if (sys != null)
			{
				ren = sys.GetComponent<Renderer>();
			}
		}
		
		if (ren)
		{
			mMat1 = new Material(ren.sharedMaterial);
			mMat1.renderQueue = renderQueue1;
			mMat2 = new Material(ren.sharedMaterial);
			mMat2.renderQueue = renderQueue2;
		}

		DoRenderOrderChange(true);
	}

	private void DoRenderOrderChange (bool flag)
	{
		if (ren != null) {
			if (flag)
			{
				ren.material = mMat1;
			}
			else
			{
				ren.material = mMat2;
			}
		}
	}

	public void SwitchRenderOrder (bool flag)
	{
		DoRenderOrderChange(flag);
	}
	
	void OnDestroy()
	{
		if (mMat1 != null) {
			Destroy(mMat1);
		}
		if (mMat2 != null) {
			Destroy(mMat2);
		}
		if (ren != null && ren.material != null) {
			Destroy(ren.material);
		}
	}
}
