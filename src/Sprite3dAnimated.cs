using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("Jalvovik/3DSprites/Sprite3dAnimated")]
public class Sprite3dAnimated:MonoBehaviour
{
	public static string[] animationTypeStrings;

	public enum AnimationPrefixPart
	{
		Idle, Shoot, ShootWait, Move, Die, Inactive, Amount, Peck, Idle0, Idle1, Idle2, Look0, Look1, Look2, Fly, Broken, NONE
	}
	
	public enum AnimationLevelPart
	{
		Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, NONE
	}
	
	public enum AnimationDirectionPart
	{
		_00, _01, _02, _03, _04, _05, _06, _07, _08, _09, _10, _11, _12, _13, _14, _15
	}
	
	private Transform myTransform;
	private Transform parentTransform;
	
	public TextAsset atlasCoordinates;
	private Dictionary<int, texturePoints> texturePointsDictionary = new Dictionary<int, texturePoints>();
	
	public int playbackFPS = 10;
	private int originalPlaybackFPS = 10;
	public string animationPrefix;
	public AnimationPrefixPart animationPrefixPart;
	public AnimationLevelPart animationLevelPart;
	public PeopleController.Direction animationDirection;
	private string originalAnimationPrefix;
	private float rate;
	public bool playbackLoop = true;
	
	public bool destroyAfterPlay;
	public bool disableAfterPlay;
	public bool useCooldownToStartAgain;
	
	public bool useExtraDirections;
	
	public bool shouldOtherScriptSetNewPrefixToArray = true;
	public string[] animationList;
	public AnimationPrefixPart[] animationPrefixPartList;
	public AnimationLevelPart[] animationLevelPartList;
	public PeopleController.Direction[] animationDirectionList;
	public float cooldownToStartAgainMin = 2.0f;
	public float cooldownToStartAgainMax = 3.0f;
	
	// Private data.
	private int widthAtlas;
	private int heightAtlas;
	private Material childMaterial;
	private Transform childTransform;
	private int currentDictionaryIndex;
	private bool mActive;
	private float mDelta;
	private Vector2 meshVertexTopLeft;
	
	private Transform spriteChild;
	
	public bool mirrorSprite;
	private bool shouldMirrorSprite;
	public float mirrorOffset;
	
	private Transform bombRobotPart_Bomb;
	private float bombRobotFlashDelay = 0.2f;
	private float bombRobotMinFlashDelay = 0.05f;
	private float bombRobotFlashDelayFactor = 0.8f;
	private int bombRobotFlashCounter;
	
	private Vector3 orgPos;
	private Mesh mesh;
	private Vector2[] uvs;
	private Vector3[] vertices;
	private Color[] colors;
	public Color originalColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	private Color highlightColor = new Color(0.7f, 0.7f, 0.7f, 0.5f);
	private bool colorChanged = true;
	private Color currentColor = Color.white;
	
	// spriteLevel
	public int spriteLevel = 1;
	
	
	//mesh related temp variables for optimization:
	private int mIndex = -1;
	private Vector2 to;
	private Vector2 ts;
	private Vector2 vectorScale;
	
	private float localPosX;
	private float localPosY;
	
	private Vector3 tempPosition;
	
	public bool isNguiObject;
	private UITexture childUITexture;
	
	private bool isStarted = false;
	
	public SpriteType spriteType;
	
	public bool shouldChangeRelatedToTerrain = false;
	public TextAsset[] alternativeSprites;
	public bool setAlternativePositionAndScaleInParent = false;
	public Vector3[] alternativePosition;
	public Vector3[] alternativeScale;
	
	public Vector3[] levelRelatedPosition;
	public Vector3[] levelRelatedRotation;
	public Vector3[] levelRelatedScale;
	public bool[] levelRelatedOnOff;

	public bool useRandomSprite = false;
	
	private texturePoints tempTexturePoints;

	public static bool isAnimationTypeStringsInited = false;
	
	private static List<TextPointTableEntry> textPointEntryTable = new List<TextPointTableEntry>();
	
	private class TextPointTableEntry{
		public Dictionary<int, texturePoints> texturePointsDictionary;
		public SpriteType spriteType;
		public Base.TerrainType terrainType;
		public int level = 1;
	};
	
	void Awake()
	{
		myTransform = transform;
		parentTransform = myTransform.parent;
	}
	
	
	// Use this for initialization
	void Start ()
	{
		if(!isStarted)
			MyStart();
	}
	
