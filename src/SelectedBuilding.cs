/*
 * Highlights a selected building in a Unity scene. StartSelectedBuildingTween records the
 * building's local position, picks a green and red grid texture by material name, shows its
 * "Arrows" and sibling "ShootingArea" children, and caches the sprite parts under "Wrapper". While
 * active, Update plays a four-phase squash-and-stretch on "Wrapper" and ping-pongs the parts'
 * color every frame. ShowPlane and HidePlane put the green or red texture on the building's own
 * renderer, show or hide it, and push the building 35 units away or return it to its recorded
 * position. StopSelectedBuildingTween restores scale, colors and position, then shrinks the
 * shooting area and has the building controller hide it.
 */
using UnityEngine;

[AddComponentMenu("Jalvovik/Buildings/SelectedBuilding")]
public class SelectedBuilding : MonoBehaviour {
	
	
	/// <summary>
	/// Building currently highlighted. It may be null, in which case Start only raises the flags
	/// and Stop only clears isOn.
	/// </summary>
	private Transform selectedBuildingTransform;
	/// <summary>
	/// Gates all per-frame work in Update. Start sets it and Stop clears it.
	/// </summary>
	private bool isOn = false;
	
	/// <summary>
	/// Color that Stop writes back to every cached part. Its RGB also equals the blink's endpoint
	/// at lerp value 1.
	/// </summary>
	private Color originalColor = new Color(0.5f,0.5f,0.5f,0.5f);
	private Color tweenToColor = new Color(0.75f,0.75f,0.75f,0.5f);
	private Color newColor;
	/// <summary>
	/// Ping-pong value in 0..1. At speed 1, one full down-and-up cycle takes about 2 seconds.
	/// Starting at 1 with the flag false makes the first frames head toward the lighter
	/// tweenToColor.
	/// </summary>
	private float blinkTweenLerpValue = 1f;
	private float blinkTweenSpeed = 1f;
	private bool blinkTweenFlag = false;
	
	private Vector3 originalLocalPosition;
	
	Transform wrapper=null;
	
	private Texture2D greenMovingPlaneTexture;
	private Texture2D redMovingPlaneTexture;
	
	/// <summary>
	/// True while SetPositionFar's push is applied. It stops repeated calls from stacking further
	/// 35-unit moves.
	/// </summary>
	private bool isFar = false;
	/// <summary>
	/// Lets SetPositionNear capture a position itself if Start never recorded one.
	/// </summary>
	private bool isOriginalLocalPositionSet = false;
	
	private Transform arrows;
	
	/// <summary>
	/// Both shooting-area colors share the same RGB. The original has alpha 0, so ColorTo fades the
	/// area in to about 0.71 alpha.
	/// </summary>
	private Color shootingAreaOriginalColor = new Color(0.2078431f,0.2392157f,0.9058824f,0f);
	private Color shootingAreaTweenToColor = new Color(0.2078431f,0.2392157f,0.9058824f,0.7058824f);
	private Transform shootingArea;
	/// <summary>
	/// Fraction of full size the shooting area grows from and shrinks to. For shootingDistance 10,
	/// the full scale is 20 and the start scale is 4.
	/// </summary>
	private float shootingAreaTweenSize = 0.2f;
	private float shootingAreaTweenScaleTime = 0.3f;
	private float shootingAreaTweenColorTime = 0.1f;
	
	Sprite3dAnimated part01Sprite3dAnimated;
	Sprite3dAnimated part02Sprite3dAnimated;
	Sprite3dAnimated part03Sprite3dAnimated;
	Sprite3dAnimated amountVisualizationSprite3dAnimated;
	NoSprite3dBlinkHelper part01NoSprite3dBlinkHelper;
	
	/// <summary>
	/// Squash tween state. scaleTweenPhase runs 0..3, each phase lerping between two of the
	/// keyframes below, and the tween ends when the phase passes 3.
	/// </summary>
	private bool isScaleTweenOn = false;
	private int scaleTweenPhase = 0;
	private float scaleTweenSpeed = 15f;
	private float scaleTweenLerpValue = 0f;
	private Vector3 originalScale;
	private Vector3 scaleTo0;
	private Vector3 scaleTo1;
	private Vector3 scaleTo2;
	
	GameObject buildingControllerGameObject;
	
