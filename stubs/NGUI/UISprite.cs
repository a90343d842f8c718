// Stands in for NGUI's UISprite: keeps the sprite name, atlas and draw type. A sprite of a scene or
// prefab placeholder (the missing scenes') always had its atlas set there: left unset, it reads as
// the blank atlas placeholder Resources "Atlas" (see UnityEngine's Placeholders).
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public string spriteName = "";
	public Type type = Type.Simple;

	UIAtlas mAtlas;

	public UIAtlas atlas
	{
		get
		{
			if (mAtlas == null && gameObject.lenient)
				mAtlas = ((GameObject)Resources.Load("Atlas", typeof(GameObject))).GetComponent<UIAtlas>();
			return mAtlas;
		}
		set { mAtlas = value; }
	}
}
