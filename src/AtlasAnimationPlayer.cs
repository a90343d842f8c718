using UnityEngine;
using System.Collections;

// Animation player script that assumes that frames are placed in the texture atlas in a certain way.
// first frame starts top left corner and has width and height of W and H, this is aligned close with top left corner.
// second frame is in the same row, has just X moved by W
// after the end of all the frames and start another frame at left, align it to top, so X is zero, and move Y by negative H.
public class AtlasAnimationPlayer : MonoBehaviour {
	
	public TextAsset		xmlFile;
	public int				textureWidth		= 512;
	public int				textureHeight		= 512;
	public float			framesPerSecond		= 10;

	private int				index;
	private Vector2[]		offsets;
	private bool			widthAndHeightParsed=false;
	private float			tileWidth;
	private float			tileHeight;
	
	
	private void ParseXmlFile()
	{
		string[] lines = this.xmlFile.text.Split('\n');

		System.Collections.Generic.List<Vector2> offsetList = new System.Collections.Generic.List<Vector2>();
		
		for(int i=0;i < lines.Length;i++)
		{
			if(lines[i].Contains("<SubTexture"))
			{
				int indexOffset; string stringOffset;
				
				indexOffset=lines[i].IndexOf("x="); stringOffset=lines[i].Substring(indexOffset+3); string offsetX=stringOffset.Substring(0, stringOffset.IndexOf('"')); 
				indexOffset=lines[i].IndexOf("y="); stringOffset=lines[i].Substring(indexOffset+3); string offsetY=stringOffset.Substring(0, stringOffset.IndexOf('"')); 
				
				if(!this.widthAndHeightParsed)
				{
					indexOffset=lines[i].IndexOf("width="); stringOffset=lines[i].Substring(indexOffset+7); string width=stringOffset.Substring(0, stringOffset.IndexOf('"')); 
					indexOffset=lines[i].IndexOf("height="); stringOffset=lines[i].Substring(indexOffset+8); string height=stringOffset.Substring(0, stringOffset.IndexOf('"')); 
					
					this.tileWidth=float.Parse(width)/this.textureWidth;
					this.tileHeight=float.Parse(height)/this.textureHeight;
					this.widthAndHeightParsed=true;
				}
                
				// Unity needs to froom the offet from the bottom left corner, PNGs are built with the left top corner. calcumale it with help of height.
				offsetList.Add(new Vector2(float.Parse(offsetX)/this.textureWidth,1-(float.Parse(offsetY)/this.textureHeight)-this.tileHeight));
			}
		}
		
		this.offsets=offsetList.ToArray();
	} 

	// Use this for initialization
	void Start () {
		ParseXmlFile();
		
		Vector2 textureTileScale			= new Vector2(this.tileWidth, this.tileHeight);
		this.GetComponent<Renderer>().material.SetTextureScale ("_MainTex", textureTileScale);
		 
		StartCoroutine(updateTiling());
		this.transform.LookAt(this.transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up); 
		Vector3 newRotation=this.transform.localEulerAngles;
		newRotation.x -= 50;
		this.transform.localEulerAngles=newRotation;
	}

	IEnumerator updateTiling() {
		while(true){
			index++;
			
			if (index >= this.offsets.Length)
				index = 0;
			
			this.GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", this.offsets[index]);
			yield return new WaitForSeconds(1/this.framesPerSecond);
		}
	}
}