	/// <summary>
	/// Finds the tagged controller used as the oncomplete target of the shrink tween in Stop. It is
	/// null if no object carries the tag.
	/// </summary>
	void Awake () {
		buildingControllerGameObject = GameObject.FindGameObjectWithTag("BuildingController");
	}
	
	/// <summary>
	/// scaleTweenPhase is not reset here, only in Stop. Stop must therefore run between selections,
	/// or a finished squash tween will not replay.
	/// </summary>
	public void StartSelectedBuildingTween (float shootingDistance, Transform selectedBuildingTransform) {
		this.selectedBuildingTransform = selectedBuildingTransform;
		if (this.selectedBuildingTransform!=null) {
			// Saved so Stop and SetPositionNear can undo the push from SetPositionFar.
			originalLocalPosition = this.selectedBuildingTransform.localPosition;
			isOriginalLocalPositionSet = true;
			
			if (this.selectedBuildingTransform.GetComponent<Renderer>()!=null) {
				// Cleared so a previous building's textures don't carry over when this material
				// matches no size.
				greenMovingPlaneTexture = null;
				redMovingPlaneTexture = null;
				// Checks run in this order and the first substring match wins. Reading
				// Renderer.material gives this renderer its own material instance, which OnDestroy
				// destroys.
				if (this.selectedBuildingTransform.GetComponent<Renderer>().material.name.Contains("2x2")) {
					greenMovingPlaneTexture = Resources.Load("Textures/Grids/grid_2x2_green") as Texture2D;
					redMovingPlaneTexture = Resources.Load("Textures/Grids/grid_2x2_red") as Texture2D;
				}
				else if (this.selectedBuildingTransform.GetComponent<Renderer>().material.name.Contains("3x3")) {
					greenMovingPlaneTexture = Resources.Load("Textures/Grids/grid_3x3_green") as Texture2D;
					redMovingPlaneTexture = Resources.Load("Textures/Grids/grid_3x3_red") as Texture2D;
				}
				else if (this.selectedBuildingTransform.GetComponent<Renderer>().material.name.Contains("4x4")) {
					greenMovingPlaneTexture = Resources.Load("Textures/Grids/grid_4x4_green") as Texture2D;
					redMovingPlaneTexture = Resources.Load("Textures/Grids/grid_4x4_red") as Texture2D;
				}
				else if (this.selectedBuildingTransform.GetComponent<Renderer>().material.name.Contains("5x5")) {
					greenMovingPlaneTexture = Resources.Load("Textures/Grids/grid_5x5_green") as Texture2D;
					redMovingPlaneTexture = Resources.Load("Textures/Grids/grid_5x5_red") as Texture2D;
				}
				else if (this.selectedBuildingTransform.GetComponent<Renderer>().material.name.Contains("6x6")) {
					greenMovingPlaneTexture = Resources.Load("Textures/Grids/grid_6x6_green") as Texture2D;
					redMovingPlaneTexture = Resources.Load("Textures/Grids/grid_6x6_red") as Texture2D;
				}
				else if (this.selectedBuildingTransform.GetComponent<Renderer>().material.name.Contains("8x8")) {
					greenMovingPlaneTexture = Resources.Load("Textures/Grids/grid_8x8_green") as Texture2D;
					redMovingPlaneTexture = Resources.Load("Textures/Grids/grid_8x8_red") as Texture2D;
				}
				else if (this.selectedBuildingTransform.GetComponent<Renderer>().material.name.Contains("10x10")) {
					greenMovingPlaneTexture = Resources.Load("Textures/Grids/grid_10x10_green") as Texture2D;
					redMovingPlaneTexture = Resources.Load("Textures/Grids/grid_10x10_red") as Texture2D;
				}
				
				// Falls back to the 10x10 grid when no size matched or a load returned no
				// Texture2D.
				if (greenMovingPlaneTexture==null) { greenMovingPlaneTexture = Resources.Load("Textures/Grids/grid_10x10_green") as Texture2D; }
				if (redMovingPlaneTexture==null) { redMovingPlaneTexture = Resources.Load("Textures/Grids/grid_10x10_red") as Texture2D; }
			}
			
			if (GVar.Instance.playerMap.GetCurrentMapMode()==PlayerMap.MapMode.OurHq) {
				// Arrows are only shown in OurHq map mode.
				arrows = this.selectedBuildingTransform.FindChild("Arrows");
				if (arrows!=null && arrows.GetComponent<Renderer>()!=null) {
					arrows.GetComponent<Renderer>().enabled = true;
				}
			}
			
			if (this.selectedBuildingTransform.parent!=null) {
				// ShootingArea is looked up as a sibling under the building's parent, not as a
				// child of the building.
				shootingArea = this.selectedBuildingTransform.parent.FindChild("ShootingArea");
				if (shootingArea!=null && shootingArea.GetComponent<Renderer>()!=null) {
					shootingArea.GetComponent<Renderer>().enabled = true;
					
					// Full scale is the diameter, twice the shooting distance. The area starts at
					// shootingAreaTweenSize of that and grows back to full.
					Vector3 newScale = Vector3.one * (shootingDistance * 2);
					shootingArea.localScale = newScale * shootingAreaTweenSize;
					shootingArea.GetComponent<Renderer>().material.color = shootingAreaOriginalColor;
					// Removes any running tween, including a pending shrink from Stop whose
					// oncomplete would hide the area, so it cannot fight this grow.
					iTween[] iTweens = shootingArea.GetComponents<iTween>();
					for (int i=0;i<iTweens.Length;i++) {
						Destroy (iTweens[i]);
					}
					iTween.ScaleTo(shootingArea.gameObject,newScale,shootingAreaTweenScaleTime);
					iTween.ColorTo(shootingArea.gameObject,shootingAreaTweenToColor,shootingAreaTweenColorTime);
				}
			}
			
			// Squash keyframes relative to the current scale. For (1,1,1) they are (0.964,1.08,1),
			// (1,1.066,1) and (1.036,0.964,1), then the tween returns to (1,1,1).
			wrapper = this.selectedBuildingTransform.FindChild("Wrapper");
			if (wrapper!=null) {
				originalScale = wrapper.localScale;
				scaleTo0 = originalScale;
				scaleTo0.y*=1.08f;
				scaleTo0.x*=0.964f;
				scaleTo1 = originalScale;
				scaleTo1.y*=1.066f;
				scaleTo1.x*=1f;
				scaleTo2 = originalScale;
				scaleTo2.y*=0.964f;
				scaleTo2.x*=1.036f;
			}
			
			// Part_01 is colored through Sprite3dAnimated when present, otherwise through
			// NoSprite3dBlinkHelper. The helper is cleared first so an earlier building's helper
			// is not reused.
			part01NoSprite3dBlinkHelper = null;
			Transform part01Transform = this.selectedBuildingTransform.FindChild("Wrapper/Part_01");
			if (part01Transform!=null) {
				part01Sprite3dAnimated = part01Transform.GetComponent<Sprite3dAnimated>();
				if (part01Sprite3dAnimated==null) {
					part01NoSprite3dBlinkHelper = part01Transform.GetComponent<NoSprite3dBlinkHelper>();
				}
			}
			else {
				part01Sprite3dAnimated = null;
			}
			
			Transform part02Transform = this.selectedBuildingTransform.FindChild("Wrapper/Part_02");
			if (part02Transform!=null) {
				part02Sprite3dAnimated = part02Transform.GetComponent<Sprite3dAnimated>();
			}
			else {
				part02Sprite3dAnimated = null;
			}
			
			Transform part03Transform = this.selectedBuildingTransform.FindChild("Wrapper/Part_03");
			if (part03Transform != null) {
				part03Sprite3dAnimated = part03Transform.GetComponent<Sprite3dAnimated>();
			}
			else {
				part03Sprite3dAnimated = null;
			}
			
			Transform amountVisualizationTransform = this.selectedBuildingTransform.FindChild("Wrapper/AmountVisualization");
			if (amountVisualizationTransform != null) {
				amountVisualizationSprite3dAnimated = amountVisualizationTransform.GetComponent<Sprite3dAnimated>();
			}
			else {
				amountVisualizationSprite3dAnimated = null;
			}
			
			
		}
		
		isScaleTweenOn = true;
		
		isOn = true;
		
	}
	
