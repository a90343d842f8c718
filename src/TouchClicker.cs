using System.Collections.Generic;
using UnityEngine;

/*
 * The player's touches on the map. A touch (or the mouse) that does not start on the GUI is turned
 * into a map cell through the game camera: the point where the camera's ray meets the ground, then
 * Positioner's cell. A short touch that hardly moves is a tap; a longer drag moves the camera,
 * unless it started on a building that is being positioned.
 *
 * In a base (own or visited) a tap selects the building or obstacle on the cell and opens its
 * context menu, or clears the selection; a chicken on the cell is scared. In the own base the
 * selected building can be dragged to another place: it is set there when it is let go on free
 * ground (green), else it waits in red until it is moved on or the selection is cleared, which puts
 * it back. A building bought in the shop is positioned the same way until the OK/Cancel panel
 * places or drops it. In the base editor the same touches select and move, without the HUD.
 *
 * In a battle a tap commands the selected unit slot (or slots): an undeployed slot is deployed on
 * the cell, deployed units attack the building on the cell or the enemy unit next to it, or move
 * there. Every command and every change of the slot selection is recorded for the replay, which
 * plays them back through the same methods.
 */
public class TouchClicker : MonoBehaviour
{
	public enum SelectedType
	{
		NONE,
		Building,
		Destructable
	}

	public enum SelectMode
	{
		NONE,
		BuildingSelected,
		BuildingMove,
		BuildingPlace
	}

	public bool useGrid = true;
	public GameObject edgeFade;
	public float tapMaxMoveInPixels = 15.0f;
	public float enemyUnitTouchRange = 2.0f;

	private GameObject secondCamera;
	private BaseEditorMode baseEditorMode = BaseEditorMode.Normal;
	private SelectMode selectMode = SelectMode.NONE;
	private SelectedType lastHitType = SelectedType.NONE;
	private BuildingBase lastClickedBuilding;
	private DestroyableBase lastClickedDestroyable;
	private Dictionary<int, GameObject> buildingGameObjects = new Dictionary<int, GameObject>();

	private GameObject grid;
	private GameObject buildingPositioningParticle;

	// The pointer.
	private bool isPointerDown = false;
	private bool isPointerOnGui = false;
	private bool isPointerMoved = false;
	private Vector3 pointerDownPosition;
	private Vector3 lastPointerPosition;
	private bool isDraggingBuilding = false;
	private Vector2i dragOffset;

	// The building being positioned: the selected one (move) or a new one (place).
	private GameObject positioningBuilding;
	private Base.BuildingType positioningBuildingType;
	private int positioningBuildingSize;
	private Vector2i positioningMapPosition;
	private Vector2i originalMapPosition;
	private bool wasPositionGreen = true;

	// The battle's unit slot selection.
	private int currentUnitSlotNumber = 0;
	private int[] currentUnitSlotNumbers = new int[0];
	private bool isUnitSlotSelectedByDoubleClick = false;
	private bool isUnitSelectedByMultiSelecting = false;
	private List<UnitBase.UnitType> unitTypesAtBattleStart = new List<UnitBase.UnitType>();

	void Update()
	{
		bool isDown = Input.touchCount > 0 || Input.GetMouseButton(0);
		bool wasDown = isPointerDown;
		Vector3 pointerPosition = isDown ? IsometricCameraJalvovik.GetPointerPosition() : lastPointerPosition;
		isPointerDown = isDown;
		lastPointerPosition = pointerPosition;

		if (isDown && !wasDown)
		{
			isPointerOnGui = IsPointerOnGui();
			if (!isPointerOnGui)
			{
				OnPointerDown(pointerPosition);
			}
		}
		else if (isDown && !isPointerOnGui)
		{
			OnPointerDrag(pointerPosition);
		}
		else if (!isDown && wasDown && !isPointerOnGui)
		{
			OnPointerUp(pointerPosition);
		}
	}

	#region Pointer

	private bool IsPointerOnGui()
	{
		return secondCamera != null && secondCamera.activeInHierarchy && UICamera.hoveredObject != null;
	}

	private Vector2i GetMapPosition(Vector3 screenPosition)
	{
		return Positioner.GetMapPositionFromWorldCoordinate(IsometricCameraJalvovik.GetGroundPoint(screenPosition));
	}