	void MyStart()
	{
		isStarted = true;
		
		if(myTransform == null) myTransform = transform;
		
		if(shouldChangeRelatedToTerrain)
		{
			Transform child = myTransform.FindChild("SpriteChild");
			if(child != null)
			{
				if(alternativeSprites.Length > 0 && alternativeSprites.Length > (int)GVar.Instance.GetCurrentBase().terrainType)
					atlasCoordinates = alternativeSprites[(int)GVar.Instance.GetCurrentBase().terrainType];
				if(alternativePosition.Length > 0 && alternativePosition.Length > (int)GVar.Instance.GetCurrentBase().terrainType)
				{
					if(setAlternativePositionAndScaleInParent)
						child.parent.parent.localPosition = alternativePosition[(int)GVar.Instance.GetCurrentBase().terrainType];
					else
						child.parent.localPosition = alternativePosition[(int)GVar.Instance.GetCurrentBase().terrainType];
				}
				if(alternativeScale.Length > 0 && alternativeScale.Length > (int)GVar.Instance.GetCurrentBase().terrainType)
				{
					if(setAlternativePositionAndScaleInParent)
						child.parent.parent.localScale = alternativeScale[(int)GVar.Instance.GetCurrentBase().terrainType];
					else
						child.parent.localScale = alternativeScale[(int)GVar.Instance.GetCurrentBase().terrainType];
				}
			}
		}			
		
		originalPlaybackFPS = playbackFPS;
		
		rate = 1f / playbackFPS;
		
		originalAnimationPrefix = animationPrefix;

		mDelta = Random.Range(0f, rate);

		FindChildAndFillData();
		
		ParseJsonAndFillData(spriteLevel);
		
		SetDictionaryIndex(animationPrefix);
		
		orgPos = myTransform.localPosition;
		
		Init();
		
		SetColor(originalColor);
	}
	
	public void ResetWhenTerrainChange()
	{
		MyStart();
	}
	
	private void Init()
	{
		if(isNguiObject)
			return;
		
		if(spriteChild != null)
		{
			mesh = spriteChild.GetComponent<MeshFilter>().mesh;
			
			uvs = new Vector2[4];
			vertices = mesh.vertices;
			colors = new Color[vertices.Length];
		}
	}
	
	
	public void SetColor(Color col)
	{
		if(!isStarted)
			MyStart();
		
		currentColor = col;
		colorChanged = true;
		
		if(spriteChild != null)
		{			
			for (int counter = 0; counter < colors.Length; counter++)
				colors[counter] = currentColor;
			
			mesh.colors = colors;
		}
	}

	public Color GetColor()
	{
		return currentColor;
	}
	
	public Color GetHighlightColor()
	{
		return highlightColor;
	}

	void Update()
	{
		if(ControllerHelper.resourceGUI != null && ControllerHelper.resourceGUI.IsGamePaused())
			return;
		
		if(isStarted && mActive && Application.isPlaying && playbackFPS > 0f)
		{
			mDelta += Time.deltaTime;
			
			if(rate < mDelta)
			{
				mDelta -= rate;
				
				MyUpdate();
			}
		}
	}
	
	private void MyUpdate()
	{
		if(currentDictionaryIndex < texturePointsDictionary.Count)
		{
			tempTexturePoints = texturePointsDictionary[currentDictionaryIndex];

			if(useRandomSprite)
				mIndex = Random.Range (-1, tempTexturePoints.textureScale.Length - 1);

			if(++mIndex >=  tempTexturePoints.textureScale.Length)
			{
				//1 frame animation doesn't loop
				if(mIndex == 1)
				{
					mIndex = -1;
					mActive = false;
				}
				else
				{
					mIndex = playbackLoop ? 0 : -1;
					mActive = playbackLoop;
				}
				
				if(useCooldownToStartAgain)
					StartCoroutine(WaitToStartAgain(Random.Range(cooldownToStartAgainMin, cooldownToStartAgainMax)));
				
				if(disableAfterPlay)
					gameObject.SetActive(false);
				
				if(destroyAfterPlay)
					Object.Destroy(gameObject);
				
			}
			
			if(mActive && mIndex < tempTexturePoints.textureOffset.Length && mIndex < tempTexturePoints.paddingFromTopLeft.Length)
			{
				to = tempTexturePoints.textureOffset[mIndex];
				ts = tempTexturePoints.textureScale[mIndex];
				
				if(isNguiObject && childUITexture != null)
				{
					Rect rect = new Rect(to.x, to.y, ts.x, ts.y);
					childUITexture.uvRect = rect;
					
					vectorScale = tempTexturePoints.transformScale[mIndex];
					childUITexture.width = (int)(vectorScale.x * 300);
					childUITexture.height = (int)(vectorScale.y * 300);
					
					localPosX = (1f - 2f * tempTexturePoints.paddingFromTopLeft[mIndex].x - vectorScale.x) * -150f;
					localPosY = (1f - 2f * tempTexturePoints.paddingFromTopLeft[mIndex].y - vectorScale.y) * 150f;
					
					childTransform.localPosition = new Vector3(localPosX, localPosY, 0f);
				}
				else
				{
					spriteChild.GetComponent<Renderer>().enabled = true;
					
					if(colorChanged)
					{
						for (int counter = 0; counter < colors.Length; counter++)
							colors[counter] = currentColor;
						
						mesh.colors = colors;
						
						colorChanged = false;
					}
					
					vectorScale = tempTexturePoints.transformScale[mIndex];
					childTransform.localScale = new Vector3(vectorScale.x, vectorScale.y, 1f);
					
					localPosX = meshVertexTopLeft.x * (1f - 2f * tempTexturePoints.paddingFromTopLeft[mIndex].x - vectorScale.x);
					localPosY = meshVertexTopLeft.y * (1f - 2f * tempTexturePoints.paddingFromTopLeft[mIndex].y - vectorScale.y);
					
					uvs[0] = new Vector2(to.x, to.y + ts.y);
					uvs[1] = new Vector2(to.x + ts.x, to.y + ts.y);
					uvs[2] = new Vector2(to.x, to.y);
					uvs[3] = new Vector2(to.x + ts.x, to.y);
					
					if(mirrorSprite)
					{
						tempPosition = orgPos;
						
						if(shouldMirrorSprite)
						{
							uvs[0] = new Vector2(to.x + ts.x, to.y + ts.y);
							uvs[1] = new Vector2(to.x, to.y + ts.y);
							uvs[2] = new Vector2(to.x + ts.x, to.y);
							uvs[3] = new Vector2(to.x, to.y);
							
							localPosX = -localPosX;
							
							tempPosition.x += mirrorOffset;
						}
						
						myTransform.localPosition = tempPosition;
					}
					
					childTransform.localPosition = new Vector3(localPosX, localPosY, 0f);
					mesh.uv = uvs;
				}
			}
		}
	}

