/*
 * Runs the in-game HUD as a state machine built around the single `currentState` field.
 * `ChangeStateTo` hides the old state's elements, shows the new state's, and then stores the new
 * state. Server and game-event handlers here only set flags or refresh small parts of the HUD;
 * they never switch state themselves. The Android back button is debounced and then routed to the
 * close action of whatever is on top. `UpdateCoins` redraws the coin label and bar, and can start
 * a short pop effect that `ScaleBackCoins` completes.
 */
using System;
using UnityEngine;

public partial class InGameGUIController : MonoBehaviour
{
	/// <summary>
	/// Unsubscribes from the `ServerGUIBridge` events. Each call passes a fresh delegate; C#
	/// delegates for the same method on the same instance compare equal, so the fresh one can match
	/// a delegate registered earlier.
	/// </summary>
	private void OnDestroy()
	{
		ServerGUIBridge.RemoveListenerFromPlayerAndAllianceInfoReceived(new EventHandler(this.PlayerAndAllianceInfoReceived));
		ServerGUIBridge.RemoveListenerFromWarStarted(new EventHandler(this.WarStarted));
		ServerGUIBridge.RemoveListenerFromWarEnded(new EventHandler(this.WarEnded));
		ServerGUIBridge.RemoveListenerFromPlayerAllianceDataReceived(new EventHandler(this.PlayerAllianceInfoUpdated));
		ServerGUIBridge.RemoveListenerFromDailyMissionsReceived(new EventHandler(this.NewDailyMissionsReceived));
		// The achievement listener is removed only when the flag records that adding it worked.
		if (this.wasAchievementCompletedHandlerAddedSuccesfully)
		{
			GVar.Instance.achievementAgent.RemoveCompletedLister(new AchievementCompletedHandler(this.AchievementCompletedHandler));
		}
		// During teardown the player base or its event system may already be gone, so both are
		// checked before clearing listeners.
		if (GVar.Instance.playerBase != null && GVar.Instance.playerBase.gameEventSystem != null)
		{
			GVar.Instance.playerBase.gameEventSystem.ClearListenersOnInGameGUIDestroy();
		}
	}