	private void OnPointerDown(Vector3 pointerPosition)
	{
		UserActiveCheck.lastActivityTime = GVar.Instance.timestamp;

		pointerDownPosition = pointerPosition;
		isPointerMoved = false;

		if (positioningBuilding != null
			&& (selectMode == SelectMode.BuildingPlace || selectMode == SelectMode.BuildingSelected || selectMode == SelectMode.BuildingMove))
		{
			Vector2i cell = GetMapPosition(pointerPosition);
			if (IsInsideFootprint(cell, positioningMapPosition, positioningBuildingSize))
			{
				isDraggingBuilding = true;
				dragOffset = new Vector2i(cell.x - positioningMapPosition.x, cell.y - positioningMapPosition.y);
			}
		}
	}

	private void OnPointerDrag(Vector3 pointerPosition)
	{
		if ((pointerPosition - pointerDownPosition).magnitude > tapMaxMoveInPixels)
		{
			isPointerMoved = true;
		}

		if (isDraggingBuilding && isPointerMoved)
		{
			Vector2i cell = GetMapPosition(pointerPosition);
			if (selectMode == SelectMode.BuildingSelected)
			{
				selectMode = SelectMode.BuildingMove;
				ShowPositioningHelpers();
			}
			MovePositioningBuildingTo(new Vector2i(cell.x - dragOffset.x, cell.y - dragOffset.y));
		}
	}

	private void OnPointerUp(Vector3 pointerPosition)
	{
		bool wasDraggingBuilding = isDraggingBuilding;
		isDraggingBuilding = false;

		if (isPointerMoved)
		{
			if (wasDraggingBuilding && selectMode == SelectMode.BuildingMove && IsSelectedBuildingInGreen())
			{
				SetMovedBuilding();
			}
			return;
		}

		// A tap on the new building being placed leaves it where it is.
		if (!(wasDraggingBuilding && selectMode == SelectMode.BuildingPlace))
		{
			Tap(pointerPosition);
		}
	}

	/// <summary>
	/// Whether a building is being dragged, so the camera must not move with the touch.
	/// </summary>
	public bool IsDraggingBuilding()
	{
		return isDraggingBuilding;
	}

	private void Tap(Vector3 pointerPosition)
	{
		switch (GVar.Instance.playerMap.GetCurrentMapMode())
		{
			case PlayerMap.MapMode.EnemyHq:
				BattleTap(pointerPosition);
				break;
			case PlayerMap.MapMode.ReplayHq:
				break;
			default:
				BaseTap(GetMapPosition(pointerPosition));
				break;
		}
	}

	#endregion

	#region Selecting in a base

	private void BaseTap(Vector2i cell)
	{
		if (selectMode == SelectMode.BuildingPlace)
		{
			MovePositioningBuildingTo(new Vector2i(cell.x - positioningBuildingSize / 2, cell.y - positioningBuildingSize / 2));
			return;
		}

		if (ControllerHelper.civilianController != null)
		{
			ControllerHelper.civilianController.TouchCivilians(cell);
		}

		HqMap map = GVar.Instance.playerMap.GetCurrentMap();
		switch (map.GetBlockTypeAt(cell))
		{
			case HqMap.BlockType.Building:
				SelectBuilding(map.GetBuildingIdAt(cell));
				break;
			case HqMap.BlockType.Blockage:
				DestroyableBase destroyable = GetDestroyableAt(cell);
				if (destroyable != null)
				{
					SelectDestroyable(destroyable);
				}
				else
				{
					ClearSelection();
				}
				break;
			default:
				ClearSelection();
				break;
		}
	}

	private DestroyableBase GetDestroyableAt(Vector2i cell)
	{
		List<DestroyableBase> destroyables = GVar.Instance.GetCurrentBase().baseDestroyables;
		for (int i = 0; i < destroyables.Count; i++)
		{
			if (IsInsideFootprint(cell, destroyables[i].GetMapPosition(), GVar.Instance.GetDestroyableSize(destroyables[i].destroyableType)))
			{
				return destroyables[i];
			}
		}
		return null;
	}

