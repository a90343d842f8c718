using System.Collections;
using UnityEngine;

/*
 * The tutorial's popups. While the tutorial runs, the step info popup (tutorialStepInfoObject)
 * shows the text of the current step (TUTORIAL_<STEP>). A step that asks the player to do
 * something on the own base ends when it is done (open the shop, choose the category, buy the
 * building, build it, tap it, finish it, collect, train, upgrade the HQ); the popup's button
 * ("Button - Next") ends the other steps, but the name step: there the player types a name into the
 * popup's name field, and its OK makes it the player's name. Leaving the shop or the placement before the building is
 * built goes back to the step that opens the shop. After the tutorial, the same menu shows the
 * additional in-game tips, one popup at a time. The shop hands over its buy buttons so that the
 * steps that build can point at them; the hand points at the building to tap.
 */
public class TutorialSubMenu : SubMenuBase
{
	public GameObject tutorialStepInfoObject;
	public GameObject additionalInfoPopupObject;

	// The shop's buy buttons of the buildings the tutorial has the player build.
	public GameObject goldMineBuyButtonObject;
	public GameObject steelMillBuyButtonObject;
	public GameObject mgTowerBuyButton;
	public GameObject barracksBuyButtonObject;
	public GameObject engineerBuyButtonObject;
	public GameObject vaultBuyButtonObject;
	public GameObject steelYardBuyButtonObject;

	public TutorialHandSwipe tutorialHand;

	public bool infoPopupVisible = false;
	public bool additionalinfoPopupVisible = false;

	private float tutorialSubMenuLastClickTime = 0f;

	// What ends a step; Button steps end with the popup's button.
	private enum StepAction
	{
		Button,
		Shop,
		Category,
		Buy,
		Place,
		Select,
		Finish,
		Collect,
		TrainMenu,
		Train,
		UpgradeMenu,
		Upgrade,
		FinishUpgrade,
		Name
	}

	// The player's coins when the step was shown: a Collect step ends when they grow.
	private int stepStartCoins;

	private void Update()
	{
		Tutorial tutorial = GVar.Instance.user.tutorial;
		if (parentScript == null || tutorial.tutorialStatus != TutorialStatus.Started || GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.OurHq)
		{
			return;
		}

		TutorialStep step = tutorial.currentStep;
		StepAction action = GetStepAction(step);
		Base.BuildingType buildingType = GetStepBuildingType(step);
		BuildingBase building = GetNewestBuilding(buildingType);
		BuildingBase clicked = ControllerHelper.touchClicker.GetLastClickedBuilding();
		InGameGUIController.InGameGUIState state = parentScript.GetCurrentState();
		bool inShop = state == InGameGUIController.InGameGUIState.Shop;
		bool inCategory = inShop && !parentScript.shopSubMenu.tabletCategoriesScroll.activeSelf;
		bool placing = parentScript.okCancelParent.activeSelf;
		bool built = GVar.Instance.playerBase.GetLatestAddedBuilding().buildingType == buildingType;

		bool done = false;
		switch (action)
		{
		case StepAction.Shop: done = inShop; break;
		case StepAction.Category: done = inCategory; break;
		case StepAction.Buy: done = placing; break;
		case StepAction.Place: done = built && !placing; break;
		case StepAction.Select: done = clicked != null && clicked.buildingType == buildingType; break;
		case StepAction.Finish: done = building != null && !building.IsBuildingUnderWork(); break;
		case StepAction.Collect: done = GVar.Instance.user.coins > stepStartCoins; break;
		case StepAction.TrainMenu: done = state == InGameGUIController.InGameGUIState.TrainInfantry; break;
		case StepAction.Train: done = GVar.Instance.playerBase.unitSlots.Exists(slot => slot.unitType != UnitBase.UnitType.NONE); break;
		case StepAction.UpgradeMenu: done = state == InGameGUIController.InGameGUIState.BuildingUpgrade; break;
		case StepAction.Upgrade: done = building.IsUpgradeUnderWork(); break;
		case StepAction.FinishUpgrade: done = !building.IsUpgradeUnderWork(); break;
		}

		if (done)
		{
			tutorial.GoToNextPhase();
			ShowCurrentStep();
		}
		else if ((action == StepAction.Category && !inShop) || (action == StepAction.Buy && !inCategory && !placing) || (action == StepAction.Place && !placing))
		{
			tutorial.JumpBackToStep(step - (action - StepAction.Shop));
			ShowCurrentStep();
		}
		else if (action == StepAction.Upgrade && state != InGameGUIController.InGameGUIState.BuildingUpgrade)
		{
			tutorial.JumpBackToStep(TutorialStep.D_GoBackToTheRightClickAndClickUpgradeHQ);
			ShowCurrentStep();
		}
	}

