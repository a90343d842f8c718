/*
 * Drives a single confirmation popup in the editor. One of the Set methods fills its labels and
 * stores the pending action, and the OK button carries that action out through
 * FinishWithMedalsOkClicked. Each Set method shows the submenu and fills the topic, body and
 * button text through the font-aware text setters. It then stores actionType, which also stops the
 * same kind of popup from reopening while it is set. HandleAction passes the stored action to the
 * player base, the editor controller or the network client, and the close button clears it.
 */
using System;
using UnityEngine;

public class EditorPopup : SubMenuBase
{
    public UILabel topicTextLabel;
    public UILabel bodyTextLabel;
    public UILabel buttonTextLabel;

    /// <summary>
    /// Target of the RemoveObstacle action, set by SetRemoveObstacleAction. Update and HandleAction
    /// read its id and call InstantDesctruction on it, so it must be set whenever actionType is
    /// RemoveObstacle.
    /// </summary>
    private DestroyableBase removeDestroyable;
    public EditorController editorController;
    public Base.TerrainType terrainTypeToUnlock;

    public ActionType actionType;
    /// <summary>
    /// Second action that FinishWithMedalsOkClicked runs after actionType when it is not NONE.
    /// </summary>
    private ActionType additionalAction;

    /// <summary>
    /// TooLongInactive is also reused by the personal-break and connection-lost popups, so OK on
    /// any of them disconnects and returns to the main menu.
    /// </summary>
    public enum ActionType
    {
        NONE = 0,
        RemoveObstacle = 1,
        NotEnoughMedalsToRemove = 2,
        UnlockTheme = 3,
        ReallyExit = 4,
        ReallySave = 5,
        TooLongInactive = 6
    }

    private void Update()
    {
        // Checked every frame. Once the player base no longer returns the targeted destroyable by
        // its id, the popup closes and both actions reset. After a successful removal actionType
        // stays RemoveObstacle, so this check is what returns it to NONE once the destroyable is
        // gone.
        if (actionType == ActionType.RemoveObstacle && GVar.Instance.playerBase.GetDestroyableWithId(removeDestroyable.id) == null)
        {
            HideSubMenu(true);
            actionType = ActionType.NONE;
            additionalAction = ActionType.NONE;
        }
    }

    public void SetNewTopicText(String newText)
    {
        // Swaps the label to the Asian font first when needed, then sets the text; topic text is
        // upper-cased with the current culture.
        GUIHelper.ChangeToAsianFontIfNeeded(topicTextLabel, editorController.asianFontLoader.LoadCorrectAsianFont());
        topicTextLabel.text = newText.ToUpper();
    }

    public void SetNewBodyText(String newText)
    {
        GUIHelper.ChangeToAsianFontIfNeeded(bodyTextLabel, editorController.asianFontLoader.LoadCorrectAsianFont());
        bodyTextLabel.text = newText;
    }

    public void SetNewButtonText(String newText)
    {
        GUIHelper.ChangeToAsianFontIfNeeded(buttonTextLabel, editorController.asianFontLoader.LoadCorrectAsianFont());
        buttonTextLabel.text = newText;
    }

    public void FinishWithMedalsCloseButtonClicked()
    {
        // Closing an inactive, break or connection-lost popup still disconnects and returns to the
        // main menu. A pending theme unlock is cancelled on the controller found by the
        // GUIController tag.
        if (actionType == ActionType.TooLongInactive)
        {
            // Prevents a second disconnect and a second scheduled load while the one-second delay
            // is pending. IsInvoking and Invoke find the method by this string, so renaming
            // LoadMainMenuDelayed breaks both.
            if (!IsInvoking("LoadMainMenuDelayed"))
            {
                NetClient.Disconnect();
                Invoke("LoadMainMenuDelayed", 1f);
                GVar.lockedUserRetryCount = 0;
            }
        }
        else if (actionType == ActionType.UnlockTheme)
        {
            GameObject.FindGameObjectWithTag("GUIController").GetComponent<EditorController>().CancelThemeSwap();
        }

        HideSubMenu(true);
        actionType = ActionType.NONE;
        additionalAction = ActionType.NONE;
    }

    private void LoadMainMenuDelayed()
    {
        GVar.Instance.LoadMainMenu();
    }