	private static bool IsInsideFootprint(Vector2i cell, Vector2i corner, int size)
	{
		return cell.x >= corner.x && cell.y >= corner.y && cell.x < corner.x + size && cell.y < corner.y + size;
	}

	private void SelectBuilding(int buildingId)
	{
		BuildingBase building = GVar.Instance.GetCurrentBase().GetBuildingWithId(buildingId);
		if (building == null)
		{
			ClearSelection();
			return;
		}

		ResetBuildingPositionIfBuildingIsSelected();

		lastHitType = SelectedType.Building;
		lastClickedBuilding = building;
		lastClickedDestroyable = null;

		positioningBuilding = GetBuildingWithId(buildingId);
		positioningBuildingType = building.buildingType;
		positioningBuildingSize = GVar.Instance.GetBuildingSize(building.buildingType);
		positioningMapPosition = new Vector2i(building.pos % HqMap.worldSideSize, building.pos / HqMap.worldSideSize);
		originalMapPosition = positioningMapPosition;
		selectMode = GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && positioningBuilding != null
			? SelectMode.BuildingSelected
			: SelectMode.NONE;

		if (ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.PlaySFX(building.buildingType, SoundManager.SoundType.SelectBuilding);
		}

		if (baseEditorMode == BaseEditorMode.Normal)
		{
			InGameGUIController gui = ControllerHelper.inGameGUIController;
			gui.SetBuildingText(building);
			gui.ShowBuildingText(true);
			gui.ShowContextMenu(true);
		}
	}

	private void SelectDestroyable(DestroyableBase destroyable)
	{
		ResetBuildingPositionIfBuildingIsSelected();

		lastHitType = SelectedType.Destructable;
		lastClickedBuilding = null;
		lastClickedDestroyable = destroyable;
		positioningBuilding = null;
		selectMode = SelectMode.NONE;

		if (ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.DestroyableSelect);
		}

