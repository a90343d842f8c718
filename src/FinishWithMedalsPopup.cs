using System;
using UnityEngine;

/*
 * The in-game popup that asks the player to confirm an action, mostly one that medals finish or
 * pay for: a missing resource is bought with medals before the action is done again, a building or
 * obstacle still under work is finished at once, and so on. The Set*Action methods choose what the
 * OK button does (a second one can be added, e.g. buy the missing coins after finishing the previous
 * building); the SetNotEnough* and Show* methods also fill the texts. The connection and account
 * notices (set every frame by ResourceGUI while they hold) lead back to the main menu.
 */
public class FinishWithMedalsPopup : SubMenuBase
{
	public UILabel topicTextLabel;
	public UILabel bodyTextLabel;
	public UILabel buttonTextLabel;
	public UISprite iconSprite;

	public ActionType actionType = ActionType.None;
	private ActionType additionalAction = ActionType.None;

	private BuildingBase targetBuilding;
	private DestroyableBase targetDestroyable;
	private GameResource resourceToBuy;
	private Func<bool> confirmAction;
	private EventHandler eventAction;
	private LocalizationLanguages languageToChangeTo;

	// The server's notices (no enemy, revenge not available, account locked...) can come before the
	// HUD has started and called Init.
	void Awake()
	{
		parentScript = ControllerHelper.inGameGUIController;
	}

	public enum ActionType
	{
		None = 0,
		NewBuilding = 1,
		CompletePrevious = 2,
		CompletePreviousDestroyable = 3,
		Destroyable = 4,
		GoToShop = 5,
		Boost = 6,
		RearmMine = 7,
		RearmAllMines = 8,
		ReloadTesla = 9,
		ReloadAllTeslas = 10,
		CancelBuilding = 11,
		CancelBuildingUpgrade = 12,
		CancelDestroyable = 13,
		SellDecoration = 14,
		Confirmation = 15,
		ResourceBuy = 16,
		ShieldBuy = 17,
		UpgradeBlueprint = 18,
		ExternalLink = 19,
		ChangeLanguage = 20,
		SignInGooglePlay = 21,
		SignOutGooglePlay = 22,
		BackToMainMenu = 23,
		NoEnemies = 24,
		OldGameCenterGame = 25
	}

	#region Texts