	void Update () {

		if (isOn) {
			// At speed 15 each phase lasts about 1/15 s, so the four phases take roughly 0.27 s in
			// total.
			if (isScaleTweenOn && wrapper!=null) {
				scaleTweenLerpValue += Time.deltaTime * scaleTweenSpeed;
				scaleTweenLerpValue = Mathf.Clamp(scaleTweenLerpValue, 0f, 1f);
				switch (scaleTweenPhase) {
				case 0:
					wrapper.localScale = Vector3.Lerp(originalScale,scaleTo0,scaleTweenLerpValue);
					break;
				case 1:
					wrapper.localScale = Vector3.Lerp(scaleTo0,scaleTo1,scaleTweenLerpValue);
					break;
				case 2:
					wrapper.localScale = Vector3.Lerp(scaleTo1,scaleTo2,scaleTweenLerpValue);
					break;
				case 3:
					wrapper.localScale = Vector3.Lerp(scaleTo2,originalScale,scaleTweenLerpValue);
					break;
				}
				
				// The exact comparison works because the clamp above yields exactly 1f at the end
				// of a phase.
				if (scaleTweenLerpValue==1f) {
					scaleTweenLerpValue = 0f;
					scaleTweenPhase++;
					if (scaleTweenPhase>3) {
						isScaleTweenOn = false;
					}
				}
			}
			// Bounces blinkTweenLerpValue between 0 and 1, clamping at each end and flipping
			// direction there.
			if (blinkTweenFlag) {
				blinkTweenLerpValue += Time.deltaTime * blinkTweenSpeed;
				if (blinkTweenLerpValue >= 1) {
					blinkTweenLerpValue = 1f;
					blinkTweenFlag = false;
				}
			}
			else {
				blinkTweenLerpValue -= Time.deltaTime * blinkTweenSpeed;
				if (blinkTweenLerpValue<=0) { 
					blinkTweenLerpValue = 0;
					blinkTweenFlag = true;
				}
			}
			// At lerp 0 the color is 0.75 grey and at 1 it is 0.5 grey, with alpha fixed at 0.5.
			newColor = new Color(Mathf.Lerp(tweenToColor.r, 0.5f, blinkTweenLerpValue),Mathf.Lerp(tweenToColor.g, 0.5f, blinkTweenLerpValue),Mathf.Lerp(tweenToColor.b, 0.5f, blinkTweenLerpValue),0.5f);
			
			if (part01Sprite3dAnimated!=null) {
				part01Sprite3dAnimated.SetColor (newColor);
			}
			else if (part01NoSprite3dBlinkHelper!=null) {
				part01NoSprite3dBlinkHelper.SetColor (newColor);
			}
			
			if (part02Sprite3dAnimated!=null) {
				part02Sprite3dAnimated.SetColor(newColor);
			}
			if (part03Sprite3dAnimated!=null) {
				part03Sprite3dAnimated.SetColor(newColor);
			}
			if (amountVisualizationSprite3dAnimated!=null) {
				amountVisualizationSprite3dAnimated.SetColor(newColor);
			}
			
		}
	}
	
