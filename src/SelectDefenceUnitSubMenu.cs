using System;
using UnityEngine;

/*
 * The reserve building's menu: it chooses which infantry (riflemen, grenadiers or missile
 * troopers) the reserve sends out when the base is attacked. Each row ("Units/Unit - <type>") shows
 * how many of them the reserve's level holds; a type the level doesn't hold yet is locked.
 */
public class SelectDefenceUnitSubMenu : SubMenuBase
{
	public static readonly UnitBase.UnitType[] defenceUnitTypes = new UnitBase.UnitType[]
	{
		UnitBase.UnitType.Rifleman,
		UnitBase.UnitType.Grenadier,
		UnitBase.UnitType.MissileTrooper
	};

	private Reserve reserve;
	private float selectDefenceUnitSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("SELECT_DEFENCE_UNIT_TOPIC").ToUpper());
		for (int i = 0; i < defenceUnitTypes.Length; i++)
		{
			SetLabelText(GetRowPath(defenceUnitTypes[i]) + "/Label - Name", LocalizationHelper.GetLocalizedUnitType(defenceUnitTypes[i]));
		}
	}

	protected override void PopulateSubMenu()
	{
		BuildingBase building = ControllerHelper.touchClicker.GetLastClickedBuilding();
		if (building is Reserve)
		{
			DoSelectDefenceUnitAction(building);
		}
	}

	private static string GetRowPath(UnitBase.UnitType unitType)
	{
		return "Units/Unit - " + unitType.ToString();
	}

	public void DoSelectDefenceUnitAction(BuildingBase building)
	{
		reserve = (Reserve)building;

		for (int i = 0; i < defenceUnitTypes.Length; i++)
		{
			UnitBase.UnitType unitType = defenceUnitTypes[i];
			string row = GetRowPath(unitType);
			byte unlockLevel = GVar.Instance.GetReserveUnitUnlockLevel(unitType);
			bool isUnlocked = unlockLevel > 0 && reserve.level >= unlockLevel;

			SetLabelText(row + "/Label - Amount", isUnlocked ? "x" + GVar.Instance.GetAmountOfUnitsOfTypeInReserveBuilding(unitType, reserve.level) : string.Format(TextManager.GetText("UNLOCKS_AT_LEVEL"), unlockLevel));
			targetParent.transform.Find(row + "/Button - Select").GetComponent<UIButton>().isEnabled = isUnlocked && reserve.unitType != unitType;
			targetParent.transform.Find(row + "/Sprite - Selected").gameObject.SetActive(reserve.unitType == unitType);
		}
	}

	/// <summary>
	/// The select button of a unit row: the reserve defends with that unit from now on.
	/// </summary>
	public void SelectDefenceUnitClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref selectDefenceUnitSubMenuLastClickTime))
		{
			return;
		}

		UnitBase.UnitType unitType = (UnitBase.UnitType)Enum.Parse(typeof(UnitBase.UnitType), caller.transform.parent.name.Substring("Unit - ".Length));
		reserve.unitType = unitType;
		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendReserveUnitCommand(reserve.id, (int)unitType);
		}
		DoSelectDefenceUnitAction(reserve);
	}

	public void SelectDefenceUnitCloseButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref selectDefenceUnitSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
