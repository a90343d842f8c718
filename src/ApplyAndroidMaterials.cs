/*
 * Swaps materials on assigned prefabs when its on-screen button is pressed. Atlas prefabs in three
 * groups take the replacement material at the same array index. Building and unit hierarchies and
 * UI prefabs are walked recursively and matched by material or texture name instead. Start only
 * validates the inspector setup and logs errors.
 */
using UnityEngine;

public class ApplyAndroidMaterials : MonoBehaviour {
	
	public GameObject[] prefabsToAlter = null;
	public Material[] replacementMaterials = null;
	
	public GameObject[] prefabsGreyScaleToAlter = null;
	public Material[] replacementGreyScaleMaterials = null;
	
	public GameObject[] prefabsHighLightsToAlter = null;
	public Material[] replacementHighLightsMaterials = null;
	
	public GameObject[] buildingsAndUnitPrefabs = null;
	public Material[] replacementBuildingsAndUnitPrefabsMaterials = null;
	
	public GameObject[] uiInResourcesFolder = null;
	public Material[] replacementFortextureToMaterial = null;
	
	void Start()
	{
		// Errors are only logged, and nothing stops the button from running ChangeMaterials
		// afterwards. The building and UI lists are not length-checked because they are matched by
		// name, not by index.
		if(	prefabsToAlter == null || replacementMaterials == null || 
		    prefabsGreyScaleToAlter == null || replacementGreyScaleMaterials == null ||
		    prefabsHighLightsToAlter == null || replacementHighLightsMaterials == null || 
			buildingsAndUnitPrefabs == null || replacementBuildingsAndUnitPrefabsMaterials == null ||
			uiInResourcesFolder == null || replacementFortextureToMaterial == null)
		{
			Debug.LogError("Please set the prefabs and materials to "+gameObject.name+"!!!");
		}
		else if(prefabsToAlter.Length != replacementMaterials.Length || 
		        prefabsGreyScaleToAlter.Length != replacementGreyScaleMaterials.Length || 
		        prefabsHighLightsToAlter.Length != replacementHighLightsMaterials.Length)
		{
			Debug.LogError("You MUST have same number of prefabs and materials in certain sections!!!");
		}
	}
	
	
	
	void Update()
	{
		
	}
	
	void OnGUI()
	{
		// OnGUI draws the button on every GUI pass, and each click reruns the whole replacement.
		if(GUI.Button(new Rect(10,10,250,100), "Change atlases to use Android materials"))
		{
			ChangeMaterials();
		}
	}
	
	void ChangeMaterials()
	{
		for(int i = 0; i < prefabsToAlter.Length;i++)
		{
			prefabsToAlter[i].GetComponent<UIAtlas>().spriteMaterial = replacementMaterials[i];
		}
		
		for(int i = 0; i < prefabsGreyScaleToAlter.Length;i++)
		{
			prefabsGreyScaleToAlter[i].GetComponent<UIAtlas>().spriteMaterial = replacementGreyScaleMaterials[i];
		}

		for(int i = 0; i < prefabsHighLightsToAlter.Length;i++)
		{
			prefabsHighLightsToAlter[i].GetComponent<UIAtlas>().spriteMaterial = replacementHighLightsMaterials[i];
		}

		for(int i = 0; i < buildingsAndUnitPrefabs.Length;i++)
		{
			Debug.Log("index: "+i);
			ProcessPrefab(buildingsAndUnitPrefabs[i]);
		}
		
		for(int i = 0; i < uiInResourcesFolder.Length; i++)
		{
			ProcessResourcePrefabUI(uiInResourcesFolder[i]);
		}
		
		Debug.Log("Materials changed!");
	}
	
	void ProcessPrefab(GameObject prefab)
	{
		RecursiveMaterialChange(prefab.transform);
	}
	
	void ProcessResourcePrefabUI(GameObject prefab)
	{
		RecursiveUITextureToMaterialChange(prefab.transform);
	}
	
	void RecursiveMaterialChange(Transform par)
	{
		if(par.GetComponent<Renderer>() != null && par.GetComponent<Renderer>().sharedMaterial != null)
		{
			// A renderer using "Walls" takes the material named "Walls_android". On a later run
			// the lookup is for "Walls_android_android", so renderers already replaced are left as
			// they are.
			Material tempOverride = System.Array.Find(replacementBuildingsAndUnitPrefabsMaterials, element => element.name == par.GetComponent<Renderer>().sharedMaterial.name+"_android");
			
			if(tempOverride != null)
			{
				Debug.Log("current: "+par.GetComponent<Renderer>().sharedMaterial.name+" new is: "+tempOverride.name);
				par.GetComponent<Renderer>().sharedMaterial = tempOverride;
			}
		}
		
		
		// Recurses depth-first so every descendant renderer is checked, not just the root.
		foreach(Transform child in par)
		{
			RecursiveMaterialChange(child);
		}
	}
	
	void RecursiveUITextureToMaterialChange(Transform par)
	{
		UITexture tempUITexture = null;
		tempUITexture = par.GetComponent<UITexture>();
		
		// Only UITextures without a material are converted. After conversion the material is set,
		// so a repeated run skips them.
		if(tempUITexture != null && tempUITexture.material == null)
		{
			
			// Texture names are matched by prefix and the first hit in array order wins, so a
			// texture named "icon" also matches a material whose texture is "icons".
			Material tempOverride = System.Array.Find(replacementFortextureToMaterial, element => element.mainTexture.name.StartsWith(tempUITexture.mainTexture.name));
			
			if(tempOverride == null)
			{
				Debug.LogError("Cannot find material that has main texture "+tempUITexture.mainTexture.name+" for "+par.name);
			}
			else
			{
				Debug.Log("Replacing with "+tempOverride.name);
				tempUITexture.shader = null;
				tempUITexture.mainTexture = tempOverride.mainTexture;
				tempUITexture.material = tempOverride;
			}
		}
		
		
		foreach(Transform child in par)
		{
			RecursiveUITextureToMaterialChange(child);
		}
	}
}
