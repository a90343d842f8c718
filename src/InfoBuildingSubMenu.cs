using System.Text;

/*
 * The info menu of a building: its name, level and description, and its values at that level:
 * health, and the damage and range of a defence, the production and capacity of a resource
 * building, the storage of a store.
 */
public class InfoBuildingSubMenu : SubMenuBase
{
	private float infoBuildingSubMenuLastClickTime = 0f;

	protected override void PopulateSubMenu()
	{
		BuildingBase building = ControllerHelper.touchClicker.GetLastClickedBuilding();
		if (building != null)
		{
			DoInfoButtonAction(building, building.level);
		}
	}

	public void DoInfoButtonAction(BuildingBase building, byte level)
	{
		Base.BuildingType buildingType = building.buildingType;

		SetLabelText("Label - Topic", (LocalizationHelper.GetLocalizedBuildingType(buildingType) + " " + TextManager.GetText("LEVEL") + " " + level).ToUpper());
		SetLabelText("Label - Description", LocalizationHelper.GetLocalizedBuildingDescription(buildingType));

		StringBuilder values = new StringBuilder();
		values.Append(TextManager.GetText("HEALTH_COLON")).Append(' ').Append(Round(GVar.Instance.GetBuildingHealth(buildingType, level))).Append('\n');

		float damage = GVar.Instance.GetBuildingDamage(buildingType, level);
		if (damage > 0f)
		{
			values.Append(TextManager.GetText("DAMAGE_COLON")).Append(' ').Append(Round(damage)).Append('\n');
			values.Append(TextManager.GetText("RANGE_COLON")).Append(' ').Append(Round(GVar.Instance.GetBuildingShootingDistance(buildingType))).Append('\n');
		}

		int productionPerHour = GVar.Instance.GetBuildingProductionRatePerHour(buildingType, level);
		if (productionPerHour > 0)
		{
			values.Append(TextManager.GetText("PRODUCTION_PER_HOUR_COLON")).Append(' ').Append(StringHelper.GetSpaceToResourceAmount(productionPerHour)).Append('\n');
		}

		int capacity = GVar.Instance.GetBuildingMaxCapacity(buildingType, level);
		if (capacity > 0)
		{
			values.Append(TextManager.GetText("CAPACITY_COLON")).Append(' ').Append(StringHelper.GetSpaceToResourceAmount(capacity)).Append('\n');
		}

		SetLabelText("Label - Values", values.ToString().TrimEnd('\n'));
	}

	private static string Round(float value)
	{
		return StringHelper.GetSpaceToResourceAmount(UnityEngine.Mathf.RoundToInt(value));
	}

	public void CloseBuildingInfo()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref infoBuildingSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
