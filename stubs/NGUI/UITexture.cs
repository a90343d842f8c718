// Stands in for NGUI's UITexture: keeps the texture, material, shader and UV rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
	public Shader shader;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
