using System;

/*
 * The training menu of a barracks, hangar or factory. It lists every unit the building type trains
 * (row "Units/Unit - <type>"), with the price, time and number of soldiers of one slot at the
 * player's researched size level; units the building's level doesn't train yet are shown locked.
 * Training a unit queues one slot in the building through Base.AddUnitToTraining.
 */
public class TrainSubMenu : SubMenuBase
{
	private BuildingBase trainingBuilding;
	private float trainSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		foreach (UnitBase.UnitType unitType in Enum.GetValues(typeof(UnitBase.UnitType)))
		{
			if (unitType != UnitBase.UnitType.NONE)
			{
				SetLabelText(GetRowPath(unitType) + "/Label - Name", LocalizationHelper.GetLocalizedUnitType(unitType));
				SetLabelText(GetRowPath(unitType) + "/Button - Train/Label", TextManager.GetText("CONTEXT_TRAIN"));
			}
		}
	}

	protected override void PopulateSubMenu()
	{
		UpdateTrainingMenuItems(ControllerHelper.touchClicker.GetLastClickedBuilding(), false);
	}

	private static string GetRowPath(UnitBase.UnitType unitType)
	{
		return "Units/Unit - " + unitType.ToString();
	}

	/// <summary>
	/// Fills the menu for the given training building; trainingBuildingChanged is true when the menu
	/// is opened from the building's context menu.
	/// </summary>
	public void UpdateTrainingMenuItems(BuildingBase building, bool trainingBuildingChanged)
	{
		trainingBuilding = building;
		if (trainingBuilding == null)
		{
			return;
		}

		Base playerBase = GVar.Instance.playerBase;
		UnitBase.UnitType[] possibleUnits = trainingBuilding.GetAllPossibleTrainingUnits();
		UnitBase.UnitType[] supportedUnits = trainingBuilding.GetSupportedTrainingUnits();

		SetLabelText("Label - Topic", (LocalizationHelper.GetLocalizedBuildingType(trainingBuilding.buildingType) + " " + TextManager.GetText("LEVEL") + " " + trainingBuilding.level).ToUpper());

		foreach (UnitBase.UnitType unitType in Enum.GetValues(typeof(UnitBase.UnitType)))
		{
			if (unitType == UnitBase.UnitType.NONE)
			{
				continue;
			}

			string row = GetRowPath(unitType);
			bool isPossible = Array.IndexOf(possibleUnits, unitType) >= 0;
			targetParent.transform.Find(row).gameObject.SetActive(isPossible);
			if (!isPossible)
			{
				continue;
			}

			bool isUnlocked = Array.IndexOf(supportedUnits, unitType) >= 0;
			byte sizeLevel = playerBase.GetUnitSizeLevelOfUnit(unitType, 0);
			int price = GVar.Instance.GetUnitTrainingPriceAtLevel(unitType, sizeLevel);

			SetLabelText(row + "/Label - Price", StringHelper.GetSpaceToResourceAmount(price) + StringHelper.steelTag);
			SetLabelText(row + "/Label - Time", TimerHandler.GetStringFromSecondsInt(GVar.Instance.GetUnitTrainingTimeInSeconds(unitType, sizeLevel), 2));
			SetLabelText(row + "/Label - Amount", "x" + GVar.Instance.GetUnitSizeAtLevel(unitType, sizeLevel));
			SetLabelText(row + "/Label - Locked", isUnlocked ? string.Empty : TextManager.GetText("TRAIN_UNIT_LOCKED"));
			targetParent.transform.Find(row + "/Button - Train").GetComponent<UIButton>().isEnabled = isUnlocked;
		}

		UpdateQueueInfo();
	}

	// The queue's time counts down while the menu is open.
	private void Update()
	{
		if (isVisible && trainingBuilding != null)
		{
			UpdateQueueInfo();
		}
	}

	/// <summary>
	/// How many of the base's unit slots are free, and when this building's training queue is done.
	/// </summary>
	private void UpdateQueueInfo()
	{
		Base playerBase = GVar.Instance.playerBase;
		int freeSlots = playerBase.unitSlots.FindAll(s => s.unitType == UnitBase.UnitType.NONE).Count;
		SetLabelText("Label - FreeSlots", TextManager.GetText("FREE_UNIT_SLOTS_COLON") + " " + freeSlots + "/" + playerBase.unitSlots.Count);

		TimeSpan queueLeft = playerBase.FindHighestTrainingTimeOfBuilding(trainingBuilding.id, GVar.Instance.timestamp) - GVar.Instance.timestamp;
		SetLabelText("Label - Queue", queueLeft > TimeSpan.Zero ? TextManager.GetText("TRAINING_READY_IN_COLON") + " " + TimerHandler.GetStringFromTimeSpan(queueLeft, 2) : string.Empty);
	}

	/// <summary>
	/// The train button of a unit row: queues one slot of that unit in the building.
	/// </summary>
	public void TrainUnitButtonClicked(UnityEngine.GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref trainSubMenuLastClickTime))
		{
			return;
		}

		string rowName = caller.transform.parent.name;
		UnitBase.UnitType unitType = (UnitBase.UnitType)Enum.Parse(typeof(UnitBase.UnitType), rowName.Substring("Unit - ".Length));

		ActionResult result = GVar.Instance.playerBase.AddUnitToTraining(unitType, trainingBuilding);
		if (result == ActionResult.Ok)
		{
			UpdateQueueInfo();
		}
		else
		{
			parentScript.ShowRedNotificationText(result);
		}
	}

	public void TrainCloseButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref trainSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
