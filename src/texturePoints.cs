using UnityEngine;

// The atlas frames of one sprite animation: per frame its UV offset and scale, its padding inside
// the untrimmed frame and the quad scale that padding leaves (Sprite3dAnimated).
public struct texturePoints
{
	public Vector2[] paddingFromTopLeft;
	public Vector2[] textureOffset;
	public Vector2[] textureScale;
	public Vector2[] transformScale;
}