	public int GetOriginalPlaybackFPS()
	{
		return originalPlaybackFPS;
	}
	
	private void FindChildAndFillData()
	{
		if(isNguiObject)
		{
			childTransform = myTransform.FindChild("Texture");
			if(childTransform != null)
			{
				childUITexture = childTransform.GetComponent<UITexture>();

				if(childUITexture != null)
				{
					widthAtlas = childUITexture.mainTexture.width;
					heightAtlas = childUITexture.mainTexture.height;
				}
			}
		}
		else
		{
			spriteChild = myTransform.FindChild("SpriteChild");
			
			if(spriteChild != null)
			{
				spriteChild.GetComponent<Renderer>().enabled = false;
				
				childTransform = spriteChild;
				childMaterial = spriteChild.GetComponent<Renderer>().sharedMaterial;	//sharedMaterial needed
				widthAtlas = childMaterial.mainTexture.width;
				heightAtlas = childMaterial.mainTexture.height;			
				
				Mesh spriteChildMesh = spriteChild.GetComponent<MeshFilter>().mesh;
				Vector3[] vertices = spriteChildMesh.vertices;
				meshVertexTopLeft = new Vector2(vertices[0].x, vertices[0].y);
			}
		}
	}
	
	public void ResetJson(int newLevel)
	{
		spriteLevel = newLevel;
		
		SetLevelRelatedStuff(spriteLevel);
		
		bool shouldParse = true;
		
		if(!isStarted){
			MyStart();
			shouldParse = false;
		}
		
		if(shouldParse)
		{
			FindChildAndFillData();

			ParseJsonAndFillData(newLevel);
		}
	}
	
	public void SetLevelRelatedStuff(int level)
	{
		if(myTransform == null) myTransform = transform;
		
		//the new stuff is base on 1 index,
		//while the 0 index is used for hidden
		//or any sprite without levels
		
		//set locals first
		if(levelRelatedOnOff.Length > 0)
		{
			if(level == 0)
			{
				if(levelRelatedOnOff[0])
					gameObject.SetActive(true);
				else
					gameObject.SetActive(false);
			}
			else
			{
				//-1 for array index
				if(levelRelatedOnOff.Length >= level)
				{
					if(levelRelatedOnOff[level - 1])
						gameObject.SetActive(true);
					else
						gameObject.SetActive(false);
				}
				else
				{
					if(levelRelatedOnOff[levelRelatedOnOff.Length - 1]) //the last one in the entry
						gameObject.SetActive(true);
					else
						gameObject.SetActive(false);
				}
			}
		} 
			
		//set transforms
		if(levelRelatedPosition.Length > 0)
		{
			if(level == 0)
				myTransform.localPosition = new Vector3(levelRelatedPosition[0].x,
														levelRelatedPosition[0].y,
														myTransform.localPosition.z);
			else
			{
				if(levelRelatedPosition.Length >= level)
					myTransform.localPosition = new Vector3(levelRelatedPosition[level - 1].x,
															levelRelatedPosition[level - 1].y,
															myTransform.localPosition.z);
				else	//the last one in the entry
					myTransform.localPosition = new Vector3(levelRelatedPosition[levelRelatedPosition.Length - 1].x,
															levelRelatedPosition[levelRelatedPosition.Length - 1].y,
															myTransform.localPosition.z);
			}
		} 
		
		if(levelRelatedRotation.Length > 0)
		{
			if(level == 0)
				myTransform.localRotation = Quaternion.Euler(
					new Vector3(levelRelatedRotation[0].x,
								levelRelatedRotation[0].y,
								levelRelatedRotation[0].z)
					);
			else
			{
				if(levelRelatedRotation.Length >= level)
					myTransform.localRotation = Quaternion.Euler(
						new Vector3(levelRelatedRotation[level - 1].x,
									levelRelatedRotation[level - 1].y,
									levelRelatedRotation[level - 1].z)
						);
				else	//the last one in the entry
					myTransform.localRotation = Quaternion.Euler(
						new Vector3(levelRelatedRotation[levelRelatedRotation.Length - 1].x,
									levelRelatedRotation[levelRelatedRotation.Length - 1].y,
									levelRelatedRotation[levelRelatedRotation.Length - 1].z)
						);
			}
		}
		
		if(levelRelatedScale.Length > 0)
		{
			if(level == 0)
				myTransform.localScale = new Vector3(levelRelatedScale[0].x,
													 levelRelatedScale[0].y,
													 myTransform.localScale.z);
			else
			{
				//-1 for array index
				if(levelRelatedScale.Length >= level)
					myTransform.localScale = new Vector3(levelRelatedScale[level - 1].x,
														 levelRelatedScale[level - 1].y,
														 myTransform.localScale.z);
				else	//the last one in the entry
					myTransform.localScale = new Vector3(levelRelatedScale[levelRelatedScale.Length - 1].x,
														 levelRelatedScale[levelRelatedScale.Length - 1].y,
														 myTransform.localScale.z);
			}
		} 
	}
	