    //these are receiving the button events
    public void FinishWithMedalsOkClicked()
    {
        // Hiding comes first, so the popup closes even when a level is loading and the actions are
        // skipped.
        HideSubMenu(true);

        if (Application.isLoadingLevel)
            return;

        bool isPerformed1 = false;
        bool isPerformed2 = false;

        if (HandleAction(actionType))
            isPerformed1 = true;

        if (additionalAction != ActionType.NONE)
        {
            if (HandleAction(additionalAction))
                isPerformed2 = true;
        }


        // actionType returns to NONE only when neither handler reports success. After a successful
        // RemoveObstacle or TooLongInactive it stays set, so the matching Set method keeps
        // refusing to reopen until Update or the close button clears it.
        if (!isPerformed1 && !isPerformed2)
            actionType = ActionType.NONE;

        ResetActionValues();
    }



    /// <summary>
    /// Performs one action and returns true only in two cases: a RemoveObstacle that
    /// InstantDesctruction reports as Ok, and TooLongInactive. UnlockTheme, ReallyExit and
    /// ReallySave return false even when their work is done, as do NONE and
    /// NotEnoughMedalsToRemove.
    /// </summary>
    public bool HandleAction(ActionType action)
    {
        if (action == ActionType.RemoveObstacle)
        {
            Debug.Log("Remove obstacle");

            ActionResult actionResult = removeDestroyable.InstantDesctruction();

            // NotEnoughMedals returns false with no message here; any other result besides Ok
            // falls through to false as well.
            if (actionResult == ActionResult.NotEnoughMedals)
            {
                return false;
            }
            else if (actionResult == ActionResult.Ok)
            {
                editorController.HideRemoveDestroyableButton(true);
                // The found-medals notice appears only when the destroyable yielded more than
                // zero, with the count as the text's first format argument.
                if (removeDestroyable.medalsGotFromDestroyable > 0)
                {
                    editorController.ShowWhiteNotificationText(String.Format(TextManager.GetText("YOU_FOUND_MEDALS"), removeDestroyable.medalsGotFromDestroyable));
                }
                return true;
            }
        }
        else if (action == ActionType.UnlockTheme)
        {
            ActionResult actionResult = GVar.Instance.playerBase.UnlockTerrain(terrainTypeToUnlock);

            // Lacking medals shows a notice and cancels the theme swap. On Ok the next theme
            // change time is reset before the terrain switches to the unlocked type.
            if (actionResult == ActionResult.NotEnoughMedals)
            {
                editorController.ShowWhiteNotificationText(TextManager.GetText("NOT_ENOUGH_MEDALS"));
                GameObject.FindGameObjectWithTag("GUIController").GetComponent<EditorController>().CancelThemeSwap();
            }
            else if (actionResult == ActionResult.Ok)
            {
                GameObject.FindGameObjectWithTag("GUIController").GetComponent<EditorController>().SetNextPossibleThemeChangeTimeToReasonableValue();
                GVar.Instance.playerBase.ChangeTerrain(terrainTypeToUnlock, false);
            }
        }
        else if (action == ActionType.ReallyExit)
        {
            editorController.RealExitButtonClicked();
        }
        else if (action == ActionType.ReallySave)
        {
            editorController.RealSaveMapButtonClicked();
        }
        else if (action == ActionType.TooLongInactive)
        {
            // Same guarded disconnect as the close button, so OK and close both end in the main
            // menu.
            if (!IsInvoking("LoadMainMenuDelayed"))
            {
                NetClient.Disconnect();
                Invoke("LoadMainMenuDelayed", 1f);
                GVar.lockedUserRetryCount = 0;
            }
            return true;
        }

        return false;
    }


    public void SetRemoveObstacleAction(DestroyableBase destroyable, int medalsPrice)
    {
        // Each Set method returns early when its own action is already pending, so repeated calls
        // do not re-show or relabel the popup.
        if (actionType == ActionType.RemoveObstacle)
            return;

        ShowSubMenu(true);

        SetNewTopicText(TextManager.GetText("TOPIC_REMOVE_OBSTACLE"));
        SetNewBodyText(TextManager.GetText("DESCRIPTION_REMOVE_OBSTACLE"));
        // The button shows the price followed by the medals tag; for example, 30 gives "30" plus
        // that tag.
        SetNewButtonText(medalsPrice.ToString() + StringHelper.medalsTag);

        actionType = ActionType.RemoveObstacle;
        removeDestroyable = destroyable;
    }

    public void SetNotEnoughMedalsToRemove()
    {
        if (actionType != ActionType.NotEnoughMedalsToRemove)
        {
            ShowSubMenu(true);

            SetNewTopicText(TextManager.GetText("NOT_ENOUGH_MEDALS"));
            SetNewBodyText(TextManager.GetText("NOT_ENOUGH_MEDALS_TO_REMOVE_OBSTACLE"));
            SetNewButtonText(TextManager.GetText("BUTTON_OK"));

            this.actionType = ActionType.NotEnoughMedalsToRemove;
        }
    }

