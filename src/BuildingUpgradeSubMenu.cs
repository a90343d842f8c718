using UnityEngine;

/*
 * The upgrade menu of a building: the next level's price, upgrade time and HQ requirement, and
 * what the next level unlocks. Its upgrade button starts the upgrade through BuildingBase.Upgrade
 * and puts the upgrade timer on the building.
 */
public class BuildingUpgradeSubMenu : SubMenuBase
{
	private BuildingBase upgradeBuilding;
	private float buildingUpgradeSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Button - Upgrade/Label", TextManager.GetText("CONTEXT_UPGRADE"));
	}

	protected override void PopulateSubMenu()
	{
		BuildingBase building = ControllerHelper.touchClicker.GetLastClickedBuilding();
		if (building != null)
		{
			DoUpgradeButtonAction(building, building.buildingType, building.level);
		}
	}

	/// <summary>
	/// Fills the menu with the next level of the building (of the given type and current level).
	/// </summary>
	public void DoUpgradeButtonAction(BuildingBase building, Base.BuildingType buildingType, byte level)
	{
		upgradeBuilding = building;
		byte nextLevel = (byte)(level + 1);

		SetLabelText("Label - Topic", (LocalizationHelper.GetLocalizedBuildingType(buildingType) + " " + TextManager.GetText("LEVEL") + " " + nextLevel).ToUpper());

		if (!building.CanBeUpgraded())
		{
			SetLabelText("Label - Price", TextManager.GetText("MAX_LEVEL_REACHED"));
			SetLabelText("Label - Time", string.Empty);
			SetLabelText("Label - Requirement", string.Empty);
			SetLabelText("Label - Unlocks", string.Empty);
			targetParent.transform.Find("Button - Upgrade").GetComponent<UIButton>().isEnabled = false;
			return;
		}

		GameResource cost = building.GetUpgradeCost();
		string colorCode = GVar.Instance.user.CanAfford(cost) ? string.Empty : ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
		SetLabelText("Label - Price", colorCode + StringHelper.GetSpaceToResourceAmount(cost.amount) + cost.GetTypeNguiIcon());
		SetLabelText("Label - Time", TimerHandler.GetStringFromSecondsInt(building.GetUpgradeTimeInSeconds(), 2));

		byte hqRequirement = GVar.Instance.GetBuildingUpgradeMinimumHqLevel(buildingType, nextLevel);
		bool isHqLevelEnough = GVar.Instance.playerBase.IsBuildingUpgradePrerequisiteMet(hqRequirement);
		SetLabelText("Label - Requirement", isHqLevelEnough ? string.Empty : string.Format(TextManager.GetText("HQ_LEVEL_REQUIRED"), hqRequirement));

		UnitBase.UnitType unlockedUnit = building.GetUnitThatBuildingUpgradeUnlocks();
		SetLabelText("Label - Unlocks", unlockedUnit == UnitBase.UnitType.NONE ? string.Empty : TextManager.GetText("UNLOCKS_COLON") + " " + LocalizationHelper.GetLocalizedUnitType(unlockedUnit));

		targetParent.transform.Find("Button - Upgrade").GetComponent<UIButton>().isEnabled = isHqLevelEnough;
	}

	public void UpgradeButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref buildingUpgradeSubMenuLastClickTime))
		{
			return;
		}

		ActionResult result = upgradeBuilding.Upgrade();
		if (result != ActionResult.Ok)
		{
			parentScript.ShowRedNotificationText(result);
			return;
		}

		Transform guiTarget = ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(upgradeBuilding.id);
		if (guiTarget != null)
		{
			parentScript.SetupTimerToBuilding(guiTarget, upgradeBuilding, TimerHandler.TimerMode.Upgrade, false);
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}

	public void CloseBuildingUpgrade()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref buildingUpgradeSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
