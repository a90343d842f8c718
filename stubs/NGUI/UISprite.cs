// Stands in for NGUI's UISprite: keeps the sprite name, atlas and draw type. A blank placeholder
// sprite gets a blank atlas (see UnityEngine's Placeholders).
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public string spriteName = "";
	public Type type = Type.Simple;

	public UIAtlas atlas;
}