    public void SetUnlockTheme(Base.TerrainType tt, int medalsPrice)
    {
        if (actionType == ActionType.UnlockTheme)
            return;

        ShowSubMenu(true);

        SetNewTopicText(TextManager.GetText("HEADER_UNLOCK_LAYOUT_THEME"));
       
        // Prices below 20 switch the body to the sale text with fixed format arguments. For
        // example, 15 shows the sale text, while 20 or more shows the theme name.
        if (medalsPrice < 20)
            SetNewBodyText(String.Format(TextManager.GetText("WINTER_LAYOUT_SALE_POPUP"), 250, 1));
        else
            SetNewBodyText(String.Format(TextManager.GetText("UNLOCK_LAYOUT_THEME"), LocalizationHelper.GetThemeName(tt)));
       
        String colorCode = String.Empty;
        // Affordability is checked against the table price for tt, not the medalsPrice argument.
        // When the user can't afford it, the NGUI colour code for negative red is prefixed so the
        // price shows in red.
        if (!GVar.Instance.user.CanAfford(new GameResource(GVar.Instance.terrainPricesInMedals[tt], GameResource.ResourceType.Medals)))
            colorCode = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
        
        SetNewButtonText(colorCode + medalsPrice.ToString() + StringHelper.medalsTag);

        actionType = ActionType.UnlockTheme;
        terrainTypeToUnlock = tt;
    }

    public void SetReallyExit()
    {
        if (actionType == ActionType.ReallyExit)
            return;

        ShowSubMenu(true);

        SetNewTopicText(TextManager.GetText("REALLY_EXIT"));
        SetNewBodyText(TextManager.GetText("DESCRIPTION_REALLY_EXIT"));
        SetNewButtonText(TextManager.GetText("BUTTON_OK"));

        actionType = ActionType.ReallyExit;
    }

    public void SetReallySave()
    {
        if (actionType == ActionType.ReallySave)
            return;

        ShowSubMenu(true);

        SetNewTopicText(TextManager.GetText("SAVE_CONFIRMATION"));
        SetNewBodyText(TextManager.GetText("DESCRIPTION_SAVE_CONFIRMATION"));
        SetNewButtonText(TextManager.GetText("BUTTON_OK"));

        actionType = ActionType.ReallySave;
    }

    public void SetTooLongInactiveAction()
    {
        if (actionType == ActionType.TooLongInactive)
            return;

        ShowSubMenu(true);

        SetNewTopicText(TextManager.GetText("STILL_THERE"));
        SetNewBodyText(TextManager.GetText("STILL_THERE_DESCRIPTION"));
        SetNewButtonText(TextManager.GetText("BUTTON_OK"));

        actionType = ActionType.TooLongInactive;

        // The early return above means this analytics event is logged only when the popup is newly
        // shown.
        FlurryAgent.LogEvent("InactiveLogout");
    }

    public void SetPersonalBreakJustActivatedAction()
    {
        // Shares TooLongInactive with the inactivity and connection-lost popups. Whichever of the
        // three appears first is not replaced by the others, and OK on any of them logs out.
        if (actionType == ActionType.TooLongInactive)
            return;

        ShowSubMenu(true);

        SetNewTopicText(TextManager.GetText("TAKE_BREAK_TOPIC"));
        SetNewBodyText(String.Format(TextManager.GetText("TAKE_BREAK_DESCRIPTION"), GVar.Instance.personalBreakTimeoutInMinutes));
        SetNewButtonText(TextManager.GetText("BUTTON_OK"));

        actionType = ActionType.TooLongInactive;
    }

    public void SetConnectionLostAction()
    {
        if (actionType == ActionType.TooLongInactive)
            return;

        ShowSubMenu(true);

        SetNewTopicText(TextManager.GetText("CONNECTION_LOST"));
        SetNewBodyText(TextManager.GetText("CONNECTION_LOST_DESCRIPTION"));
        SetNewButtonText(TextManager.GetText("BUTTON_RESTART"));

        actionType = ActionType.TooLongInactive;
    }

    /// <summary>
    /// Clears only additionalAction; FinishWithMedalsOkClicked decides separately whether
    /// actionType goes back to NONE.
    /// </summary>
    private void ResetActionValues()
    {
        additionalAction = ActionType.NONE;
    }
    
}