	/// <summary>
	/// Presses within 0.5 s of the last accepted one are ignored, using unscaled real time.
	/// Example: a press accepted at 10.0 blocks a press at 10.3 (10.5 &gt; 10.3), while a press at
	/// 10.6 goes through. After that, the tutorial info panel wins, then a pending medals popup,
	/// then the current state's close action.
	/// </summary>
	private void ProcessAndroidBackButton()
	{
		if (this.lastBackButtonClickTime + 0.5f > Time.realtimeSinceStartup)
		{
			return;
		}
		// The timestamp moves only for accepted presses, so a burst of presses cannot keep pushing
		// the window forward.
		this.lastBackButtonClickTime = Time.realtimeSinceStartup;
		// An open tutorial step takes the back press ahead of any submenu, even when a menu state
		// is active.
		if (this.tutorialSubMenu.tutorialStepInfoObject.activeSelf)
		{
			this.tutorialSubMenu.HandleAndroidBackButton();
		}
		else if (this.finishWithMedalsPopup.actionType != FinishWithMedalsPopup.ActionType.None)
		{
			// A medals popup with a pending action is closed before the state's own menu.
			this.finishWithMedalsPopup.FinishWithMedalsCloseButtonClicked();
		}
		else
		{
			// Each state maps to the close action of its own submenu. Battle, Editor and Nothing
			// are ignored, as is any state with no case here, such as TutorialFakeBattle and
			// DebugButtons.
			switch (this.currentState)
			{
			case InGameGUIController.InGameGUIState.Achievements:
				this.achievementsSubMenu.CloseAchievementsButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Alliance:
				this.allianceSubMenu.CloseAlliance();
				break;
			case InGameGUIController.InGameGUIState.AllianceWar:
				this.allianceWarSubMenu.HandleAndroidBackButton();
				break;
			case InGameGUIController.InGameGUIState.AllianceInfo:
				this.allianceInfoSubMenu.CloseAllianceInfo();
				break;
			case InGameGUIController.InGameGUIState.Announcement:
				this.announcementSubMenu.CloseAndClaimIfNeeded();
				break;
			case InGameGUIController.InGameGUIState.Basic:
				// In Basic the back button toggles the exit dialog, so a second press closes it
				// again.
				if (this.androidExitDialog.activeSelf)
				{
					this.androidExitDialog.SetActive(false);
				}
				else
				{
					// The quit dialog is set up before it is activated, so it is filled in when it
					// appears.
					this.SetupQuitDialog();
					this.androidExitDialog.SetActive(true);
				}
				break;
			// Back presses do nothing during a battle.
			case InGameGUIController.InGameGUIState.Battle:
				break;
			case InGameGUIController.InGameGUIState.BattleLog:
				this.attackDefenceLogSubMenu.CloseAttackLogButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.BuildingInfo:
				this.infoBuildingSubMenu.CloseBuildingInfo();
				break;
			case InGameGUIController.InGameGUIState.BuildingUpgrade:
				this.buildingUpgradeSubmenu.CloseBuildingUpgrade();
				break;
			case InGameGUIController.InGameGUIState.Credits:
				this.creditsSubMenu.CloseCreditsButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.DailyTasks:
				this.dailyTasksSubMenu.CloseDailyTasksButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Develop:
				this.techCenterSubMenu.TechCenterCloseButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.DiscountInfo:
				this.discountSubMenu.CloseDiscountClicked();
				break;
			case InGameGUIController.InGameGUIState.Editor:
				break;
			case InGameGUIController.InGameGUIState.FacebookLike:
				this.facebookLikeSubMenu.CloseFacebookLikeDialog();
				break;
			case InGameGUIController.InGameGUIState.FindMatch:
				this.findMatchSubMenu.FindMatchCloseButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Friends:
				this.friendsSubMenu.CloseFriendsButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.LevelUp:
				this.levelUpSubMenu.CloseLevelUpButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Nothing:
				break;
			case InGameGUIController.InGameGUIState.RankTimer:
				this.rankTimerSubMenu.CloseRankTimerButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Reinforce:
				this.buildingReinforcementSubMenu.CloseBuildingReinforceButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Replay:
				this.replaySubMenu.ReturnToBaseButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Research:
				this.researchCenterSubMenu.CloseResearchCenterButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.SelectDefenceUnit:
				this.selectDefenceUnitSubMenu.SelectDefenceUnitCloseButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Settings:
				this.settingsSubMenu.CloseSettingsButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.Shop:
				this.shopSubMenu.HandleAndroidBackButton();
				break;
			case InGameGUIController.InGameGUIState.TopList:
				this.topListSubmenu.HandleAndroidBackButton();
				break;
			case InGameGUIController.InGameGUIState.TrainInfantry:
				this.trainSubMenu.TrainCloseButtonClicked();
				break;
			case InGameGUIController.InGameGUIState.WarStartedEnded:
				this.warStartedEndedSubMenu.CloseWarStartedEnded();
				break;
			case InGameGUIController.InGameGUIState.WatchVideo:
				this.watchVideoSubMenu.CloseWatchVideoDialog();
				break;
			// While visiting another base, back returns to the player's own base.
			case InGameGUIController.InGameGUIState.VisitOtherBase:
				this.BackToBaseButtonClicked();
				break;
			}
		}
	}

	/// <summary>
	/// Raises a flag instead of updating widgets directly. The global `showWarMasterPopup` request
	/// is consumed here by clearing it, so it becomes one `showWarmasterSubMenu` request even if a
	/// second handler fires later.
	/// </summary>
	private void PlayerAndAllianceInfoReceived()
	{
		this.updatePlayerAndAlliance = true;
		if (ServerGUIBridge.showWarMasterPopup)
		{
			this.showWarmasterSubMenu = true;
			ServerGUIBridge.showWarMasterPopup = false;
		}
	}

	/// <summary>
	/// Same logic as `PlayerAndAllianceInfoReceived`. Whichever of the two sees
	/// `showWarMasterPopup` first clears it.
	/// </summary>
	private void PlayerAllianceInfoUpdated()
	{
		this.updatePlayerAndAlliance = true;
		if (ServerGUIBridge.showWarMasterPopup)
		{
			this.showWarmasterSubMenu = true;
			ServerGUIBridge.showWarMasterPopup = false;
		}
	}

