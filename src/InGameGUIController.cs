/*
 * Drives the in-game HUD for this partial controller class. DelayedStart is a coroutine that waits
 * a few frames and then runs setup in a set order: it records the panels' show positions,
 * initialises each assigned submenu, hides every panel, fills the player labels, hooks base
 * events, and opens the panel for the current map mode. It ends by setting isDelayedStartDone.
 * Update does nothing until that flag is set. After that it compares cached amounts with the user
 * and base values to refresh labels only on change, keeps the world-anchored OK/Cancel and video
 * panels on their targets, and opens queued popups one at a time.
 */
using System.Collections;
using UnityEngine;

public partial class InGameGUIController : MonoBehaviour
{
    /// <summary>
    /// Coroutine, so it has to be started with StartCoroutine. It forces a garbage collection and
    /// then waits two frames before reading the camera, the scene or the user data, so it runs
    /// after the other objects have had their own start-up frames.
    /// </summary>
    public IEnumerator DelayedStart()

    {

        System.GC.Collect();
        yield return null;
        yield return null;

        // The isometric camera component is looked for only on the main camera's parent. If the
        // camera has no parent, isometricCameraJalvovik keeps whatever value it already had.
        if (ControllerHelper.mainCamera.transform.parent != null)
        {
            isometricCameraJalvovik = ControllerHelper.mainCamera.transform.parent.GetComponent<IsometricCameraJalvovik>();
        }

        /*
		* If a spawn point of the UI is not visible on the screen in the editor it means
		* it was moved out of way but it has to be in its original spawn point when play
		* starts. This method saves the position of all spawn points into "show"
		* position variables to be able to move them back there later.
		*/

        if (topMid != null)
        {
            topMidShowPosition = topMid.transform.localPosition;
        }

        if (topRightCorner != null)
        {
            topRightCornerShowPosition = topRightCorner.transform.localPosition;
        }

        if (topLeftCorner != null)
        {
            topLeftCornerShowPosition = topLeftCorner.transform.localPosition;
        }

        if (botRightCorner != null)
        {
            botRightCornerShowPosition = botRightCorner.transform.localPosition;
        }

        if (contextMenuParent != null)
        {
            contextMenuShowPosition = contextMenuParent.transform.localPosition;
        }

        if (okCancelParent != null)
        {
            okCancelShowPosition = okCancelParent.transform.localPosition;
        }

        if (showVideoParent != null)
        {
            showVideoShowPosition = showVideoParent.transform.localPosition;
        }

        // Each submenu gets Init only if it is assigned in the scene. This all happens before the
        // hide calls and state changes further down, so an unassigned submenu is simply skipped
        // rather than failing here.
        if (shopSubMenu != null)
        {
            shopSubMenu.Init();
        }

        if (trainSubMenu != null)
        {
            trainSubMenu.Init();
        }

        if (messageDialog != null)
        {
            messageDialog.Init();
        }

        if (battleSubMenu != null)
        {
            battleSubMenu.Init();
        }

        if (infoBuildingSubMenu != null)
        {
            infoBuildingSubMenu.Init();
        }

        if (buildingUpgradeSubmenu != null)
        {
            buildingUpgradeSubmenu.Init();
        }

        if (findMatchSubMenu != null)
        {
            findMatchSubMenu.Init();
        }

        if (selectDefenceUnitSubMenu != null)
        {
            selectDefenceUnitSubMenu.Init();
        }

        if (techCenterSubMenu != null)
        {
            techCenterSubMenu.Init();
        }

        if (allianceSubMenu != null)
        {
            allianceSubMenu.Init();
        }

        if (allianceWarSubMenu != null)
        {
            allianceWarSubMenu.Init();
        }

        if (achievementsSubMenu != null)
        {
            achievementsSubMenu.Init();
        }

        if (tutorialSubMenu != null)
        {
            tutorialSubMenu.Init();
        }

        if (finishWithMedalsPopup != null)
        {
            finishWithMedalsPopup.Init();
        }

        if (chatSubMenu != null)
        {
            chatSubMenu.Init();
        }

        if (topListSubmenu != null)
        {
            topListSubmenu.Init();
        }

        if (attackDefenceLogSubMenu != null)
        {
            attackDefenceLogSubMenu.Init();
        }

        if (warStartedEndedSubMenu != null)
        {
            warStartedEndedSubMenu.Init();
        }

        if (settingsSubMenu != null)
        {
            settingsSubMenu.Init();
        }

        if (friendsSubMenu != null)
        {
            friendsSubMenu.Init();
        }

        if (replaySubMenu != null)
        {
            replaySubMenu.Init();
        }

        if (creditsSubMenu != null)
        {
            creditsSubMenu.Init();
        }

        if (rankTimerSubMenu != null)
        {
            rankTimerSubMenu.Init();
        }

        if (allianceInfoSubMenu != null)
        {
            allianceInfoSubMenu.Init();
        }

        if (levelUpSubMenu != null)
        {
            levelUpSubMenu.Init();
        }

        if (buildingReinforcementSubMenu != null)
        {
            buildingReinforcementSubMenu.Init();
        }

        if (discountSubMenu != null)
        {
            discountSubMenu.Init();
        }

        if (facebookLikeSubMenu != null)
        {
            facebookLikeSubMenu.Init();
        }

        if (announcementSubMenu != null)
        {
            announcementSubMenu.Init();
        }

        if (watchVideoSubMenu != null)
        {
            watchVideoSubMenu.Init();
        }
        
        if (dailyTasksSubMenu != null)
        {
            dailyTasksSubMenu.Init();
        }
        
        if (researchCenterSubMenu != null)
        {
            researchCenterSubMenu.Init();
        }

        if (blackVeilParent != null)
        {
            // Caches the veil's sprite and its starting colour, so the veil's tint can be compared
            // with or returned to its scene value later. The child is found by its exact name, so
            // renaming that child in the scene makes Find return null and GetComponent throw.
            blackVeilSprite = blackVeilParent.transform.Find("Sprite (white_16x16_transparency)").GetComponent<UISprite>();

            blackVeilStartColor = blackVeilSprite.color;
        }

        if (cinematicBarsParent != null)
        {
            // Both bar sprites are looked up by child name. Only the top bar's colour is stored,
            // and it stands in as the start colour for both bars.
            cinematicBarTopUISprite = cinematicBarsParent.transform.FindChild("Top").GetComponent<UISprite>();
            cinematicBarBottomUISprite = cinematicBarsParent.transform.FindChild("Bottom").GetComponent<UISprite>();

            if (cinematicBarTopUISprite != null)
            {
                cinematicBarsStartColor = cinematicBarTopUISprite.color;
            }
        }

        // Localises the labels first, then hides every state's panels without the animated path
        // (false). This leaves the HUD empty until ChangeStateTo below shows the right one.
        LocalizeAllElementsNeeded();

        HideElements(InGameGUIState.Basic, false);
        HideElements(InGameGUIState.Shop, false);
        HideElements(InGameGUIState.TrainInfantry, false);
        HideElements(InGameGUIState.Battle, false);
        HideElements(InGameGUIState.BuildingInfo, false);
        HideElements(InGameGUIState.BuildingUpgrade, false);

        // The find-match panel is also snapped hidden through its frame animator, which needs a
        // UIFrameAnimator on targetParent.
        if (findMatchSubMenu != null && findMatchSubMenu.targetParent != null)
        {
            findMatchSubMenu.targetParent.GetComponent<UIFrameAnimator>().DoFastHide();
        }

        HideElements(InGameGUIState.SelectDefenceUnit, false);
        HideElements(InGameGUIState.Develop, false);
        HideElements(InGameGUIState.Alliance, false);
        HideElements(InGameGUIState.AllianceWar, false);
        HideElements(InGameGUIState.Achievements, false);
        HideElements(InGameGUIState.TopList, false);
        HideElements(InGameGUIState.WarStartedEnded, false);
        HideChatMenu(false);
        HideContextMenu(false);
        HideOkCancel(false);
        HideShowVideo();
        HideBuildingText(false);
        HideMessageDialog(false);
        HideFinishWithMedalsPopup(false);
        HideElements(InGameGUIState.VisitOtherBase, false);
        HideElements(InGameGUIState.BattleLog, false);
        HideElements(InGameGUIState.Settings, false);
        HideElements(InGameGUIState.Friends, false);
        HideElements(InGameGUIState.Replay, false);
        HideElements(InGameGUIState.Credits, false);
        HideElements(InGameGUIState.RankTimer, false);
        HideElements(InGameGUIState.AllianceInfo, false);
        HideElements(InGameGUIState.LevelUp, false);
        HideElements(InGameGUIState.DiscountInfo, false);
        HideElements(InGameGUIState.FacebookLike, false);
        HideElements(InGameGUIState.Announcement, false);
        HideElements(InGameGUIState.Reinforce, false);
        HideElements(InGameGUIState.Research, false);
        HideElements(InGameGUIState.DailyTasks, false);
        HideElements(InGameGUIState.WatchVideo, false);

        HideBlackVeil(false);
        // The tutorial panel stays as it is while the tutorial is in progress, and is hidden in
        // every other tutorial status.
        if (GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started)
        {
            HideTutorial(false);
        }

        if (netContentLoadAnimation != null)
        {
            netContentLoadAnimation.HideIfVisible();
        }

        // Seeding levelNumberAmount with the current level before the first Update matters. Update
        // only reacts when that cache differs from user.level, so on the first frame it does not
        // treat the already-reached level as a new level-up or fire the level-up notifications.
        levelNumberAmount = GVar.Instance.user.level;
        UpdateExperienceLevel(false);
        UpdateExperience();


        // The handler is run once directly, so achievements completed before this point are
        // processed. Then it is registered for later completions, and the flag records that the
        // registration happened.
        AchievementCompletedHandler();
        GVar.Instance.achievementAgent.AddCompletedLister(new AchievementCompletedHandler(AchievementCompletedHandler));
        wasAchievementCompletedHandlerAddedSuccesfully = true;

        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
        {
            // The player's battle rank label is filled only in the player's own base.
            rankLabel.text = StringHelper.GetSpaceToResourceAmount(GVar.Instance.user.battleRank);
        }

        // On the older loading path the user's name is taken from the name requested from the
        // server, before it is written into the player name label.
        if (GVar.Instance.useNewUserIdLoading == false)
        {
            GVar.Instance.user.name = GVar.Instance.userToLoadFromServer;
        }

        if (playerName != null)
        {
            playerName.text = GVar.Instance.user.name;
        }

        // Waits one more frame before subscribing to base events and choosing the opening state.
        yield return null;

        // The building, boost, removal, training and card events are listened for only in the
        // player's own base, where those changes can happen.
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
        {
            GVar.Instance.playerBase.gameEventSystem.AddListenerForBuildingBuilt(new BuildingBuildHandler(GameEventHappened));

            GVar.Instance.playerBase.gameEventSystem.AddListenerForBuildingLevelIncrease(new BuildingLevelIncreaseHandler(GameEventHappened));

            GVar.Instance.playerBase.gameEventSystem.AddListenerForBoostEnded(new BoostEndedHandler(GameEventHappened));

            GVar.Instance.playerBase.gameEventSystem.AddListenerForDestroyableRemoved(new DestroyableRemovedHandler(GameEventDestruction));

            GVar.Instance.playerBase.gameEventSystem.AddListenerForUnitTrainingCompleted(new UnitTrainingCompletedHandler(UnitTrainingCompleted));

            GVar.Instance.playerBase.gameEventSystem.AddListenerForCardDevelopCompletedHandler(new CardDevelopCompletedHandler(CardDevelopCompleted));
        }

        ShowOrHideWarButton();

        // Picks the starting HUD state from the map mode. In the own base, a return from a visit
        // first goes to Basic. It then reopens the state saved before the visit, or, if that state
        // was Basic and the follow-up flag is set, opens chat instead. Modes other than these four
        // leave the state as it is.
        switch (GVar.Instance.playerMap.GetCurrentMapMode())
        {
            case PlayerMap.MapMode.OurHq:
                if (GVar.Instance.shouldOpenMenuAfterVisit)
                {
                    // The flag is cleared before switching, so the restore happens only once per
                    // return from a visit.
                    GVar.Instance.shouldOpenMenuAfterVisit = false;
                    ChangeStateTo(InGameGUIState.Basic);
                    if (GVar.Instance.backFromVisitInGameGUIState != InGameGUIState.Basic)
                    {
                        ChangeStateTo(GVar.Instance.backFromVisitInGameGUIState);
                    }
                    else if (GVar.Instance.shouldDoSomethingInMenuAfterBackFromVisit)
                    {
                        ShowChatMenu(true);
                    }
                }
                else
                {
                    ChangeStateTo(InGameGUIState.Basic);
                }
                CheckAndUpdateLogBadge();
                CheckAndUpdateRankBadge();

                // Badge counts and any unread message-log entries are dealt with right after
                // entering Basic. An unread entry opens the message dialog at once, which also
                // keeps the queued popups in Update waiting while it is shown.
                SetEditorBadgeNumber(GVar.Instance.user.CountEditorBadgeNumber());
                SetNewBuildingsBadge(GVar.Instance.user.GetTotalNewBuildingsAvailable());

                if (GVar.Instance.user.DoesBattleLogContainUnreadMessageLogMessages())
                {
                    messageDialog.RequestMessageLogUpdateInfoFromBattleLogs();
                    ShowMessageDialog(true);
                }

                CheckIfWeShouldShowLevelUpNotifications();
                break;
            case PlayerMap.MapMode.VisitHq:
                ChangeStateTo(InGameGUIState.VisitOtherBase);
                break;
            case PlayerMap.MapMode.EnemyHq:
                ChangeStateTo(InGameGUIState.Battle);
                break;
            case PlayerMap.MapMode.ReplayHq:
                ChangeStateTo(InGameGUIState.Replay);
                break;
            default:
                break;
        }

        // Fills the visiting-player HUD from enemyUser, including the warmaster top-left layout
        // when the server info marks that player as a warmaster.
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq)
        {
            visitPlayerName.text = GVar.Instance.enemyUser.name;
            visitAllianceName.text = GVar.Instance.enemyUser.allianceName;
            if (ServerGUIBridge.enemyOrVisitPlayerInfo != null &&
                ServerGUIBridge.enemyOrVisitPlayerInfo.isWarMaster)
            {
                ChangeTopLeftCornerToWarmasterMode(visitPlayerName.transform.parent);
            }
            visitRank.text = GVar.Instance.enemyUser.battleRank.ToString();
            visitLevel.text = GVar.Instance.enemyUser.level.ToString();
            // This is the fraction of the way from the enemy's current level to the next. Suppose
            // GetExperienceLevelAmount gives 1000 for the enemy's level and 1500 for the next
            // level, and xp is 1200. Then the value is (1200 - 1000) / (1500 - 1000) = 0.4, and
            // that fills the three-part XP bar.
            float amountToSet = (float)(GVar.Instance.enemyUser.xp - GVar.Instance.GetExperienceLevelAmount(GVar.Instance.GetExperienceLevel(GVar.Instance.enemyUser.xp))) /
                (float)(GVar.Instance.GetExperienceLevelAmount(GVar.Instance.GetExperienceLevel(GVar.Instance.enemyUser.xp) + 1) - GVar.Instance.GetExperienceLevelAmount(GVar.Instance.GetExperienceLevel(GVar.Instance.enemyUser.xp)));
            GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBarOfXpBar(visitXpSliderParent), amountToSet);