	public void SetNewTopicText(string newText)
	{
		GUIHelper.ChangeToAsianFontIfNeeded(topicTextLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
		topicTextLabel.text = newText.ToUpper();
	}

	public void SetNewBodyText(string newText)
	{
		GUIHelper.ChangeToAsianFontIfNeeded(bodyTextLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
		bodyTextLabel.text = newText;
	}

	public void SetNewButtonText(string newText)
	{
		GUIHelper.ChangeToAsianFontIfNeeded(buttonTextLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
		buttonTextLabel.text = newText;
	}

	private void SetTexts(string topic, string body, string button)
	{
		SetNewTopicText(topic);
		SetNewBodyText(body);
		SetNewButtonText(button);
	}

	private string MedalsText(int medals)
	{
		return StringHelper.GetSpaceToResourceAmount(medals) + StringHelper.medalsTag;
	}

	public void SetNotEnoughCoins(int coinsMissing, int medals)
	{
		SetTexts(TextManager.GetText("NOT_ENOUGH_COINS"), string.Format(TextManager.GetText("NOT_ENOUGH_COINS_DESCRIPTION"), StringHelper.GetSpaceToResourceAmount(coinsMissing)), MedalsText(medals));
	}

	public void SetNotEnoughSupplies(int suppliesMissing, int medals)
	{
		SetTexts(TextManager.GetText("NOT_ENOUGH_STEEL"), string.Format(TextManager.GetText("NOT_ENOUGH_STEEL_DESCRIPTION"), StringHelper.GetSpaceToResourceAmount(suppliesMissing)), MedalsText(medals));
	}

	public void SetNotEnoughAllianceTokens(int tokensMissing, int medals)
	{
		SetTexts(TextManager.GetText("NOT_ENOUGH_ALLIANCE_TOKENS"), string.Format(TextManager.GetText("NOT_ENOUGH_ALLIANCE_TOKENS_DESCRIPTION"), StringHelper.GetSpaceToResourceAmount(tokensMissing)), MedalsText(medals));
	}

	public void SetNotEnoughResources(int resourcesMissing, int medals)
	{
		SetTexts(TextManager.GetText("NOT_ENOUGH_RESOURCES"), string.Format(TextManager.GetText("NOT_ENOUGH_RESOURCES_DESCRIPTION"), StringHelper.GetSpaceToResourceAmount(resourcesMissing)), MedalsText(medals));
	}

	public void SetNotEnoughResources(GameResource resourceMissing)
	{
		int medals = GVar.Instance.user.CalculateNeededMedalsForResourceBuy(resourceMissing);
		switch (resourceMissing.type)
		{
			case GameResource.ResourceType.Coins:
				SetNotEnoughCoins(resourceMissing.amount, medals);
				break;
			case GameResource.ResourceType.Supplies:
				SetNotEnoughSupplies(resourceMissing.amount, medals);
				break;
			case GameResource.ResourceType.AllianceMoney:
				SetNotEnoughAllianceTokens(resourceMissing.amount, medals);
				break;
			default:
				SetNotEnoughResources(resourceMissing.amount, medals);
				break;
		}
	}

	#endregion

	#region Action setters

	private bool SetAction(ActionType newAction, bool asAdditional)
	{
		if (asAdditional)
		{
			additionalAction = newAction;
			return true;
		}
		if (actionType == newAction)
		{
			return false;
		}
		actionType = newAction;
		additionalAction = ActionType.None;
		return true;
	}

	private void Show()
	{
		parentScript.ShowFinishWithMedalsPopup(true);
	}

	public void SetNewBuildingAction(GameResource missingResource, bool asAdditional)
	{
		SetAction(ActionType.NewBuilding, asAdditional);
		resourceToBuy = missingResource;
	}

	public void SetCompletePreviousAction(BuildingBase building)
	{
		SetAction(ActionType.CompletePrevious, false);
		targetBuilding = building;
	}

	public void SetCompletePreviousDestroyable(DestroyableBase destroyable)
	{
		SetAction(ActionType.CompletePreviousDestroyable, false);
		targetDestroyable = destroyable;
	}

	public void SetDestroyableAction(DestroyableBase destroyable, GameResource missingResource, bool asAdditional = true)
	{
		SetAction(ActionType.Destroyable, asAdditional);
		targetDestroyable = destroyable;
		resourceToBuy = missingResource;
	}

	public void SetGoToShopAction()
	{
		if (!SetAction(ActionType.GoToShop, false))
		{
			return;
		}
		SetTexts(TextManager.GetText("NOT_ENOUGH_MEDALS"), TextManager.GetText("NOT_ENOUGH_MEDALS_DESCRIPTION"), TextManager.GetText("BUTTON_SHOP"));
		Show();
	}

	public void SetBoostAction(BuildingBase building, GameResource missingResource)
	{
		SetAction(ActionType.Boost, false);
		targetBuilding = building;
		resourceToBuy = missingResource;
	}

	public void SetRearmMineAction(BuildingBase building, GameResource missingResource)
	{
		SetAction(ActionType.RearmMine, false);
		targetBuilding = building;
		resourceToBuy = missingResource;
	}

	public void SetRearmAllMinesAction(GameResource missingResource)
	{
		SetAction(ActionType.RearmAllMines, false);
		resourceToBuy = missingResource;
	}

	/// <summary>
	/// reloadPrice is the whole price; what the player lacks of it is bought on OK.
	/// </summary>
	public void SetReloadTeslaAction(BuildingBase building, GameResource reloadPrice)
	{
		SetAction(ActionType.ReloadTesla, false);
		targetBuilding = building;
		resourceToBuy = reloadPrice;
	}

	public void SetReloadAllTeslasAction(GameResource reloadPrice)
	{
		SetAction(ActionType.ReloadAllTeslas, false);
		resourceToBuy = reloadPrice;
	}

	public void SetCancelBuildingAction(BuildingBase building)
	{
		SetAction(ActionType.CancelBuilding, false);
		targetBuilding = building;
		SetTexts(TextManager.GetText("CANCEL_BUILDING_TOPIC"), string.Format(TextManager.GetText("CANCEL_BUILDING_DESCRIPTION"), LocalizationHelper.GetLocalizedBuildingType(building.buildingType)), TextManager.GetText("BUTTON_OK"));
	}

	public void SetCancelBuildingUpgradeAction(BuildingBase building)
	{
		SetAction(ActionType.CancelBuildingUpgrade, false);
		targetBuilding = building;
		SetTexts(TextManager.GetText("CANCEL_UPGRADE_TOPIC"), string.Format(TextManager.GetText("CANCEL_UPGRADE_DESCRIPTION"), LocalizationHelper.GetLocalizedBuildingType(building.buildingType)), TextManager.GetText("BUTTON_OK"));
	}

	public void SetCancelDestroyable(DestroyableBase destroyable)
	{
		SetAction(ActionType.CancelDestroyable, false);
		targetDestroyable = destroyable;
		SetTexts(TextManager.GetText("CANCEL_REMOVE_TOPIC"), string.Format(TextManager.GetText("CANCEL_REMOVE_DESCRIPTION"), LocalizationHelper.GetDestroyableName(destroyable.destroyableType)), TextManager.GetText("BUTTON_OK"));
	}

	public void SetSellDecoration(BuildingBase building)
	{
		SetAction(ActionType.SellDecoration, false);
		targetBuilding = building;
		SetTexts(TextManager.GetText("SELL_DECORATION_TOPIC"), string.Format(TextManager.GetText("SELL_DECORATION_DESCRIPTION"), LocalizationHelper.GetLocalizedBuildingType(building.buildingType)), TextManager.GetText("CONTEXT_SELL"));
	}

	public void SetUpgradeBlueprintAction(GameResource missingResource, EventHandler upgradeAction)
	{
		SetAction(ActionType.UpgradeBlueprint, false);
		resourceToBuy = missingResource;
		eventAction = upgradeAction;
	}

	public void SetSignInGooglePlay()
	{
		SetAction(ActionType.SignInGooglePlay, false);
		SetTexts(TextManager.GetText("GOOGLE_PLAY_SIGN_IN_TOPIC"), TextManager.GetText("GOOGLE_PLAY_SIGN_IN_DESCRIPTION"), TextManager.GetText("BUTTON_SIGN_IN"));
	}

	public void SetSignOutGooglePlay()
	{
		SetAction(ActionType.SignOutGooglePlay, false);
		SetTexts(TextManager.GetText("GOOGLE_PLAY_SIGN_OUT_TOPIC"), TextManager.GetText("GOOGLE_PLAY_SIGN_OUT_DESCRIPTION"), TextManager.GetText("BUTTON_SIGN_OUT"));
	}

	#endregion

	#region Confirmations

	private void ShowConfirmation(ActionType newAction, string topic, string body, string button)
	{
		actionType = newAction;
		additionalAction = ActionType.None;
		SetTexts(topic, body, button);
		Show();
	}

	public void ShowFinishBuildConfirmationPopup(Base.BuildingType buildingType, int medals, Func<bool> finishAction)
	{
		confirmAction = finishAction;
		ShowConfirmation(ActionType.Confirmation, TextManager.GetText("FINISH_BUILD_TOPIC"), string.Format(TextManager.GetText("FINISH_BUILD_DESCRIPTION"), LocalizationHelper.GetLocalizedBuildingType(buildingType)), MedalsText(medals));
	}

	public void ShowFinishUpgradeConfirmationPopup(Base.BuildingType buildingType, int medals, Func<bool> finishAction)
	{
		confirmAction = finishAction;
		ShowConfirmation(ActionType.Confirmation, TextManager.GetText("FINISH_UPGRADE_TOPIC"), string.Format(TextManager.GetText("FINISH_UPGRADE_DESCRIPTION"), LocalizationHelper.GetLocalizedBuildingType(buildingType)), MedalsText(medals));
	}

	public void ShowBoostConfirmationPopup(string boostText, int allianceTokens, Func<bool> boostAction)
	{
		confirmAction = boostAction;
		ShowConfirmation(ActionType.Confirmation, TextManager.GetText("BOOST_TOPIC"), boostText, StringHelper.GetSpaceToResourceAmount(allianceTokens) + StringHelper.allianceTag);
	}

	public void ShowResourceBuyConfirmationPopup(int medals, GameResource resource)
	{
		resourceToBuy = resource;
		ShowConfirmation(ActionType.ResourceBuy, TextManager.GetText("BUY_RESOURCES_TOPIC"), string.Format(LocalizationHelper.GetResourceFilledMessage(resource.type), StringHelper.GetSpaceToResourceAmount(resource.amount)), MedalsText(medals));
	}

	public void ShowShieldConfirmationPopup(int durationDays, int medals)
	{
		ShowConfirmation(ActionType.ShieldBuy, TextManager.GetText("BUY_SHIELD_TOPIC"), string.Format(TextManager.GetText("BUY_SHIELD_DESCRIPTION"), durationDays), MedalsText(medals));
	}

	public void ExternalLinkWarningPopup(Func<bool> openLinkAction)
	{
		confirmAction = openLinkAction;
		ShowConfirmation(ActionType.ExternalLink, TextManager.GetText("EXTERNAL_LINK_TOPIC"), TextManager.GetText("EXTERNAL_LINK_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
	}

	public void ChangeLanguage(LocalizationLanguages language, string languageName, string flagSpriteName)
	{
		languageToChangeTo = language;
		iconSprite.spriteName = flagSpriteName;
		ShowConfirmation(ActionType.ChangeLanguage, TextManager.GetText("CHANGE_LANGUAGE_TOPIC"), string.Format(TextManager.GetText("CHANGE_LANGUAGE_DESCRIPTION"), languageName), TextManager.GetText("BUTTON_OK"));
	}

	#endregion

	#region Notices that lead back to the main menu

	private void SetBackToMainMenuNotice(string topic, string body, string button)
	{
		if (actionType == ActionType.BackToMainMenu)
		{
			return;
		}
		ShowConfirmation(ActionType.BackToMainMenu, topic, body, button);
	}

	public void SetTooLongInactiveAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("STILL_THERE"), TextManager.GetText("STILL_THERE_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
	}

	public void SetSyncErrorLogoutAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("SYNC_ERROR_TOPIC"), TextManager.GetText("SYNC_ERROR_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void SetPersonalBreakJustActivatedAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("TAKE_BREAK_TOPIC"), string.Format(TextManager.GetText("TAKE_BREAK_DESCRIPTION"), GVar.Instance.personalBreakTimeoutInMinutes), TextManager.GetText("BUTTON_OK"));
	}

	public void SetPersonalBreakLoginAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("TAKE_BREAK_TOPIC"), TextManager.GetText("TAKE_BREAK_ACTIVE_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void SetConnectionLostAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("CONNECTION_LOST"), TextManager.GetText("CONNECTION_LOST_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void ShowNotConnectedToInternet()
	{
		SetBackToMainMenuNotice(TextManager.GetText("NO_INTERNET_TOPIC"), TextManager.GetText("NO_INTERNET_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void ShowCouldNotConnect()
	{
		SetBackToMainMenuNotice(TextManager.GetText("COULD_NOT_CONNECT_TOPIC"), TextManager.GetText("COULD_NOT_CONNECT_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void SetOldVersionAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("OLD_VERSION_TOPIC"), TextManager.GetText("OLD_VERSION_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
	}

	public void SetLockedAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("USER_LOCKED_TOPIC"), TextManager.GetText("USER_LOCKED_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void SetUnderAttackAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("UNDER_ATTACK_TOPIC"), TextManager.GetText("UNDER_ATTACK_DESCRIPTION"), TextManager.GetText("BUTTON_RESTART"));
	}

	public void SetBannedAction()
	{
		SetBackToMainMenuNotice(TextManager.GetText("BANNED_TOPIC"), TextManager.GetText("BANNED_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
	}

	/// <summary>
	/// The flag that makes ResourceGUI ask for this notice is cleared, so it shows once.
	/// </summary>
	public void SetNoEnemiesAction()
	{
		GVar.Instance.noEnemiesFound = false;
		ShowConfirmation(ActionType.NoEnemies, TextManager.GetText("NO_ENEMIES_TOPIC"), TextManager.GetText("NO_ENEMIES_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
	}

	public void SetRevengeEnemyNotAvailable()
	{
		GVar.Instance.revengeEnemyNotAvailable = false;
		ShowConfirmation(ActionType.NoEnemies, TextManager.GetText("REVENGE_NOT_AVAILABLE_TOPIC"), TextManager.GetText("REVENGE_NOT_AVAILABLE_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
	}

	/// <summary>
	/// The server found an older game saved under the player's Google Play id; OK switches to it.
	/// </summary>
	public void ShowOldGameCenterGameFound()
	{
		ServerGUIBridge.differentGameCenterGameFound = false;
		ShowConfirmation(ActionType.OldGameCenterGame, TextManager.GetText("OLD_GAME_FOUND_TOPIC"), TextManager.GetText("OLD_GAME_FOUND_DESCRIPTION"), TextManager.GetText("BUTTON_LOAD"));
	}

	#endregion

	#region Buttons

	public void FinishWithMedalsOkClicked()
	{
		ActionType action = actionType;
		ActionType additional = additionalAction;
		actionType = ActionType.None;
		additionalAction = ActionType.None;

		HandleAction(action);
		if (additional != ActionType.None && actionType == ActionType.None)
		{
			HandleAction(additional);
		}

		// An action that could not be done opens the popup again with a new action (e.g. go to shop).
		if (actionType == ActionType.None)
		{
			parentScript.HideFinishWithMedalsPopup(true);
		}
	}

	public void FinishWithMedalsCloseButtonClicked()
	{
		ActionType action = actionType;
		actionType = ActionType.None;
		additionalAction = ActionType.None;
		parentScript.HideFinishWithMedalsPopup(true);

		if (action == ActionType.BackToMainMenu)
		{
			BackToMainMenu();
		}
	}

	private void HandleAction(ActionType action)
	{
		switch (action)
		{
			case ActionType.NewBuilding:
				if (BuyMissing(resourceToBuy))
				{
					parentScript.OkButtonClicked();
				}
				break;
			case ActionType.CompletePrevious:
				if (targetBuilding.IsBuildingUnderWork())
				{
					FinishedOrGoToShop(targetBuilding.FinishBuildingNow());
				}
				else if (targetBuilding.IsUpgradeUnderWork())
				{
					FinishedOrGoToShop(targetBuilding.FinishUpgradeNow());
				}
				break;
			case ActionType.CompletePreviousDestroyable:
				FinishedOrGoToShop(targetDestroyable.FinishDestructNow());
				break;
			case ActionType.Destroyable:
				if (BuyMissing(resourceToBuy) && targetDestroyable.Destruct() == ActionResult.Ok)
				{
					Transform guiTarget = ControllerHelper.touchClicker.GetDestroyableGuiTargetWithId(targetDestroyable.id);
					if (guiTarget != null)
					{
						parentScript.SetupTimerToDestroyable(guiTarget, targetDestroyable);
					}
				}
				break;
			case ActionType.GoToShop:
				parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Shop);
				parentScript.shopSubMenu.SwapToCategory(ShopSubMenu.ShopCategories.Treasure);
				break;
			case ActionType.Boost:
				if (BuyMissing(resourceToBuy) && targetBuilding.StartBoostNow() == ActionResult.Ok)
				{
					parentScript.ActivateBoost(targetBuilding);
				}
				break;
			case ActionType.RearmMine:
				if (BuyMissing(resourceToBuy))
				{
					targetBuilding.RearmMine();
					parentScript.UpdateContextMenuItems();
				}
				break;
			case ActionType.RearmAllMines:
				if (BuyMissing(resourceToBuy))
				{
					GVar.Instance.playerBase.RearmAllMines();
					parentScript.UpdateContextMenuItems();
				}
				break;
			case ActionType.ReloadTesla:
				if (BuyMissing(GVar.Instance.user.HowMuchMoreIsNeededFor(resourceToBuy)))
				{
					targetBuilding.ReloadTesla();
					parentScript.UpdateContextMenuItems();
				}
				break;
			case ActionType.ReloadAllTeslas:
				if (BuyMissing(GVar.Instance.user.HowMuchMoreIsNeededFor(resourceToBuy)))
				{
					GVar.Instance.playerBase.ReloadAllTeslas();
					parentScript.UpdateContextMenuItems();
				}
				break;
			case ActionType.CancelBuilding:
				parentScript.CancelCurrentBuild();
				break;
			case ActionType.CancelBuildingUpgrade:
				parentScript.CancelCurrentUpgrade();
				break;
			case ActionType.CancelDestroyable:
				parentScript.CancelCurrentDestroyable();
				break;
			case ActionType.SellDecoration:
				parentScript.SellCurrentDecoration();
				break;
			case ActionType.Confirmation:
			case ActionType.ExternalLink:
				confirmAction();
				break;
			case ActionType.ResourceBuy:
				parentScript.shopSubMenu.TreasureBuyAfterPopupOk();
				break;
			case ActionType.ShieldBuy:
				parentScript.shopSubMenu.ShieldBuyAfterPopupOk();
				break;
			case ActionType.UpgradeBlueprint:
				if (BuyMissing(resourceToBuy))
				{
					eventAction();
				}
				break;
			case ActionType.ChangeLanguage:
				parentScript.settingsSubMenu.ChangeLanguage(languageToChangeTo);
				BackToMainMenu();
				break;
			case ActionType.SignInGooglePlay:
				GoogleGamesAgent.LogIn();
				break;
			case ActionType.SignOutGooglePlay:
				GoogleGamesAgent.LogOut();
				break;
			case ActionType.BackToMainMenu:
				BackToMainMenu();
				break;
			case ActionType.NoEnemies:
				parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
				break;
			case ActionType.OldGameCenterGame:
				PlayerPrefs.SetString(PlayerPrefsKeys.userId, ServerGUIBridge.differentGameCenterGameUserId.ToString());
				PlayerPrefs.SetString(PlayerPrefsKeys.additionalId, ServerGUIBridge.differentGameCenterGameAdditionalId.ToString());
				PlayerPrefs.Save();
				BackToMainMenu();
				break;
		}
	}

	/// <summary>
	/// Buys the missing amount with medals; when the medals don't suffice the popup turns into the
	/// go-to-shop offer and false is returned.
	/// </summary>
	private bool BuyMissing(GameResource missing)
	{
		if (missing.amount <= 0)
		{
			return true;
		}
		if (GVar.Instance.user.BuyWithMedals(missing))
		{
			return true;
		}
		SetGoToShopAction();
		return false;
	}

	private void FinishedOrGoToShop(ActionResult result)
	{
		if (result == ActionResult.Ok)
		{
			parentScript.UpdateContextMenuItems();
		}
		else
		{
			SetGoToShopAction();
		}
	}

	private void BackToMainMenu()
	{
		if (!IsInvoking("LoadMainMenuDelayed"))
		{
			NetClient.Disconnect();
			GVar.lockedUserRetryCount = 0;
			Invoke("LoadMainMenuDelayed", 1f);
		}
	}

	private void LoadMainMenuDelayed()
	{
		GVar.Instance.LoadMainMenu();
	}

	#endregion
}
