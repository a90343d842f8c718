/*
 * Builds the context menu for whatever the player last tapped, using a pool of reusable buttons,
 * and shows or hides the chat, confirm, video, message and finish-with-medals panels.
 * UpdateContextMenuItems reads the tapped building or obstacle from ControllerHelper.touchClicker
 * and writes the name and reinforcement labels. It then fills button slots in order through
 * SetupContextMenuButton, tracking the next free slot in a running index and marking used slots in
 * a bool array. Only after every slot is filled does it activate the marked buttons, deactivate
 * the rest and lay them out by count. SetupContextMenuButton resets every per-action decoration of
 * a slot, because slots are reused from tap to tap, and each panel method checks a visibility flag
 * so that repeated calls do nothing.
 */
using UnityEngine;
using System;

public partial class InGameGUIController : MonoBehaviour
{
    /// <summary>
    /// Returns false in enemy and replay bases, when the menu is hidden, and always in a visited
    /// base. In the player's own base it rebuilds the menu and returns true only when more than
    /// five slots were filled. Every slot index used here must stay below contextButtons.Length.
    /// </summary>
    public bool UpdateContextMenuItems()
    {
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq || GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq)
        {
            return false;
        }
        if (!this.contextMenuVisible)
        {
            return false;
        }
        // Marks which slots were filled in this pass. All start false, so any slot left unset is
        // deactivated at the end, which hides buttons left over from the previous tap.
        bool[] isButtonShown = new bool[this.contextButtons.Length];
        // Next free slot. It starts at 1 because slot 0 is kept for the Info button, and the
        // obstacle branches reset it to 0 because obstacles have no Info button.
        int buttonIndex = 1;
        // A visited base gets a read-only menu: a building shows its labels and Info, and an
        // obstacle shows no buttons at all.
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq)
        {
            switch (ControllerHelper.touchClicker.GetLastHitType())
            {
                case TouchClicker.SelectedType.Destructable:
                    // Zero slots for an obstacle in a visited base. The name labels are not
                    // rewritten in this case.
                    buttonIndex = 0;
                    break;
                case TouchClicker.SelectedType.Building:
                    // A Building hit with no building object closes the menu instead of showing
                    // old content.
                    if (ControllerHelper.touchClicker.GetLastClickedBuilding() == null)
                    {
                        this.HideContextMenu(true);
                        return false;
                    }
                    // Both labels get the loader's font and their fixed colors on every call,
                    // because the same two labels serve every tap.
                    GUIHelper.ChangeToAsianFontIfNeeded(this.contextBuildingLabel, this.asianFontLoader.LoadCorrectAsianFont());
                    this.contextBuildingLabel.color = ColorHelper.nameYellow;
                    GUIHelper.ChangeToAsianFontIfNeeded(this.contextBuildingReinforcementLabel, this.asianFontLoader.LoadCorrectAsianFont());
                    this.contextBuildingReinforcementLabel.color = ColorHelper.reinforcementBlue;
                    // The label has three cases. A building under construction shows its
                    // upper-cased name plus the construction suffix. A type whose max level is 1
                    // shows only its name. Any other building shows its name and level: level 3
                    // gives "NAME (" + LEVEL_SMALL text + " 3)".
                    if (ControllerHelper.touchClicker.GetLastClickedBuilding().IsBuildingUnderWork())
                    {
                        this.contextBuildingLabel.text = LocalizationHelper.GetLocalizedBuildingType(ControllerHelper.touchClicker.GetLastClickedBuilding().buildingType).ToUpper() + TextManager.GetText("CONTEXT_UNDER_CONSTRUCTION");
                        this.contextBuildingReinforcementLabel.text = string.Empty;
                    }
                    else if (GVar.Instance.GetBuildingMaxLevel(ControllerHelper.touchClicker.GetLastClickedBuilding().buildingType) == 1)
                    {
                        this.contextBuildingLabel.text = LocalizationHelper.GetLocalizedBuildingType(ControllerHelper.touchClicker.GetLastClickedBuilding().buildingType).ToUpper();
                        this.contextBuildingReinforcementLabel.text = string.Empty;
                    }
                    else
                    {
                        this.contextBuildingLabel.text = LocalizationHelper.GetLocalizedBuildingType(ControllerHelper.touchClicker.GetLastClickedBuilding().buildingType).ToUpper() + " (" + TextManager.GetText("LEVEL_SMALL") + " " + ControllerHelper.touchClicker.GetLastClickedBuilding().level + ")";
                        // The reinforcement line appears only for armour-upgradeable buildings
                        // with an armour level above zero. Colons are stripped from the formatted
                        // text, and a newline is appended to the name label whenever this line is
                        // shown.
                        if (ControllerHelper.touchClicker.GetLastClickedBuilding().IsArmourUpgradeBuilding() && ControllerHelper.touchClicker.GetLastClickedBuilding().armourLevel > 0)
                        {
                            this.contextBuildingReinforcementLabel.text = string.Format(TextManager.GetText("REINFORCEMENT_LEVEL_WHITESPACE"), ControllerHelper.touchClicker.GetLastClickedBuilding().armourLevel).Replace(":", string.Empty);
                            this.contextBuildingLabel.text += "\n";
                        }
                        else
                        {
                            this.contextBuildingReinforcementLabel.text = string.Empty;
                        }
                    }
                    isButtonShown[0] = true;
                    this.SetupContextMenuButton(0, string.Empty, TextManager.GetText("CONTEXT_INFO"), InGameGUIController.ContextMenuButtonAction.Info, SpriteNameHelper.contextMenuInfoSpriteName, default(TimeSpan), 0, 0f);
                    break;
            }
            // Applies the marks, so only Info is active for a building and nothing is active for
            // an obstacle.
            for (int j = 0; j < this.contextButtons.Length; j++)
            {
                this.contextButtons[j].SetActive(isButtonShown[j]);
            }
            // Lays out using buttonIndex, which is 1 for a building (Info only) and 0 for an obstacle.
            this.AdjustContextMenuButtonPositions(buttonIndex);
            return false;
        }
        // Own base. Hit types other than the two handled here leave every mark false, so no
        // buttons are shown.
        switch (ControllerHelper.touchClicker.GetLastHitType())
        {
            case TouchClicker.SelectedType.Destructable:
                // While the tutorial is in the Started state, tapping an obstacle closes the menu
                // instead of offering removal.
                if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
                {
                    this.HideContextMenu(true);
                    return false;
                }
                if (ControllerHelper.touchClicker.GetLastClickedDestroyable() == null)
                {
                    this.HideContextMenu(true);
                    return false;
                }
                GUIHelper.ChangeToAsianFontIfNeeded(this.contextBuildingLabel, this.asianFontLoader.LoadCorrectAsianFont());
                this.contextBuildingLabel.color = ColorHelper.nameYellow;
                this.contextBuildingLabel.text = LocalizationHelper.GetDestroyableName(ControllerHelper.touchClicker.GetLastClickedDestroyable().destroyableType);
                this.contextBuildingReinforcementLabel.text = string.Empty;
                // Both sub-branches below reset buttonIndex to 0 and fill slot 0 themselves, so the Info
                // slot is taken by Cancel or Remove.
                isButtonShown[0] = true;
                // An obstacle already being removed gets Cancel in slot 0 and Finish Now in slot
                // 1, which leaves buttonIndex at 2.
                if (ControllerHelper.touchClicker.GetLastClickedDestroyable().IsDestructionUnderWork())
                {
                    buttonIndex = 0;
                    isButtonShown[buttonIndex] = true;
                    this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_CANCEL"), InGameGUIController.ContextMenuButtonAction.CancelDestruct, SpriteNameHelper.contextMenuCancel, default(TimeSpan), 0, 0f);
                    GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                    buttonIndex++;
                    isButtonShown[buttonIndex] = true;
                    // The remaining time is used twice: ConvertTimeToMedals turns it into the
                    // medal price, and it is passed as ts so SetupContextMenuButton puts a top
                    // timer on the Finish Now button.
                    TimeSpan destructTimeRemaining = ControllerHelper.touchClicker.GetLastClickedDestroyable().GetDestructTimeRemaining();
                    this.SetupContextMenuButton(buttonIndex, GVar.Instance.ConvertTimeToMedals(destructTimeRemaining).ToString(), TextManager.GetText("CONTEXT_FINISH_NOW"), InGameGUIController.ContextMenuButtonAction.FinishDestructNow, SpriteNameHelper.GetCurrencyIconNameWithResourceType(GameResource.ResourceType.Medals), destructTimeRemaining, 0, 0f);
                    GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                    buttonIndex++;
                }
                else
                {
                    buttonIndex = 0;
                    GameResource destructCost = ControllerHelper.touchClicker.GetLastClickedDestroyable().GetDestructCost();
                    // When the user can't afford the removal, the price text is prefixed with the
                    // NGUI color code for negativeRed, so the price shows in red. The same prefix
                    // pattern is used for every priced button below.
                    string removePriceColor = string.Empty;
                    if (!GVar.Instance.user.CanAfford(destructCost))
                    {
                        removePriceColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
                    }
                    // The cost is fetched again and joined to the string as a whole GameResource.
                    // Its text therefore comes from GameResource's string form rather than from
                    // amount plus an icon tag, as on the other buttons.
                    this.SetupContextMenuButton(buttonIndex, removePriceColor + ControllerHelper.touchClicker.GetLastClickedDestroyable().GetDestructCost(), TextManager.GetText("CONTEXT_REMOVE"), InGameGUIController.ContextMenuButtonAction.Destruct, SpriteNameHelper.contextMenuRemoveSpriteName, default(TimeSpan), 0, 0f);
                    GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                    buttonIndex++;
                }
                break;
            case TouchClicker.SelectedType.Building:
                {
                    // Cached once for the branch, although a few later lines still query
                    // touchClicker for the same building.
                    BuildingBase lastClickedBuilding = ControllerHelper.touchClicker.GetLastClickedBuilding();
                    if (lastClickedBuilding == null)
                    {
                        this.HideContextMenu(true);
                        return false;
                    }
                    GUIHelper.ChangeToAsianFontIfNeeded(this.contextBuildingLabel, this.asianFontLoader.LoadCorrectAsianFont());
                    this.contextBuildingLabel.color = ColorHelper.nameYellow;
                    GUIHelper.ChangeToAsianFontIfNeeded(this.contextBuildingReinforcementLabel, this.asianFontLoader.LoadCorrectAsianFont());
                    this.contextBuildingReinforcementLabel.color = ColorHelper.reinforcementBlue;
                    if (lastClickedBuilding.IsBuildingUnderWork())
                    {
                        this.contextBuildingLabel.text = LocalizationHelper.GetLocalizedBuildingType(lastClickedBuilding.buildingType).ToUpper() + TextManager.GetText("CONTEXT_UNDER_CONSTRUCTION");
                        this.contextBuildingReinforcementLabel.text = string.Empty;
                    }
                    else if (GVar.Instance.GetBuildingMaxLevel(lastClickedBuilding.buildingType) == 1)
                    {
                        this.contextBuildingLabel.text = LocalizationHelper.GetLocalizedBuildingType(lastClickedBuilding.buildingType).ToUpper();
                        this.contextBuildingReinforcementLabel.text = string.Empty;
                    }
                    else
                    {
                        this.contextBuildingLabel.text = LocalizationHelper.GetLocalizedBuildingType(lastClickedBuilding.buildingType).ToUpper() + " (" + TextManager.GetText("LEVEL_SMALL") + " " + lastClickedBuilding.level + ")";
                        if (lastClickedBuilding.IsArmourUpgradeBuilding() && lastClickedBuilding.armourLevel > 0)
                        {
                            this.contextBuildingReinforcementLabel.text = string.Format(TextManager.GetText("REINFORCEMENT_LEVEL_WHITESPACE"), lastClickedBuilding.armourLevel).Replace(":", string.Empty);
                            this.contextBuildingLabel.text += "\n";
                        }
                        else
                        {
                            this.contextBuildingReinforcementLabel.text = string.Empty;
                        }
                    }
                    // Info always takes slot 0. buttonIndex is still 1 here, so the first action button
                    // lands in slot 1.
                    isButtonShown[0] = true;
                    this.SetupContextMenuButton(0, string.Empty, TextManager.GetText("CONTEXT_INFO"), InGameGUIController.ContextMenuButtonAction.Info, SpriteNameHelper.contextMenuInfoSpriteName, default(TimeSpan), 0, 0f);
                    // Boost needs support for the action, IsBoostPossible, and a tutorial not in
                    // Started. An active boost gets a button with the Nothing action and the boost
                    // sprite; that pair makes SetupContextMenuButton switch to the active
                    // background and show the remaining time as a bottom timer. An inactive boost
                    // gets a Boost button showing its cost and full duration.
                    if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.Boost) && lastClickedBuilding.IsBoostPossible() && GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started)
                    {
                        if (lastClickedBuilding.IsBoostActive())
                        {
                            isButtonShown[buttonIndex] = true;
                            TimeSpan boostTimeRemaining = ControllerHelper.touchClicker.GetLastClickedBuilding().GetBoostTimeRemaining();
                            this.SetupContextMenuButton(buttonIndex, TextManager.GetText("CONTEXT_BOOST_LEFT"), string.Empty, InGameGUIController.ContextMenuButtonAction.Nothing, SpriteNameHelper.contextMenuBoostSpriteName, boostTimeRemaining, 0, 0f);
                            GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                            buttonIndex++;
                        }
                        else
                        {
                            isButtonShown[buttonIndex] = true;
                            GameResource amount = lastClickedBuilding.GetBoostCost();
                            string boostPriceColor = string.Empty;
                            if (!GVar.Instance.user.CanAfford(amount))
                            {
                                boostPriceColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
                            }
                            // The duration comes from the building type in seconds; for example,
                            // 3600 gives a one-hour TimeSpan. It is passed as ts, and
                            // SetupContextMenuButton formats it into the "Label - Boost" child.
                            TimeSpan ts = TimeSpan.FromSeconds((double)GVar.Instance.GetBuildingBoostTimeInSeconds(lastClickedBuilding.buildingType));
                            this.SetupContextMenuButton(buttonIndex, boostPriceColor + amount.amount + StringHelper.allianceTag, TextManager.GetText("CONTEXT_BOOST"), InGameGUIController.ContextMenuButtonAction.Boost, SpriteNameHelper.contextMenuBoostSpriteName, ts, 0, 0f);
                            GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                            buttonIndex++;
                        }
                    }
                    // Tapping the HQ hides the video panel. The alliance building instead gets War
                    // and Alliance in two consecutive slots, except while the tutorial is Started.
                    if (lastClickedBuilding.buildingType == Base.BuildingType.HQ)
                    {
                        this.HideShowVideo();
                    }
                    else if (lastClickedBuilding.buildingType == Base.BuildingType.AllianceBuilding && GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started)
                    {
                        isButtonShown[buttonIndex] = true;
                        this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_WAR"), InGameGUIController.ContextMenuButtonAction.AllianceWar, SpriteNameHelper.contextMenuWarSpriteName, default(TimeSpan), 0, 0f);
                        GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                        buttonIndex++;
                        isButtonShown[buttonIndex] = true;
                        this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_ALLIANCE"), InGameGUIController.ContextMenuButtonAction.Alliance, SpriteNameHelper.contextMenuAllianceSpriteName, default(TimeSpan), 0, 0f);
                        GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                        buttonIndex++;
                    }
                    // Fortify needs an armour-upgradeable building that is neither upgrading nor
                    // being built and is below its max armour level, plus a tutorial in the
                    // Finished state. That is stricter than the not-Started checks elsewhere. The
                    // current armour level is passed on so SetupContextMenuButton can shift the
                    // icon and print the level in blue when it is above zero.
                    if (lastClickedBuilding.IsArmourUpgradeBuilding() && !lastClickedBuilding.IsUpgradeUnderWork() && !lastClickedBuilding.IsBuildingUnderWork() && !lastClickedBuilding.HasBuildingReachedMaxArmourLevel() && GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Finished)
                    {
                        isButtonShown[buttonIndex] = true;
                        GameResource nextArmourUpdateCost = lastClickedBuilding.GetNextArmourUpdateCost();
                        string fortifyPriceColor = string.Empty;
                        if (!GVar.Instance.user.CanAfford(nextArmourUpdateCost))
                        {
                            fortifyPriceColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
                        }
                        byte armourLevel = lastClickedBuilding.armourLevel;
                        this.SetupContextMenuButton(buttonIndex, fortifyPriceColor + nextArmourUpdateCost.amount + nextArmourUpdateCost.GetTypeNguiIcon(), TextManager.GetText("BUTTON_FORTIFY"), InGameGUIController.ContextMenuButtonAction.Reinforce, SpriteNameHelper.contextMenuReinforcementSpriteName, default(TimeSpan), armourLevel, 0f);
                        GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                        buttonIndex++;
                    }
                    // These three branches are exclusive. An idle, upgradeable building with a
                    // positive price gets Upgrade. An upgrade in progress gets Cancel plus Finish
                    // Now. A construction in progress gets Cancel plus Finish Now for the build.
                    // Cancel is skipped during the tutorial, but Finish Now is not.
                    if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.Upgrade) && lastClickedBuilding.CanBeUpgraded() && lastClickedBuilding.GetUpgradePrice() > 0 && !lastClickedBuilding.IsBuildingUnderWork())
                    {
                        // During the tutorial, Upgrade is hidden unless the tapped building is the
                        // HQ and the current step has reached
                        // D_GoBackToTheRightClickAndClickUpgradeHQ. The < comparison depends on
                        // the declared order of TutorialStep.
                        if (!(GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started && (ControllerHelper.touchClicker.GetLastClickedBuilding().buildingType != Base.BuildingType.HQ || GVar.Instance.user.tutorial.currentStep < TutorialStep.D_GoBackToTheRightClickAndClickUpgradeHQ)))
                        {
                            isButtonShown[buttonIndex] = true;
                            GameResource upgradeCost = lastClickedBuilding.GetUpgradeCost();
                            string upgradePriceColor = string.Empty;
                            if (!GVar.Instance.user.CanAfford(upgradeCost))
                            {
                                upgradePriceColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
                            }
                            // The currency tag follows the cost type: Supplies gets steelTag, and
                            // any other type gets coinsTag.
                            string upgradePriceTag = StringHelper.coinsTag;
                            if (upgradeCost.type == GameResource.ResourceType.Supplies)
                            {
                                upgradePriceTag = StringHelper.steelTag;
                            }
                            this.SetupContextMenuButton(buttonIndex, upgradePriceColor + upgradeCost.amount + upgradePriceTag, TextManager.GetText("CONTEXT_UPGRADE"), InGameGUIController.ContextMenuButtonAction.Upgrade, SpriteNameHelper.contextMenuUpgradeSpriteName, default(TimeSpan), 0, 0f);
                            GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                            buttonIndex++;
                        }
                    }
                    else if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.Upgrade) && lastClickedBuilding.IsUpgradeUnderWork() && !lastClickedBuilding.IsBuildingUnderWork())
                    {
                        if (GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started)
                        {
                            isButtonShown[buttonIndex] = true;
                            this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_CANCEL"), InGameGUIController.ContextMenuButtonAction.CancelUpgrade, SpriteNameHelper.contextMenuCancel, default(TimeSpan), 0, 0f);
                            GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                            buttonIndex++;
                        }
                        isButtonShown[buttonIndex] = true;
                        TimeSpan upgradeTimeRemaining = lastClickedBuilding.GetUpgradeTimeRemaining();
                        // The medal price is recomputed from the remaining time each time the menu
                        // is built, and the same TimeSpan drives the top timer.
                        this.SetupContextMenuButton(buttonIndex, GVar.Instance.ConvertTimeToMedals(upgradeTimeRemaining).ToString(), TextManager.GetText("CONTEXT_FINISH_NOW"), InGameGUIController.ContextMenuButtonAction.FinishUpgradeNow, SpriteNameHelper.GetCurrencyIconNameWithResourceType(GameResource.ResourceType.Medals), upgradeTimeRemaining, 0, 0f);
                        GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                        buttonIndex++;
                    }
                    else if (lastClickedBuilding.IsBuildingUnderWork())
                    {
                        if (GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started)
                        {
                            isButtonShown[buttonIndex] = true;
                            this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_CANCEL"), InGameGUIController.ContextMenuButtonAction.CancelBuild, SpriteNameHelper.contextMenuCancel, default(TimeSpan), 0, 0f);
                            GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                            buttonIndex++;
                        }
                        isButtonShown[buttonIndex] = true;
                        TimeSpan buildTimeRemaining = lastClickedBuilding.GetBuildTimeRemaining();
                        this.SetupContextMenuButton(buttonIndex, GVar.Instance.ConvertTimeToMedals(buildTimeRemaining).ToString(), TextManager.GetText("CONTEXT_FINISH_NOW"), InGameGUIController.ContextMenuButtonAction.FinishBuildNow, SpriteNameHelper.GetCurrencyIconNameWithResourceType(GameResource.ResourceType.Medals), buildTimeRemaining, 0, 0f);
                        GUIHelper.EnableBasicButtonIfNeeded(this.contextButtons[buttonIndex]);
                        buttonIndex++;
                    }
                    // Only the first supported action in this chain gets a button, checked in this
                    // order: Harvest, Train, SelectDefence, Develop, Research, SelectShoot, and
                    // finally Sell for decorations.
                    if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.Harvest))
                    {
                        isButtonShown[buttonIndex] = true;
                        this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_COLLECT"), InGameGUIController.ContextMenuButtonAction.Harvest, SpriteNameHelper.GetCurrencyIconNameWithResourceType(ControllerHelper.touchClicker.GetLastClickedBuilding().generateType), default(TimeSpan), 0, 0f);
                        // When nothing can be collected yet, the button is set to its disabled
                        // state and a timed update is flagged for one second after the game
                        // timestamp. The slot index and building id are stored alongside that
                        // flag.
                        bool canHarvest = lastClickedBuilding.CanHarvest();
                        if (!canHarvest)
                        {
                            this.doesHarvestButtonNeedTimedUpdate = true;
                            this.nextHarvestButtonUpdate = GVar.Instance.timestamp.AddSeconds(1.0);
                        }
                        this.harvestButtonIndex = buttonIndex;
                        this.harvestBuildingId = lastClickedBuilding.id;
                        GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], canHarvest);
                        buttonIndex++;
                    }
                    else if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.Train))
                    {
                        isButtonShown[buttonIndex] = true;
                        this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_TRAIN"), InGameGUIController.ContextMenuButtonAction.Train, SpriteNameHelper.contextMenuTrainSpriteName, default(TimeSpan), 0, 0f);
                        // Train, SelectDefence, Develop, Research and SelectShoot are disabled
                        // while the building is under construction. Sell for decorations is always
                        // enabled.
                        GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], !lastClickedBuilding.IsBuildingUnderWork());
                        buttonIndex++;
                    }
                    else if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.SelectDefence))
                    {
                        isButtonShown[buttonIndex] = true;
                        this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_SELECT"), InGameGUIController.ContextMenuButtonAction.SelectDefence, SpriteNameHelper.contextMenuReserveSpriteName, default(TimeSpan), 0, 0f);
                        GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], !lastClickedBuilding.IsBuildingUnderWork());
                        buttonIndex++;
                    }
                    else if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.Develop))
                    {
                        isButtonShown[buttonIndex] = true;
                        this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_DEVELOP"), InGameGUIController.ContextMenuButtonAction.Develop, SpriteNameHelper.contextMenuDevelopSpriteName, default(TimeSpan), 0, 0f);
                        GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], !lastClickedBuilding.IsBuildingUnderWork());
                        buttonIndex++;
                    }
                    else if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.Research))
                    {
                        isButtonShown[buttonIndex] = true;
                        this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_RESEARCH"), InGameGUIController.ContextMenuButtonAction.Research, SpriteNameHelper.contextMenuResearchSpriteName, default(TimeSpan), 0, 0f);
                        GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], !lastClickedBuilding.IsBuildingUnderWork());
                        buttonIndex++;
                    }
                    else if (lastClickedBuilding.DoesSupport(BuildingBase.BuildingActions.SelectShoot))
                    {
                        isButtonShown[buttonIndex] = true;
                        // SelectShoot is handled by casting the building to Tesla. The negated
                        // singleOrMultipleFlag picks the label text from GetSingleOrMultiTarget.
                        bool isMultiTarget = !((Tesla)lastClickedBuilding).singleOrMultipleFlag;
                        string singleOrMultiTarget = LocalizationHelper.GetSingleOrMultiTarget(isMultiTarget);
                        this.SetupContextMenuButton(buttonIndex, string.Empty, singleOrMultiTarget, InGameGUIController.ContextMenuButtonAction.SelectShootMode, SpriteNameHelper.contextMenuSelectShoot, default(TimeSpan), 0, 0f);
                        GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], !lastClickedBuilding.IsBuildingUnderWork());
                        buttonIndex++;
                    }
                    else if (lastClickedBuilding.isDecoration)
                    {
                        isButtonShown[buttonIndex] = true;
                        this.SetupContextMenuButton(buttonIndex, string.Empty, TextManager.GetText("CONTEXT_SELL"), InGameGUIController.ContextMenuButtonAction.SellDecoration, SpriteNameHelper.contextMenuRemoveSpriteName, default(TimeSpan), 0, 0f);
                        GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], true);
                        buttonIndex++;
                    }
                    // The four mine types share rearm handling, which applies only when the
                    // base-wide rearm price is above zero. Rearm for this mine appears when it
                    // needs rearming. RearmAll appears only when the total exceeds this mine's own
                    // cost: a total of 300 against an own cost of 100 shows both buttons, while
                    // 100 against 100 shows only Rearm.
                    if (lastClickedBuilding.buildingType == Base.BuildingType.APMine || lastClickedBuilding.buildingType == Base.BuildingType.ATMine || lastClickedBuilding.buildingType == Base.BuildingType.AAMine || lastClickedBuilding.buildingType == Base.BuildingType.EMPMine)
                    {
                        GameResource allMinesRearmingPrice = GVar.Instance.playerBase.GetAllMinesRearmingPrice();
                        if (allMinesRearmingPrice.amount > 0)
                        {
                            // Stays a freshly constructed GameResource when this mine needs no
                            // rearming, and in that case it is what the total is compared against.
                            GameResource rearmPrice = new GameResource();
                            string rearmPriceColor = string.Empty;
                            string rearmPriceTag = string.Empty;
                            if (lastClickedBuilding.needRearming)
                            {
                                rearmPrice = GVar.Instance.GetBuildingRearmCost(lastClickedBuilding.buildingType, lastClickedBuilding.level);
                                if (!GVar.Instance.user.CanAfford(rearmPrice))
                                {
                                    rearmPriceColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
                                }
                                rearmPriceTag = StringHelper.GetResourceTagFromType(rearmPrice.type);
                                isButtonShown[buttonIndex] = true;
                                this.SetupContextMenuButton(buttonIndex, rearmPriceColor + rearmPrice.amount.ToString() + rearmPriceTag, TextManager.GetText("CONTEXT_REARM"), InGameGUIController.ContextMenuButtonAction.Rearm, SpriteNameHelper.contextMenuRearmSpriteName, default(TimeSpan), 0, 0f);
                                GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], true);
                                buttonIndex++;
                            }
                            if (allMinesRearmingPrice.amount > rearmPrice.amount)
                            {
                                // The color prefix is cleared so that Rearm's red does not carry
                                // over to the RearmAll price.
                                rearmPriceColor = string.Empty;
                                if (!GVar.Instance.user.CanAfford(allMinesRearmingPrice))
                                {
                                    rearmPriceColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
                                }
                                rearmPriceTag = StringHelper.GetResourceTagFromType(allMinesRearmingPrice.type);
                                isButtonShown[buttonIndex] = true;
                                this.SetupContextMenuButton(buttonIndex, rearmPriceColor + allMinesRearmingPrice.amount.ToString() + rearmPriceTag, TextManager.GetText("CONTEXT_REARM_ALL"), InGameGUIController.ContextMenuButtonAction.RearmAll, SpriteNameHelper.contextMenuRearmAllSpriteName, default(TimeSpan), 0, 0f);
                                GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], true);
                                buttonIndex++;
                            }
                        }
                    }
                    else if (lastClickedBuilding.buildingType == Base.BuildingType.Tesla)
                    {
                        GameResource allTeslasReloadPrice = GVar.Instance.playerBase.GetAllTeslasReloadPrice();
                        if (allTeslasReloadPrice.amount > 0)
                        {
                            // Stays a freshly constructed GameResource when this Tesla is already
                            // full, and in that case it is what the total is compared against.
                            GameResource reloadPrice = new GameResource();
                            string reloadPriceColor = string.Empty;
                            string reloadPriceTag = string.Empty;
                            if (GVar.Instance.teslaLoadedAmountMax != ((Tesla)lastClickedBuilding).loadedAmount)
                            {
                                reloadPrice = GVar.Instance.GetBuildingReloadCost(lastClickedBuilding);
                                if (!GVar.Instance.user.CanAfford(reloadPrice))
                                {
                                    reloadPriceColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
                                }
                                reloadPriceTag = StringHelper.GetResourceTagFromType(reloadPrice.type);
                                isButtonShown[buttonIndex] = true;
                                this.SetupContextMenuButton(buttonIndex, reloadPriceColor + reloadPrice.amount.ToString() + reloadPriceTag, TextManager.GetText("BUBBLE_RELOAD"), InGameGUIController.ContextMenuButtonAction.Reload, SpriteNameHelper.contextMenuReloadSpriteName, default(TimeSpan), 0, (float)((Tesla)lastClickedBuilding).loadedAmount / (float)GVar.Instance.teslaLoadedAmountMax);
                                GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], true);
                                buttonIndex++;
                            }
                            if (allTeslasReloadPrice.amount > reloadPrice.amount)
                            {
                                // The red prefix is reset so that the single-reload color does not
                                // leak into the ReloadAll price.
                                reloadPriceColor = string.Empty;
                                if (!GVar.Instance.user.CanAfford(allTeslasReloadPrice))
                                {
                                    reloadPriceColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
                                }
                                reloadPriceTag = StringHelper.GetResourceTagFromType(allTeslasReloadPrice.type);
                                isButtonShown[buttonIndex] = true;
                                this.SetupContextMenuButton(buttonIndex, reloadPriceColor + allTeslasReloadPrice.amount.ToString() + reloadPriceTag, TextManager.GetText("RELOAD_ALL"), InGameGUIController.ContextMenuButtonAction.ReloadAll, SpriteNameHelper.contextMenuReloadAllSpriteName, default(TimeSpan), 0, 0f);
                                GUIHelper.UpdateBasicButtonState(this.contextButtons[buttonIndex], true);
                                buttonIndex++;
                            }
                        }
                    }
                    break;
                }
        }
        // Runs only after every slot is configured: marked slots are activated and all others
        // deactivated.
        for (int k = 0; k < this.contextButtons.Length; k++)
        {
            this.contextButtons[k].SetActive(isButtonShown[k]);
        }
        this.AdjustContextMenuButtonPositions(buttonIndex);
        // Returns true for more than five filled slots, counting Info. For example, Info + Boost +
        // Upgrade + Collect + Rearm + RearmAll gives buttonIndex 6 and returns true.
        return buttonIndex > 5;
    }

    /// <summary>
    /// Writes one slot: its top and bottom text, the action stored in buttonActions at the same
    /// index, and the icon on both sprites. Each extra decoration is then set for its own action
    /// and cleared for every other action, because a reused slot keeps whatever children were last
    /// set. The children are found by name, so each button needs "Sprite", "Background", "Label -
    /// Boost" and "Label - ArmourLevel".
    /// </summary>
    private void SetupContextMenuButton(int buttonNumber, string topText, string botText, InGameGUIController.ContextMenuButtonAction action, string spriteName, TimeSpan ts = default(TimeSpan), byte armourLevel = 0, float reloadFullness = 0f)
    {
        GUIHelper.UpdateButtonTopText(this.contextButtons[buttonNumber], topText, this.asianFontLoader.LoadCorrectAsianFont());
        GUIHelper.UpdateButtonBotText(this.contextButtons[buttonNumber], botText, this.asianFontLoader.LoadCorrectAsianFont());
        this.buttonActions[buttonNumber] = action;
        // The grey sprite child is optional; when present it gets the same icon as the normal
        // sprite.
        GUIHelper.SetSpriteNameAndSnap(this.contextButtons[buttonNumber].transform.Find("Sprite").GetComponent<UISprite>(), spriteName);
        if (this.contextButtons[buttonNumber].transform.Find("SpriteGrey") != null)
        {
            GUIHelper.SetSpriteNameAndSnap(this.contextButtons[buttonNumber].transform.Find("SpriteGrey").GetComponent<UISprite>(), spriteName);
        }
        // The three Finish Now actions get a top timer created or reinitialized from ts; all other
        // actions remove it.
        if (action == InGameGUIController.ContextMenuButtonAction.FinishBuildNow || action == InGameGUIController.ContextMenuButtonAction.FinishDestructNow || action == InGameGUIController.ContextMenuButtonAction.FinishUpgradeNow)
        {
            this.CreateOrReinitContextMenuButtonTimerText(this.contextButtons[buttonNumber], ts, "Top");
        }
        else
        {
            this.RemoveContextMenuButtonTimerIfItExists(this.contextButtons[buttonNumber], "Top");
        }
        if (action == InGameGUIController.ContextMenuButtonAction.Boost)
        {
            GUIHelper.ChangeToAsianFontIfNeeded(this.contextButtons[buttonNumber].transform.Find("Label - Boost").GetComponent<UILabel>(), this.asianFontLoader.LoadCorrectAsianFont());
            // Boost shows ts formatted by TimerHandler.GetStringFromTimeSpan with argument 1.
            // Every other action blanks this label.
            this.contextButtons[buttonNumber].transform.Find("Label - Boost").GetComponent<UILabel>().text = TimerHandler.GetStringFromTimeSpan(ts, 1);
        }
        else
        {
            this.contextButtons[buttonNumber].transform.Find("Label - Boost").GetComponent<UILabel>().text = string.Empty;
        }
        // An active boost is recognized by the Nothing action and the boost sprite together, which
        // only the active-boost branch passes. It swaps the normal sprite and background to the
        // no-press active sprite and adds a bottom timer; every other call restores the base
        // sprite and removes that timer.
        if (action == InGameGUIController.ContextMenuButtonAction.Nothing && spriteName == SpriteNameHelper.contextMenuBoostSpriteName)
        {
            this.contextButtons[buttonNumber].GetComponent<UIButton>().normalSprite = "HD_building_UI_active_noPress";
            this.contextButtons[buttonNumber].transform.Find("Background").GetComponent<UISprite>().spriteName = "HD_building_UI_active_noPress";
            this.CreateOrReinitContextMenuButtonTimerText(this.contextButtons[buttonNumber], ts, "Bot");
        }
        else
        {
            this.contextButtons[buttonNumber].GetComponent<UIButton>().normalSprite = "HD_building_button_base";
            this.contextButtons[buttonNumber].transform.Find("Background").GetComponent<UISprite>().spriteName = "HD_building_button_base";
            this.RemoveContextMenuButtonTimerIfItExists(this.contextButtons[buttonNumber], "Bot");
        }
        if (action == InGameGUIController.ContextMenuButtonAction.Reinforce)
        {
            // Reinforce sets the icon to its base position plus contextMenuButtonSpriteOffset. All
            // other actions set it back to the base position, so the offset never accumulates over
            // repeated calls.
            this.contextButtons[buttonNumber].transform.Find("Sprite").localPosition = this.contextMenuSpriteLocalPosition + this.contextMenuButtonSpriteOffset;
            if (armourLevel > 0)
            {
                this.contextButtons[buttonNumber].transform.Find("Label - ArmourLevel").GetComponent<UILabel>().text = ColorHelper.ColorToNguiHex(ColorHelper.reinforcementBlue) + armourLevel;
            }
            else
            {
                this.contextButtons[buttonNumber].transform.Find("Label - ArmourLevel").GetComponent<UILabel>().text = string.Empty;
            }
        }
        else
        {
            this.contextButtons[buttonNumber].transform.Find("Sprite").localPosition = this.contextMenuSpriteLocalPosition;
            this.contextButtons[buttonNumber].transform.Find("Label - ArmourLevel").GetComponent<UILabel>().text = string.Empty;
        }
        // Reload activates the three-part bar and fills it to reloadFullness, from 0 for empty to
        // 1 for full. Other actions hide the bar when the slot has one.
        Transform transform = this.contextButtons[buttonNumber].transform.Find("ReloadBar");
        if (action == InGameGUIController.ContextMenuButtonAction.Reload)
        {
            transform.gameObject.SetActive(true);
            UISprite[] uiSpritesOfThreePartBar = GUIHelper.GetUISpritesOfThreePartBar(transform);
            GUIHelper.SetValueForThreePartBar(uiSpritesOfThreePartBar, reloadFullness);
        }
        else if (transform != null)
        {
            transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing if the chat menu is already hidden. The flag is cleared even when chatSubMenu
    /// is null.
    /// </summary>
    public void HideChatMenu(bool withAnimation)
    {
        if (!this.chatMenuVisible)
        {
            return;
        }
        this.chatMenuVisible = false;
        if (this.chatSubMenu != null)
        {
            this.chatSubMenu.HideSubMenu(withAnimation);
        }
    }

    /// <summary>
    /// Does nothing if the chat menu is already visible; otherwise it sets the flag before asking
    /// the sub-menu to show.
    /// </summary>
    private void ShowChatMenu(bool withAnimation)
    {
        if (this.chatMenuVisible)
        {
            return;
        }
        this.chatMenuVisible = true;
        this.chatSubMenu.ShowSubMenu(withAnimation);
    }

    /// <summary>
    /// withAnimation is not used here: the panel is deactivated and moved to okCancelHidePosition
    /// at once.
    /// </summary>
    public void HideOkCancel(bool withAnimation)
    {
        if (!this.okCancelVisible)
        {
            return;
        }
        this.okCancelVisible = false;
        this.okCancelParent.SetActive(false);
        this.okCancelParent.transform.localPosition = this.okCancelHidePosition;
    }

    /// <summary>
    /// Called when the HQ is tapped. It deactivates the video panel and parks it at
    /// showVideoHidePosition, and does nothing if the panel is already hidden.
    /// </summary>
    public void HideShowVideo()
    {
        if (!this.showVideoVisible)
        {
            return;
        }
        this.showVideoVisible = false;
        this.showVideoParent.SetActive(false);
        this.showVideoParent.transform.localPosition = this.showVideoHidePosition;
    }

    /// <summary>
    /// Does not place the panel. It raises forceRefreshShowVideoPosition and activates the panel,
    /// leaving positioning to whatever reads that flag.
    /// </summary>
    public void ShowShowVideo(bool withAnimation)
    {
        if (this.showVideoVisible)
        {
            return;
        }
        this.showVideoVisible = true;
        this.forceRefreshShowVideoPosition = true;
        this.showVideoParent.SetActive(true);
    }

    /// <summary>
    /// Like ShowShowVideo: it raises forceRefreshOkCancelPosition and activates the panel, without
    /// setting its position here.
    /// </summary>
    public void ShowOkCancel(bool withAnimation)
    {
        if (this.okCancelVisible)
        {
            return;
        }
        this.okCancelVisible = true;
        this.forceRefreshOkCancelPosition = true;
        this.okCancelParent.SetActive(true);
    }

    /// <summary>
    /// Hides with animation only when the building text currently belongs to the given obstacle id,
    /// so removing an unrelated obstacle leaves the current label visible.
    /// </summary>
    public void HideBuildingTextWithAnimationIfChosenDestructable(int desId)
    {
        if (this.buildingTextObjectId == desId)
        {
            this.HideBuildingText(true);
        }
    }

    /// <summary>
    /// Fades both labels to alpha 0 over 0.4 s, or over 0.01 s without animation, so both paths go
    /// through TweenAlpha. The flag is cleared first, so a second call during the fade returns at
    /// once.
    /// </summary>
    public void HideBuildingText(bool withAnimation)
    {
        if (!this.buildingTextVisible)
        {
            return;
        }
        this.buildingTextVisible = false;
        if (withAnimation)
        {
            TweenAlpha.Begin(this.buildingTextLabel.gameObject, 0.4f, 0f);
            TweenAlpha.Begin(this.buildingLevelLabel.gameObject, 0.4f, 0f);
        }
        else
        {
            TweenAlpha.Begin(this.buildingTextLabel.gameObject, 0.01f, 0f);
            TweenAlpha.Begin(this.buildingLevelLabel.gameObject, 0.01f, 0f);
        }
    }

    /// <summary>
    /// Mirror of HideBuildingText: it fades both labels to alpha 1 over 0.4 s, or over 0.01 s
    /// without animation.
    /// </summary>
    public void ShowBuildingText(bool withAnimation)
    {
        if (this.buildingTextVisible)
        {
            return;
        }
        this.buildingTextVisible = true;
        if (withAnimation)
        {
            TweenAlpha.Begin(this.buildingTextLabel.gameObject, 0.4f, 1f);
            TweenAlpha.Begin(this.buildingLevelLabel.gameObject, 0.4f, 1f);
        }
        else
        {
            TweenAlpha.Begin(this.buildingTextLabel.gameObject, 0.01f, 1f);
            TweenAlpha.Begin(this.buildingLevelLabel.gameObject, 0.01f, 1f);
        }
    }

    /// <summary>
    /// Same guard pattern as the chat menu: the flag is cleared before the optional sub-menu is
    /// hidden.
    /// </summary>
    public void HideMessageDialog(bool withAnimation)
    {
        if (!this.messageDialogVisible)
        {
            return;
        }
        this.messageDialogVisible = false;
        if (this.messageDialog != null)
        {
            this.messageDialog.HideSubMenu(withAnimation);
        }
    }

	/// <summary>
	/// Same guard pattern: the flag is cleared, then the popup is hidden only if it exists.
	/// </summary>
	public void HideFinishWithMedalsPopup(bool withAnimation)
	{
		if (!this.finishWithMedalsVisible)
		{
			return;
		}
		this.finishWithMedalsVisible = false;
		if (this.finishWithMedalsPopup != null)
		{
			this.finishWithMedalsPopup.HideSubMenu(withAnimation);
		}
	}
}
