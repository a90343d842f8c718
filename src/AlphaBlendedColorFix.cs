/*
 * Tints every vertex of the object's own mesh instance with half the chosen colour, alpha halved
 * too, then removes this component after its single Awake.
 */
using UnityEngine;

[AddComponentMenu("Jalvovik/Misc/AlphaBlendedColorFix")]
public class AlphaBlendedColorFix : MonoBehaviour
{
	public Color color = Color.white;

	void Awake ()
	{
		Mesh mesh = transform.GetComponent<MeshFilter> ().mesh;
		
		if (mesh != null)
		{
			Vector3[] v = mesh.vertices;
			Color[] c = new Color[v.Length];

			color *= 0.5f;

			for (int i = 0; i < c.Length; ++i) c[i] = color;
			mesh.colors = c;
		}
		
		Destroy(transform.GetComponent<AlphaBlendedColorFix>());
	}
}