	/// <summary>
	/// Resets the squash tween only when a wrapper exists. The blink value returns to 0, so the
	/// next selection starts from the light color.
	/// </summary>
	public void StopSelectedBuildingTween () {
		if (selectedBuildingTransform!=null) {
			if (wrapper!=null) {
				wrapper.localScale = originalScale;
				scaleTweenLerpValue = 0f;
				scaleTweenPhase = 0;
			}
			blinkTweenLerpValue = 0f;
			selectedBuildingTransform.localPosition = originalLocalPosition;
			isFar = false;
			
			if (part01Sprite3dAnimated!=null) {
				part01Sprite3dAnimated.SetColor(originalColor);
			}
			else if (part01NoSprite3dBlinkHelper!=null) {
				part01NoSprite3dBlinkHelper.SetColor (originalColor);
			}
			if (part02Sprite3dAnimated!=null) {
				part02Sprite3dAnimated.SetColor(originalColor);
			}
			if (part03Sprite3dAnimated!=null) {
				part03Sprite3dAnimated.SetColor(originalColor);
			}
			if (amountVisualizationSprite3dAnimated!=null) {
				amountVisualizationSprite3dAnimated.SetColor(originalColor);
			}
						
			// Records whether the plane was visible before it is hidden. This decides below
			// whether the shooting area shrinks with an animation or at once.
			bool wasShowing = false;
			if (selectedBuildingTransform.GetComponent<Renderer>()!=null) {
				wasShowing = selectedBuildingTransform.GetComponent<Renderer>().enabled;
				selectedBuildingTransform.GetComponent<Renderer>().enabled = false;
			}
			if (arrows!=null && arrows.GetComponent<Renderer>()!=null) {
				arrows.GetComponent<Renderer>().enabled = false;
			}
			if (shootingArea!=null && shootingArea.GetComponent<Renderer>()!=null) {
				iTween[] iTweens = shootingArea.GetComponents<iTween>();
				for (int i=0;i<iTweens.Length;i++) {
					Destroy (iTweens[i]);
				}
				// Animates the shrink when the plane was hidden or showing green. The target is
				// 0.2 of the current scale, and iTween then calls HideShootingArea on the
				// controller with the area object.
				if (selectedBuildingTransform.GetComponent<Renderer>()!=null && (!wasShowing || selectedBuildingTransform.GetComponent<Renderer>().material.mainTexture==greenMovingPlaneTexture)) {
					iTween.ScaleTo(shootingArea.gameObject,iTween.Hash("scale",shootingArea.localScale*shootingAreaTweenSize,
					                                                   "time",shootingAreaTweenScaleTime,
					                                                   "oncomplete","HideShootingArea",
					                                                   "oncompletetarget",buildingControllerGameObject,
					                                                   "oncompleteparams",shootingArea.gameObject));
					iTween.ColorTo(shootingArea.gameObject,shootingAreaOriginalColor,shootingAreaTweenColorTime);
				}
				else {
					// Red-plane case: snaps to the shrunk scale and transparent color, then hides
					// the area through the controller immediately.
					shootingArea.localScale = shootingArea.localScale*shootingAreaTweenSize;
					shootingArea.GetComponent<Renderer>().material.color = shootingAreaOriginalColor;
					ControllerHelper.buildingController.HideShootingArea(shootingArea.gameObject);
				}
			}
		}
		
		// Cleared even with no building, so Update stops recoloring.
		isOn = false;
	}
	