	void ParseJsonAndFillData(int checkLevel)
	{	
		//for sprite3DAnimated that doesn't have json data
		if(atlasCoordinates == null)
			return;
		
		string jsonString = atlasCoordinates.text;
		bool shouldParseJson = true;
		
		for(int i = 0; i < textPointEntryTable.Count; i++)
		{
			if(textPointEntryTable[i].spriteType == spriteType && textPointEntryTable[i].level == checkLevel)
			{
				if(!shouldChangeRelatedToTerrain
				   || (shouldChangeRelatedToTerrain && textPointEntryTable[i].terrainType == GVar.Instance.GetCurrentBase().terrainType))
				{
					texturePointsDictionary = textPointEntryTable[i].texturePointsDictionary;
					shouldParseJson = false;
					
					return;
				}
			}
		}
		
		if(shouldParseJson)
		{
			texturePointsDictionary = new Dictionary<int, texturePoints>();
		}
								
		Hashtable jsonHashTable = JsonParser.jsonDecode(jsonString) as Hashtable;
		
		if (jsonHashTable == null) {
			Debug.LogError("Unable to parse Json file: " + atlasCoordinates.name);	
			return;
		}
		
		Hashtable framesHashtable = (Hashtable)jsonHashTable["frames"];
				
		for (int animationListIndex = 0; animationListIndex < animationList.Length; animationListIndex++) {
			
			List<Vector2> paddingFromTopLeftList = new List<Vector2>();
			List<Vector2> textureOffsetList = new List<Vector2>();
			List<Vector2> textureScaleList = new List<Vector2>();
			List<Vector2> transformScaleList = new List<Vector2>();
			
			List<string> tempFrameNameList = new List<string>();
			
			//store all the value v2
			foreach (DictionaryEntry frameDictionaryEntry in framesHashtable) {
				if(!frameDictionaryEntry.Key.ToString().Contains(animationList[animationListIndex]))	//filter out stuffs without prefix
				{
					continue;
				}

				tempFrameNameList.Add(frameDictionaryEntry.Key.ToString());
			}
			
			if(tempFrameNameList.Count > 0)
			{
				//sort the string alphabetically
				tempFrameNameList.Sort();

				for(int i = 0; i < tempFrameNameList.Count; i++)
				{
					Hashtable tempHashTable = (Hashtable) framesHashtable[tempFrameNameList[i]];

					Hashtable frameHashtable = (Hashtable)tempHashTable["frame"];

					int jsonDataX = int.Parse(frameHashtable["x"].ToString());
					int jsonDataY = int.Parse(frameHashtable["y"].ToString());
					int jsonDataW = int.Parse(frameHashtable["w"].ToString());
					int jsonDataH = int.Parse(frameHashtable["h"].ToString());

					textureOffsetList.Add(new Vector2((float)jsonDataX / widthAtlas, 1.0f - (float)jsonDataY / heightAtlas - (float)jsonDataH / heightAtlas));
					textureScaleList.Add(new Vector2((float)jsonDataW / widthAtlas, (float)jsonDataH / heightAtlas));

                    Hashtable spriteSourceSizeHashtable = (Hashtable)tempHashTable["spriteSourceSize"];
					
					float jsonDataX2 = int.Parse(spriteSourceSizeHashtable["x"].ToString());
					float jsonDataW2 = int.Parse(spriteSourceSizeHashtable["w"].ToString());
					float jsonDataY2 = int.Parse(spriteSourceSizeHashtable["y"].ToString());
					float jsonDataH2 = int.Parse(spriteSourceSizeHashtable["h"].ToString());
					
					paddingFromTopLeftList.Add(new Vector2(jsonDataX2 / jsonDataW2, jsonDataY2 / jsonDataH2));
					transformScaleList.Add(new Vector2((float)jsonDataW / jsonDataW2, (float)jsonDataH / jsonDataH2));
				}
				
				texturePoints tempTexturePoints;
				tempTexturePoints.paddingFromTopLeft = paddingFromTopLeftList.ToArray();
				tempTexturePoints.textureOffset = textureOffsetList.ToArray();
				tempTexturePoints.textureScale = textureScaleList.ToArray();
				tempTexturePoints.transformScale = transformScaleList.ToArray();

				texturePointsDictionary[animationListIndex] = tempTexturePoints;
				
				if(useExtraDirections)
				{
					//add another index for directions in json that does not exist in ROTATE
					if(animationList[animationListIndex].Contains("_NE_"))
					{
						texturePointsDictionary[animationListIndex - 1] = tempTexturePoints;
						texturePointsDictionary[animationListIndex + 1] = tempTexturePoints;
					}
					else if(animationList[animationListIndex].Contains("_N_"))
					{
						texturePointsDictionary[animationListIndex + 15] = tempTexturePoints;
						texturePointsDictionary[animationListIndex + 4] = tempTexturePoints;
						texturePointsDictionary[animationListIndex + 5] = tempTexturePoints;
					}
					else if(animationList[animationListIndex].Contains("_NW_"))
					{
						texturePointsDictionary[animationListIndex - 1] = tempTexturePoints;
						texturePointsDictionary[animationListIndex - 8] = tempTexturePoints;
						texturePointsDictionary[animationListIndex - 7] = tempTexturePoints;						
					}
					else if(animationList[animationListIndex].Contains("_W_"))
					{
						texturePointsDictionary[animationListIndex - 1] = tempTexturePoints;
						texturePointsDictionary[animationListIndex - 4] = tempTexturePoints;
						texturePointsDictionary[animationListIndex - 3] = tempTexturePoints;
					}
				} 
				else if(mirrorSprite)
				{
					if(!animationList[animationListIndex].Contains("c_W"))
					{
						if(animationList[animationListIndex].Contains("_NNE_"))
						{
							texturePointsDictionary[animationListIndex + 2] = tempTexturePoints;
						}
						else if(animationList[animationListIndex].Contains("_N_"))
						{
							texturePointsDictionary[animationListIndex + 4] = tempTexturePoints;
						}
						else if(animationList[animationListIndex].Contains("_NNW_"))
						{
							texturePointsDictionary[animationListIndex - 10] = tempTexturePoints;
						}
						else if(animationList[animationListIndex].Contains("_NW_"))
						{
							texturePointsDictionary[animationListIndex - 8] = tempTexturePoints;
						}
						else if(animationList[animationListIndex].Contains("_WNW_"))
						{
							texturePointsDictionary[animationListIndex - 6] = tempTexturePoints;
						}
						else if(animationList[animationListIndex].Contains("_W_"))
						{
							texturePointsDictionary[animationListIndex - 4] = tempTexturePoints;
						}
						else if(animationList[animationListIndex].Contains("_WSW_"))
						{
							texturePointsDictionary[animationListIndex - 2] = tempTexturePoints;
						}
					}
				}
			} 
		}
		
		if((object)texturePointsDictionary != null && shouldParseJson)
		{
			TextPointTableEntry tempEntry = new TextPointTableEntry();
			tempEntry.texturePointsDictionary = texturePointsDictionary;
			tempEntry.spriteType = spriteType;
			tempEntry.level = checkLevel;
			
			if(GVar.Instance.GetCurrentBase() != null){
				tempEntry.terrainType = GVar.Instance.GetCurrentBase().terrainType;
			}
			
			textPointEntryTable.Add(tempEntry);
		}
	}
	
