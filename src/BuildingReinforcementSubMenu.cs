/*
 * The reinforcement menu of a building: the armour level it has, and the price and HQ requirement
 * of the next one. Its button reinforces the building by one armour level at once
 * (BuildingBase.DoOneLevelArmourUpgrade).
 */
public class BuildingReinforcementSubMenu : SubMenuBase
{
	private BuildingBase reinforceBuilding;
	private float buildingReinforcementSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Button - Reinforce/Label", TextManager.GetText("BUTTON_FORTIFY"));
	}

	protected override void PopulateSubMenu()
	{
		BuildingBase building = ControllerHelper.touchClicker.GetLastClickedBuilding();
		if (building != null)
		{
			DoReinforceButtonAction(building);
		}
	}

	public void DoReinforceButtonAction(BuildingBase building)
	{
		reinforceBuilding = building;

		SetLabelText("Label - Topic", LocalizationHelper.GetLocalizedBuildingType(building.buildingType).ToUpper());
		SetLabelText("Label - ArmourLevel", string.Format(TextManager.GetText("REINFORCEMENT_LEVEL_WHITESPACE"), building.armourLevel));

		bool isMax = building.HasBuildingReachedMaxArmourLevel();
		if (isMax)
		{
			SetLabelText("Label - Price", TextManager.GetText("MAX_LEVEL_REACHED"));
			SetLabelText("Label - Requirement", string.Empty);
		}
		else
		{
			GameResource cost = building.GetNextArmourUpdateCost();
			string colorCode = GVar.Instance.user.CanAfford(cost) ? string.Empty : ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
			SetLabelText("Label - Price", colorCode + StringHelper.GetSpaceToResourceAmount(cost.amount) + cost.GetTypeNguiIcon());

			byte hqRequirement = GVar.Instance.GetBuildingArmourHqLevelRequirement((byte)(building.armourLevel + 1));
			bool isHqLevelEnough = GVar.Instance.playerBase.IsBuildingArmourUpgradePrerequisiteMet(hqRequirement);
			SetLabelText("Label - Requirement", isHqLevelEnough ? string.Empty : string.Format(TextManager.GetText("HQ_LEVEL_REQUIRED"), hqRequirement));
		}
		targetParent.transform.Find("Button - Reinforce").GetComponent<UIButton>().isEnabled = !isMax;
	}

	public void ReinforceButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref buildingReinforcementSubMenuLastClickTime))
		{
			return;
		}

		ActionResult result = reinforceBuilding.DoOneLevelArmourUpgrade();
		if (result == ActionResult.Ok)
		{
			DoReinforceButtonAction(reinforceBuilding);
		}
		else
		{
			parentScript.ShowRedNotificationText(result);
		}
	}

	public void CloseBuildingReinforceButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref buildingReinforcementSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