		if (baseEditorMode == BaseEditorMode.Normal)
		{
			InGameGUIController gui = ControllerHelper.inGameGUIController;
			gui.SetBuildingText(destroyable);
			gui.ShowBuildingText(true);
			gui.ShowContextMenu(true);
		}
		else
		{
			// The editor removes a tapped obstacle at once, for medals.
			ControllerHelper.GetEditorController().removeDestroyableButton.SetActive(true);
		}
	}

	private void ClearSelection()
	{
		ResetBuildingPositionIfBuildingIsSelected();

		lastHitType = SelectedType.NONE;
		lastClickedBuilding = null;
		lastClickedDestroyable = null;
		positioningBuilding = null;
		selectMode = SelectMode.NONE;

		if (baseEditorMode == BaseEditorMode.Normal)
		{
			InGameGUIController gui = ControllerHelper.inGameGUIController;
			gui.HideContextMenu(true);
			gui.HideBuildingText(true);
		}
		else
		{
			ControllerHelper.GetEditorController().HideRemoveDestroyableButton(true);
		}
	}

	public SelectedType GetLastHitType()
	{
		return lastHitType;
	}

	public BuildingBase GetLastClickedBuilding()
	{
		return lastClickedBuilding;
	}

	public DestroyableBase GetLastClickedDestroyable()
	{
		return lastClickedDestroyable;
	}

	public int GetSelectedBuildingId()
	{
		return lastHitType == SelectedType.Building && lastClickedBuilding != null ? lastClickedBuilding.id : -1;
	}

	public SelectMode GetCurrentSelectMode()
	{
		return selectMode;
	}

	/// <summary>
	/// The context menu's Collect: the same collection as the building's harvest button.
	/// </summary>
	public void HarvestBuilding()
	{
		BuildingBase building = lastClickedBuilding;
		if (building == null)
		{
			return;
		}

		int harvestAmount = building.Harvest();
		if (harvestAmount < 1)
		{
			return;
		}

		Transform guiTarget = GetBuildingGuiTargetWithId(building.id);
		ControllerHelper.inGameGUIController.SetupHarvestAmount(harvestAmount.ToString(), guiTarget != null ? guiTarget.position : Vector3.zero,
			ColorHelper.GetColorFromResource(building.generateType), GUIHelper.collectAmountEndAlpha, GUIHelper.collectAmountDuration);

		if (ControllerHelper.buildingController != null)
		{
			ControllerHelper.buildingController.ActivateCollectParticle(building.id, harvestAmount);
		}
		if (ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.PlaySFX(building.buildingType, SoundManager.SoundType.CollectResources);
		}
	}

	#endregion

	#region Positioning buildings

	/// <summary>
	/// Puts the building being positioned on the cell (kept inside the map), and tells with a sound
	/// when it turns green or red.
	/// </summary>
	private void MovePositioningBuildingTo(Vector2i cell)
	{
		int last = HqMap.worldSideSize - positioningBuildingSize;
		positioningMapPosition = new Vector2i(Mathf.Clamp(cell.x, 0, last), Mathf.Clamp(cell.y, 0, last));
		positioningBuilding.transform.position = Positioner.GetBuildingPlanePosition(positioningMapPosition, positioningBuildingType);

		if (buildingPositioningParticle != null)
		{
			buildingPositioningParticle.transform.position = Functions.GetBuildingCenterPoint(positioningBuilding.transform.position, positioningBuildingType);
		}

		bool isGreen = IsSelectedBuildingInGreen();
		if (isGreen != wasPositionGreen && ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.PlaySFX(isGreen ? SoundManager.SoundType.PositioningBuildingCorrectLocation : SoundManager.SoundType.PositioningBuildingWrongLocation);
		}
		wasPositionGreen = isGreen;
	}

	/// <summary>
	/// Whether every cell under the building being positioned is free ground or its own.
	/// </summary>
	public bool IsSelectedBuildingInGreen()
	{
		if (positioningBuilding == null)
		{
			return false;
		}

		int ownId = selectMode == SelectMode.BuildingPlace ? -1 : lastClickedBuilding.id;
		return IsAreaFree(positioningMapPosition, positioningBuildingSize, ownId);
	}

	private bool IsAreaFree(Vector2i corner, int size, int ownBuildingId)
	{
		HqMap map = GVar.Instance.playerMap.GetCurrentMap();
		for (int x = corner.x; x < corner.x + size; x++)
		{
			for (int y = corner.y; y < corner.y + size; y++)
			{
				Vector2i cell = new Vector2i(x, y);
				HqMap.BlockType blockType = map.GetBlockTypeAt(cell);
				if (blockType != HqMap.BlockType.Empty
					&& !(blockType == HqMap.BlockType.Building && map.GetBuildingIdAt(cell) == ownBuildingId))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The selected building was let go on free ground: it stands there now, on the map, in the base
	/// and on the server, and its units and buttons follow it.
	/// </summary>
	private void SetMovedBuilding()
	{
		int buildingId = lastClickedBuilding.id;

		// The editor sends the whole layout when it is saved; the base sends each move.
		GVar.Instance.playerMap.GetCurrentMap().MoveBuilding(positioningMapPosition.x, positioningMapPosition.y, buildingId, baseEditorMode == BaseEditorMode.Normal);
		GVar.Instance.GetCurrentBase().SetBuildingPos(buildingId, positioningMapPosition);
		originalMapPosition = positioningMapPosition;
		selectMode = SelectMode.BuildingSelected;
		HidePositioningHelpers();

		if (ControllerHelper.peopleController != null)
		{
			ControllerHelper.peopleController.BuildingHasMoved(buildingId);
		}
		if (ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.PlaySFX(lastClickedBuilding.buildingType, SoundManager.SoundType.MoveBuilding);
		}

		InGameGUIController gui = ControllerHelper.inGameGUIController;
		Transform guiTarget = GetBuildingGuiTargetWithId(buildingId);
		if (guiTarget != null && baseEditorMode == BaseEditorMode.Normal)
		{
			if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.Harvest))
			{
				gui.SetupHarvestButtonToBuilding(guiTarget.position, lastClickedBuilding);
			}
			gui.SetupBubbleToBuilding(guiTarget.position, lastClickedBuilding);
			gui.SetBuildingText(lastClickedBuilding);
		}
	}

	/// <summary>
	/// A selected building that was dragged but not set down goes back to where it stood.
	/// </summary>
	public void ResetBuildingPositionIfBuildingIsSelected()
	{
		isDraggingBuilding = false;
		if (selectMode != SelectMode.BuildingMove)
		{
			return;
		}

		MovePositioningBuildingTo(originalMapPosition);
		selectMode = SelectMode.BuildingSelected;
		HidePositioningHelpers();
	}

	/// <summary>
	/// Starts positioning a building bought in the shop, at the free place nearest to the middle of
	/// the screen.
	/// </summary>
	public void SetupNewBuilding(GameObject prefab, int size, Base.BuildingType buildingType)
	{
		Vector2i middle = GetMapPosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
		Vector2i corner = new Vector2i(middle.x - size / 2, middle.y - size / 2);
		Vector2i freeCorner = GVar.Instance.playerMap.GetCurrentMap().FindNearestSuitablePositionOfLocation(corner, size);
		if (freeCorner.x >= 0)
		{
			corner = freeCorner;
		}

		SetupNewBuildingToPosition(prefab, size, buildingType, Positioner.GetWorldCoordinateFromMapPosition(corner));
	}

	/// <summary>
	/// Starts positioning a new building on the given place, with the OK/Cancel panel over it.
	/// </summary>
	public void SetupNewBuildingToPosition(GameObject prefab, int size, Base.BuildingType buildingType, Vector3 position)
	{
		CancelNewBuilding();
		ClearSelection();

		positioningBuildingType = buildingType;
		positioningBuildingSize = size;
		positioningBuilding = Instantiate(prefab, position, Quaternion.identity) as GameObject;
		Functions.SetupBuildingAndTroopsMovingPlane(positioningBuilding, size);
		selectMode = SelectMode.BuildingPlace;

		MovePositioningBuildingTo(Positioner.GetMapPositionFromWorldCoordinate(position));
		ShowPositioningHelpers();

		InGameGUIController gui = ControllerHelper.inGameGUIController;
		gui.okCancelTarget = positioningBuilding.transform.FindChild(GVar.Instance.GUITarget);
		gui.ShowOkCancel(true);
	}

	public bool CanNewBuildingBePlacedHere(Base.BuildingType buildingType)
	{
		return selectMode == SelectMode.BuildingPlace && IsAreaFree(positioningMapPosition, GVar.Instance.GetBuildingSize(buildingType), -1);
	}

	/// <summary>
	/// Places the new building where it is being positioned, if the place is free: the base gets the
	/// building, whose construction starts now, and the scene gets its object. The caller pays and
	/// tells the server.
	/// </summary>
	public bool PlaceNewBuilding(Base.BuildingType buildingType, out Vector2i position)
	{
		position = positioningMapPosition;
		if (!CanNewBuildingBePlacedHere(buildingType))
		{
			return false;
		}

		int size = GVar.Instance.GetBuildingSize(buildingType);
		BuildingBase building = GVar.Instance.GetCurrentBase().AddBuilding(buildingType);
		GVar.Instance.GetCurrentBase().SetBuildingPos(building.id, position);
		GVar.Instance.playerMap.GetCurrentMap().SetBuilding(position, size, building.id);

		GameObject buildingObject = positioningBuilding;
		positioningBuilding = null;
		selectMode = SelectMode.NONE;
		HidePositioningHelpers();
		ControllerHelper.inGameGUIController.HideOkCancel(true);

		buildingObject.name = GVar.Instance.GetGameObjectNameBuilding(building.id);
		Functions.AddAreaFadeScript(buildingObject, false);

		if (ControllerHelper.buildingController != null)
		{
			ControllerHelper.buildingController.AddBuilding(buildingObject, building, IsDefensiveBuilding(buildingType), false);
		}
		FindBuildingAreas();

		if (ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.PlaySFX(buildingType, SoundManager.SoundType.BuildBuilding);
		}
		return true;
	}

	/// <summary>
	/// The buildings that shoot, as ResourceGUI sorts them when it adds buildings to the scene.
	/// </summary>
	private static bool IsDefensiveBuilding(Base.BuildingType buildingType)
	{
		return buildingType == Base.BuildingType.Bunker || buildingType == Base.BuildingType.ATGun || buildingType == Base.BuildingType.AABattery
			|| buildingType == Base.BuildingType.Turret || buildingType == Base.BuildingType.SniperTower || buildingType == Base.BuildingType.Mortar
			|| buildingType == Base.BuildingType.Reserve || buildingType == Base.BuildingType.Tesla;
	}

	public void CancelNewBuilding()
	{
		if (selectMode == SelectMode.BuildingPlace && positioningBuilding != null)
		{
			Destroy(positioningBuilding);
		}
		positioningBuilding = null;
		selectMode = SelectMode.NONE;
		isDraggingBuilding = false;
		HidePositioningHelpers();
		ControllerHelper.inGameGUIController.HideOkCancel(true);
	}

	private void ShowPositioningHelpers()
	{
		if (useGrid && grid != null)
		{
			GridFade gridFade = grid.GetComponent<GridFade>();
			if (gridFade != null)
			{
				Color showColor = gridFade.GetColor();
				showColor.a = GridFade.alphaValueShow;
				gridFade.SetColor(showColor, true, false, positioningBuilding.transform);
			}
		}
		if (buildingPositioningParticle != null)
		{
			buildingPositioningParticle.SetActive(true);
			buildingPositioningParticle.transform.position = Functions.GetBuildingCenterPoint(positioningBuilding.transform.position, positioningBuildingType);
		}
		wasPositionGreen = IsSelectedBuildingInGreen();
	}

	private void HidePositioningHelpers()
	{
		if (useGrid && grid != null)
		{
			GridFade gridFade = grid.GetComponent<GridFade>();
			if (gridFade != null)
			{
				Color hideColor = gridFade.GetColor();
				hideColor.a = 0f;
				gridFade.SetColor(hideColor, false, false, null);
			}
		}
		if (buildingPositioningParticle != null)
		{
			buildingPositioningParticle.SetActive(false);
		}
	}

	/// <summary>
	/// The placement grid of the base; it fades in while a building is positioned.
	/// </summary>
	public GameObject SetGrid()
	{
		grid = GameObject.FindGameObjectWithTag("Grid");
		return grid;
	}

	/// <summary>
	/// The particle effect under a building being positioned, in the current terrain's version.
	/// </summary>
	public void SetBuildingPositioningParticle()
	{
		if (buildingPositioningParticle != null)
		{
			Destroy(buildingPositioningParticle);
		}

		string path = GVar.Instance.GetCurrentBase().terrainType == Base.TerrainType.Snow ? ParticleManager.buildingPositioningSnow : ParticleManager.buildingPositioning;
		GameObject prefab = Resources.Load(path) as GameObject;
		buildingPositioningParticle = prefab != null ? Instantiate(prefab, ParticleManager.particleInactivePosition, prefab.transform.rotation) as GameObject : null;
		if (buildingPositioningParticle != null)
		{
			buildingPositioningParticle.SetActive(selectMode == SelectMode.BuildingMove || selectMode == SelectMode.BuildingPlace);
		}
	}

	/// <summary>
	/// The map's edges fade into the colour around the map, which follows the terrain.
	/// </summary>
	public void SetEdgeFadeColor()
	{
		if (edgeFade != null && edgeFade.GetComponent<Renderer>() != null)
		{
			edgeFade.GetComponent<Renderer>().material.color = IsometricCameraJalvovik.GetTerrainColor(GVar.Instance.GetCurrentBase().terrainType);
		}
	}

	#endregion

	#region Scene objects

	public void AddBuilding(GameObject building, int buildingId)
	{
		buildingGameObjects[buildingId] = building;
	}

	/// <summary>
	/// Picks up the buildings in the scene by their tap areas (tag BuildingArea): the area's parent
	/// is the building, named after the building's class and id.
	/// </summary>
	public void FindBuildingAreas()
	{
		GameObject[] buildingAreas = GameObject.FindGameObjectsWithTag("BuildingArea");
		for (int i = 0; i < buildingAreas.Length; i++)
		{
			Transform building = buildingAreas[i].transform.parent;
			if (building != null)
			{
				string idText = StringHelper.RemoveLetters(building.name);
				if (StringHelper.IsInt(idText))
				{
					buildingGameObjects[StringHelper.GetInt(idText)] = building.gameObject;
				}
			}
		}
	}

	public GameObject GetBuildingWithId(int buildingId)
	{
		GameObject building;
		if (buildingGameObjects.TryGetValue(buildingId, out building) && building != null)
		{
			return building;
		}
		return null;
	}

	public Transform GetBuildingGuiTargetWithId(int buildingId)
	{
		GameObject building = GetBuildingWithId(buildingId);
		return building != null ? building.transform.FindChild(GVar.Instance.GUITarget) : null;
	}

	public GameObject GetDestroyableWithId(int destroyableId)
	{
		string objectName = GVar.Instance.GetGameObjectNameDestroyable(destroyableId);
		return objectName != null ? GameObject.Find(objectName) : null;
	}

	public Transform GetDestroyableGuiTargetWithId(int destroyableId)
	{
		GameObject destroyable = GetDestroyableWithId(destroyableId);
		return destroyable != null ? destroyable.transform.FindChild(GVar.Instance.GUITarget) : null;
	}

	public void SetSecondCamera(GameObject secondCamera)
	{
		this.secondCamera = secondCamera;
	}

	public BaseEditorMode GetBaseEditorMode()
	{
		return baseEditorMode;
	}

	/// <summary>
	/// In the base editor a tap selects without the HUD's context menu (a tapped obstacle shows the
	/// editor's remove button), and moved buildings wait for the editor's save.
	/// </summary>
	public void SetBaseEditorMode(BaseEditorMode baseEditorMode)
	{
		this.baseEditorMode = baseEditorMode;
	}

	#endregion

	#region Battle

	private void BattleTap(Vector3 pointerPosition)
	{
		Vector3 groundPoint = IsometricCameraJalvovik.GetGroundPoint(pointerPosition);
		Vector2i cell = Positioner.GetMapPositionFromWorldCoordinate(groundPoint);

		if (!isUnitSelectedByMultiSelecting)
		{
			if (currentUnitSlotNumber <= 0)
			{
				return;
			}
			if (!GVar.Instance.GetPlayerBase().IsUnitSlotDeployed(currentUnitSlotNumber))
			{
				ControllerHelper.peopleController.DeployUnitSlot(currentUnitSlotNumber, cell);
				return;
			}
		}

		HqMap map = GVar.Instance.playerMap.GetCurrentMap();
		if (map.GetBlockTypeAt(cell) == HqMap.BlockType.Building)
		{
			AttackBuilding(map.GetBuildingIdAt(cell), cell);
			return;
		}

		GameObject enemyUnit = ControllerHelper.peopleController.GetEnemyUnitFromRange(groundPoint, enemyUnitTouchRange);
		if (enemyUnit != null)
		{
			AttackUnit(enemyUnit);
			return;
		}

		MoveUnits(cell);
	}

	private void AttackBuilding(int buildingId, Vector2i cell)
	{
		TakeReplayCommand(ReplayObject.ReplayCommandType.AttackToBuilding, new ReplayObject.ReplayCommandParameters(cell, buildingId));
		PlayCommandSound(SoundManager.SoundType.AttackTo);

		ControllerHelper.peopleController.SetNewShootingTarget(
			ControllerHelper.buildingController.GetBuildingGameObject(buildingId),
			ControllerHelper.buildingController.GetBuildingBase(buildingId),
			currentUnitSlotNumber, cell,
			isUnitSelectedByMultiSelecting || isUnitSlotSelectedByDoubleClick,
			isUnitSelectedByMultiSelecting);
	}

	private void AttackUnit(GameObject enemyUnit)
	{
		PeopleController.UnitObject enemyUnitObject = ControllerHelper.peopleController.GetEnemyUnitObject(enemyUnit);
		if (enemyUnitObject == null)
		{
			return;
		}

		TakeReplayCommand(ReplayObject.ReplayCommandType.AttackToUnit, new ReplayObject.ReplayCommandParameters(enemyUnitObject.GetUnitBase().id));
		PlayCommandSound(SoundManager.SoundType.AttackTo);

		ControllerHelper.peopleController.SetNewShootingTargetUnit(enemyUnit, enemyUnitObject, currentUnitSlotNumber,
			isUnitSelectedByMultiSelecting || isUnitSlotSelectedByDoubleClick,
			isUnitSelectedByMultiSelecting);
	}

	/// <summary>
	/// Sends the selected units to the cell.
	/// </summary>
	public void MoveUnits(Vector2i cell)
	{
		TakeReplayCommand(ReplayObject.ReplayCommandType.Move, new ReplayObject.ReplayCommandParameters(cell, 0));
		PlayCommandSound(SoundManager.SoundType.MoveTo);

		ControllerHelper.peopleController.SetNewShootingTarget(null, null, currentUnitSlotNumber, cell,
			isUnitSelectedByMultiSelecting || isUnitSlotSelectedByDoubleClick,
			isUnitSelectedByMultiSelecting);
	}

	private void PlayCommandSound(SoundManager.SoundType soundType)
	{
		if (currentUnitSlotNumber > 0 && ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.PlaySFX(GVar.Instance.GetPlayerBase().GetUnitTypeInSlot(currentUnitSlotNumber), soundType);
		}
	}

	/// <summary>
	/// Records the player's own battle command; a replay plays its commands back through the same
	/// methods without recording them again.
	/// </summary>
	private void TakeReplayCommand(ReplayObject.ReplayCommandType commandType, ReplayObject.ReplayCommandParameters commandParameters)
	{
		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq && ControllerHelper.replay != null)
		{
			ControllerHelper.replay.TakeCommand(commandType, commandParameters);
		}
	}

	public int GetCurrentUnitSlotNumber()
	{
		return currentUnitSlotNumber;
	}

	public void SetCurrentUnitSlotNumber(int unitSlotNumber)
	{
		TakeReplayCommand(ReplayObject.ReplayCommandType.SetCurrentUnitSlotNumber, new ReplayObject.ReplayCommandParameters(unitSlotNumber));
		currentUnitSlotNumber = unitSlotNumber;
	}

	public int[] GetCurrentUnitSlotNumbers()
	{
		return currentUnitSlotNumbers;
	}

	public void SetCurrentUnitSlotNumbers(int[] unitSlotNumbers)
	{
		TakeReplayCommand(ReplayObject.ReplayCommandType.SetCurrentUnitSlotNumbers, new ReplayObject.ReplayCommandParameters(unitSlotNumbers));
		currentUnitSlotNumbers = (int[])unitSlotNumbers.Clone();
	}

	public void ResetCurrentUnitSlotNumbers()
	{
		TakeReplayCommand(ReplayObject.ReplayCommandType.ResetCurrentUnitSlotNumbers, new ReplayObject.ReplayCommandParameters(0));
		currentUnitSlotNumbers = new int[0];
	}

	public bool IsUnitSlotSelectedByDoubleClick()
	{
		return isUnitSlotSelectedByDoubleClick;
	}

	public void SetIsUnitSlotSelectedByDoubleClick(bool isSelectedByDoubleClick)
	{
		TakeReplayCommand(ReplayObject.ReplayCommandType.SetIsUnitSlotSelectedByDoubleClick, new ReplayObject.ReplayCommandParameters(isSelectedByDoubleClick));
		isUnitSlotSelectedByDoubleClick = isSelectedByDoubleClick;
	}

	public bool IsUnitSelectedByMultiSelecting()
	{
		return isUnitSelectedByMultiSelecting;
	}

	public void SetIsUnitSlotSelectedByMultiSelecting(bool isSelectedByMultiSelecting)
	{
		TakeReplayCommand(ReplayObject.ReplayCommandType.SetIsUnitSlotSelectedByMultiSelect, new ReplayObject.ReplayCommandParameters(isSelectedByMultiSelecting));
		isUnitSelectedByMultiSelecting = isSelectedByMultiSelecting;
	}

	/// <summary>
	/// The unit types of the slots as the battle began: slot n is entry n - 1. Slots can empty
	/// during the battle, these stay.
	/// </summary>
	public void NewUnitTypesAtBattleStart()
	{
		unitTypesAtBattleStart = new List<UnitBase.UnitType>();
	}

	public void AddUnitTypeToUnitTypesAtBattleStart(UnitBase.UnitType unitType)
	{
		unitTypesAtBattleStart.Add(unitType);
	}

	public UnitBase.UnitType GetUnitTypeFromUnitTypesAtBattleStart(int index)
	{
		return unitTypesAtBattleStart[index];
	}

	public UnitBase.UnitType GetUnitTypeAtBattleStart(int unitSlotNumber)
	{
		return unitTypesAtBattleStart[unitSlotNumber - 1];
	}

	#endregion
}