	private static StepAction GetStepAction(TutorialStep step)
	{
		switch (step)
		{
		case TutorialStep.GoldMine2: case TutorialStep.SteelMill2: case TutorialStep.MgTower1: case TutorialStep.Barracks2:
		case TutorialStep.Engineer2: case TutorialStep.Vault2: case TutorialStep.SteelYard1:
			return StepAction.Shop;
		case TutorialStep.GoldMine3: case TutorialStep.SteelMill3: case TutorialStep.MgTower2: case TutorialStep.Barracks3:
		case TutorialStep.Engineer3: case TutorialStep.Vault3: case TutorialStep.SteelYard2:
			return StepAction.Category;
		case TutorialStep.GoldMine4: case TutorialStep.SteelMill4: case TutorialStep.MgTower3: case TutorialStep.Barracks4:
		case TutorialStep.Engineer4: case TutorialStep.Vault4: case TutorialStep.SteelYard3:
			return StepAction.Buy;
		case TutorialStep.GoldMine5: case TutorialStep.SteelMill5: case TutorialStep.MgTower4: case TutorialStep.Barracks5:
		case TutorialStep.Engineer5: case TutorialStep.Vault5: case TutorialStep.SteelYard4:
			return StepAction.Place;
		case TutorialStep.GoldMine7: case TutorialStep.SteelMill7: case TutorialStep.MgTower6: case TutorialStep.Barracks6:
		case TutorialStep.Vault6: case TutorialStep.SteelYard5: case TutorialStep.Resources2: case TutorialStep.BuildTroops2: case TutorialStep.HQ4:
			return StepAction.Select;
		case TutorialStep.GoldMine8: case TutorialStep.SteelMill8: case TutorialStep.MgTower7: case TutorialStep.Barracks7:
		case TutorialStep.Vault7: case TutorialStep.SteelYard6:
			return StepAction.Finish;
		case TutorialStep.Resources3: return StepAction.Collect;
		case TutorialStep.BuildTroops3: return StepAction.TrainMenu;
		case TutorialStep.BuildTroops4: return StepAction.Train;
		case TutorialStep.D_GoBackToTheRightClickAndClickUpgradeHQ: return StepAction.UpgradeMenu;
		case TutorialStep.HQ3: return StepAction.Upgrade;
		case TutorialStep.HQ5: return StepAction.FinishUpgrade;
		case TutorialStep.Name2: return StepAction.Name;
		}
		return StepAction.Button;
	}

	// The building a step is about, from the step's name.
	private static Base.BuildingType GetStepBuildingType(TutorialStep step)
	{
		string stepAsString = step.ToString();
		if (stepAsString.StartsWith("GoldMine") || stepAsString.StartsWith("Resources")) return Base.BuildingType.OilWell;
		if (stepAsString.StartsWith("SteelMill")) return Base.BuildingType.SupplyFactory;
		if (stepAsString.StartsWith("MgTower")) return Base.BuildingType.SniperTower;
		if (stepAsString.StartsWith("Barracks") || stepAsString.StartsWith("BuildTroops")) return Base.BuildingType.Barracks;
		if (stepAsString.StartsWith("Engineer")) return Base.BuildingType.ConstructionYard;
		if (stepAsString.StartsWith("Vault")) return Base.BuildingType.Vault;
		if (stepAsString.StartsWith("SteelYard")) return Base.BuildingType.SupplyDepot;
		return Base.BuildingType.HQ;
	}

	private static BuildingBase GetNewestBuilding(Base.BuildingType buildingType)
	{
		return System.Array.FindLast(GVar.Instance.playerBase.GetBuildingsArray(), b => b.buildingType == buildingType);
	}

	protected override void PopulateSubMenu()
	{
		ShowCurrentStep();
	}