	/// <summary>
	/// colorFlag true shows the green grid, false the red. Either way the building is then pushed
	/// away via SetPositionFar.
	/// </summary>
	public void ShowPlane (bool colorFlag) {
		if (selectedBuildingTransform!=null && selectedBuildingTransform.GetComponent<Renderer>()!=null) {
			if (colorFlag) {
				selectedBuildingTransform.GetComponent<Renderer>().material.mainTexture = greenMovingPlaneTexture;
			}
			else {
				selectedBuildingTransform.GetComponent<Renderer>().material.mainTexture = redMovingPlaneTexture;
			}
			selectedBuildingTransform.GetComponent<Renderer>().enabled = true;
		}
		SetPositionFar();
	}
	
	public void HidePlane () {
		if (selectedBuildingTransform!=null && selectedBuildingTransform.GetComponent<Renderer>()!=null) {
			selectedBuildingTransform.GetComponent<Renderer>().enabled = false;
		}
		SetPositionNear();
	}
	
	/// <summary>
	/// Moves the building 35 world units opposite its own forward axis. The isFar guard makes
	/// repeated calls a no-op until SetPositionNear runs.
	/// </summary>
	public void SetPositionFar () {
		if (!isFar && selectedBuildingTransform!=null) {
			isFar = true;
			
			selectedBuildingTransform.Translate(-selectedBuildingTransform.forward*35f,Space.World);
		}
	}
	
	/// <summary>
	/// Returns to the recorded local position rather than reversing the translation, so any drift
	/// while far is discarded.
	/// </summary>
	public void SetPositionNear () {
		if (selectedBuildingTransform!=null) {
			if (!isOriginalLocalPositionSet) {
				originalLocalPosition = selectedBuildingTransform.localPosition; 
				isOriginalLocalPositionSet = true;
			}
			isFar = false;
			
			selectedBuildingTransform.localPosition = originalLocalPosition;
		}
	}
	
	public bool IsFar () {
		return isFar;
	}
	
	/// <summary>
	/// Destroys the per-renderer material instances created by reading Renderer.material, so they
	/// are not left behind when this component goes away.
	/// </summary>
	void OnDestroy() {
		if (selectedBuildingTransform!=null && selectedBuildingTransform.GetComponent< Renderer>() != null && selectedBuildingTransform.GetComponent< Renderer>().material!=null) {
			Destroy (selectedBuildingTransform.GetComponent< Renderer>().material);
		}
		if (shootingArea!=null && shootingArea.GetComponent<Renderer>()!=null && shootingArea.GetComponent<Renderer>().material!=null) {
			Destroy(shootingArea.GetComponent<Renderer>().material);
		}
	}
	
}
