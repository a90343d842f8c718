/*
 * Builds a 96×96 path grid for a level by stamping a 10×10 block from PathRaw for each tile sprite
 * in the level XML. It then converts that grid into an HqMap of canyon and bridge cells. Generate
 * also re-initialises the scene's ground from the same XML.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public static class GeneratePathMap {
	private static Dictionary<string, int> tileName = new Dictionary<string, int> ();
    
    /// <summary>
    /// Serialises Generate, since every call refills the shared static tileName table.
    /// </summary>
    private static object mapLock = new object();
    private static void WriteBlock(int x, int y, int index, int[]pathMap) {
    	// Tiles start 8 cells in from each edge, leaving an 8-cell border around the 80×80 tile
    	// area; x 2, y 3 starts at 38 * 96 + 28 = 3676.
    	int n = x*10 + 8 + ((y*10+8) * 96);
    	for(int i = 0; i < 10; i++) {
    		for(int j = 0; j < 10; j++) {
    			pathMap[n + j + i*96] = PathRaw.data[index, j + i*10];
			}
		}
    } 

    public static int[] Generate(string fileName) {
    lock(mapLock) {
	    // Cells default to 1; as GenerateHQMap reads them, 0 marks a canyon and 2 a bridge.
	    int[] pathMap = new int[9216];
	    for(int i = 0; i < 9216; i++) {
		    pathMap[i] = 1;
	    }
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
		
		
		XmlDocument xmlDocument = new XmlDocument();
		TextAsset levelXML;
		levelXML = (TextAsset)Resources.Load("Levels/" + fileName);
		Debug.Log(levelXML);
		xmlDocument.LoadXml(levelXML.text);
		
		// If a WorldGround object exists, it must carry GenerateGround, which is re-initialised
		// from this same XML.
		GameObject ground = GameObject.FindGameObjectWithTag("WorldGround");
		if(ground != null) {
			GenerateGround gnd = ground.GetComponent<GenerateGround>();
			gnd.tilesXML = levelXML;
			gnd.Init();
		}
		
		XmlNodeList tilesList = xmlDocument.SelectNodes("/level/layer/sprite");
		for(int i = 0; i < tilesList.Count; i++){
			string t = tilesList[i].Attributes.GetNamedItem("name").Value;
			int x = (int) float.Parse(tilesList[i].Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture)/100;
          	int y = (int) float.Parse(tilesList[i].Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture)/100;
			
			WriteBlock(x, y, tileName[t], pathMap);
		}
		return pathMap;
	}
	}
	
	public static HqMap GenerateHQMap(string fileName) {
		int[] pathMap;
		pathMap = Generate(fileName);
		HqMap map = new HqMap(96);
		// Both axes are mirrored, so pathMap row i, column j becomes map cell (95 - i, 95 - j);
		// cells of 1 set nothing.
		for(int i = 0; i < 96; i++) {
			for(int j = 0; j < 96; j++) {
				int ind = i*96 + j;
				if(pathMap[ind] == 0) // Canyon
					map.SetCanyon(95-i, 95-j, 1);
				else if(pathMap[ind] == 2) // Bridge
					map.SetBridge(95-i, 95-j, 1);
			}	
		}
		
		return map;
	}
}
