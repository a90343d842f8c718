/*
 * Turns context-menu button presses, popup confirmations and HUD clicks into game actions for the
 * in-game GUI controller. DoContextButtonAction switches on the pressed button and acts on the
 * building or destroyable that ControllerHelper.touchClicker recorded as last clicked. When an
 * action fails for lack of engineers, coins, resources or alliance money, it fills
 * finishWithMedalsPopup with a medal price and a follow-up action instead. Confirmation flows take
 * two steps: a case stores its target in a last… field and hands the popup a callback or a setter,
 * and ActualBoostAction, ActualFinishBuildAction, ActualFinishUpgradeAction and the public cancel
 * and sell methods later read those same fields. Server-side changes are sent with
 * NetClient.SendCommand only when GVar.Instance.loadFromNet is set, and most HUD handlers share
 * one click-time field and return early while the tutorial is started.
 */
using UnityEngine;
using System;

public partial class InGameGUIController : MonoBehaviour
{
    #region IapButtonActions

    /// <summary>
    /// Most cases read their target fresh from ControllerHelper.touchClicker each time. The popup
    /// flows copy it into a last… field instead, so the later callback keeps acting on that object.
    /// </summary>
    void DoContextButtonAction(ContextMenuButtonAction buttonAction)
    {
        // A press that arrives while the context menu is hidden is only logged and ignored.
        if (!contextMenuVisible)
            {Debug.Log("Cannot do action " + buttonAction.ToString() + " since contextMenu isn't visible!"); return;}
			
		if (finishWithMedalsVisible)
		{// UGLY HACK to prevent cheating!
            Debug.Log("UGLY HACK to prevent cheating! Via multiple menus visible at the same time.");
			return;
		}

        // Nothing, and any enum value without a case, leaves the switch with no effect.
        switch (buttonAction)
            {
            case ContextMenuButtonAction.Nothing:               break;
            // Destruct branches on the returned ActionResult. Ok starts the countdown display,
            // NotEnoughEngineers and NotEnoughCoins open the medal popup with a price, and any
            // other result only shows red notification text.
            case ContextMenuButtonAction.Destruct:              { ActionResult result = ControllerHelper.touchClicker.GetLastClickedDestroyable().Destruct(); if (result == ActionResult.Ok)
                {if(ControllerHelper.soundManager!=null){ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.DestroyableStartDestruct);}
                // The timer is attached only when touchClicker has a GUI target for this
                // destroyable's id. Without one the destruction has still started, but no
                // countdown is set up.
                Transform destroyableGuiTarget = ControllerHelper.touchClicker.GetDestroyableGuiTargetWithId(ControllerHelper.touchClicker.GetLastClickedDestroyable().id);
                if (destroyableGuiTarget != null) {SetupTimerToDestroyable(destroyableGuiTarget, ControllerHelper.touchClicker.GetLastClickedDestroyable());}}
                else if (result == ActionResult.NotEnoughEngineers)
                {                   
                    // When engineers are busy, the popup offers the cheapest building under
                    // construction. If there is none, the else branch falls back to the cheapest
                    // destroyable in progress.
                    BuildingBase lastBuilding = GVar.Instance.playerBase.GetCheapestToFinishBuildingUnderConstruction();
                    if (lastBuilding != null)
                    {
                        ShowFinishWithMedalsPopup(true);

                        // Stays 0 if the building reports neither a build nor an upgrade in
                        // progress. When both are reported, the build time is used because it is
                        // checked first.
                        int numberOfMedals = 0;
                        if (lastBuilding.IsBuildingUnderWork())
                        {
                            numberOfMedals = GVar.Instance.ConvertTimeToMedals(lastBuilding.GetBuildTimeRemaining());
                        }
                        else if (lastBuilding.IsUpgradeUnderWork())
                        {
                            numberOfMedals = GVar.Instance.ConvertTimeToMedals(lastBuilding.GetUpgradeTimeRemaining());
                        }

                        finishWithMedalsPopup.SetNewTopicText(TextManager.GetText("ALL_ENGINEERS_ARE_BUSY"));
                        finishWithMedalsPopup.SetNewBodyText(TextManager.GetText("ALL_ENGINEERS_ARE_BUSY_BUILDING_DESCRIPTION"));
                        finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(numberOfMedals) + StringHelper.medalsTag);
                        // SetCompletePreviousAction binds the popup to that building.
                        // SetDestroyableAction below binds the clicked destroyable and the coin
                        // shortfall.
                        finishWithMedalsPopup.SetCompletePreviousAction(lastBuilding);

                        // The shortfall is destruct price minus current coins, clamped at 0. Price
                        // 500 with 200 coins gives 300. Price 500 with 800 coins gives 0, which
                        // leaves the engineer-only texts in place.
                        int coinsNotEnought = ControllerHelper.touchClicker.GetLastClickedDestroyable().GetDestructPrice() - GVar.Instance.user.coins;
                        if (coinsNotEnought < 0){coinsNotEnought = 0;}                        
                        if (coinsNotEnought > 0)
                        {
                            // The coin shortfall is priced in medals and added to the time cost.
                            // The body and button texts set above are then overwritten, so the
                            // popup shows the combined total.
                            numberOfMedals += Functions.CalculateResourcesToMedals(coinsNotEnought);
                            finishWithMedalsPopup.SetNewBodyText(String.Format(TextManager.GetText("NOT_ENOUGH_COINS_DESCRIPTION_2"), StringHelper.GetSpaceToResourceAmount(coinsNotEnought)));
                            finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(numberOfMedals) + StringHelper.medalsTag);
                        }                        


                        // The GameResource carries the clamped shortfall, so it holds 0 coins when
                        // the player can already pay.
                        finishWithMedalsPopup.SetDestroyableAction(ControllerHelper.touchClicker.GetLastClickedDestroyable()
                                            , new GameResource(coinsNotEnought, GameResource.ResourceType.Coins));
                    }
                    else
                    {
                        // The popup is opened before the null check. When no destroyable is in
                        // progress either, it is shown without the texts and actions set below.
                        ShowFinishWithMedalsPopup(true);

                        DestroyableBase cheapestDestroyable = GVar.Instance.playerBase.GetCheapestToFinishDestroyable();

                        if (cheapestDestroyable != null)
                        {
                            // Same pricing as the building branch, but driven by the remaining
                            // destruct time of the cheapest destroyable.
                            Int32 numberOfMedals = GVar.Instance.ConvertTimeToMedals(cheapestDestroyable.GetDestructTimeRemaining());

                            finishWithMedalsPopup.SetNewTopicText(TextManager.GetText("ALL_ENGINEERS_ARE_BUSY"));
                            finishWithMedalsPopup.SetNewBodyText(TextManager.GetText("ALL_ENGINEERS_ARE_BUSY_OBSTACLE_DESCRIPTION"));
                            finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(numberOfMedals) + StringHelper.medalsTag);
                            finishWithMedalsPopup.SetCompletePreviousDestroyable(cheapestDestroyable);

                            // Same clamp as the building branch: price 400 with 150 coins gives
                            // 250, and any non-positive difference becomes 0.
                            Int32 coinsNotEnoughForDestroyable = ControllerHelper.touchClicker.GetLastClickedDestroyable().GetDestructPrice() - GVar.Instance.user.coins;
                            if (coinsNotEnoughForDestroyable < 0)
                            {
                                coinsNotEnoughForDestroyable = 0;
                            }
                            if (coinsNotEnoughForDestroyable > 0)
                            {
                                numberOfMedals += Functions.CalculateResourcesToMedals(coinsNotEnoughForDestroyable);
                                // This branch uses a different text key from the building branch.
                                // Both insert the formatted shortfall into their format string.
                                finishWithMedalsPopup.SetNewBodyText(String.Format(TextManager.GetText("NOT_ENOUGH_COINS_DESCRIPTION_3"), StringHelper.GetSpaceToResourceAmount(coinsNotEnoughForDestroyable)));
                                finishWithMedalsPopup.SetNewButtonText(StringHelper.GetSpaceToResourceAmount(numberOfMedals) + StringHelper.medalsTag);
                            }

                            finishWithMedalsPopup.SetDestroyableAction(ControllerHelper.touchClicker.GetLastClickedDestroyable()
                                , new GameResource(coinsNotEnoughForDestroyable, GameResource.ResourceType.Coins));
                        }
                    }
                }
                else if (result == ActionResult.NotEnoughCoins)
                {
                    ShowFinishWithMedalsPopup(true);

                    // Here the shortfall is used as computed, with no clamp to 0, and drives both
                    // the medal price and the GameResource.
                    int coinsNotEnough = ControllerHelper.touchClicker.GetLastClickedDestroyable().GetDestructPrice() - GVar.Instance.user.coins;
                    int numberOfMedals = Functions.CalculateResourcesToMedals(coinsNotEnough);

                    finishWithMedalsPopup.SetNotEnoughCoins(coinsNotEnough, numberOfMedals);
                    // Passes an extra false argument that the engineer branches do not pass.
                    finishWithMedalsPopup.SetDestroyableAction(ControllerHelper.touchClicker.GetLastClickedDestroyable()
                                                                , new GameResource(coinsNotEnough, GameResource.ResourceType.Coins), false);
                }
                else
                {
                    // Every other failure result is shown only as red notification text, and no
                    // popup opens.
                    ShowRedNotificationText(result);
                }

            } break;
            // On success the context menu closes. On failure the popup is switched to its
            // go-to-shop action and the context menu stays open.
            case ContextMenuButtonAction.FinishDestructNow:     {ActionResult result = ControllerHelper.touchClicker.GetLastClickedDestroyable().FinishDestructNow();if (result == ActionResult.Ok)
                {HideContextMenu(true);}
                else
                {finishWithMedalsPopup.SetGoToShopAction();}}break;
            // Flags the harvest button for a timed refresh 50 ms after the current GVar timestamp,
            // rather than refreshing it immediately.
            case ContextMenuButtonAction.Harvest:               {ControllerHelper.touchClicker.HarvestBuilding();doesHarvestButtonNeedTimedUpdate=true;nextHarvestButtonUpdate=GVar.Instance.timestamp.AddMilliseconds(50);}break;
            // The submenu receives the building together with its type and level as read at press
            // time. The context menu is closed last.
            case ContextMenuButtonAction.Upgrade:               {HideBuildingText(false);ChangeStateTo(InGameGUIState.BuildingUpgrade);
                                                                 buildingUpgradeSubmenu.DoUpgradeButtonAction(ControllerHelper.touchClicker.GetLastClickedBuilding(),ControllerHelper.touchClicker.GetLastClickedBuilding().buildingType,ControllerHelper.touchClicker.GetLastClickedBuilding().level);
                                                                 HideContextMenu(true); }break;
            // Follows the same order as Upgrade: hide the text, switch state, hand the building to
            // the submenu, then close the context menu.
            case ContextMenuButtonAction.Reinforce:             {HideBuildingText(false);ChangeStateTo(InGameGUIState.Reinforce);buildingReinforcementSubMenu.DoReinforceButtonAction(ControllerHelper.touchClicker.GetLastClickedBuilding()); HideContextMenu(true);} break;
            // The building is kept in lastFinishUpgradeBuilding because ActualFinishUpgradeAction
            // reads it later, possibly after the confirmation popup. Only a Finished tutorial gets
            // the popup priced from the remaining upgrade time; any other status runs the action
            // at once.
            case ContextMenuButtonAction.FinishUpgradeNow:      {lastFinishUpgradeBuilding=ControllerHelper.touchClicker.GetLastClickedBuilding();
                                                                    if(GVar.Instance.user.tutorial.tutorialStatus==TutorialStatus.Finished){
                                                                        TimeSpan timeToFinish = lastFinishUpgradeBuilding.GetUpgradeTimeRemaining();
                                                                        finishWithMedalsPopup.ShowFinishUpgradeConfirmationPopup(lastFinishUpgradeBuilding.buildingType,GVar.Instance.ConvertTimeToMedals(timeToFinish), ActualFinishUpgradeAction);
                                                                    }else{
                                                                        ActualFinishUpgradeAction();
                                                                    }
                                                                }break;
            // Mirrors FinishUpgradeNow, using build time and ActualFinishBuildAction. During the
            // tutorial, the step check inside that method decides whether anything happens.
            case ContextMenuButtonAction.FinishBuildNow:        {lastFinishBuildBuilding=ControllerHelper.touchClicker.GetLastClickedBuilding();
                                                                    if(GVar.Instance.user.tutorial.tutorialStatus==TutorialStatus.Finished){
                                                                        TimeSpan timeToFinish = lastFinishBuildBuilding.GetBuildTimeRemaining();
                                                                        finishWithMedalsPopup.ShowFinishBuildConfirmationPopup(lastFinishBuildBuilding.buildingType,GVar.Instance.ConvertTimeToMedals(timeToFinish), ActualFinishBuildAction);
                                                                    }else{
                                                                        ActualFinishBuildAction();
                                                                    }
                                                                }break;
            case ContextMenuButtonAction.Train:                 {
                                                                    // Training is allowed whenever the tutorial status
                                                                    // is not Started, and during the tutorial only at
                                                                    // step BuildTroops3. Any other press is ignored and
                                                                    // the context menu stays open.
                                                                    if (GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started || (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started && GVar.Instance.user.tutorial.currentStep == TutorialStep.BuildTroops3))
                                                                    {
                                                                        HideBuildingText(false); ChangeStateTo(InGameGUIState.TrainInfantry); trainSubMenu.UpdateTrainingMenuItems(ControllerHelper.touchClicker.GetLastClickedBuilding(), true);
                                                                        HideContextMenu(true);
                                                                    }
                                                                }break;
            case ContextMenuButtonAction.Info:                  {
                                                                    // Info is blocked for the whole started tutorial,
                                                                    // with no step exception.
                                                                    if (GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started)
                                                                    {
                                                                        // The submenu is filled before ChangeStateTo here,
                                                                        // the reverse of the Upgrade and Train order.
                                                                        HideBuildingText(false); infoBuildingSubMenu.DoInfoButtonAction(ControllerHelper.touchClicker.GetLastClickedBuilding(), ControllerHelper.touchClicker.GetLastClickedBuilding().level); ChangeStateTo(InGameGUIState.BuildingInfo);
                                                                        HideContextMenu(true);
                                                                    }
                                                                }break;
            // Storing the target lets ActualBoostAction act on it once the confirmation is
            // accepted. The popup shows the same boost text that ActivateBoost later displays.
            case ContextMenuButtonAction.Boost:                 {lastBoostTargetBuilding=ControllerHelper.touchClicker.GetLastClickedBuilding();
                                                                    finishWithMedalsPopup.ShowBoostConfirmationPopup(GetBoostTextOfBuilding(lastBoostTargetBuilding),lastBoostTargetBuilding.GetBoostPrice(), ActualBoostAction);
                                                                }break;
            // The context menu is left open here, unlike Upgrade and Train.
            case ContextMenuButtonAction.SelectDefence:         {ChangeStateTo(InGameGUIState.SelectDefenceUnit);selectDefenceUnitSubMenu.DoSelectDefenceUnitAction(ControllerHelper.touchClicker.GetLastClickedBuilding());}break;
            // The cast requires the last clicked building to be a Tesla; any other type throws
            // InvalidCastException.
            case ContextMenuButtonAction.SelectShootMode:       {Tesla tesla = (Tesla)ControllerHelper.touchClicker.GetLastClickedBuilding();
                                                                    // The local flag is flipped first and only the
                                                                    // building id is sent to the server.
                                                                    // UpdateContextMenuItems then reflects the new flag.
                                                                    tesla.singleOrMultipleFlag=!tesla.singleOrMultipleFlag;
                                                                    if(GVar.Instance.loadFromNet){NetClient.SendCommand("ChangeTeslaShootMode", tesla.id);}
                                                                    UpdateContextMenuItems();
                                                                }break;
            // These four cases only switch the GUI state and leave the context menu as it is.
            case ContextMenuButtonAction.Alliance:              {ChangeStateTo(InGameGUIState.Alliance);}break;
            case ContextMenuButtonAction.AllianceWar:           {ChangeStateTo(InGameGUIState.AllianceWar);}break;
            case ContextMenuButtonAction.Develop:               {ChangeStateTo(InGameGUIState.Develop);}break;
            case ContextMenuButtonAction.Research:              {ChangeStateTo(InGameGUIState.Research);} break;
            // Any non-Ok result opens the medal popup. The price is the missing part of the rearm
            // cost for this building's type and level.
            case ContextMenuButtonAction.Rearm:                 {                                                                                                               ActionResult result=ControllerHelper.touchClicker.GetLastClickedBuilding().RearmMine();if (result == ActionResult.Ok)
                {UpdateContextMenuItems();}
                else
                {
                    ShowFinishWithMedalsPopup(true);

                    // HowMuchMoreIsNeededFor returns a GameResource whose amount is the shortfall.
                    // Only that amount is kept, and the resource type comes from the building's
                    // costType below.
                    int resourceNotEnough = GVar.Instance.user.HowMuchMoreIsNeededFor(GVar.Instance.GetBuildingRearmCost(ControllerHelper.touchClicker.GetLastClickedBuilding().buildingType, ControllerHelper.touchClicker.GetLastClickedBuilding().level)).amount;
                    int numberOfMedals = Functions.CalculateResourcesToMedals(resourceNotEnough);

                    finishWithMedalsPopup.SetNotEnoughResources(resourceNotEnough, numberOfMedals);
                    finishWithMedalsPopup.SetRearmMineAction(ControllerHelper.touchClicker.GetLastClickedBuilding(), new GameResource(resourceNotEnough, ControllerHelper.touchClicker.GetLastClickedBuilding().costType));
                }}break;
            // RearmAll prices the combined rearm cost of all mines, but takes the resource type
            // from the last clicked building's costType.
            case ContextMenuButtonAction.RearmAll:              {                                                           ActionResult result=GVar.Instance.playerBase.RearmAllMines();              if (result == ActionResult.Ok)
                {UpdateContextMenuItems();}
                else
                {
                    ShowFinishWithMedalsPopup(true);

                    int resourceNotEnough = GVar.Instance.user.HowMuchMoreIsNeededFor(GVar.Instance.playerBase.GetAllMinesRearmingPrice()).amount;
                    int numberOfMedals = Functions.CalculateResourcesToMedals(resourceNotEnough);

                    finishWithMedalsPopup.SetNotEnoughResources(resourceNotEnough, numberOfMedals);
                    finishWithMedalsPopup.SetRearmAllMinesAction(new GameResource(resourceNotEnough, ControllerHelper.touchClicker.GetLastClickedBuilding().costType));
                }}break;
            // Unlike the rearm cases, the popup action receives the full reload price rather than
            // the shortfall. The medal count is still based on the shortfall.
            case ContextMenuButtonAction.Reload:                {                                                          ActionResult result=ControllerHelper.touchClicker.GetLastClickedBuilding().ReloadTesla();if (result == ActionResult.Ok)
                {UpdateContextMenuItems();}
                else
                {
                    ShowFinishWithMedalsPopup(true);

                    GameResource reloadPrice = GVar.Instance.GetBuildingReloadCost(ControllerHelper.touchClicker.GetLastClickedBuilding());
                    int resourceNotEnough = GVar.Instance.user.HowMuchMoreIsNeededFor(reloadPrice).amount;
                    int numberOfMedals = Functions.CalculateResourcesToMedals(resourceNotEnough);

                    finishWithMedalsPopup.SetNotEnoughResources(resourceNotEnough, numberOfMedals);
                    finishWithMedalsPopup.SetReloadTeslaAction(ControllerHelper.touchClicker.GetLastClickedBuilding(), reloadPrice);
                }}break;
            // Same pattern as Reload, applied to every Tesla at once using the base's combined
            // reload price.
            case ContextMenuButtonAction.ReloadAll:             {                     ActionResult result=GVar.Instance.playerBase.ReloadAllTeslas();                   if (result == ActionResult.Ok)
                {UpdateContextMenuItems();}
                else
                {
                    ShowFinishWithMedalsPopup(true);

                    GameResource reloadPrice = GVar.Instance.playerBase.GetAllTeslasReloadPrice();
                    int resourceNotEnough = GVar.Instance.user.HowMuchMoreIsNeededFor(reloadPrice).amount;
                    int numberOfMedals = Functions.CalculateResourcesToMedals(resourceNotEnough);

                    finishWithMedalsPopup.SetNotEnoughResources(resourceNotEnough, numberOfMedals);
                    finishWithMedalsPopup.SetReloadAllTeslasAction(reloadPrice);
                }}break;
            // The three cancel cases and the sell case only store the target and configure the
            // popup. Nothing is removed here; the CancelActions methods and SellCurrentDecoration
            // read the stored field to do the work.
            case ContextMenuButtonAction.CancelBuild:           {
         
                                                                    lastCancelBuildBuilding = ControllerHelper.touchClicker.GetLastClickedBuilding();                                               
				                                                    finishWithMedalsPopup.SetCancelBuildingAction(lastCancelBuildBuilding);
                                                                    ShowFinishWithMedalsPopup(true);
			                                                    }break;
            case ContextMenuButtonAction.CancelUpgrade:         {
                                                                    lastCancelUpgradeBuilding = ControllerHelper.touchClicker.GetLastClickedBuilding();
                                                                    finishWithMedalsPopup.SetCancelBuildingUpgradeAction(lastCancelUpgradeBuilding);
                                                                    ShowFinishWithMedalsPopup(true);
				                                                }break;
            case ContextMenuButtonAction.CancelDestruct:        {                                             
                                                                    lastCancelDestroyable = ControllerHelper.touchClicker.GetLastClickedDestroyable();                                                                    
                                                                    finishWithMedalsPopup.SetCancelDestroyable(lastCancelDestroyable);
                                                                    ShowFinishWithMedalsPopup(true);					                                                        
                                                                }break;
            case ContextMenuButtonAction.SellDecoration:        {
                                                                    lastSellTargetBuilding = ControllerHelper.touchClicker.GetLastClickedBuilding();
                                                                    finishWithMedalsPopup.SetSellDecoration(lastSellTargetBuilding);
                                                                    ShowFinishWithMedalsPopup(true);							                                                   
                                                                }break;
            }
    }

    /// <summary>
    /// Runs after the boost confirmation and returns false on every path. On Ok it shows boost
    /// particles and text. When alliance money is short it reopens the medal popup priced with
    /// CalculateAllianceMoneyToMedals, and other failures show red text.
    /// </summary>
    private bool ActualBoostAction()
    {
        if (lastBoostTargetBuilding == null) { return false; }
        ActionResult result = lastBoostTargetBuilding.StartBoostNow();
        if (result == ActionResult.Ok)
        {
            ActivateBoost(lastBoostTargetBuilding);
        }
        else if (result == ActionResult.NotEnoughAllianceMoney)
        {
            ShowFinishWithMedalsPopup(true);

            // The shortfall is boost price minus alliance money, with no clamp: price 120 with 50
            // gives 70.
            int resourceNotEnough = lastBoostTargetBuilding.GetBoostPrice() - GVar.Instance.user.allianceMoney;
            int numberOfMedals = Functions.CalculateAllianceMoneyToMedals(resourceNotEnough);

            finishWithMedalsPopup.SetNotEnoughAllianceTokens(resourceNotEnough, numberOfMedals);
            finishWithMedalsPopup.SetBoostAction(lastBoostTargetBuilding, new GameResource(resourceNotEnough, GameResource.ResourceType.AllianceMoney));
        }
        else
        {
            ShowRedNotificationText(result);
        }

        return false;
    }

    /// <summary>
    /// Runs either at once or from the confirmation popup, and returns false on every path. Outside
    /// a started tutorial it always tries to finish the building. During the tutorial it acts only
    /// at the listed build-finishing steps and otherwise does nothing.
    /// </summary>
    private bool ActualFinishBuildAction()
    {
        if (GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started  || (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started && (GVar.Instance.user.tutorial.currentStep == TutorialStep.MgTower7 || GVar.Instance.user.tutorial.currentStep == TutorialStep.GoldMine8 || GVar.Instance.user.tutorial.currentStep == TutorialStep.SteelMill8 || GVar.Instance.user.tutorial.currentStep == TutorialStep.Barracks7 || GVar.Instance.user.tutorial.currentStep == TutorialStep.Vault7 || GVar.Instance.user.tutorial.currentStep == TutorialStep.SteelYard6)))
        {
            if (lastFinishBuildBuilding != null)
            {
                ActionResult result = lastFinishBuildBuilding.FinishBuildingNow();

                if (result == ActionResult.Ok)
                {
                    UpdateContextMenuItems();
                }
                else
                {
                    ShowRedNotificationText(result);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// During the tutorial, an upgrade may be finished only at step HQ5. Returns true only when
    /// FinishUpgradeNow fails, after the popup is switched to its go-to-shop action; every other
    /// path returns false.
    /// </summary>
    private bool ActualFinishUpgradeAction()
    {
        if (GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started || (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started && GVar.Instance.user.tutorial.currentStep == TutorialStep.HQ5))
        {
            if (lastFinishUpgradeBuilding != null)
            {
                ActionResult result = lastFinishUpgradeBuilding.FinishUpgradeNow();

                if (result == ActionResult.Ok)
                {
                    UpdateContextMenuItems();
                    // After the upgrade finishes, the building's text position is rechecked by id,
                    // which the build variant does not do.
                    RecheckBuildingTextPositionIfNeeded(lastFinishUpgradeBuilding.id);
                }
                else
                {
                    finishWithMedalsPopup.SetGoToShopAction();
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region CancelActions
    /// <summary>
    /// Removes the building by id from the building controller, the player base and the current
    /// map, then refunds half its build cost. The refund is truncated to int and capped at what the
    /// player can still collect. Cost 1000 gives 500, and if only 300 more fits, 300 is given; cost
    /// 75 gives 37.
    /// </summary>
    public void CancelCurrentBuild()
    {
        if (lastCancelBuildBuilding == null){return;}
		
		// The id is captured once and reused for every removal and for the server command.
		Int32 lastBuildingId = lastCancelBuildBuilding.id;
		TimerHandler previousTimerHandler = GetBuildUpgradesAndDestroyablesTimerHandler(lastBuildingId);
		// The building's timer handler is destroyed before the building itself is removed.
		if(previousTimerHandler!=null){previousTimerHandler.DestroyTimerHandler();}
        ControllerHelper.buildingController.RemoveBuilding(lastBuildingId);
        GVar.Instance.playerBase.RemoveBuilding(lastBuildingId);
        GVar.Instance.playerMap.GetCurrentMap().RemoveBuilding(lastBuildingId);                           
        // The refund reads buildingType through the stored reference, which still works after the
        // building has left the base and the map.
        GameResource refund = GVar.Instance.GetBuildingBuildCost(lastCancelBuildBuilding.buildingType);
        refund.amount = (int)(refund.amount * 0.5f);
        refund.amount = Math.Min(refund.amount, GVar.Instance.user.HowMuchCanStillCollect(refund.type));
        GVar.Instance.user.GiveResource(refund);

        // The server is told only in network mode; offline, the change stays local.
        if (GVar.Instance.loadFromNet) { NetClient.SendCommand("CancelBuilding", lastBuildingId); }   
        ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
        ControllerHelper.inGameGUIController.HideBuildingText(true);
        if(ControllerHelper.soundManager!=null){ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.CancelBuildUpgradeOrDestruction);}
    }

    /// <summary>
    /// Uses the same removal sequence as CancelCurrentBuild, but with no timer handling and a 10%
    /// sell value. Cost 250 gives 25, cost 95 gives 9 after truncation, and any cost under 10 gives
    /// 0; the HowMuchCanStillCollect cap then applies.
    /// </summary>
    public void SellCurrentDecoration()
    {
        if (lastSellTargetBuilding == null) { return; }

        Int32 lastDecorationId = lastSellTargetBuilding.id;
        ControllerHelper.buildingController.RemoveBuilding(lastDecorationId);
        GVar.Instance.playerBase.RemoveBuilding(lastDecorationId);
        GVar.Instance.playerMap.GetCurrentMap().RemoveBuilding(lastDecorationId);
        GameResource decorationSellValue = GVar.Instance.GetBuildingBuildCost(lastSellTargetBuilding.buildingType);
		decorationSellValue.amount = (int)(decorationSellValue.amount * 0.1f);
        decorationSellValue.amount = Math.Min(decorationSellValue.amount, GVar.Instance.user.HowMuchCanStillCollect(decorationSellValue.type));
        GVar.Instance.user.GiveResource(decorationSellValue);

        if (GVar.Instance.loadFromNet) { NetClient.SendCommand("SellDecoration", lastDecorationId); }
        ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
        ControllerHelper.inGameGUIController.HideBuildingText(true);
        if (ControllerHelper.soundManager != null) { ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.CancelBuildUpgradeOrDestruction); }
    }

	/// <summary>
	/// Unlike the build cancel, the destroyable is not removed. Only its timer is destroyed and
	/// CancelDestruct is called on it, and no server command is sent in this method.
	/// </summary>
	public void CancelCurrentDestroyable()
    {
		if(lastCancelDestroyable==null){return;}
		
		TimerHandler previousTimerHandler = GetBuildUpgradesAndDestroyablesTimerHandler(lastCancelDestroyable.id);
		if(previousTimerHandler!=null){previousTimerHandler.DestroyTimerHandler();}
        lastCancelDestroyable.CancelDestruct();
		ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
		ControllerHelper.inGameGUIController.HideBuildingText(true);
        if(ControllerHelper.soundManager!=null){ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.CancelBuildUpgradeOrDestruction);}
    }
	
	/// <summary>
	/// The timer handler resets the upgrade building and then destroys itself, and only afterwards
	/// does the building's own CancelUpgrade run. No refund or server command appears in this
	/// method.
	/// </summary>
	public void CancelCurrentUpgrade()
    {
		if(lastCancelUpgradeBuilding==null){return;}
		
		TimerHandler previousTimerHandler = GetBuildUpgradesAndDestroyablesTimerHandler(lastCancelUpgradeBuilding.id);
		if (previousTimerHandler != null)
		{
			previousTimerHandler.ResetUpgradeBuilding();
			previousTimerHandler.DestroyTimerHandler();
		}
        lastCancelUpgradeBuilding.CancelUpgrade();
		ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
		ControllerHelper.inGameGUIController.HideBuildingText(true);
        if (ControllerHelper.soundManager != null) { ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.CancelBuildUpgradeOrDestruction); }
    }

    #endregion

    /// <summary>
    /// The particles and the context menu refresh depend on buildingController existing. The boost
    /// notification is shown either way.
    /// </summary>
    public void ActivateBoost(BuildingBase building)
    {
        if (ControllerHelper.buildingController != null) 
        {
            ControllerHelper.buildingController.AddBuildingStartBoostParticle(building.id);
            ControllerHelper.buildingController.AddBuildingBoostParticle(building.id);
            UpdateContextMenuItems();
        }

        String boostText = GetBoostTextOfBuilding(building);
        ShowPositiveNotificationText(boostText, typeof(InGameGUIController).Name, ColorHelper.AlliancePopupText);        
    }

    /// <summary>
    /// Checks run in a fixed order: defence, training, develop, then resource. A building that
    /// qualifies for more than one gets the first match.
    /// </summary>
    private String GetBoostTextOfBuilding(BuildingBase building)
    {
        bool defenceBoost = building.IsDefenceBoostBuilding();
        bool trainingBoost = building.DoesSupport(BuildingBase.BuildingActions.Train);
        bool developBoost = building.DoesSupport(BuildingBase.BuildingActions.Develop);

        String boostText = string.Empty;
        // Defence shows the increase above 1, so factor 1.25 gives 25. The other three multiply
        // the factor itself by 100, so 0.3 gives 30.
        if (defenceBoost) { boostText = String.Format(LocalizationHelper.GetBoostDescription(LocalizationHelper.BoostType.Defense), Mathf.RoundToInt((GVar.Instance.defenceBuildingDamageBoostFactor - 1.0f) * 100.0f)); }
        else if (trainingBoost) { boostText = String.Format(LocalizationHelper.GetBoostDescription(LocalizationHelper.BoostType.Training), Mathf.RoundToInt(GVar.Instance.trainingBuildingBoostFactor * 100.0f)); }
        else if (developBoost) { boostText = String.Format(LocalizationHelper.GetBoostDescription(LocalizationHelper.BoostType.Develop), Mathf.RoundToInt(GVar.Instance.developBuildingBoostFactor * 100.0f)); }
        else { boostText = String.Format(LocalizationHelper.GetBoostDescription(LocalizationHelper.BoostType.Resource), Mathf.RoundToInt(GVar.Instance.productionBuildingBoostFactor * 100.0f)); }

        return boostText;
    }

    #region HudButtonClickActions

    /// <summary>
    /// Opens the debug-button state with no click-time or tutorial check.
    /// </summary>
    public void DebugButtonClicked()
    {
        ChangeStateTo(InGameGUIState.DebugButtons);
    }

    /// <summary>
    /// Toggles only when at least one trained unit slot exists. The free-enemies request is sent
    /// only when switching on in network mode; switching off sends nothing.
    /// </summary>
    public void SelectEnemyButtonClicked() 
    {
        if (GVar.Instance.playerBase.IsThereAtLeastOneTrainedUnitSlot())
        {
            if (selectEnemy == false)
            {
                selectEnemy = true;
                if (GVar.Instance.loadFromNet) { NetClient.SendCommand("GetFreeEnemies", 0); }
            }
            else
            {
                selectEnemy = false;
            }
        }
    }

    public void EditorButtonClicked()
    {
        // IsGoodClickTimeFor receives mainHudLastClickTime by reference, and most HUD handlers
        // below pass this same field.
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }
        // The old state is read before ChangeStateTo, so the delayed editor opens only when
        // entering the editor, not when it is already open.
        InGameGUIState oldState = currentState;
        ChangeStateTo(InGameGUIState.Editor);
        // Invoke finds the method by its string name after 0.5 s, so renaming DelayedShowEditor
        // requires updating this string.
        if(oldState!=InGameGUIState.Editor){  Invoke("DelayedShowEditor", 0.5f);}
    }

    /// <summary>
    /// Runs the pre-editor preparation, then creates a new GameObject holding a UiRootSwitcher
    /// initialised with this controller's parent object.
    /// </summary>
    void DelayedShowEditor()
    {
        ActionsToDoBeforeOpeningMapEditor();
        GameObject uiRootSwitcherObject = new GameObject("UiRootSwitcher");uiRootSwitcherObject.AddComponent<UiRootSwitcher>();
        uiRootSwitcherObject.GetComponent<UiRootSwitcher>().Init(transform.parent.gameObject);
    }

    /// <summary>
    /// Chat opens through ShowChatMenu rather than a state change, and skips the reset and cancel
    /// steps the other HUD handlers use.
    /// </summary>
    public void ChatButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }
		
        ShowChatMenu(true);
    }
	
    public void TopListButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
		
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }

        // Any selected building's position is reset and PressCancelIfOkAndCancelIsOpen runs before
        // the state switch. The handlers below repeat these same steps.
        if (ControllerHelper.touchClicker != null) { ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected(); }
        PressCancelIfOkAndCancelIsOpen();
		
        ChangeStateTo(InGameGUIState.TopList);
    }
	
    public void AttackLogButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
		
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }
		
        if (ControllerHelper.touchClicker != null) { ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected(); }      
        PressCancelIfOkAndCancelIsOpen();
		
        ChangeStateTo(InGameGUIState.BattleLog);
    }
	
    public void SettingsButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
		
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }

        if (ControllerHelper.touchClicker != null) { ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected(); }
        PressCancelIfOkAndCancelIsOpen();
		
        ChangeStateTo(InGameGUIState.Settings);
    }
	
    public void FriendsButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
		
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }
		
        if (ControllerHelper.touchClicker != null) { ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected(); }
        PressCancelIfOkAndCancelIsOpen();
		
        ChangeStateTo(InGameGUIState.Friends);
    }
	
    public void DailyTasksButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
		
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }		
        if (ControllerHelper.touchClicker != null) { ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected(); }
        PressCancelIfOkAndCancelIsOpen();		
        ChangeStateTo(InGameGUIState.DailyTasks);
    }
	
    public void RankTimerButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
		
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }

        if (ControllerHelper.touchClicker != null) { ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected(); }
        PressCancelIfOkAndCancelIsOpen();
		
        ChangeStateTo(InGameGUIState.RankTimer);
    }
	
    public void WarButtonClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
		
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }

        if (ControllerHelper.touchClicker != null) { ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected(); }
        PressCancelIfOkAndCancelIsOpen();
        // The submenu is told it was opened from the HUD before the state switch, as
        // OwnAllianceInfoClicked does for the alliance submenu.
        allianceWarSubMenu.OpenedFromHudButton();
        ChangeStateTo(InGameGUIState.AllianceWar);
    }
	
    public void OwnAllianceInfoClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}
		
        if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started) { return; }

        if (ControllerHelper.touchClicker != null) { ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected(); }
        PressCancelIfOkAndCancelIsOpen();
        allianceSubMenu.OpenedFromHudButton();
        ChangeStateTo(InGameGUIState.Alliance);
    }

    /// <summary>
    /// Not blocked by the tutorial. Shows info only when the visited enemy user has an alliance id
    /// above 0, so 0 or a negative id does nothing.
    /// </summary>
    public void VisitAllianceInfoClicked()
    {
        if(!GUIHelper.IsGoodClickTimeFor(ref mainHudLastClickTime)){return;}

        if (GVar.Instance.enemyUser.allianceId > 0)
        {
            allianceInfoSubMenu.SetAllianceIdToShow(GVar.Instance.enemyUser.allianceId);
            ChangeStateTo(InGameGUIState.AllianceInfo);
        }
    }

    #endregion

    /// <summary>
    /// Only stores the text in OnGuiDebugText; nothing is drawn here.
    /// </summary>
    public void UpdateGUIDebugText(String text)
    {
        OnGuiDebugText = text;
    }
}