	private void SetDictionaryIndex(string newAnimationPrefix)
	{
		if(!isStarted)
			MyStart();
		
		for (int counter = 0; counter < animationList.Length; counter++) {
			if (newAnimationPrefix == animationList[counter]) {
				currentDictionaryIndex = counter;
				animationPrefix = newAnimationPrefix;
				mActive = true;
				break;
			}
		}
	}
	
	public bool ChangeDictionaryIndex(string newAnimationPrefix, int newPlaybackFPS, bool forceUpdate, int directionNumber = 0)
	{
		if(!isStarted)
			MyStart();
		
		bool found = false;
		
		if(newAnimationPrefix != animationPrefix)
		{
			for (int counter = 0; counter < animationList.Length; counter++)
			{
				if (newAnimationPrefix == animationList[counter])
				{
					playbackFPS = newPlaybackFPS;
					rate = 1f / playbackFPS;
					
					mDelta = Random.Range(0f, rate);
					
					currentDictionaryIndex = counter;
					animationPrefix = newAnimationPrefix;
					mActive = true;
					
					found = true;
					
					if(directionNumber >= 3 && directionNumber <= 9)
						shouldMirrorSprite = true;
					else
						shouldMirrorSprite = false;
					
					if(forceUpdate && mActive && Application.isPlaying && playbackFPS > 0f)
						MyUpdate();
					
					break;
				}
			}
		}
		else
			found = true;

		return found;
	}
	
	
	public bool ChangeDictionaryIndex(
		AnimationPrefixPart animationPrefixPart, 
		AnimationLevelPart animationLevelPart, 
		PeopleController.Direction animationDirection, 
		int newPlaybackFPS, bool forceUpdate,
		int directionNumber = 0
		)
	{
		if(!isStarted)
			MyStart();
		
		bool found = false;
		
		if(this.animationDirection != animationDirection 
			|| this.animationPrefixPart != animationPrefixPart
			|| this.animationLevelPart != animationLevelPart)
		{
			for (int counter = 0; counter < animationPrefixPartList.Length; counter++)
			{
				if (animationPrefixPart == animationPrefixPartList[counter] 
					&& animationLevelPart == animationLevelPartList[counter] 
					&& animationDirection == animationDirectionList[counter])
				{
					playbackFPS = newPlaybackFPS;
					rate = 1f / playbackFPS;
					
					mDelta = Random.Range(0f, rate);
					
					currentDictionaryIndex = counter;
					
					this.animationPrefixPart = animationPrefixPart;
					this.animationLevelPart = animationLevelPart;
					this.animationDirection = animationDirection;
					
					mActive = true;
					
					if(currentDictionaryIndex < texturePointsDictionary.Count)	//this will prevent single frame animation from playing if mIndex is not reset
						mIndex = -1;
					
					found = true;
					
					if(directionNumber >= 3 && directionNumber <= 9)
						shouldMirrorSprite = true;
					else
						shouldMirrorSprite = false;
					
					if(forceUpdate && mActive && Application.isPlaying && playbackFPS > 0f)
						MyUpdate();
					
					break;
				}
			}
		}
		else
			found = true;

		return found;
	}
	
