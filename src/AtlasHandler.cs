using System.Collections.Generic;
using UnityEngine;

/*
 * Gives the alternative versions of a GUI atlas: the grey-scaled one for disabled buttons (its
 * name is the normal atlas's name with "_grey") and the highlighted one for flashing sprites
 * ("_highlighted"). The atlases are prefabs under Resources/Atlases and are loaded once each.
 */
public class AtlasHandler
{
	private const string atlasFolder = "Atlases/";
	private const string greyPostfix = "_grey";
	private const string highlightedPostfix = "_highlighted";

	private Dictionary<string, UIAtlas> loadedAtlases = new Dictionary<string, UIAtlas>();

	public UIAtlas GetGreyScaledAtlasWithNormal(UIAtlas normalAtlas)
	{
		return GetAtlas(normalAtlas.name + greyPostfix);
	}

	public UIAtlas GetHiglightedAtlas(UIAtlas normalAtlas)
	{
		return GetAtlas(normalAtlas.name + highlightedPostfix);
	}

	private UIAtlas GetAtlas(string atlasName)
	{
		UIAtlas atlas;
		if (!loadedAtlases.TryGetValue(atlasName, out atlas) || atlas == null)
		{
			GameObject atlasPrefab = Resources.Load(atlasFolder + atlasName, typeof(GameObject)) as GameObject;
			atlas = atlasPrefab != null ? atlasPrefab.GetComponent<UIAtlas>() : null;
			loadedAtlases[atlasName] = atlas;
		}
		return atlas;
	}
}
