/*
 * Builds a level's ground from an 8×8 grid of named tiles read from level XML. Init parses the
 * sprite nodes into tileType, then walks the child objects and rewrites each mesh's UVs to point
 * at a cell of a terrain atlas picked by the current base's terrain type. Children whose names
 * contain "Edge" instead get their own atlas and a frame rectangle from a JSON sprite sheet, and
 * children whose names contain "Exit" are skipped. On grass terrain some tiles also register fish
 * jump points, which callers later draw from at random. Init must run before any fish jump method,
 * since it creates the list they share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml;
using System.Globalization;

public class GenerateGround : MonoBehaviour {
	public TextAsset	tilesXML;
	
	/// <summary>
	/// Set by the first Init that finds a main camera, so repeated Init calls shift the ground
	/// toward the camera only once.
	/// </summary>
	private bool		groundMoved = false;
    /// <summary>
    /// Scratch values reused for each child in turn; after Init they hold only the last child's
    /// mesh and UVs.
    /// </summary>
    private Mesh     mesh;
    private Vector2[]   uvs;
    /// <summary>
    /// Created anew by each Init, which drops any jump points from earlier calls.
    /// </summary>
    private FishJumpPositions fishJumpPositions;

    /// <summary>
    /// Tile names indexed by y * 8 + x, one per cell of the 8×8 level grid; slots that no sprite
    /// fills stay null.
    /// </summary>
    private string[] tileType = new string[64];
    /// <summary>
    /// Maps each of the 20 tile names to its base atlas code 0–19; GeneratePathMap fills the same
    /// table.
    /// </summary>
    private Dictionary<string, int> tileName = new Dictionary<string, int> ();

    public void Init() {
        fishJumpPositions = new FishJumpPositions(true);

	    tileName["BH"] = 0x00000000;
        tileName["BL"] = 0x00000001;
        tileName["BR"] = 0x00000002;
        tileName["BV"] = 0x00000003;
        tileName["C"] = 0x00000004;
        tileName["CD"] = 0x00000005;
        tileName["CL"] = 0x00000006;
        tileName["CR"] = 0x00000007;
        tileName["CU"] = 0x00000008;
        tileName["G"] = 0x00000009;
        tileName["H"] = 0x0000000a;
        tileName["UL"] = 0x0000000b;
        tileName["UR"] = 0x0000000c;
        tileName["V"] = 0x0000000d;
        tileName["GB"] = 0x0000000e;
        tileName["GB2"] = 0x0000000f;
        tileName["E1"] = 0x00000010;
        tileName["E2"] = 0x00000011;
        tileName["E3"] = 0x00000012;
        tileName["E4"] = 0x00000013;
		// tilesXML must be set beforehand; GeneratePathMap.Generate assigns it just before calling
		// Init.
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(tilesXML.text);
        int childs = this.transform.childCount;
		    XmlNodeList tilesList = xmlDocument.SelectNodes("/level/layer/sprite");
			for(int i = 0; i < tilesList.Count; i++){
				string t = tilesList[i].Attributes.GetNamedItem("name").Value;
				// The cast binds to the parsed float, so the division by 100 is integer division:
				// an x of "350" gives column 3. Both coordinates must come out in 0–7, or the slot
				// falls outside the 64 entries.
				int x = (int) float.Parse(tilesList[i].Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture)/100;
	          	int y = (int) float.Parse(tilesList[i].Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture)/100;
				
				// Example: x 3 and y 2 give slot 19.
				int n = ((int)y) * 8 + ((int)x);
				tileType[n] = t;
			}

			// Only Quad01's atlas is swapped, through sharedMaterial, so every renderer sharing
			// that material changes too. Sand, Grass and Snow share one atlas and City uses
			// another; a failed load leaves the current texture.
			switch (GVar.Instance.GetCurrentBase().terrainType)
			{
			case Base.TerrainType.Sand:
			case Base.TerrainType.Grass:
			case Base.TerrainType.Snow:
				Texture2D canyonsAtlas = Resources.Load("Textures/Terrain/canyons_atlas") as Texture2D;
				if (canyonsAtlas != null)
				{
					this.transform.FindChild("Quad01").GetComponent<Renderer>().sharedMaterial.mainTexture = canyonsAtlas;
				}
				break;
			case Base.TerrainType.City:
				Texture2D cityCanyonsAtlas = Resources.Load("Textures/Terrain/canyons_atlas2") as Texture2D;
				if (cityCanyonsAtlas != null)
				{
					this.transform.FindChild("Quad01").GetComponent<Renderer>().sharedMaterial.mainTexture = cityCanyonsAtlas;
				}
				break;
			}

	    for (int i = 0; i < childs; i++) {
	      	Transform child = this.transform.GetChild(i);
	      	
			// Children whose names contain "Exit" keep whatever texture and UVs they already have.
			if(child.gameObject.name != null && child.gameObject.name.Contains("Exit")) {
				continue;
			} else {
	      	
				if(child.gameObject.name != null && child.gameObject.name.Contains("Edge")) {
						string edgePart = "";
						int folderNumber = 1;
						
						// The current texture is dropped and unused assets are unloaded before the
						// edge atlas loads; the width read below needs that load to succeed.
						child.GetComponent<Renderer>().sharedMaterial.mainTexture = null;
						
						Resources.UnloadUnusedAssets();
						
	            		switch (GVar.Instance.GetCurrentBase().terrainType)
	            		{
	            		case Base.TerrainType.Sand:
							// Edge names containing "2" or "4" use the second sprite sheet and
							// atlas, and all others use the first; each terrain type has its own
							// pair.
							if(child.gameObject.name.Contains("2") || child.gameObject.name.Contains("4")){
								folderNumber = 2;
							}
						
							TextAsset sandEdgeSprite = (TextAsset)Resources.Load("Textures/Terrain/terrain_edges" + folderNumber + "_sprite");
		              		if (sandEdgeSprite != null) 
							{
								edgePart = sandEdgeSprite.text;
		              		}
		              		Texture2D sandEdgeAtlas = (Texture2D)Resources.Load("Textures/Terrain/terrain_edges" + folderNumber + "_atlas");
		              		if (sandEdgeAtlas != null) 
							{
		                		child.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = sandEdgeAtlas;
		              		}
	            		
		         		break;
	            		
	            		case Base.TerrainType.Grass:
	            		
							if(child.gameObject.name.Contains("2") || child.gameObject.name.Contains("4")){
								folderNumber = 2;
							}
							
							TextAsset grassEdgeSprite = (TextAsset)Resources.Load("Textures/Terrain/terrain_grass_edges" + folderNumber + "_sprite");
		              		if (grassEdgeSprite != null) 
							{
								edgePart = grassEdgeSprite.text;
		              		}
		              		Texture2D grassEdgeAtlas = (Texture2D)Resources.Load("Textures/Terrain/terrain_grass_edges" + folderNumber + "_atlas");
		              		if (grassEdgeAtlas != null) 
							{
		                		child.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = grassEdgeAtlas;
		              		}
	            		
		         		break;
	            		
	            		case Base.TerrainType.Snow:
	            		
							if(child.gameObject.name.Contains("2") || child.gameObject.name.Contains("4")){
								folderNumber = 2;
							}
							
							TextAsset snowEdgeSprite = (TextAsset)Resources.Load("Textures/Terrain/terrain_snow_edges" + folderNumber + "_sprite");
		              		if (snowEdgeSprite != null) 
							{
								edgePart = snowEdgeSprite.text;
		              		}
		              		Texture2D snowEdgeAtlas = (Texture2D)Resources.Load("Textures/Terrain/terrain_snow_edges" + folderNumber + "_atlas");
		              		if (snowEdgeAtlas != null) 
							{
		                		child.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = snowEdgeAtlas;
		              		}
	            		
		         		break;
						
						case Base.TerrainType.City:
	            		
							if(child.gameObject.name.Contains("2") || child.gameObject.name.Contains("4")){
								folderNumber = 2;
							}
							TextAsset cityEdgeSprite = (TextAsset)Resources.Load("Textures/Terrain/terrain_city_edges" + folderNumber + "_sprite");
		              		if (cityEdgeSprite != null) 
							{
								edgePart = cityEdgeSprite.text;
		              		}
		              		Texture2D cityEdgeAtlas = (Texture2D)Resources.Load("Textures/Terrain/terrain_city_edges" + folderNumber + "_atlas");
		              		if (cityEdgeAtlas != null) 
							{
		                		child.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = cityEdgeAtlas;
		              		}
	            		
		         		break;
						}
						
	              		// If the sheet does not decode to a table, Init returns at once, so later
	              		// children keep their old UVs and the ground is not moved toward the
	              		// camera.
	              		Hashtable maptilepointsobject = JsonParser.jsonDecode(edgePart) as Hashtable;
	              		if(maptilepointsobject	== null) return;
	              		Hashtable frames = (Hashtable) maptilepointsobject["frames"];
						
						int tileWidth  = child.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture.width;
						int tileHeight = child.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture.height;
						
		              Vector2 texOffset = Vector2.zero;
		              Vector2 texScale  = Vector2.zero;
					  // One texel in UV units, used to inset the frame on every side.
					  float width = (float) 1.0 / child.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture.width;
					  Dictionary<int, TexturePointsForReadBaseBlockMap> texturePointsHashtable = new Dictionary<int, TexturePointsForReadBaseBlockMap>();
					  TexturePointsForReadBaseBlockMap tmppoints = new TexturePointsForReadBaseBlockMap();
					  // Each pass over frames finds the same key: the last one in enumeration
					  // order whose name contains the child's lowercase name. The repeated passes
					  // therefore store the same rectangle, and only tmppoints is read afterwards.
					  for(int i2=0; i2 < frames.Count; i2++) {
		              	texOffset  = new Vector2(0,0);
		              	texScale   = new Vector2(0,0);
						Vector2 texPos = new Vector2(0,0);
						Vector2 texDim = new Vector2(0,0);
						string foundIn = "";
						foreach (DictionaryEntry f in frames) {
							if(!f.Key.ToString().Contains(child.gameObject.name.ToLower())) {
								continue;
							}
							foundIn = f.Key.ToString();
						}
						if(foundIn.Length > 0) {
							Hashtable part = (Hashtable) frames[foundIn];
							Hashtable tileX = (Hashtable) part["frame"];
							int x = int.Parse(tileX["x"].ToString());
							int y = int.Parse(tileX["y"].ToString());
							int h = int.Parse(tileX["h"].ToString());
							int w = int.Parse(tileX["w"].ToString());
							// Frame pixels count down from the atlas top while UVs count up from
							// the bottom, so v is 1 minus the frame's bottom edge. For a 1024-high
							// atlas, y 0 and h 256 give v 0.75 and a height of 0.25.
							texPos = new Vector2((float)x/tileWidth, 1 - (float)y/tileHeight - (float)h/tileHeight);
							texDim = new Vector2((float)w/tileWidth, (float)h/tileHeight);
							texOffset = texPos;
							texScale = texDim;
							tmppoints.textureOffset = texOffset;
							tmppoints.textureScale = texScale;
							texturePointsHashtable[i2] = tmppoints;
						}
					  }
					  // Reading MeshFilter.mesh gives this child its own mesh instance, so the new
					  // UVs do not touch other objects that share the asset.
					  mesh = child.GetComponent<MeshFilter>().mesh;
					  uvs   = new Vector2[4];
		              // Corners go in the order bottom-left, top-right, bottom-right, top-left, so
		              // the mesh's four vertices are expected in that order.
		              uvs[0] = new Vector2(tmppoints.textureOffset.x + width, tmppoints.textureOffset.y + width);
		              uvs[1] = new Vector2((tmppoints.textureOffset.x + tmppoints.textureScale.x) - width, tmppoints.textureOffset.y + tmppoints.textureScale.y - width);
		              uvs[2] = new Vector2(tmppoints.textureOffset.x + tmppoints.textureScale.x - width, tmppoints.textureOffset.y + width);
					  uvs[3] = new Vector2(tmppoints.textureOffset.x + width, (tmppoints.textureOffset.y + tmppoints.textureScale.y) - width);
					  mesh.uv = uvs;
				} else {
					// Maps the tile's local position to its grid slot, with rows counting down
					// from local y 4. A child at (0.5, 3.5) gives -1 * -8 + 0 + 4 = 12, which is
					// row 1, column 4.
					int index = Mathf.FloorToInt(child.localPosition.y - 4f) * -8 + Mathf.FloorToInt(child.localPosition.x) + 4;
					mesh = child.GetComponent<MeshFilter>().mesh;
					
		            uvs   = new Vector2[4];
					// Every tile child's slot must hold one of the 20 known names; an empty slot
					// or an unknown name throws here.
					int id = tileName[tileType[index]];
					switch (GVar.Instance.GetCurrentBase().terrainType)
					{
	            	case Base.TerrainType.Sand:
						break;
	            	case Base.TerrainType.Grass:
						// Grass uses atlas codes 20–39 and Snow 40–59, while Sand and City keep
						// 0–19. On grass, each listed code registers a fish jump point offset from
						// this tile in world axes. Code 21 is base code 1 ("BL"), and codes 20,
						// 23, 29, 34 and 35 register none.
						id += 20;
						switch (id) {
						case 21:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-2.25335f, 1.285572f, -1.08335f), PeopleController.Direction.N);
							break;
						case 22:
							SetFishJumpPosition(child.gameObject, new Vector3(-2.68335f, 1.285572f, -4.28335f), PeopleController.Direction.N);
							break;
						case 24:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-2.46335f, 1.285572f, -2.583352f), PeopleController.Direction.N);
							break;
						case 25:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-2.58335f, 1.285572f, -2.08335f), PeopleController.Direction.N);
							break;
						case 26:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-2.383348f, 1.285572f, -2.84335f), PeopleController.Direction.W);
							break;
						case 27:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-2.38335f, 1.285572f, -4.58335f), PeopleController.Direction.N);
							break;
						case 28:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-2.38335f, 1.285572f, -3.38335f), PeopleController.Direction.N);
							break;
						case 30:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-2.35507f, 1.285572f, 0f), PeopleController.Direction.N);
							break;
						case 31:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-0.65335f, 1.285572f, -2.783352f), PeopleController.Direction.W);
							break;
						case 32:
							SetFishJumpPosition(child.gameObject, new Vector3(-2.38335f, 1.285572f, -4.78335f), PeopleController.Direction.N);
							break;
						case 33:
		              		SetFishJumpPosition(child.gameObject, new Vector3(0f, 1.285572f, -2.68335f), PeopleController.Direction.W);
							break;
						case 36:
							SetFishJumpPosition(child.gameObject, new Vector3(0.68335f, 1.285572f, -2.78335f), PeopleController.Direction.W);
							break;
						case 37:
							SetFishJumpPosition(child.gameObject, new Vector3(-2.47335f, 1.285572f, -4.083354f), PeopleController.Direction.N);
							break;
						case 38:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-4.38335f, 1.285572f, -2.98335f), PeopleController.Direction.W);
							break;
						case 39:
		              		SetFishJumpPosition(child.gameObject, new Vector3(-2.37335f, 1.285572f, 0.583354f), PeopleController.Direction.N);
							break;
						}
							break;
	            	case Base.TerrainType.Snow:
						id += 40;
							break;
	            	case Base.TerrainType.City:
						break;
					}
		              // The atlas is 8 by 8 cells of 0.125, each inset by 1/2048. The column is id
		              // % 8 and the row is 7 - id / 8, counted from the bottom, so grass "G" (id
		              // 29) starts at u 0.625, v 0.5.
		              float width =  0.00048828125f;
		              uvs[0] = new Vector2(0.125f * (id%8)+width, 0.125f * (7-id/8)+width);
		              uvs[1] = new Vector2(0.125f * (id%8) + 0.125f-width, 0.125f * (7 - id/8) + 0.125f-width);
		              uvs[2] = new Vector2(0.125f * (id%8) + 0.125f-width, 0.125f * (7 - id/8) + width);
					  uvs[3] = new Vector2(0.125f * (id%8)+width, (0.125f * (7 - id/8)) + 0.125f-width);
					  mesh.uv = uvs;
				}
			}
		}
        // Moves the ground 2 units along the camera's view direction in world space.
        if (Camera.main != null && !groundMoved) {
			transform.Translate(Camera.main.transform.forward * 2.0f, Space.World);
			this.groundMoved = true;
		}
    
    }

    /// <summary>
    /// Needs Init to have run first, since Init creates the list this appends to.
    /// </summary>
    public void SetFishJumpPosition(GameObject groundPlane, Vector3 offset, PeopleController.Direction direction)
	{
		FishJumpPosition fishJumpPosition = new FishJumpPosition(groundPlane, offset, direction);

		fishJumpPositions.AddFishJumpPosition(fishJumpPosition);
	}

	/// <summary>
	/// Picks uniformly with the integer Random.Range, whose upper bound is exclusive. With no
	/// points the index is out of range, so check IsThereFishJumpPositions first.
	/// </summary>
	public FishJumpPosition GetFishRandomJumpPosition()
	{
		return fishJumpPositions.GetRandomFishJumpPosition();
	}

	public bool IsThereFishJumpPositions()
	{
		return fishJumpPositions.GetFishJumpPositionsCount() > 0;
	}

	/// <summary>
	/// A point stored relative to a ground tile, so it follows the tile when the tile moves.
	/// </summary>
	public struct FishJumpPosition
	{
		private GameObject groundPlane;
		private Vector3 offset;
		private PeopleController.Direction direction;

		public FishJumpPosition(GameObject groundPlane, Vector3 offset, PeopleController.Direction direction)
		{
			this.groundPlane = groundPlane;
			this.offset = offset;
			this.direction = direction;
		}

		public Vector3 GetJumpPosition()
		{
			// Computed on each call from the tile's current position, so the 2-unit shift in Init
			// is included; the offset is added in world axes and is not rotated with the tile.
			return groundPlane.transform.position + offset;
		}

		public PeopleController.Direction GetDirection()
		{
			return direction;
		}
	}

	/// <summary>
	/// Wraps the list Init creates; copies of the struct share that same list.
	/// </summary>
	private struct FishJumpPositions
	{
		private List<FishJumpPosition> fishJumpPositions;

		/// <summary>
		/// The argument is ignored; the constructor only creates the list, which a default struct
		/// would leave null.
		/// </summary>
		public FishJumpPositions(bool parameter)
		{
			fishJumpPositions = new List<FishJumpPosition>();
		}

		public void AddFishJumpPosition(FishJumpPosition fishJumpPosition)
		{
			fishJumpPositions.Add(fishJumpPosition);
		}

		public FishJumpPosition GetRandomFishJumpPosition()
		{
			return fishJumpPositions[UnityEngine.Random.Range(0, fishJumpPositions.Count)];
		}

		public int GetFishJumpPositionsCount()
		{
			return fishJumpPositions.Count;
		}
	}
}