	public void SetPlaybackFPS(int newPlaybackFPS)
	{
		if(!isStarted)
			MyStart();

		playbackFPS = newPlaybackFPS;
		rate = 1f / playbackFPS;

		mDelta = Random.Range(0f, rate);
	}
	
	public bool ContainsDictionaryIndex(string newAnimationPrefix)
	{
		if(!isStarted)
			MyStart();
		
		bool found = false;
		
		for (int counter = 0; counter < animationList.Length; counter++) {
			if (newAnimationPrefix == animationList[counter]) {
				found = true;
			}
		}
		
		return found;
	}
	
	public bool ContainsDictionaryIndex(AnimationPrefixPart animationPrefixPart, 
			AnimationLevelPart animationLevelPart, 
			PeopleController.Direction animationDirection)
	{
		if(!isStarted)
			MyStart();
		
		bool found = false;

		for (int counter = 0; counter < animationList.Length; counter++) {
			if (animationPrefixPart == animationPrefixPartList[counter] 
					&& animationLevelPart == animationLevelPartList[counter] 
					&& animationDirection == animationDirectionList[counter]) 
			{
				found = true;
			}
		}
		
		return found;
	}
	
	public string GetOriginalAnimationPrefix()
	{
		if(!isStarted) MyStart();
			
		return originalAnimationPrefix;
	}
	
	public void Activate()
	{
		mActive = true;
	}
	
	public void Reset()
	{
		mActive = true;
		mIndex = -1;
	}
	
	public bool IsActive()
	{
		return mActive;
	}
	
	public void ActivateBombRobot()
	{
		StartCoroutine(WaitToFlashBomb(bombRobotFlashDelay));
	}
	
	public float GetBombRobotFlashCounter()
	{
		return bombRobotFlashCounter;
	}
	
	public void SetTexture(Texture2D texture)
	{
		if(!isStarted) MyStart();
		
		if(texture != null && spriteChild != null && spriteChild.GetComponent<Renderer>() != null)
		{
			if(texture.name == "final_level10_buildings")
			{
				SetupAndroidMaterialHolderIfNeeded();
				spriteChild.GetComponent<Renderer>().material = AndroidMaterialHolder.staticSelf.level10Buildings;
			}
			else
			{
				spriteChild.GetComponent<Renderer>().material.mainTexture = texture;
			}
		}
	}
	
	public void SetUITexture(Texture2D texture)
	{
		if(!isStarted) MyStart();
		
		if(texture != null && childTransform != null && childTransform.GetComponent<UITexture>() != null)
		{
			if(texture.name == "final_level10_buildings")
			{
				SetupAndroidMaterialHolderIfNeeded();
				childTransform.GetComponent<UITexture>().material = AndroidMaterialHolder.staticSelf.level10BuildingsUI;
				childTransform.GetComponent<UITexture>().mainTexture = AndroidMaterialHolder.staticSelf.level10BuildingsUI.mainTexture;
			}
			else
			{
				childTransform.GetComponent<UITexture>().mainTexture = texture;
			}
		}
	}
	