            // An alliance name shorter than two characters, or an alliance id of 0, counts as no
            // alliance. The alliance block is then hidden and the rank items are moved up into the
            // space it leaves.
            if (GVar.Instance.enemyUser.allianceName.Length < 2 ||
                GVar.Instance.enemyUser.allianceId == 0)
            {
                GameObject visitAllianceParent = visitOtherHud.transform.Find("TopLeft/AllianceParent").gameObject;
                visitAllianceParent.SetActive(false);
                Vector3 rankOffset;
                // The shift is 50 units on the iPhone-height UI root and 115 units otherwise. It
                // is added to the current local positions, so running this block twice would move
                // the items twice.
                if (AspectRatioHelper.IsUIRootIphoneHeight())
                {
                    rankOffset = new Vector3(0f, 50f, 0f);
                }
                else
                {
                    rankOffset = new Vector3(0f, 115f, 0f);
                }
                visitOtherHud.transform.Find("TopLeft/NameLevelParent/Label - RankTitle").localPosition += rankOffset;
                visitOtherHud.transform.Find("TopLeft/NameLevelParent/Label - Rank").localPosition += rankOffset;
                visitOtherHud.transform.Find("TopLeft/NameLevelParent/Sprite (HD_hud2_barPointy) 2").localPosition += rankOffset;
                visitOtherHud.transform.Find("TopLeft/NameLevelParent/Sprite (HD_hud2_battleRank_icon)").localPosition += rankOffset;
            }
            else
            {
                GUIHelper.SetBannerAndFrame(visitOtherHud.transform.Find("TopLeft/AllianceParent/Sprite - Banner").GetComponent<UISprite>(),
                                            visitOtherHud.transform.Find("TopLeft/AllianceParent/Sprite - Frame").GetComponent<UISprite>(),
                                            GVar.Instance.enemyUser.allianceBannerNumber,
                                            GVar.Instance.enemyUser.allianceFrameNumber,
                                            false);
            }
        }

        // In the own base a user with alliance id 0 or below gets the no-alliance HUD. Update
        // switches it to the alliance HUD once refreshed player data shows an alliance.
        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && GVar.Instance.user.allianceId <= 0)
        {
            SetHudForAlliance(false);
        }

        if (BuildHelper.isReleaseMode)
        {
            // In release builds the debug and select-enemy buttons are hidden.
            HideStuffForRelease();
        }

        // The logs button is hidden in the own base when the battle log is null or empty.
        if (GVar.Instance.user.battleLog == null || GVar.Instance.user.battleLog.Count < 1)
        {
            if (logsButton != null && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
            {
                logsButton.SetActive(false);
            }
        }

        // While the HQ is below level 3, the editor and daily-tasks buttons are hidden in the own
        // base.
        if (GVar.Instance.playerBase.GetHQ().level < 3)
        {
            if (editorButton != null && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
            {
                editorButton.SetActive(false);
            }
            if (dailyTasksButton != null && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
            {
                dailyTasksButton.SetActive(false);
            }
        }

        // From here on Update starts processing every frame. The steps below run after that gate
        // is open.
        isDelayedStartDone = true;

        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
        {
            CheckAndUpdateDailyMissionsBadge();
        }

        // The tips check is delayed by 1.2 seconds through Invoke, which calls the method by its
        // name string. Renaming CheckInGameTips would silently stop the call.
        Invoke("CheckInGameTips", 1.2f);
    }

    private void CheckInGameTips()
    {
        // Tips are shown only when the HUD is idle: no message dialog, the Basic state, and no
        // tutorial in progress.
        if (!messageDialogVisible && currentState == InGameGUIState.Basic && GVar.Instance.user.tutorial.tutorialStatus != TutorialStatus.Started)
        {
            GVar.Instance.user.CheckAdditionalIngameTipsAndShowIfNeeded();
        }
    }

    private void HideStuffForRelease()
    {
        // GameObject.Find searches by exact name and only returns active objects. A button that is
        // already inactive, or has been renamed, is skipped without error.
        GameObject debugButtonGameObject = GameObject.Find("Button - Debug");
        if (debugButtonGameObject != null)
        {
            debugButtonGameObject.SetActive(false);
        }

        GameObject selectEnemyButtonGameobject = GameObject.Find("Button - SelectEnemy");
        if (selectEnemyButtonGameobject != null)
        {
            selectEnemyButtonGameobject.SetActive(false);
        }
    }

    private void Update()
    {
        // Nothing runs until the base exists and DelayedStart has finished, because the blocks
        // below read playerBase and the labels set up there.
        if (GVar.Instance.playerBase == null || isDelayedStartDone == false)
        {
            return;
        }

        // Each resource block works the same way. It compares the cached amount and maximum with
        // the live values and does its work only when one of them differs, so labels are not
        // rewritten every frame.
        if (coinAmount != GVar.Instance.user.coins ||
            maxCoinAmount != GVar.Instance.playerBase.maxCoinsStorage)
        {
            // This is worked out before the cache is overwritten, because it compares the old
            // cached value with the new one. A negative cached value always gives false, so no
            // gain is reported. Example: a cache of 500 with 650 coins now gives true, and 650
            // with 400 now gives false.
            bool incrementedAmount = (coinAmount > -1) ? GVar.Instance.user.coins > coinAmount : false;
            coinAmount = GVar.Instance.user.coins;
            maxCoinAmount = GVar.Instance.playerBase.maxCoinsStorage;

            if (coinLabel != null && coinMaxLabel != null)
            {
                UpdateCoins(coinAmount, maxCoinAmount, incrementedAmount);
            }

            if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
            {
                // A change in coins or in their storage limit can change which buildings can be
                // upgraded, so in the own base the building signs are checked again.
                ControllerHelper.buildingController.CheckBuildingsSingUpgradeAndArmor();
            }
        }

        if (supplyAmount != GVar.Instance.user.supplies ||
            maxSupplyAmount != GVar.Instance.playerBase.maxSupplyStorage)
        {
            bool incrementedAmount = (supplyAmount > -1) ? GVar.Instance.user.supplies > supplyAmount : false;
            supplyAmount = GVar.Instance.user.supplies;
            maxSupplyAmount = GVar.Instance.playerBase.maxSupplyStorage;

            if (supplyLabel != null && supplyMaxLabel != null)
            {
                UpdateSupply(supplyAmount, maxSupplyAmount, incrementedAmount);
            }

            if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
            {
                ControllerHelper.buildingController.CheckBuildingsSingUpgradeAndArmor();
            }
        }

        // Medals have no storage maximum, so only the amount itself is compared.
        if (medalAmount != GVar.Instance.user.medals)
        {
            bool incrementedAmount = (medalAmount > -1) ? GVar.Instance.user.medals > medalAmount : false;
            medalAmount = GVar.Instance.user.medals;

            if (medalLabel != null)
            {
                UpdateMedals(medalAmount, incrementedAmount);
            }
        }

        if (allianceMoneyAmount != GVar.Instance.user.allianceMoney ||
            maxAllianceMoneyAmount != GVar.Instance.playerBase.maxAllianceMoneyStorage)
        {
            bool incrementedAmount =
                (allianceMoneyAmount > -1) ? GVar.Instance.user.allianceMoney > allianceMoneyAmount : false;
            allianceMoneyAmount = GVar.Instance.user.allianceMoney;
            maxAllianceMoneyAmount = GVar.Instance.playerBase.maxAllianceMoneyStorage;

            if (allianceMoneyLabel != null && allianceMoneyMaxLabel != null)
            {
                UpdateAllianceMoney(allianceMoneyAmount, maxAllianceMoneyAmount, incrementedAmount);
            }
        }

        // The engineer maximum is the number of construction yards, so building or removing a yard
        // also refreshes this label.
        if (engineerAmount != GVar.Instance.playerBase.GetFreeEngineers() ||
            maxEngineerAmount != GVar.Instance.playerBase.CountConstructionYards())
        {
            engineerAmount = GVar.Instance.playerBase.GetFreeEngineers();
            maxEngineerAmount = GVar.Instance.playerBase.CountConstructionYards();

            if (engineersLabel != null)
            {
                UpdateEngineers(engineerAmount, maxEngineerAmount);
            }

            if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
            {
                ControllerHelper.buildingController.CheckBuildingsSingUpgradeAndArmor();
            }
        }

        // A new level refreshes the level display, animated unless this level unlocks a
        // decoration, and then checks for level-up notifications.
        if (levelNumberAmount != GVar.Instance.user.level)
        {
            levelNumberAmount = GVar.Instance.user.level;
            UpdateExperienceLevel(!GVar.Instance.IsDecorationUnlockLevel(GVar.Instance.user.level));
            CheckIfWeShouldShowLevelUpNotifications();
        }

        if (experienceAmount != GVar.Instance.user.xp)
        {
            experienceAmount = GVar.Instance.user.xp;
            UpdateExperience();
        }

        // The building info text is rebuilt when the shown building's level has changed since the
        // text was last set, for example after an upgrade completes while the text is open.
        if (buildingTextVisible == true &&
            buildingTextBuilding != null &&
            buildingTextlastLevelNumber != buildingTextBuilding.level)
        {
            SetBuildingText(buildingTextBuilding);
        }

        // Runs once per raise of updatePlayerAndAlliance and then clears the flag. It copies the
        // alliance name and emblems, and, when the server data belongs to this user, the shield
        // end time.
        if (updatePlayerAndAlliance == true)
        {
            if (allianceName != null && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
            {
                UpdatePlayerAllianceInfo(GVar.Instance.user.allianceName,
                                             GVar.Instance.user.allianceBannerNumber,
                                             GVar.Instance.user.allianceFrameNumber);
            }
			
            if (ServerGUIBridge.playerAndAllianceInfo != null && GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
            {
                if (ServerGUIBridge.playerAndAllianceInfo.id == GVar.Instance.user.userID)
                {
                    // The countdown component is added on first use and reused afterwards. The
                    // shield end time is also stored on the user from the same tick value.
                    LabelTimeUpdater shieldTimeUpdater = shieldDuration.gameObject.GetComponent<LabelTimeUpdater>();
                    if (shieldTimeUpdater == null)
                    {
                        shieldTimeUpdater = shieldDuration.gameObject.AddComponent<LabelTimeUpdater>();
                    }
                    shieldTimeUpdater.Init(new System.DateTime(ServerGUIBridge.playerAndAllianceInfo.shieldEndTimeTicks), true);
                    GVar.Instance.user.shieldEndTime = new System.DateTime(ServerGUIBridge.playerAndAllianceInfo.shieldEndTimeTicks);
                    
                    if (shieldIcon != null)
                    {
                        // The shield counts as active while its end ticks are later than the
                        // game's current timestamp. Otherwise the inactive icon is shown.
                        if (ServerGUIBridge.playerAndAllianceInfo.shieldEndTimeTicks > GVar.Instance.timestamp.Ticks)
                        {
                            shieldIcon.spriteName = "HD_hud_shield_icon_active";
                        }
                        else
                        {
                            shieldIcon.spriteName = "HD_hud_shield_icon";
                        }
                    }
                }
            }
			
            updatePlayerAndAlliance = false;

            if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && GVar.Instance.user.allianceId > 0)
            {
                SetHudForAlliance(true);
            }

            // The warmaster layout is applied to the player's own top-left block here, after fresh
            // server info arrives, just as DelayedStart does for a visited player.
            if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq &&
            	ServerGUIBridge.playerAndAllianceInfo != null &&
            	ServerGUIBridge.playerAndAllianceInfo.isWarMaster)
            	{
            		ChangeTopLeftCornerToWarmasterMode(playerName.transform.parent);
            	}
        }

        if (warSituationChanged)
        {
            ShowOrHideWarButton();
            warSituationChanged = false;
        }

        // While a new building is being placed, the OK button goes grey whenever the current spot
        // is not allowed. The isOkButtonGrey flag makes the atlas swap happen only when the
        // placement result changes, not every frame.
        if (okCancelVisible == true)
        {
            bool newBuildingWouldBePutOK = ControllerHelper.touchClicker.CanNewBuildingBePlacedHere(newBuildingType);

            if (newBuildingWouldBePutOK)
            {
                if (isOkButtonGrey)
                {
                    // Turning the button back to normal reuses the cancel button's atlas as the
                    // non-grey atlas.
                    okCancelParent.transform.Find("Button - Ok/Background").GetComponent<UISprite>().atlas =
                        okCancelParent.transform.Find("Button - Cancel/Background").GetComponent<UISprite>().atlas;
                    isOkButtonGrey = false;
                }
            }
            else
            {
                if (isOkButtonGrey == false)
                {
                    okCancelParent.transform.Find("Button - Ok/Background").GetComponent<UISprite>().atlas =
                        ControllerHelper.atlasHandler.GetGreyScaledAtlasWithNormal(okCancelParent.transform.Find("Button - Ok/Background").GetComponent<UISprite>().atlas);
                    isOkButtonGrey = true;
                }
            }

            // The panel is moved only when its expected position differs from the target's
            // position. With the offset, the expected position is 1.75 units along the camera's up
            // vector above the target. Each move also resets the panel's rotation to
            // worldCamRotation.
            if (useAdditionalOkCancelOffset)
            {
                float additionalOkCancelOffset = 1.75f;
                if (okCancelTarget != null &&
                    okCancelTarget.position != okCancelParent.transform.position + additionalOkCancelOffset * worldCam.transform.up)
                {
                    okCancelParent.transform.rotation = worldCamRotation;
                    okCancelParent.transform.position = okCancelTarget.position + additionalOkCancelOffset * worldCam.transform.up;
                }
            }
            else
            {
                if (okCancelTarget != null && okCancelTarget.position != okCancelParent.transform.position)
                {
                    okCancelParent.transform.rotation = worldCamRotation;
                    okCancelParent.transform.position = okCancelTarget.position;
                }
            }

            if (forceRefreshOkCancelPosition)
            {
                // Scaling the target's position by 1.001 makes it differ from the panel's
                // position, so the next frame's comparison fails and the panel is re-placed and
                // re-rotated. A target at (10, 0, 20) moves to (10.01, 0, 20.02). Each flag is
                // cleared after one use.
                okCancelTarget.position *= 1.001f;
                forceRefreshOkCancelPosition = false;
            }

            if (forceRefreshShowVideoPosition)
            {
                showVideoTarget.position *= 1.001f;
                forceRefreshShowVideoPosition = false;
            }
        }

        if (showVideoVisible == true)
        {
            // The video panel faces the world camera's rotation and sits 1.5 units above its
            // target on world Y.
            if (showVideoTarget != null && showVideoTarget.position != showVideoParent.transform.position)
            {
                showVideoParent.transform.rotation = worldCamRotation;
                showVideoParent.transform.position = showVideoTarget.position + new Vector3(0f, 1.5f, 0f);
            }
        }

        if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq)
        {
            // Popups open only in the own base, in the Basic state, with no message or medals
            // popup showing, and more than one second after lastBasicUiStateTimeStamp. The else-if
            // chain sets the priority: announcements first, then war ended, war started, HQ
            // level-up, level-up, warmaster, discount and Facebook like. At most one opens per
            // frame.
            if (currentState == InGameGUIState.Basic &&
                messageDialogVisible == false && finishWithMedalsVisible == false &&
                lastBasicUiStateTimeStamp + 1f < Time.realtimeSinceStartup)
            {
                if (ServerGUIBridge.announcementsMessage != null
                    && ServerGUIBridge.announcementsMessage.mainTopics != null
                    && ServerGUIBridge.announcementsMessage.mainTopics.Length > 0)
                {
                    ChangeStateTo(InGameGUIState.Announcement);
                }
                else if (ServerGUIBridge.warEndedInfo != null && GVar.Instance.user.allianceId > 0)
                {
                    warStartedEndedSubMenu.SetMode(false);
                    ChangeStateTo(InGameGUIState.WarStartedEnded);
                    // After showing the war-ended panel, fresh user info is requested from the
                    // server.
                    NetClient.SendRequestUserInfo();
                }
                else if (ServerGUIBridge.warStartedInfo != null && GVar.Instance.user.allianceId > 0)
                {
                    warStartedEndedSubMenu.SetMode(true);
                    ChangeStateTo(InGameGUIState.WarStartedEnded);
                }
                else if (showHqLevelUpSubMenu)
                {
                    levelUpSubMenu.SetLevelUpMode(LevelUpSubMenu.LevelUpMode.Hq);
                    ChangeStateTo(InGameGUIState.LevelUp);
                    // The level-up, discount and Facebook flags are cleared once their popup
                    // opens, so each shows once. The announcement and war info are not cleared in
                    // this method.
                    showHqLevelUpSubMenu = false;
                }
                else if (showLevelUpSubMenu)
                {
                    levelUpSubMenu.SetLevelUpMode(LevelUpSubMenu.LevelUpMode.Level);
                    ChangeStateTo(InGameGUIState.LevelUp);
                    showLevelUpSubMenu = false;
                }
                else if (showWarmasterSubMenu)
                {
                    levelUpSubMenu.SetLevelUpMode(LevelUpSubMenu.LevelUpMode.Warmaster);
                    ChangeStateTo(InGameGUIState.LevelUp);
                    showWarmasterSubMenu = false;
                }
                else if (ServerGUIBridge.showDiscountPopup)
                {
                    ChangeStateTo(InGameGUIState.DiscountInfo);
                    ServerGUIBridge.showDiscountPopup = false;
                }
                else if (ServerGUIBridge.showFacebookLikePopup)
                {
                    ChangeStateTo(InGameGUIState.FacebookLike);
                    ServerGUIBridge.showFacebookLikePopup = false;
                }
            }
        }

        // The harvest button in the context menu is refreshed once the game timestamp passes the
        // scheduled time, and the flag is cleared first so this happens once per schedule.
        if (doesHarvestButtonNeedTimedUpdate == true)
        {
            if (GVar.Instance.timestamp > nextHarvestButtonUpdate)
            {
                doesHarvestButtonNeedTimedUpdate = false;

                UpdateHarvestButtonInContextMenu();
            }
        }

        // The failed-join notice is shown once and the server flag is reset, so it does not repeat
        // every frame.
        if (ServerGUIBridge.allianceJoinFailedBecauseAllianceInWar)
        {
            ShowRedNotificationText(TextManager.GetText("CANNOT_JOIN_ALLIANCE_WAR"),
                                        typeof(InGameGUIController).ToString());
            ServerGUIBridge.allianceJoinFailedBecauseAllianceInWar = false;
        }

        if (newDailyMissionsReceived)
        {
            CheckAndUpdateDailyMissionsBadge();
            newDailyMissionsReceived = false;
        }

        // In Unity the Android back button arrives as the Escape key, so it is routed to the
        // back-button handler.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ProcessAndroidBackButton();
        }
    }

    /// <summary>
    /// A banner or frame of 0 leaves that sprite unchanged, so callers can update just the name.
    /// Otherwise each number is mapped to a sprite name.
    /// </summary>
    public void UpdatePlayerAllianceInfo(string allianceName, short banner = 0, short frame = 0)
    {
        this.allianceName.text = allianceName;

        if (banner != 0)
        {
            this.allianceBanner.spriteName = SpriteNameHelper.GetAllianceBannerSpriteName(banner);
        }

        if (frame != 0)
        {
            this.allianceFrame.spriteName = SpriteNameHelper.GetAllianceFrameSmallSpriteName(frame);
        }
    }

    public void UpdatePlayerName()
    {
        // A name that is empty or only whitespace is not shown, and the label keeps its previous
        // text.
        if (GVar.Instance.user.name.Trim().Length > 0)
        {
            playerName.text = GVar.Instance.user.name;
        }
    }

    private void LateUpdate()
    {
    }
}
