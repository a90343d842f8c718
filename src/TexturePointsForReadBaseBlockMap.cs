using UnityEngine;

// The UV offset and scale of one ground tile or exit area in its atlas.
public struct TexturePointsForReadBaseBlockMap
{
	public Vector2 textureOffset;
	public Vector2 textureScale;
}