	void SetupAndroidMaterialHolderIfNeeded()
	{
		if(AndroidMaterialHolder.staticSelf == null)
			Instantiate(Resources.Load("Prefabs/Misc/AndroidMaterialHolder"));
	}
	
	private IEnumerator WaitToFlashBomb(float seconds)
	{
		while(seconds > 0f)
		{
			seconds -= Time.fixedDeltaTime;
			
			yield return new WaitForFixedUpdate();
		}
		
		if(bombRobotFlashCounter % 2 == 0)
		{
			spriteChild.gameObject.SetActive(false);
			
			bombRobotFlashDelay *= bombRobotFlashDelayFactor;
			bombRobotFlashDelay = Mathf.Max(bombRobotMinFlashDelay, bombRobotFlashDelay);
		
			StartCoroutine(WaitToFlashBomb(bombRobotFlashDelay));
		}
		else
		{
			spriteChild.gameObject.SetActive(true);
			
			StartCoroutine(WaitToFlashBomb(bombRobotFlashDelay));
		}
		
		bombRobotFlashCounter++;
	}
	
	private IEnumerator WaitToStartAgain(float seconds)
	{		
		while(seconds > 0f)
		{
			seconds -= Time.fixedDeltaTime;
			
			yield return new WaitForFixedUpdate();
		}
		
		Reset();
	}
	
	private void OnDestroy()
	{
		//to make sure the reference to material is lost before freeing the mem...
		//for some reasons this prevent mesh from being white colored in iPhone when size gets to ~90 MB
		if(spriteChild != null && spriteChild.GetComponent<Renderer>() != null && spriteChild.GetComponent<Renderer>().material != null)
			Object.Destroy(spriteChild.GetComponent<Renderer>().material);
	}
	
