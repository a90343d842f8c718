/*
 * Drives the NGUI collect button over one resource building. Start finds the "Button" child and
 * sends its messages to this object; Update does nothing until Init supplies the building. Each
 * frame Update shows the button only when the building, its health, the GUI selection and the
 * touch mode allow it, and switches it to a disabled "full" look while storage for this resource
 * is full. Harvest collects and shows the floating amount, particles and sound. HideForMapEditor
 * overrides Update until ShowForMapEditor clears it.
 */
using UnityEngine;

public class HarvestHandler : MonoBehaviour
{
	private BuildingBase buildingBase = null;
	private bool isInited = false;
	private GameObject buttonChild = null;

    private bool isMapEditorForceHideOn = false;

    /// <summary>
    /// True while the button shows the disabled full look, so the sprite swap happens only when the
    /// state changes.
    /// </summary>
    private bool isRedBackground = false;

    /// <summary>
    /// Full health for the building's type and level, taken once at Init.
    /// </summary>
    private float buildingResurrectionOriginalHealth;

	void Start ()
	{
		buttonChild = transform.FindChild("Button").gameObject;
		buttonChild.GetComponent<UIButtonMessage>().target = gameObject;
	}

	public void Init (BuildingBase buildingInfo)
	{
		buildingBase = buildingInfo;
		// The icon starts with the normal collect sprite for the resource the building generates.
		transform.FindChild("Button/Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetCollectIconNameWithResourceType(buildingInfo.generateType);
        buildingResurrectionOriginalHealth = GVar.Instance.GetBuildingHealth(buildingBase.buildingType, buildingBase.level);
        isInited = true;
    }

	void Update ()
	{
		if (!isInited)
			return;

        // While the editor hide is on, the button stays as HideForMapEditor left it.
        if (isMapEditorForceHideOn)
            return;

        // The button is hidden while the building is being built or upgraded, while health after
        // battle is below full, and while this building is the one selected in the GUI.
        if (buildingBase.ShouldShowHarvestButton() && 
            !buildingBase.IsBuildingUnderWork() && 
            !buildingBase.IsUpgradeUnderWork() &&
            buildingBase.battleStats.healthAfterBattle >= buildingResurrectionOriginalHealth &&
            ControllerHelper.inGameGUIController.GetCurrentlySelectedBuildingId() != buildingBase.id )
		{
            // In BuildingMove mode the button shows only while IsSelectedBuildingInGreen returns
            // true.
            if (ControllerHelper.touchClicker.GetCurrentSelectMode() != TouchClicker.SelectMode.BuildingMove ||
               (ControllerHelper.touchClicker.GetCurrentSelectMode() == TouchClicker.SelectMode.BuildingMove && ControllerHelper.touchClicker.IsSelectedBuildingInGreen()))
            {
                // BuildingPlace mode always hides the button.
                if (ControllerHelper.touchClicker.GetCurrentSelectMode() != TouchClicker.SelectMode.BuildingPlace)
                {
                    if (!buttonChild.activeSelf)
                    {
                        buttonChild.SetActive(true);
                    }

                    // When full, the collider and UIButton are disabled so the button cannot be
                    // pressed, and both sprites switch to the full variant.
                    if (IsStorageFullForThisResource())
                    {
                        if (!isRedBackground)
                        {
                            buttonChild.GetComponent<Collider>().enabled = false;
                            buttonChild.GetComponent<UIButton>().isEnabled = false;
                            buttonChild.GetComponent<UIButton>().normalSprite = SpriteNameHelper.GetCollectIconFullNameWithResourceType(buildingBase.generateType);
                            transform.FindChild("Button/Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetCollectIconFullNameWithResourceType(buildingBase.generateType);
                           
                            
                            isRedBackground = true;
                        }
                    }
                    else if (isRedBackground)
                    {
                        buttonChild.GetComponent<Collider>().enabled = true;
                        buttonChild.GetComponent<UIButton>().isEnabled = true;
                        buttonChild.GetComponent<UIButton>().normalSprite = SpriteNameHelper.GetCollectIconNameWithResourceType(buildingBase.generateType);
                        transform.FindChild("Button/Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetCollectIconNameWithResourceType(buildingBase.generateType);

                        isRedBackground = false;
                    }
                    // Returning skips the hide below; every path that does not reach this line
                    // ends with the button hidden.
                    return;
                }
            }
		}

        if (buttonChild.activeSelf)
        {
            buttonChild.SetActive(false);

        }
	}

	public void Harvest ()
	{
		int harvestAmount = buildingBase.Harvest();
        // Amounts of zero or less show nothing.
        if (harvestAmount < 1)
            return;
		ControllerHelper.inGameGUIController.SetupHarvestAmount(harvestAmount.ToString(), transform.position,
		                                                        ColorHelper.GetColorFromResource(buildingBase.generateType),
		                                                        GUIHelper.collectAmountEndAlpha,
		                                                        GUIHelper.collectAmountDuration);
        // Particles and sound play only when a building controller exists; the floating amount is
        // shown either way.
        if (ControllerHelper.buildingController != null)
        {
            ControllerHelper.buildingController.ActivateCollectParticle(buildingBase.id , harvestAmount);
            if(harvestAmount > 0 && ControllerHelper.soundManager != null)
                ControllerHelper.soundManager.PlaySFX(buildingBase.buildingType , SoundManager.SoundType.CollectResources);
        }
	}

	/// <summary>
	/// Moves the button object itself to the given world position.
	/// </summary>
	public void SetNewTarget (Vector3 targetPosition)
	{
		transform.position = targetPosition;
	}

    public void HideForMapEditor()
    {
        buttonChild.SetActive(false);
        // The button stays hidden until ShowForMapEditor clears this flag, after which the next
        // Update shows it again if the conditions hold.
        isMapEditorForceHideOn = true;
    }

    public void ShowForMapEditor()
    {
        isMapEditorForceHideOn = false;
    }

	private bool IsStorageFullForThisResource ()
	{
		// Full means exactly nothing more of this resource can be collected; any positive
		// remainder keeps the button active.
		return GVar.Instance.user.HowMuchCanStillCollect(buildingBase.generateType) == 0;
	}
}