	private void ShowCurrentStep()
	{
		Tutorial tutorial = GVar.Instance.user.tutorial;
		bool isRunning = tutorial.tutorialStatus == TutorialStatus.Started;

		tutorialStepInfoObject.SetActive(isRunning);
		infoPopupVisible = isRunning;
		tutorialHand.StopAnimation();
		if (isRunning)
		{
			StepAction action = GetStepAction(tutorial.currentStep);
			SetLabelText(tutorialStepInfoObject, "Label - Text", StringHelper.TutorialAndLoadingTipColorReplace(TextManager.GetText("TUTORIAL_" + tutorial.currentStep.ToString().ToUpper()),
				ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextBasic), ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextHighlight)));
			tutorialStepInfoObject.transform.Find("Button - Next").gameObject.SetActive(action == StepAction.Button);
			tutorialStepInfoObject.transform.Find("Input - Name").gameObject.SetActive(action == StepAction.Name);
			tutorialStepInfoObject.transform.Find("Button - Ok").gameObject.SetActive(action == StepAction.Name);
			parentScript.DoTutorialHUDHidings(tutorial.currentStep);
			stepStartCoins = GVar.Instance.user.coins;

			BuildingBase building = GetNewestBuilding(GetStepBuildingType(tutorial.currentStep));
			if (action == StepAction.Select && building != null)
			{
				tutorialHand.endPos = ControllerHelper.touchClicker.GetBuildingWithId(building.id).transform.position;
				tutorialHand.StartAnimation(tutorialHand.transform.position);
			}
		}
	}

	private void SetLabelText(GameObject parent, string path, string text)
	{
		UILabel label = parent.transform.Find(path).GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(label, parentScript.asianFontLoader.LoadCorrectAsianFont());
		label.text = text;
	}

	/// <summary>
	/// The step info popup's button: a step that waits for no action goes on to the next step.
	/// </summary>
	public void TutorialNextStepClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref tutorialSubMenuLastClickTime) || GetStepAction(GVar.Instance.user.tutorial.currentStep) != StepAction.Button)
		{
			return;
		}
		GVar.Instance.user.tutorial.GoToNextPhase();
		ShowCurrentStep();
	}

	/// <summary>
	/// The name step's OK: the name typed in becomes the player's name, here and on the server, and the
	/// step goes on; with no name typed in, the step stays.
	/// </summary>
	public void TutorialNameOkClicked()
	{
		string playerName = tutorialStepInfoObject.transform.Find("Input - Name").GetComponent<UIInput>().value.Trim();
		if (!GUIHelper.IsGoodClickTimeFor(ref tutorialSubMenuLastClickTime) || playerName.Length == 0)
		{
			return;
		}
		GVar.Instance.user.name = playerName;
		if (GVar.Instance.loadFromNet)
		{
			NetClient.SendEnterNameCommand(playerName);
		}
		parentScript.UpdatePlayerName();
		GVar.Instance.user.tutorial.GoToNextPhase();
		ShowCurrentStep();
	}

	/// <summary>
	/// The back button closes the step info popup; the step stays where it is.
	/// </summary>
	public void HandleAndroidBackButton()
	{
		tutorialStepInfoObject.SetActive(false);
		infoPopupVisible = false;
	}

	/// <summary>
	/// The shop went back to its categories: the popup shows the current step again.
	/// </summary>
	public void BackToCategories()
	{
		if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
		{
			ShowCurrentStep();
		}
	}

	/// <summary>
	/// Shows the tip after delay seconds (with the show animation when withAnimation).
	/// </summary>
	public void ShowAdditionalIngameTip(AdditionalInGameTip tip, bool withAnimation, float delay)
	{
		StartCoroutine(ShowAdditionalIngameTipAfterDelay(tip, withAnimation, delay));
	}

	private IEnumerator ShowAdditionalIngameTipAfterDelay(AdditionalInGameTip tip, bool withAnimation, float delay)
	{
		yield return new WaitForSeconds(delay);

		additionalInfoPopupObject.SetActive(true);
		additionalinfoPopupVisible = true;
		SetLabelText(additionalInfoPopupObject, "Label - Text", StringHelper.TutorialAndLoadingTipColorReplace(TextManager.GetText("INGAME_TIP_" + tip.ToString().ToUpper()),
			ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextBasic), ColorHelper.ColorToNguiHex(ColorHelper.tutorialTextHighlight)));

		if (withAnimation)
		{
			Vector3 scale = additionalInfoPopupObject.transform.localScale;
			additionalInfoPopupObject.transform.localScale = Vector3.zero;
			TweenScale.Begin(additionalInfoPopupObject, 0.3f, scale);
		}
	}

	/// <summary>
	/// The tip popup's button, and what closes it when the map editor closes.
	/// </summary>
	public void ForceHideAdditionalInfoPopup()
	{
		StopAllCoroutines();
		additionalInfoPopupObject.SetActive(false);
		additionalinfoPopupVisible = false;
	}
}