	/// <summary>
	/// `WarStarted` and `WarEnded` set the same flag and differ only in their log text.
	/// </summary>
	private void WarStarted()
	{
		UnityEngine.Debug.Log("War started!");
		this.warSituationChanged = true;
	}

	private void WarEnded()
	{
		UnityEngine.Debug.Log("War ended!");
		this.warSituationChanged = true;
	}

	/// <summary>
	/// Only records that missions arrived; no UI is touched here.
	/// </summary>
	private void NewDailyMissionsReceived()
	{
		this.newDailyMissionsReceived = true;
	}

	/// <summary>
	/// Refreshes the context menu items first. It then adds a one-time bubble if this item is
	/// listed for one, and unlocks the editor and daily-task buttons when the HQ is level 3 or
	/// higher and the player is viewing their own HQ. These buttons are only ever switched on here,
	/// never off.
	/// </summary>
	private void GameEventHappened(int itemId)
	{
		this.UpdateContextMenuItems();
		if (GVar.Instance.user.DoesOneTimeBubbleListContain(itemId))
		{
			// The bubble is anchored at the world position of the building view's child named by
			// `GVar.Instance.GUITarget`. The same id also looks up the building's data on the
			// player base.
			this.SetupBubbleToBuilding(ControllerHelper.touchClicker.GetBuildingWithId(itemId).transform.FindChild(GVar.Instance.GUITarget).position, GVar.Instance.playerBase.GetBuildingWithId(itemId));
		}
		if (GVar.Instance.playerBase.GetHQ().level >= 3 && this.editorButton != null && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
		{
			this.editorButton.SetActive(true);
		}
		if (GVar.Instance.playerBase.GetHQ().level >= 3 && this.dailyTasksButton != null && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
		{
			this.dailyTasksButton.SetActive(true);
		}
		// Level-up notifications are checked only on the player's own HQ, not while visiting.
		if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
		{
			this.CheckIfWeShouldShowLevelUpNotifications();
		}
	}

	/// <summary>
	/// Closes the context menu only when the destroyed object is the one last selected. Example: if
	/// the last clicked destructable has id 42, destroying 42 hides the menu, while destroying 17
	/// does nothing.
	/// </summary>
	private void GameEventDestruction(int destructableId)
	{
		if (ControllerHelper.touchClicker.GetLastHitType() == TouchClicker.SelectedType.Destructable && ControllerHelper.touchClicker.GetLastClickedDestroyable() != null && destructableId == ControllerHelper.touchClicker.GetLastClickedDestroyable().id)
		{
			this.HideContextMenu(true);
		}
	}

	/// <summary>
	/// Unit training and card development both only ask for the building's text position to be
	/// rechecked.
	/// </summary>
	private void UnitTrainingCompleted(int buildingId)
	{
		this.RecheckBuildingTextPositionIfNeeded(buildingId);
	}

	private void CardDevelopCompleted(int buildingId)
	{
		this.RecheckBuildingTextPositionIfNeeded(buildingId);
	}

	/// <summary>
	/// Same-state requests return at once, so nothing is hidden and shown again. A pending
	/// `DelayedShowEditor` invoke is cancelled by name before switching.
	/// </summary>
	public void ChangeStateTo(InGameGUIController.InGameGUIState newState)
	{
		if (this.currentState == newState)
		{
			UnityEngine.Debug.Log(base.name + " not changed, because newState is same!");
			return;
		}
		base.CancelInvoke("DelayedShowEditor");
		if (this.contextMenuVisible)
		{
			this.HideContextMenu(true);
			// When Shop, Achievements or LevelUp hides a visible context menu, the flag remembers
			// that it should come back later.
			if (newState == InGameGUIController.InGameGUIState.Shop || newState == InGameGUIController.InGameGUIState.Achievements || newState == InGameGUIController.InGameGUIState.LevelUp)
			{
				this.didShopHideContextMenu = true;
			}
		}
		// Example: the context menu is open and Shop is chosen, so the menu is hidden and the flag
		// is set. Going back to Basic clears the flag and shows the menu again. If Shop moves on
		// to another state first, the flag stays set until Basic is reached.
		if (newState == InGameGUIController.InGameGUIState.Basic && this.didShopHideContextMenu)
		{
			this.didShopHideContextMenu = false;
			this.ShowContextMenu(true);
		}
		this.HideChatMenu(true);
		// Hiding must use the old `currentState`, which is why the assignment comes after
		// `ShowElements`. Assigning it first would hide the state being opened.
		this.HideElements(this.currentState, true);
		this.ShowElements(newState, true, false);
		this.currentState = newState;
		// Records when the HUD last returned to Basic.
		if (this.currentState == InGameGUIController.InGameGUIState.Basic)
		{
			this.lastBasicUiStateTimeStamp = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Unlike `ChangeStateTo`, this switches even to the same state. It skips the context menu,
	/// chat and timestamp handling, runs no animations, and passes `forcePopulate` as true so some
	/// submenus rebuild their content.
	/// </summary>
	public void ForceChangeStateToWithOutAnimation(InGameGUIController.InGameGUIState newState)
	{
		this.HideElements(this.currentState, false);
		this.ShowElements(newState, false, true);
		this.currentState = newState;
	}

	public InGameGUIController.InGameGUIState GetCurrentState()
	{
		return this.currentState;
	}

	/// <summary>
	/// Each state's submenu is hidden only if its reference is set. Basic slides the HUD frames out
	/// only when animating. States without a case, such as Nothing or Editor, hide nothing.
	/// </summary>
	private void HideElements(InGameGUIController.InGameGUIState stateToHide, bool withAnimation)
	{
		switch (stateToHide)
		{
		case InGameGUIController.InGameGUIState.Nothing:
		case InGameGUIController.InGameGUIState.Editor:
		case InGameGUIController.InGameGUIState.TutorialFakeBattle:
		case InGameGUIController.InGameGUIState.DebugButtons:
			break;
		case InGameGUIController.InGameGUIState.Basic:
			if (withAnimation)
			{
				this.topMid.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.topRightCorner.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.topLeftCorner.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.DoBottomCorners(false);
			}
			// In VisitHq mode the visit HUD animates out whether or not `withAnimation` is set.
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq && this.visitOtherHud != null)
			{
				this.visitOtherHud.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
			}
			break;
		case InGameGUIController.InGameGUIState.Shop:
			if (this.shopSubMenu != null)
			{
				this.shopSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.TrainInfantry:
			if (this.trainSubMenu != null)
			{
				this.trainSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Battle:
			if (this.battleSubMenu != null)
			{
				this.battleSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.BuildingInfo:
			if (this.infoBuildingSubMenu != null)
			{
				this.infoBuildingSubMenu.HideSubMenu(withAnimation);
			}
			break;
		// If the player is still in VisitHq mode, the visit HUD animates out. Otherwise it is
		// switched off at once.
		case InGameGUIController.InGameGUIState.VisitOtherBase:
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq)
			{
				if (this.visitOtherHud != null)
				{
					this.visitOtherHud.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				}
			}
			else if (this.visitOtherHud != null)
			{
				this.visitOtherHud.SetActive(false);
			}
			break;
		case InGameGUIController.InGameGUIState.BuildingUpgrade:
			if (this.buildingUpgradeSubmenu != null)
			{
				this.buildingUpgradeSubmenu.HideSubMenu(withAnimation);
			}
			break;
		// Leaving FindMatch also turns off the offers UI and switches the main camera back on.
		case InGameGUIController.InGameGUIState.FindMatch:
			if (this.findMatchSubMenu != null)
			{
				this.findMatchSubMenu.HideSubMenu(withAnimation);
				Offers.deactivateOffersUI();
				ControllerHelper.mainCamera.enabled = true;
			}
			break;
		case InGameGUIController.InGameGUIState.SelectDefenceUnit:
			if (this.selectDefenceUnitSubMenu != null)
			{
				this.selectDefenceUnitSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Develop:
			if (this.techCenterSubMenu != null)
			{
				this.techCenterSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Alliance:
			if (this.allianceSubMenu != null)
			{
				this.allianceSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.AllianceWar:
			if (this.allianceWarSubMenu != null)
			{
				this.allianceWarSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Achievements:
			if (this.achievementsSubMenu != null)
			{
				this.achievementsSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.TopList:
			if (this.topListSubmenu != null)
			{
				this.topListSubmenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.BattleLog:
			if (this.attackDefenceLogSubMenu != null)
			{
				this.attackDefenceLogSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.WarStartedEnded:
			if (this.warStartedEndedSubMenu != null)
			{
				this.warStartedEndedSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Settings:
			if (this.settingsSubMenu != null)
			{
				this.settingsSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Friends:
			if (this.friendsSubMenu != null)
			{
				this.friendsSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Replay:
			if (this.replaySubMenu != null)
			{
				this.replaySubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Credits:
			if (this.creditsSubMenu != null)
			{
				this.creditsSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.RankTimer:
			if (this.rankTimerSubMenu != null)
			{
				this.rankTimerSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.AllianceInfo:
			if (this.allianceInfoSubMenu != null)
			{
				this.allianceInfoSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.LevelUp:
			if (this.levelUpSubMenu != null)
			{
				this.levelUpSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.WatchVideo:
			if (this.watchVideoSubMenu != null)
			{
				this.watchVideoSubMenu.HideSubMenu(withAnimation);
				// The black veil fades out with animation, whatever `withAnimation` says.
				this.HideBlackVeil(true);
			}
			break;
		case InGameGUIController.InGameGUIState.DiscountInfo:
			if (this.discountSubMenu != null)
			{
				this.discountSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.FacebookLike:
			if (this.facebookLikeSubMenu != null)
			{
				this.facebookLikeSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Announcement:
			if (this.announcementSubMenu != null)
			{
				this.announcementSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Reinforce:
			if (this.buildingReinforcementSubMenu != null)
			{
				this.buildingReinforcementSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.DailyTasks:
			if (this.dailyTasksSubMenu != null)
			{
				this.dailyTasksSubMenu.HideSubMenu(withAnimation);
			}
			break;
		case InGameGUIController.InGameGUIState.Research:
			if (this.researchCenterSubMenu != null)
			{
				this.researchCenterSubMenu.HideSubMenu(withAnimation);
			}
			break;
		}
	}

	/// <summary>
	/// `reverse` is passed straight to both corner animators. `ShowElements` uses true to bring the
	/// corners in, and the hide paths use false.
	/// </summary>
	private void DoBottomCorners(bool reverse)
	{
		this.botRightCorner.GetComponent<UIFrameAnimator>().StartAnimation(reverse, 1f, 0f);
		this.botLeftCorner.GetComponent<UIFrameAnimator>().StartAnimation(reverse, 1f, 0f);
	}

	/// <summary>
	/// Opens the video dialog only while today's count is below the daily cap. Example: with a cap
	/// of 5, a count of 4 opens it and 5 does nothing.
	/// </summary>
	public void ShowWatchVideo()
	{
		if (GVar.Instance.user.videosWatchedToday < GVar.Instance.maxVideosPerDay)
		{
			this.ChangeStateTo(InGameGUIController.InGameGUIState.WatchVideo);
		}
	}

	/// <summary>
	/// Returns to Basic only if the video dialog is current, so it never closes another menu.
	/// </summary>
	public void HideWatchVideo()
	{
		if (this.currentState == InGameGUIController.InGameGUIState.WatchVideo)
		{
			this.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
		}
	}

	/// <summary>
	/// Unlike `HideElements`, submenu references are not null-checked here. Most states also show
	/// the black veil. Basic hides it instead, and Battle, VisitOtherBase, FindMatch, Replay and
	/// Credits leave it alone.
	/// </summary>
	private void ShowElements(InGameGUIController.InGameGUIState stateToShow, bool withAnimation, bool forcePopulate = false)
	{
		switch (stateToShow)
		{
		case InGameGUIController.InGameGUIState.Nothing:
		case InGameGUIController.InGameGUIState.Editor:
		case InGameGUIController.InGameGUIState.TutorialFakeBattle:
		case InGameGUIController.InGameGUIState.DebugButtons:
			break;
		case InGameGUIController.InGameGUIState.Basic:
			// Outside VisitHq, Basic either animates the five HUD frames in or snaps them to their
			// stored show positions.
			if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.VisitHq)
			{
				if (withAnimation)
				{
					this.topMid.GetComponent<UIFrameAnimator>().StartAnimation(true, 1f, 0f);
					this.topRightCorner.GetComponent<UIFrameAnimator>().StartAnimation(true, 1f, 0f);
					this.topLeftCorner.GetComponent<UIFrameAnimator>().StartAnimation(true, 1f, 0f);
					this.DoBottomCorners(true);
				}
				else
				{
					this.topMid.transform.localPosition = this.topMidShowPosition;
					this.topRightCorner.transform.localPosition = this.topRightCornerShowPosition;
					this.topLeftCorner.transform.localPosition = this.topLeftCornerShowPosition;
					this.botRightCorner.transform.localPosition = this.botRightCornerShowPosition;
					this.botLeftCorner.transform.localPosition = this.botLeftCornerShowPosition;
				}
			}
			// In VisitHq the visit HUD animates in instead of the player's own frames.
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq && this.visitOtherHud != null)
			{
				this.visitOtherHud.GetComponent<UIFrameAnimator>().StartAnimation(true, 1f, 0f);
			}
			this.HideBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Shop:
			this.shopSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.TrainInfantry:
			this.trainSubMenu.ShowSubMenu(withAnimation);
			// `forcePopulate` is true only when called from `ForceChangeStateToWithOutAnimation`.
			if (forcePopulate)
			{
				this.trainSubMenu.ForcePopulateSubMenu();
			}
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Battle:
			this.battleSubMenu.ShowSubMenu(withAnimation);
			// A battle slides the HUD frames out only when animating and only if all five frames
			// exist.
			if (withAnimation && this.topMid != null && this.topRightCorner != null && this.topLeftCorner != null && this.botRightCorner != null && this.botLeftCorner != null)
			{
				this.topMid.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.topRightCorner.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.topLeftCorner.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.DoBottomCorners(false);
			}
			break;
		case InGameGUIController.InGameGUIState.BuildingInfo:
			this.infoBuildingSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.VisitOtherBase:
			if (this.visitOtherHud != null)
			{
				this.visitOtherHud.SetActive(true);
			}
			// The player's own frames snap to their hide positions at once, whatever
			// `withAnimation` says, while the visit HUD animates in.
			this.topMid.transform.localPosition = this.topMidHidePosition;
			this.topRightCorner.transform.localPosition = this.topRightCornerHidePosition;
			this.topLeftCorner.transform.localPosition = this.topLeftCornerHidePosition;
			this.botRightCorner.transform.localPosition = this.botRightCornerHidePosition;
			this.botLeftCorner.transform.localPosition = this.botLeftCornerHidePosition;
			if (this.visitOtherHud != null)
			{
				this.visitOtherHud.GetComponent<UIFrameAnimator>().StartAnimation(true, 1f, 0f);
			}
			break;
		case InGameGUIController.InGameGUIState.BuildingUpgrade:
			this.buildingUpgradeSubmenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.FindMatch:
			this.findMatchSubMenu.ShowSubMenu(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.SelectDefenceUnit:
			this.selectDefenceUnitSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Develop:
			this.techCenterSubMenu.ShowSubMenu(withAnimation);
			if (forcePopulate)
			{
				this.techCenterSubMenu.ForcePopulateSubMenu();
			}
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Alliance:
			this.allianceSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.AllianceWar:
			this.allianceWarSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Achievements:
			this.achievementsSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.TopList:
			this.topListSubmenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.BattleLog:
			this.attackDefenceLogSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.WarStartedEnded:
			this.warStartedEndedSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Settings:
			this.settingsSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Friends:
			this.friendsSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Replay:
			this.replaySubMenu.ShowSubMenu(withAnimation);
			if (withAnimation)
			{
				this.topMid.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.topRightCorner.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.topLeftCorner.GetComponent<UIFrameAnimator>().StartAnimation(false, 1f, 0f);
				this.DoBottomCorners(false);
			}
			break;
		case InGameGUIController.InGameGUIState.Credits:
			this.creditsSubMenu.ShowSubMenu(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.RankTimer:
			this.rankTimerSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.AllianceInfo:
			this.allianceInfoSubMenu.ShowSubMenu(withAnimation);
			if (forcePopulate)
			{
				this.allianceInfoSubMenu.ForcePopulateSubMenu();
			}
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.LevelUp:
			this.levelUpSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			// The level-up particle holder is switched off when the level-up menu opens.
			if (this.levelUpParticleHolder != null)
			{
				this.levelUpParticleHolder.SetActive(false);
			}
			break;
		case InGameGUIController.InGameGUIState.DiscountInfo:
			this.discountSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.FacebookLike:
			this.facebookLikeSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Announcement:
			this.announcementSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.WatchVideo:
			this.watchVideoSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Reinforce:
			this.buildingReinforcementSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.DailyTasks:
			this.dailyTasksSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		case InGameGUIController.InGameGUIState.Research:
			this.researchCenterSubMenu.ShowSubMenu(withAnimation);
			this.ShowBlackVeil(withAnimation);
			break;
		}
	}

	/// <summary>
	/// Expects three children with these exact names under `barParent`, returned in order 1, 2, 3.
	/// If one is missing, `Transform.Find` returns null and the `GetComponent` call throws.
	/// </summary>
	private UISprite[] GetUISpritesOfThreePartBar(Transform barParent)
	{
		return new UISprite[]
		{
			barParent.Find("Foreground - 1").GetComponent<UISprite>(),
			barParent.Find("Foreground - 2").GetComponent<UISprite>(),
			barParent.Find("Foreground - 3").GetComponent<UISprite>()
		};
	}

	/// <summary>
	/// The bar fill is computed as a float ratio. For example, 250 of 1000 gives 0.25. If
	/// `maxAmount` is 0, float division gives Infinity or NaN rather than throwing.
	/// </summary>
	private void UpdateCoins(int amount, int maxAmount, bool showEffect)
	{
		this.coinLabel.text = StringHelper.GetSpaceToResourceAmount(amount.ToString());
		// The font is switched before the text is set, so the localized prefix renders in the
		// right font.
		GUIHelper.ChangeToAsianFontIfNeeded(this.coinMaxLabel, this.asianFontLoader.LoadCorrectAsianFont());
		this.coinMaxLabel.text = TextManager.GetText("MAX_COLON") + StringHelper.GetSpaceToResourceAmount(maxAmount.ToString());
		GUIHelper.SetValueForThreePartBar(this.GetUISpritesOfThreePartBar(this.coinSliderParent), (float)amount / (float)maxAmount);
		if (showEffect)
		{
			// iTween keeps a component on the object while it tweens, so this check skips a new
			// pop while one is running. Without it, scaling to 1.3 times an already enlarged scale
			// would compound.
			if (this.coinLabel.GetComponent<iTween>() == null)
			{
				// When the label's tween finishes, iTween calls `ScaleBackCoins` by name on this
				// object, so that method must keep its name and stay public. The icon's tween has
				// no callback and is reset by the same call.
				iTween.ScaleTo(this.coinLabel.gameObject, iTween.Hash(new object[]
				{
					"scale",
					1.3f * this.coinLabel.transform.localScale,
					"time",
					0.15f,
					"oncomplete",
					"ScaleBackCoins",
					"oncompletetarget",
					base.gameObject
				}));
				iTween.ScaleTo(this.coinIcon.gameObject, iTween.Hash(new object[]
				{
					"scale",
					1.3f * this.coinIcon.transform.localScale,
					"time",
					0.15f
				}));
			}
			// A clone of the template effect is made at the template's position and rotation, then
			// activated so it shows even if the template is inactive.
			GameObject gameObject = UnityEngine.Object.Instantiate(this.coinParticleEffect, this.coinParticleEffect.transform.position, this.coinParticleEffect.transform.rotation) as GameObject;
			gameObject.SetActive(true);
			// The sound is skipped when no sound manager exists.
			if (ControllerHelper.soundManager != null)
			{
				ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.CollectResources, -1);
			}
		}
	}

	/// <summary>
	/// Restores the label to `resourceLabelsOriginalScale` and the icon to `Vector3.one` over 0.15
	/// s, using these fixed values rather than the scales recorded before the pop.
	/// </summary>
	public void ScaleBackCoins()
	{
		iTween.ScaleTo(this.coinLabel.gameObject, iTween.Hash(new object[]
		{
			"scale",
			this.resourceLabelsOriginalScale,
			"time",
			0.15f
		}));
		iTween.ScaleTo(this.coinIcon.gameObject, iTween.Hash(new object[]
		{
			"scale",
			Vector3.one,
			"time",
			0.15f
		}));
	}
}
