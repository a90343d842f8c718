/*
 * Keeps the in-game HUD in step with the world and handles the buttons on it. Per-unit health bars
 * are cloned from two hidden template objects and cached by unit id in two dictionaries. The
 * bar-setup and bar-removal methods pick between those dictionaries with the same
 * enemy-or-tutorial rule, so a bar is always looked up where it was stored. Notification labels
 * are cloned the same way and named by a caller key, so each key shows one message at a time. The
 * OK button checks the build cap, then free engineers, then cost, before it places a building and
 * charges for it. Scene changes start a fade, then a coroutine loads the next scene after the same
 * delay.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class InGameGUIController : MonoBehaviour 
{
	/// <summary>
	/// Creates the unit's bar on first call and only updates it after that. Fullness is clamped
	/// first, so 1.4 becomes 1 and -0.2 becomes 0 before either bar sees it.
	/// </summary>
	public void SetupBarToUnit(Transform target, UnitBase ub, bool showArmour, float fullness)
	{
		fullness = Mathf.Clamp(fullness, 0f, 1f);
		
		// Enemy units, and every unit while a started tutorial runs at the player's own base, use
		// the enemy bar set. RemoveBarFromUnit applies the same rule, so it destroys the bar this
		// method created.
		if(ub.isEnemy || (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started && GVar.Instance.GetCurrentBase() == GVar.Instance.playerBase))
		{	
			// RemoveBarFromUnit destroys the bar's GameObject but leaves its dictionary entry.
			// Under Unity's overloaded equality a destroyed handler compares equal to null, so
			// this check falls through and a fresh bar is cloned.
			if(healthBarEnemyBuildingsBarHandlers.ContainsKey(ub.id) && healthBarEnemyBuildingsBarHandlers[ub.id] != null)
			{
				healthBarEnemyBuildingsBarHandlers[ub.id].SetBarNewValue(fullness, false);
			}
			else
			{
				// The template stays inactive in the scene. It is switched on only so the clone is
				// created active, and switched off again once the clone is set up.
				barEnemiesCloneable.SetActive(true);
				
				// The clone is parented next to the template, and the template's scale is copied
				// onto it so both are the same size.
				GameObject go = NGUITools.AddChild(barEnemiesCloneable.transform.parent.gameObject, barEnemiesCloneable); 
				
				go.transform.localScale = barEnemiesCloneable.transform.localScale;
				// Appending the unit id keeps each unit's bar distinct in the hierarchy.
				go.name = "Enemy_Unit_Bar" + ub.id;
				
				healthBarEnemyBuildingsBarHandlers[ub.id] = go.GetComponent<BarHandler>();
				
				// Init binds the bar to the unit's transform and the world camera. That happens
				// before it is switched to the battle look and given its first value.
				healthBarEnemyBuildingsBarHandlers[ub.id].Init(target, worldCam, false);
				healthBarEnemyBuildingsBarHandlers[ub.id].ChangeToBattleBar();
				// Enemy bars are always drawn without armour, whatever showArmour says.
				healthBarEnemyBuildingsBarHandlers[ub.id].SetBarNewValue(fullness, false);	
				
				barEnemiesCloneable.SetActive(false);
			}
		}
		else
		{
			if(healthBarFriendlyBarHandlers.ContainsKey(ub.id) && healthBarFriendlyBarHandlers[ub.id] != null)
			{
				healthBarFriendlyBarHandlers[ub.id].SetBarNewValue(fullness, showArmour);	
				
				// healingEffectDuration holds a healing effect queued for a unit id. It is played
				// at the next bar update and then removed, so each queued effect plays once.
				if(healingEffectDuration.ContainsKey(ub.id))
				{
					healthBarFriendlyBarHandlers[ub.id].StartHealingEffect(healingEffectDuration[ub.id]);
					healingEffectDuration.Remove(ub.id);
				}
			}
			else
			{
				barFriendliesCloneable.SetActive(true);
				
				GameObject go = NGUITools.AddChild(barFriendliesCloneable.transform.parent.gameObject, barFriendliesCloneable); 
				
				go.transform.localScale = barFriendliesCloneable.transform.localScale;
				go.name = "Unit_Bar" + ub.id;
				
				healthBarFriendlyBarHandlers[ub.id] = go.GetComponent<BarHandler>();
				
				healthBarFriendlyBarHandlers[ub.id].Init(target, worldCam, false);
				healthBarFriendlyBarHandlers[ub.id].ChangeToBattleBar();
				healthBarFriendlyBarHandlers[ub.id].SetBarNewValue(fullness, showArmour);	
				
				// A newly cloned bar also plays the queued effect. This way an effect queued
				// before the unit had a bar still plays.
				if(healingEffectDuration.ContainsKey(ub.id))
				{
					healthBarFriendlyBarHandlers[ub.id].StartHealingEffect(healingEffectDuration[ub.id]);
					healingEffectDuration.Remove(ub.id);
				}

				barFriendliesCloneable.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Only destroys the bar object and keeps the dictionary entry. SetupBarToUnit later sees the
	/// destroyed handler as null and builds a new bar. A unit with no bar is ignored.
	/// </summary>
	public void RemoveBarFromUnit(UnitBase ub)
	{
		if(ub.isEnemy)
		{
			if(healthBarEnemyBuildingsBarHandlers.ContainsKey(ub.id) && healthBarEnemyBuildingsBarHandlers[ub.id] != null)
			{
				Destroy(healthBarEnemyBuildingsBarHandlers[ub.id].gameObject);
			}
		}
		else
		{
			// A friendly unit's bar was stored in the enemy dictionary if the tutorial rule held
			// when it was set up. This branch therefore looks there under the same condition.
			if(GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started && GVar.Instance.GetCurrentBase() == GVar.Instance.playerBase)
			{
				if(healthBarEnemyBuildingsBarHandlers.ContainsKey(ub.id) && healthBarEnemyBuildingsBarHandlers[ub.id] != null)
				{
					Destroy(healthBarEnemyBuildingsBarHandlers[ub.id].gameObject);
				}
			}
			else
			{
				if(healthBarFriendlyBarHandlers.ContainsKey(ub.id) && healthBarFriendlyBarHandlers[ub.id] != null)
				{
					Destroy(healthBarFriendlyBarHandlers[ub.id].gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Only friendly bars show armour, so only that dictionary is consulted. A unit with no entry
	/// there is skipped.
	/// </summary>
	public void EndUnitArmourEffect(UnitBase ub)
	{
		if(healthBarFriendlyBarHandlers.ContainsKey(ub.id))
		{
			healthBarFriendlyBarHandlers[ub.id].EndArmorCardEffect();
		}
	}
	
	/// <summary>
	/// Puts a selected building back where it was and dismisses any pending placement before hiding
	/// the world-anchored HUD elements. The editor then opens with nothing mid-placement.
	/// </summary>
	public void ActionsToDoBeforeOpeningMapEditor()
	{
		// TOUCHCLICKER
		if(ControllerHelper.touchClicker != null) ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
		PressCancelIfOkAndCancelIsOpen();
		
		// GUIController
		HideAllHarvestButtonsForMapEditorMode();
		HideAllTimersForMapEditorMode();
		HideAllBubblesForMapEditorMode();
	}

	public void ActionsToDoAfterMapEditorHasClosed()
	{
		// TOUCHCLICKER
		// Camera re-setup
		Transform uiCamera = transform.parent.FindChild("UICamera");
		SetSecondCamera(uiCamera);
		
		// GUIController
		ShowAllHarvestButtonsAfterMapEditorMode();
		ShowAllTimersForMapEditorMode();
		ShowAllBubblesForMapEditorMode();

		// The five frame animators are force-hidden before the state returns to Basic.
		topMid.GetComponent<UIFrameAnimator>().ForceHide();
		topRightCorner.GetComponent<UIFrameAnimator>().ForceHide();
		topLeftCorner.GetComponent<UIFrameAnimator>().ForceHide();
		botRightCorner.GetComponent<UIFrameAnimator>().ForceHide();
		botLeftCorner.GetComponent<UIFrameAnimator>().ForceHide();
		
		ChangeStateTo(InGameGUIState.Basic);

		// Goes through the shared controller reference rather than this instance to close the
		// tutorial's extra-info popup.
		ControllerHelper.inGameGUIController.tutorialSubMenu.ForceHideAdditionalInfoPopup();
	}

	/// <summary>
	/// A null transform is ignored entirely. Otherwise the touch clicker always gets the camera.
	/// The isometric camera only gets it when the main camera has a parent carrying that component.
	/// </summary>
	public static void SetSecondCamera(Transform secondCamera) 
	{
		if(secondCamera != null)
		{
			ControllerHelper.touchClicker.SetSecondCamera(secondCamera.gameObject);
			
			if(ControllerHelper.mainCamera != null && ControllerHelper.mainCamera.transform.parent != null)
			{
				IsometricCameraJalvovik icfCam = ControllerHelper.mainCamera.transform.parent.GetComponent<IsometricCameraJalvovik>();
				
				if(icfCam != null)
				{
					icfCam.SetSecondCamera(secondCamera.gameObject);
				}
			}
		}
	}
	
	public void ShowRedNotificationText(ActionResult actionResult) 
	{
		// Uses the class name as the caller key, so every action-result message shares one slot
		// and replaces the previous one.
		ShowRedNotificationText(LocalizationHelper.GetActionResultText(actionResult) + "!", typeof(InGameGUIController).Name);
	}

	public void ShowRedNotificationText(string newText, string callerMenu) 	
	{
		// Labels are named template name plus caller key. An existing label with the same key
		// among the parent's direct children is destroyed first, so each caller shows at most one
		// red notification.
		if(notificationParent.transform.FindChild(redNotificationText.name + callerMenu) != null) Destroy(notificationParent.transform.FindChild(redNotificationText.name + callerMenu).gameObject);
		
		redNotificationText.SetActive(true);
		GameObject go = NGUITools.AddChild(notificationParent, redNotificationText);
		go.transform.localScale = redNotificationText.transform.localScale;
		go.name = redNotificationText.name + callerMenu;
		
		// The font is swapped before the text is assigned.
		GUIHelper.ChangeToAsianFontIfNeeded(go.GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
		
		go.GetComponent<UILabel>().text = newText;
		// The handler is initialised only after the text is set, and the template is then hidden
		// again.
		go.GetComponent<NotificationHandler>().Init();
		redNotificationText.SetActive(false);
	}

	public void ShowAllianceJoinBonusNotification () 
	{
		// Invoke finds the method by its name string after two seconds, so that string must match
		// the private method's name.
		Invoke("ShowAllianceJoinBonusNotificationDelayed", 2.0f);
	}
	
	private void ShowAllianceJoinBonusNotificationDelayed ()
	{
		// Uses the caller key "user", so this message replaces any other positive notification
		// shown under that key.
		ShowPositiveNotificationText(string.Format(TextManager.GetText("YOU_HAVE_RECEIVED_FREE_ALLIANCE_TOKENS"), GVar.Instance.joinAllianceRewardAllianceMoney), "user", ColorHelper.AlliancePopupText);
	}
	
	public void ShowPositiveNotificationText(string newText, string callerMenu, string colorTag)
	{	
		if(notificationParent.transform.FindChild(whiteNotificationText.name + callerMenu) != null) 
		{
			Destroy(notificationParent.transform.FindChild(whiteNotificationText.name + callerMenu).gameObject);
		}
		
		whiteNotificationText.SetActive(true);

		GameObject go = NGUITools.AddChild(notificationParent, whiteNotificationText);				
		go.transform.localScale = whiteNotificationText.transform.localScale;
		go.name = whiteNotificationText.name + callerMenu;
		// The colour tag is prepended to the text so the label renders the message in that colour.
		go.GetComponent<UILabel>().text = colorTag + newText;
		go.GetComponent<NotificationHandler>().Init();
		whiteNotificationText.SetActive(false);
	}
	
	public void ContextButton1Clicked()
	{
		// Each context button maps to a fixed index from 0 to 6 in buttonActions. A button whose
		// index is missing from the collection throws when clicked.
		DoContextButtonAction(buttonActions[0]);
	}
	
	public void ContextButton2Clicked()
	{
		DoContextButtonAction(buttonActions[1]);
	}
	
	public void ContextButton3Clicked()
	{
		DoContextButtonAction(buttonActions[2]);
	}
	
	public void ContextButton4Clicked()
	{
		DoContextButtonAction(buttonActions[3]);
	}
	
	public void ContextButton5Clicked()
	{
		DoContextButtonAction(buttonActions[4]);
	}
	
	public void ContextButton6Clicked()
	{
		DoContextButtonAction(buttonActions[5]);
	}
	
	public void ContextButton7Clicked()
	{
		DoContextButtonAction(buttonActions[6]);
	}
	
	public void OkButtonClicked()
	{
		// Clicks too close together, judged by the click time shared with Cancel, and clicks on a
		// greyed-out button are ignored before any checks.
		if(!GUIHelper.IsGoodClickTimeFor(ref okAndCancelLastClickTime)) return;
		
		if(isOkButtonGrey)                    return;
		
		// Build-cap check: with 3 of a type built and a maximum of 3 at the current HQ level, a
		// red notification is shown and nothing is placed.
		int numberOfBuildings = GVar.Instance.playerBase.CountBuildingsOfType(newBuildingType);
		
		int maxAmount = GVar.Instance.GetBuildingMaxAmountInHqLevel(newBuildingType, GVar.Instance.playerBase.GetHQ().level);
		
		if(numberOfBuildings >= maxAmount)
		{
			ShowRedNotificationText(TextManager.GetText("ALREADY_BUILT_MAXIMUM_AMOUNT_OF") + LocalizationHelper.GetLocalizedBuildingType(newBuildingType) + "!", typeof(ShopSubMenu).ToString());
			
			return;
		}
		
		Vector2i position;

		GameResource price = GVar.Instance.GetBuildingBuildCost(newBuildingType);
		
		// SHOWING ALL ENGINEERS BUSY PART
		if(GVar.Instance.playerBase.GetFreeEngineers() < 1 
			&& newBuildingType != Base.BuildingType.AAMine && newBuildingType != Base.BuildingType.APMine && 
			newBuildingType != Base.BuildingType.ATMine && 
			newBuildingType != Base.BuildingType.EMPMine && newBuildingType != Base.BuildingType.ConstructionYard && !GVar.Instance.IsBuildingDecoration(newBuildingType))
		{
			// The popup is shown and the GUI returns to Basic before the popup's texts and actions
			// are filled in.
			ShowFinishWithMedalsPopup(true);
			
			ChangeStateTo(InGameGUIState.Basic);
			
			// Offers to finish the building whose remaining work costs least. The medal price
			// comes from remaining build time, or from upgrade time if an upgrade is running, and
			// stays 0 if neither is.
			BuildingBase finishThis = GVar.Instance.playerBase.GetCheapestToFinishBuildingUnderConstruction();
			
			if(finishThis != null)
			{
				int medalsPrice = 0;
				
				if(finishThis.IsBuildingUnderWork()) 
				{
					medalsPrice = GVar.Instance.ConvertTimeToMedals(finishThis.GetBuildTimeRemaining());
				}
				else if(finishThis.IsUpgradeUnderWork()) 
				{
					medalsPrice = GVar.Instance.ConvertTimeToMedals(finishThis.GetUpgradeTimeRemaining());
				}
				
				finishWithMedalsPopup.SetNewTopicText(TextManager.GetText("ALL_ENGINEERS_ARE_BUSY"));
				finishWithMedalsPopup.SetNewBodyText(TextManager.GetText("ALL_ENGINEERS_ARE_BUSY_BUILDING_DESCRIPTION"));
				finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(medalsPrice) + StringHelper.medalsTag);
				
				finishWithMedalsPopup.SetCompletePreviousAction(finishThis);
				
				// If the new building's price is also short, the shortfall's medal cost is added
				// to the price. Example: price 500 coins with 350 owned gives 150 short, so
				// CalculateResourcesToMedals(150) is added. With 600 owned the result is -100,
				// clamped to 0, and the engineers text stays.
				if(price.type == GameResource.ResourceType.Coins) 
				{
					int amountMoreNeeded = price.amount - GVar.Instance.user.coins;
					
					if(amountMoreNeeded < 0) amountMoreNeeded = 0;
					
					if(amountMoreNeeded > 0) 
					{
						medalsPrice += Functions.CalculateResourcesToMedals(amountMoreNeeded);
						
						finishWithMedalsPopup.SetNewBodyText(string.Format(TextManager.GetText("NOT_ENOUGH_COINS_DESCRIPTION_2"), StringHelper.GetSpaceToResourceAmount(amountMoreNeeded)));
						finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(medalsPrice) + StringHelper.medalsTag);
					}
				
					// The build action is set even when the shortfall is 0. The true flag marks
					// the engineers-busy path; the plain shortfall path below passes false.
					finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.Coins), true);
				}
				else if(price.type == GameResource.ResourceType.Supplies) 
				{
					int amountMoreNeeded = price.amount - GVar.Instance.user.supplies;
					
					if(amountMoreNeeded < 0) amountMoreNeeded = 0;
					
					if(amountMoreNeeded > 0) 
					{
						medalsPrice += Functions.CalculateResourcesToMedals(amountMoreNeeded);
						
						finishWithMedalsPopup.SetNewBodyText(string.Format(TextManager.GetText("NOT_ENOUGH_STEEL_DESCRIPTION_2"), StringHelper.GetSpaceToResourceAmount(amountMoreNeeded)));
						finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(medalsPrice) + StringHelper.medalsTag);
					}
				
					finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.Supplies), true);
				}
				
				else if(price.type == GameResource.ResourceType.AllianceMoney)
				{
					int amountMoreNeeded = price.amount - GVar.Instance.user.allianceMoney;
					
					if(amountMoreNeeded < 0) amountMoreNeeded = 0;
					
					if(amountMoreNeeded > 0) 
					{
						medalsPrice += Functions.CalculateAllianceMoneyToMedals(amountMoreNeeded);
						
						finishWithMedalsPopup.SetNewBodyText(string.Format(TextManager.GetText("NOT_ENOUGH_ALLIANCE_TOKENS_DESCRIPTION_3"), StringHelper.GetSpaceToResourceAmount(amountMoreNeeded)));
						finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(medalsPrice) + StringHelper.medalsTag);
					}
				
					finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.AllianceMoney), true);
				}
			}
			else
			{
				// With no building under work, the cheapest obstacle removal is offered instead.
				// It is priced from its remaining destruct time and uses the same resource top-up
				// logic with the obstacle texts.
				DestroyableBase cheapestToFinishDestroyable = GVar.Instance.playerBase.GetCheapestToFinishDestroyable();
				
				if(cheapestToFinishDestroyable != null)
				{
					int medalsPrice = GVar.Instance.ConvertTimeToMedals(cheapestToFinishDestroyable.GetDestructTimeRemaining());
					
					finishWithMedalsPopup.SetNewTopicText(TextManager.GetText("ALL_ENGINEERS_ARE_BUSY"));
					finishWithMedalsPopup.SetNewBodyText(TextManager.GetText("ALL_ENGINEERS_ARE_BUSY_OBSTACLE_DESCRIPTION"));
					finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(medalsPrice) + StringHelper.medalsTag);
					
					finishWithMedalsPopup.SetCompletePreviousDestroyable(cheapestToFinishDestroyable);

					if(price.type == GameResource.ResourceType.Coins) 
					{
						int amountMoreNeeded = price.amount - GVar.Instance.user.coins;
						
						if(amountMoreNeeded < 0) amountMoreNeeded = 0;
						
						if(amountMoreNeeded > 0) 
						{
							medalsPrice += Functions.CalculateResourcesToMedals(amountMoreNeeded);
							
							finishWithMedalsPopup.SetNewBodyText(string.Format(TextManager.GetText("NOT_ENOUGH_COINS_DESCRIPTION_3"), StringHelper.GetSpaceToResourceAmount(amountMoreNeeded)));
							finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(medalsPrice) + StringHelper.medalsTag);
						}
					
						finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.Coins), true);
					}
					else if(price.type == GameResource.ResourceType.Supplies) 
					{
						int amountMoreNeeded = price.amount - GVar.Instance.user.supplies;
						
						if(amountMoreNeeded < 0) amountMoreNeeded = 0;
						
						if(amountMoreNeeded > 0) 
						{
							medalsPrice += Functions.CalculateResourcesToMedals(amountMoreNeeded);
							
							finishWithMedalsPopup.SetNewBodyText(string.Format(TextManager.GetText("NOT_ENOUGH_STEEL_DESCRIPTION_3"), StringHelper.GetSpaceToResourceAmount(amountMoreNeeded)));
							finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(medalsPrice) + StringHelper.medalsTag);
						}
					
						finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.Supplies), true);
					}
					else if(price.type == GameResource.ResourceType.AllianceMoney)
					{
						int amountMoreNeeded = price.amount - GVar.Instance.user.allianceMoney;
						
						if(amountMoreNeeded < 0) amountMoreNeeded = 0;
						
						if(amountMoreNeeded > 0) 
						{
							medalsPrice += Functions.CalculateAllianceMoneyToMedals(amountMoreNeeded);
							
							finishWithMedalsPopup.SetNewBodyText(string.Format(TextManager.GetText("NOT_ENOUGH_ALLIANCE_TOKENS_DESCRIPTION_3"), StringHelper.GetSpaceToResourceAmount(amountMoreNeeded)));
							finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(medalsPrice) + StringHelper.medalsTag);
						}
					
						finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.AllianceMoney), true);
					}
				}
			}
			
			// This branch always ends the click, so no building is placed while every engineer is
			// busy, whether or not something was offered.
			return;
		}
		
		// SHOWING RESOURCE REQUIREMENT SHORTFALL PART
		if(!GVar.Instance.user.CanAfford(price))
		{
			// For coins, supplies and alliance tokens the shortfall is the price minus the
			// balance, and it is converted to medals for the popup.
			if(price.type == GameResource.ResourceType.Coins) 
			{
				ShowFinishWithMedalsPopup(true);
				
				int amountMoreNeeded = price.amount - GVar.Instance.user.coins;
				
				int medalsPrice = Functions.CalculateResourcesToMedals(amountMoreNeeded);
				
				finishWithMedalsPopup.SetNotEnoughCoins(amountMoreNeeded, medalsPrice);
				
				finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.Coins), false);
			}
			else if(price.type == GameResource.ResourceType.Supplies) 
			{
				ShowFinishWithMedalsPopup(true);
				
				int amountMoreNeeded = price.amount - GVar.Instance.user.supplies;
				
				int medalsPrice = Functions.CalculateResourcesToMedals(amountMoreNeeded);
				
				finishWithMedalsPopup.SetNotEnoughSupplies(amountMoreNeeded, medalsPrice);
				
				finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.Supplies), false);
			}
			else if(price.type == GameResource.ResourceType.AllianceMoney)
			{
				ShowFinishWithMedalsPopup(true);
				
				int amountMoreNeeded = price.amount - GVar.Instance.user.allianceMoney;
				
				int medalsPrice = Functions.CalculateAllianceMoneyToMedals(amountMoreNeeded);
				
				finishWithMedalsPopup.SetNotEnoughAllianceTokens(amountMoreNeeded, medalsPrice);
				
				finishWithMedalsPopup.SetNewBuildingAction(new GameResource(amountMoreNeeded, GameResource.ResourceType.AllianceMoney), false);
			}
			else if(price.type == GameResource.ResourceType.Medals)
			{
				// Medals cannot be topped up with medals, so only the go-to-shop action is set.
				// This branch does not call ShowFinishWithMedalsPopup itself.
				finishWithMedalsPopup.SetGoToShopAction();
			}
			
			return;
		}
		
		// RUNS IF SHORTFALL PART IS OK
		if(ControllerHelper.touchClicker.PlaceNewBuilding(newBuildingType, out position))
		{
			GVar.Instance.user.UseResource(price);
			
			if(GVar.Instance.loadFromNet == true)
			{
				NetClient.SendNewBuildingCommand((int)newBuildingType, (byte)position.x, (byte)position.y);
			}
			
			// After a mine is placed, cost and count are checked again with the new balance. If
			// another is allowed, a new mine is set up at a suitable tile near the last one, so
			// mines can be laid one after another. Example: with a cap of 10 and 4 placed, a fifth
			// appears.
			if(newBuildingType == Base.BuildingType.APMine || newBuildingType == Base.BuildingType.ATMine || newBuildingType == Base.BuildingType.AAMine || newBuildingType == Base.BuildingType.EMPMine)
			{
				GameResource price2 = GVar.Instance.GetBuildingBuildCost(newBuildingType);
				
				if(GVar.Instance.user.CanAfford(price2))
				{
					int numberOfBuildings2 = GVar.Instance.playerBase.CountBuildingsOfType(newBuildingType);
					
					int maxAmount2 = GVar.Instance.GetBuildingMaxAmountInHqLevel(newBuildingType, GVar.Instance.playerBase.GetHQ().level);
					
					if(numberOfBuildings2 < maxAmount2)
					{
						Vector2i newPosition = GVar.Instance.playerMap.GetCurrentMap().FindNearestSuitablePositionOfLocation(position, 2);
						
						Vector3 pos3 = Positioner.GetWorldCoordinateFromMapPosition(newPosition);
						
						ControllerHelper.touchClicker.SetupNewBuildingToPosition
						(
							ControllerHelper.resourceGUI.GetPrefabByType(newBuildingType),
							GVar.Instance.GetBuildingSize(newBuildingType),
							newBuildingType,
							pos3);
					}
				}
			}
		}
	}
	
	public void CancelButtonClicked()
	{
		// Shares its click timer with the OK button, so a quick OK followed by Cancel is throttled
		// as one stream of clicks.
		if(!GUIHelper.IsGoodClickTimeFor(ref okAndCancelLastClickTime)) return;
		
		CancelAction();
	}
	
	public void BackToBaseButtonClicked()
	{
		// The same fade time drives the coroutine's wait, so the scene loads only after the
		// fade-in finishes.
		StartBackToOwnBase(GetSceneChangeFadeInTime());
	}
	
	private void StartBackToOwnBase(float fadeTime)
	{
		FadeInBlackClouds(true);
		
		StartCoroutine(LoadOwnBaseAfterDelay(fadeTime));
	}
	
	/// <summary>
	/// Selects save slot 1 and the own-HQ map mode, and sets returningToOwnBase before loading. The
	/// next scene then reads those values.
	/// </summary>
	private IEnumerator LoadOwnBaseAfterDelay(float waitTime)
	{		
		yield return new WaitForSeconds(waitTime);
		
		GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(1);
		
		GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.OurHq);
		
		GVar.Instance.returningToOwnBase = true;

		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());	
	}
	
	/// <summary>
	/// Public so callers can start it with StartCoroutine. It selects slot 2 and stores the visited
	/// player's id before the visit scene loads.
	/// </summary>
	public IEnumerator LoadVisitLevelAfterDelay(float waitTime, long playerId)
	{		
		yield return new WaitForSeconds(waitTime);
		
		GVar.Instance.saveSystem.SetCurrentSaveSlotNumber(2);
		
		GVar.Instance.visitPlayerId = playerId;
		
		GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.VisitHq);
		
		Application.LoadLevel(SceneHelper.GetNameOfNextSceneToLoad());	
	}
	
	public void CloseMessageDialogButtonClicked()
	{
		// Clicks arriving too soon after the last one on this dialog are dropped.
		if(!GUIHelper.IsGoodClickTimeFor(ref messageDialogLastClickTime)) return;
		
		HideMessageDialog(true);
		
		GVar.Instance.user.ForceCleanBattleLogDefenceMessagesIfNeeded();
		
		// Runs after the forced clean-up, so it marks whatever battle-log entries remain as
		// checked.
		for(int i = 0; i < GVar.Instance.user.battleLog.Count; i++)
		{
			GVar.Instance.user.battleLog[i].isCheckedInMessageLog = true;
		}
		
		// The building controller may be absent, so it is notified only when present. The server
		// is told only when online.
		if(ControllerHelper.buildingController != null)
		{
			ControllerHelper.buildingController.AttackLogMessageDialogClosed();
		}
		
		if(GVar.Instance.loadFromNet == true)
		{
			NetClient.SendCommand("CloseAttackLog", 0);
		}
	}
	
	public void EndTutorialButtonClicked()
	{
		// The tutorial UI is hidden before the tutorial state is ended.
		HideTutorial(false);
		
		GVar.Instance.user.tutorial.EndTutorial();
	}
	
	private void CancelAction()
	{
		// Cancelling only discards the building being placed. No resources are involved because
		// they are spent only on successful placement.
		ControllerHelper.touchClicker.CancelNewBuilding();
	}
	
	public void PressCancelIfOkAndCancelIsOpen()
	{
		// Does nothing unless the OK and Cancel buttons are visible, so it is harmless to call
		// when no placement is pending.
		if(okCancelVisible) CancelAction();
	}
}