	public enum SpriteType{
		NONE,
		HitLarge,
		HitMedium,
		HitSmall,
		HitMissile,
		PartBuildingSite4x4,
		PartBuildingSiteShadow4x4,
		PartConstruction4x4,
		AmountGoldMine,
		AmountVault,
		AmountSteelMill,
		AmountSteelYard,
		AABatteryPart01,
		AABatteryPart02,
		AAMine,
		AllianceBuilding,
		APMine,
		ATGunPart01,
		ATGunPart02,
		ATMine,
		BarracksPart01,
		BarracksPart02,
		Bunker,
		ConstructionYard,
		ConstructionYardEngineer,
		HangarPart01,
		HangarPart02,
		HQPart01,
		HQPart02,
		MortarPart01,
		MortarPart02,
		OilWellPart01,
		OilWellPart02,
		Reserve,
		ReserveTroop,
		SinglePlayerBuildingLargeS,
		SinglePlayerBuildingLargeW,
		SinglePlayerBuildingSmallS,
		SinglePlayerBuildingSmallW,
		SniperTowerPart01,
		SniperTowerPart02,
		SupplyDepot,
		SupplyFactoryPart01,
		SupplyFactoryPart02,
		SupplyFactoryPart03,
		TechnologyCenter,
		TurretPart01,
		TurretPart02,
		TurretPart03,
		Vault,
		VehicleFactoryPart01,
		VehicleFactoryPart02,
		FlagPole,
		DecorationFlagAustralia,
		DecorationFlagBrazil,
		DecorationFlagCanada,
		DecorationFlagChina,
		DecorationFlagFinland,
		DecorationFlagFrance,
		DecorationFlagGermany,
		DecorationFlagHongkong,
		DecorationFlagItaly,
		DecorationFlagJapan,
		DecorationFlagKorea,
		DecorationFlagNetherlands,
		DecorationFlagRussia,
		DecorationFlagSingapore,
		DecorationFlagSpain,
		DecorationFlagSweden,
		DecorationFlagSwitzerland,
		DecorationFlagTaiwan,
		DecorationFlagThailand,
		DecorationFlagUK,
		DecorationFlagUSA,
		DecorationBasketball,
		DecorationFountain,
		DecorationLightpost,
		DecorationObelisk,
		DecorationSign01,
		DecorationSkeleton,
		DecorationSkull,
		DecorationSoldierStatue,
		DecorationToilet,
		DecorationTorch,
		DecorationWindbag,
		DecorationBlackFlag,
		DecorationChickenFlag,
		DestroyableRock01,
		DestroyableRock01Shadow,
		DestroyableRock02,
		DestroyableRock02Shadow,
		DestroyableRuins01,
		DestroyableTree01,
		DestroyableTree01Shadow,
		DestroyableTree02,
		DestroyableTree02Shadow,
		DestroyableTree03,
		DestroyableTree03Shadow,
		DestroyableTree04,
		DestroyableTree04Shadow,
		DestroyableTreeStump01,
		DestroyableTreeStump01Shadow,
		Rifleman,
		Grenadier,
		MissileTrooper,
		Paratrooper,
		LightArmouredCar,
		ArmouredFightingVehicle,
		BombRobot,
		MissileTank,
		AttackHelicopter,
		AttackHelicopterSecondaryRotor,
		AttackHelicopterMainRotor,
		Drone,
		DroneRotors,
		Gunship,
		GunshipSecondaryRotor,
		GunshipMainRotor,
		Officer,
		Chicken,
		Vulture,
		Engineer,
		BarracksLight,
		HangarLight,
		VehicleFactoryLight,
		ReserveLight,
		TechnologyCenterLight,
		DecorationWindbagPole,
		DecorationBlackFlagPole,
		UIAmountGoldMine,
		UIAmountVault,
		UIAmountSteelMill,
		UIAmountSteelYard,
		UIAABatteryPart01,
		UIAABatteryPart02,
		UIAAMine,
		UIAllianceBuilding,
		UIAPMine,
		UIATGunPart01,
		UIATGunPart02,
		UIATMine,
		UIBarracksPart01,
		UIBarracksPart02,
		UIBunker,
		UIConstructionYard,
		UIHangarPart01,
		UIHangarPart02,
		UIHQPart01,
		UIHQPart02,
		UIMortarPart01,
		UIMortarPart02,
		UIOilWellPart01,
		UIOilWellPart02,
		UIReserve,
		UISinglePlayerBuildingLargeS,
		UISinglePlayerBuildingLargeW,
		UISinglePlayerBuildingSmallS,
		UISinglePlayerBuildingSmallW,
		UISniperTowerPart01,
		UISniperTowerPart02,
		UISupplyDepot,
		UISupplyFactoryPart01,
		UISupplyFactoryPart02,
		UISupplyFactoryPart03,
		UITechnologyCenter,
		UITurretPart01,
		UITurretPart02,
		UITurretPart03,
		UIVault,
		UIVehicleFactoryPart01,
		UIVehicleFactoryPart02,
		UIFlagPole,
		UIDecorationFlagAustralia,
		UIDecorationFlagBrazil,
		UIDecorationFlagCanada,
		UIDecorationFlagChina,
		UIDecorationFlagFinland,
		UIDecorationFlagFrance,
		UIDecorationFlagGermany,
		UIDecorationFlagHongkong,
		UIDecorationFlagItaly,
		UIDecorationFlagJapan,
		UIDecorationFlagKorea,
		UIDecorationFlagNetherlands,
		UIDecorationFlagRussia,
		UIDecorationFlagSingapore,
		UIDecorationFlagSpain,
		UIDecorationFlagSweden,
		UIDecorationFlagSwitzerland,
		UIDecorationFlagTaiwan,
		UIDecorationFlagThailand,
		UIDecorationFlagUK,
		UIDecorationFlagUSA,
		UIDecorationBasketball,
		UIDecorationFountain,
		UIDecorationLightpost,
		UIDecorationObelisk,
		UIDecorationSign01,
		UIDecorationSkeleton,
		UIDecorationSkull,
		UIDecorationSoldierStatue,
		UIDecorationToilet,
		UIDecorationTorch,
		UIDecorationWindbag,
		UIDecorationBlackFlag,
		UIDecorationChickenFlag,
		UIDestroyableRock01,
		UIDestroyableRock02,
		UIDestroyableRuins01,
		UIDestroyableTree01,
		UIDestroyableTree02,
		UIDestroyableTree03,
		UIDestroyableTree04,
		UIDestroyableTreeStump01,
		UIDecorationWindbagPole,
		UIDecorationBlackFlagPole,
		BombRobotFlash,
		ParatrooperParachute,
		PartBuildingSite6x6,
		PartBuildingSiteShadow6x6,
		PartConstruction6x6,
		PartBuildingSite8x8,
		PartBuildingSiteShadow8x8,
		PartConstruction8x8,
		PartBuildingSite10x10,
		PartBuildingSiteShadow10x10,
		PartConstruction10x10,
		Albatross,
		Butterfly,
		Crate,
		AllianceIconFrames,
		AllianceIcon,
		UIAllianceIconFrames,
		UIAllianceIcon,
		Penguin,
		SnowClumps,
		DestroyableRuins01Shadow,
		Crane,
		Fish,
		SignUpgrade,
		SignArmor,
		EMPMine,
		UIEMPMine,
		Jetpack,
		Hovercraft,
		EliteBarracksPart01,
		EliteBarracksPart02,
		UIEliteBarracksPart01,
		UIEliteBarracksPart02,
		HovercraftHoverTrail,
		Tesla,
		EliteBarracksLight,
		UITesla,
		TeslaActive,
		TeslaShoot,
		LightningBolt,
		TeslaElectricity,
		HitElectricSmall,
		HitElectricLarge,
		ResearchCenter,
		UIResearchCenter,
	}
}
