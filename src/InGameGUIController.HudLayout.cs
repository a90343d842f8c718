/*
 * Builds and adjusts the in-game HUD: the GUI state and context-menu action enums, the Android
 * exit dialog, tutorial-driven visibility of HUD parts, the shield timer, the alliance-dependent
 * layout, level-up notification flags, the warmaster restyling of the top-left corner, the network
 * loading indicator and label localization. The methods share the controller's HUD fields.
 * SetHudForAlliance treats allianceParent.activeSelf as the record of whether the battle-rank rows
 * are in the alliance layout, so DoTutorialHUDHidings calls it before hiding allianceParent. Most
 * lookups use fixed child paths, so renaming objects in the prefab breaks them.
 */
using System;
using UnityEngine;

public partial class InGameGUIController : MonoBehaviour
{	
	/// <summary>
	/// Nothing is the first member, so it is the default (zero) value of any field of this type.
	/// </summary>
	public enum InGameGUIState
	{
		Nothing,
		Basic,
		Shop,
		TrainInfantry,
		Battle,
		BuildingInfo,
		VisitOtherBase,
		BuildingUpgrade,
		FindMatch,
		SelectDefenceUnit,
		Develop,
		Alliance,
		AllianceWar,
		Achievements,
		BattleLog,
		TopList,
		WarStartedEnded,
		Friends,
		Settings,
		TutorialFakeBattle,
		Replay,
		Credits,
	    RankTimer,
		AllianceInfo,
		Reinforce,
		LevelUp,
		DiscountInfo,
		DebugButtons,
		WatchVideo,
	    FacebookLike,
		Announcement,
		DailyTasks,
		Research,
		Editor
	}
	
	
	/// <summary>
	/// Nothing is the first member, so an unassigned action of this type is Nothing.
	/// </summary>
	public enum ContextMenuButtonAction
	{
		Nothing,
		Info,
		Destruct,
		Upgrade,
		Harvest,
		Train,
		FinishUpgradeNow,
		FinishBuildNow,
		FinishDestructNow,
		Boost,
		SelectDefence,
		Develop,
		Alliance,
		AllianceWar,
		Rearm,
		RearmAll,
		CancelBuild,
		CancelUpgrade,
		CancelDestruct,
		SellDecoration,
		Reinforce,
		SelectShootMode,
		Reload,
		ReloadAll,
		Research,
	}
	
	
	/// <summary>
	/// Runs its body once, guarded by isQuitDialogSetupDone, so repeated calls neither re-localize
	/// the labels nor rewire the buttons.
	/// </summary>
	void SetupQuitDialog()
	{
		if(isQuitDialogSetupDone == false)
		{
			// The child paths must match the dialog hierarchy exactly: a missing child makes Find
			// return null and the chained GetComponent throws.
			UILabel topicLabel = androidExitDialog.transform.Find("Label - Topic").GetComponent<UILabel>();
			GUIHelper.ChangeToAsianFontIfNeeded(topicLabel, asianFontLoader.LoadCorrectAsianFont());
			topicLabel.text	= TextManager.GetText("CONFIRM_EXIT_TOPIC").ToUpper();
			
			UILabel confirmLabel = androidExitDialog.transform.Find("Label - Body").GetComponent<UILabel>();
			GUIHelper.ChangeToAsianFontIfNeeded(confirmLabel, asianFontLoader.LoadCorrectAsianFont());
			confirmLabel.text = TextManager.GetText("CONFIRM_EXIT_DESCRIPTION");
			
			UILabel exitButtonLabel = androidExitDialog.transform.Find("Button - Claim/Label").GetComponent<UILabel>();
			GUIHelper.ChangeToAsianFontIfNeeded(exitButtonLabel, asianFontLoader.LoadCorrectAsianFont());
			exitButtonLabel.text = TextManager.GetText("BUTTON_EXIT");
			
			// The X button is wired to CloseExitDialog and the Claim button to RealGameExit, which
			// are the two methods below.
			androidExitDialog.transform.Find("Button - X").GetComponent<UIButtonMessage>().functionName = "CloseExitDialog";
			
			androidExitDialog.transform.Find("Button - Claim").GetComponent<UIButtonMessage>().functionName = "RealGameExit";
			
			isQuitDialogSetupDone = true;
		}
	}

	/// <summary>
	/// Only hides the dialog; the setup flag stays set, so the next time it is shown it reuses the
	/// labels and handlers already assigned.
	/// </summary>
	void CloseExitDialog()
	{
		androidExitDialog.SetActive(false);
	}
	

	/// <summary>
	/// Unity ignores Application.Quit inside the editor, so this only ends a built player.
	/// </summary>
	void RealGameExit()
	{
		Application.Quit();
	}
	

	/// <summary>
	/// Loading waits 0.1 s past the cloud fade, so the screen is covered before the scene switches;
	/// with a 1 s fade, loading starts at 1.1 s. The scene name is read now, not when the delay
	/// ends.
	/// </summary>
	void StartLevelLoadAfterBlackClouds()
	{
		FadeInBlackClouds(true);
		
		StartCoroutine(LoadLevelAfterDelay(SceneHelper.GetNameOfNextSceneToLoad(), blackCloudFadeDuration + 0.1f));	
	}
	
	
	/// <summary>
	/// Uses &lt; comparisons on TutorialStep, so it relies on the enum's declaration order; the
	/// first band whose upper bound is above the step applies. From the earliest band to the last,
	/// more of the HUD is revealed until everything is shown once daily_tasks_available is reached.
	/// </summary>
	public void DoTutorialHUDHidings(TutorialStep currentStep)
	{
		// This band null-checks only dailyTasksButton, so every other referenced field must be
		// assigned here.
		if(currentStep < TutorialStep.show_logs_and_settings)
		{
			// UI objects
			topLeftCorner.SetActive(false);
			topMid.SetActive(false);
			botRightCorner.SetActive(false);
			
			// buttons
			editorButton.gameObject.SetActive(false);
			if(dailyTasksButton != null)
			{
				dailyTasksButton.gameObject.SetActive(false);
			}
			leaderBoardButton.gameObject.SetActive(false);
			chatButton.gameObject.SetActive(false);
			allianceMoneyParent.SetActive(false);
		}
		else if(currentStep < TutorialStep.tutorial_done)
		{
			// The null checks in this band and the next let them run even when some HUD references
			// are unassigned.
			if(botRightCorner != null)
			{
				botRightCorner.SetActive(true);
			}
			if(topLeftCorner != null)
			{
				topLeftCorner.SetActive(false);
			}
			if(topMid != null)
			{
				topMid.SetActive(false);
			}
			if(editorButton != null)
			{
				editorButton.gameObject.SetActive(false);
			}
			if(leaderBoardButton != null)
			{
				leaderBoardButton.gameObject.SetActive(false);
			}
			if(chatButton != null)
			{
				chatButton.gameObject.SetActive(false);
			}
			if(allianceMoneyParent != null)
			{
				allianceMoneyParent.SetActive(false);
			}
			if(logsButton != null)
			{
				logsButton.SetActive(false);
			}
			if(settingsButton != null)
			{
				settingsButton.SetActive(false);
			}
			if(friendsButton != null)
			{
				friendsButton.SetActive(false);
			}
			if(dailyTasksButton != null)
			{
				dailyTasksButton.SetActive(false);
			}
		}
		else if(currentStep < TutorialStep.discount_shown)
		{
			if(botRightCorner != null)
			{
				botRightCorner.SetActive(true);
			}
			if(topLeftCorner != null)
			{
				topLeftCorner.SetActive(false);
			}
			if(topMid != null)
			{
				topMid.SetActive(true);
			}
			if(editorButton != null)
			{
				editorButton.gameObject.SetActive(false);
			}
			if(leaderBoardButton != null)
			{
				leaderBoardButton.gameObject.SetActive(false);
			}
			if(chatButton != null)
			{
				chatButton.gameObject.SetActive(false);
			}
			if(allianceMoneyParent != null)
			{
				allianceMoneyParent.SetActive(false);
			}
			if(logsButton != null)
			{
				logsButton.SetActive(false);
			}
			if(settingsButton != null)
			{
				settingsButton.SetActive(false);
			}
			if(friendsButton != null)
			{
				friendsButton.SetActive(false);
			}
			if(dailyTasksButton != null)
			{
				dailyTasksButton.SetActive(false);
			}
			if(nameLevelParent != null)
			{
				nameLevelParent.SetActive(false);
			}
			if(allianceParent != null)
			{
				// The order matters: SetHudForAlliance only moves the battle-rank rows back while
				// allianceParent is still active, so deactivating first would leave the rows
				// shifted.
				SetHudForAlliance(false);
				allianceParent.SetActive(false);
			}
		}
		else if(currentStep < TutorialStep.daily_tasks_available)
		{
			botRightCorner.SetActive(true);
			topMid.SetActive(true);
			
			// buttons
			editorButton.gameObject.SetActive(false);
			leaderBoardButton.gameObject.SetActive(false);
			chatButton.gameObject.SetActive(false);
			allianceMoneyParent.SetActive(false);
			logsButton.SetActive(false);
			settingsButton.SetActive(false);
			friendsButton.SetActive(false);
			
			if(dailyTasksButton != null)
			{
				dailyTasksButton.SetActive(false);
			}
			
			battleRankParent.SetActive(false);
			warButton.SetActive(false);
			
			// topleftcorner
			nameLevelParent.SetActive(true);
			// Same order as above: restore the row offsets, then hide the alliance section.
			SetHudForAlliance(false);
			allianceParent.SetActive(false);
			// Only on the first reveal: the corner's frame animator and the name and alliance
			// clips are stopped and their positions reset to zero, so the corner appears at rest
			// rather than mid-animation.
			if(topLeftCorner.activeSelf == false)
			{
				topLeftCorner.SetActive(true);
				topLeftCorner.GetComponent<UIFrameAnimator>().ForceStop();
				
				// name and level
				nameLevelParent.GetComponent<Animation>().Stop();
				nameLevelParent.transform.localPosition = Vector3.zero;
				
				allianceParent.GetComponent<Animation>().Stop();
				allianceParent.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			// The final band does not touch editorButton, logsButton or dailyTasksButton, so their
			// current state is kept.
			botRightCorner.SetActive(true);
			topLeftCorner.SetActive(true);
			topMid.SetActive(true);
			leaderBoardButton.SetActive(true);
			chatButton.SetActive(true);
			battleRankParent.SetActive(true);
			nameLevelParent.SetActive(true);
			warParent.SetActive(true);
			medalsParent.SetActive(true);
			allianceMoneyParent.SetActive(true);
			settingsButton.SetActive(true);
			friendsButton.SetActive(true);
			battleButton.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Replaces the timer with a fresh one for the current shield end time. DestroyImmediate
	/// removes the old component at once, so a second LabelTimeUpdater never runs alongside the new
	/// one in the same frame, as it would with the deferred Destroy.
	/// </summary>
	public void ShieldTimeUpdated()
	{
		if(shieldDuration.gameObject.GetComponent<LabelTimeUpdater>() != null)
		{
			DestroyImmediate(shieldDuration.gameObject.GetComponent<LabelTimeUpdater>());
		}
		
		shieldDuration.gameObject.AddComponent<LabelTimeUpdater>();
		shieldDuration.gameObject.GetComponent<LabelTimeUpdater>().Init(GVar.Instance.user.shieldEndTime, true);
		
		if(shieldIcon != null)
		{
			// The icon shows as active only when server info exists and its shield end is later
			// than the game timestamp; null info shows the inactive icon. The label timer reads
			// the user's shieldEndTime while the icon reads the server info.
			if(ServerGUIBridge.playerAndAllianceInfo != null && ServerGUIBridge.playerAndAllianceInfo.shieldEndTimeTicks > GVar.Instance.timestamp.Ticks)
			{
				shieldIcon.spriteName = "HD_hud_shield_icon_active";
			}
			else
			{
				shieldIcon.spriteName = "HD_hud_shield_icon";
			}
		}
	}
	
	
	/// <summary>
	/// Moves the rows only when the alliance section's visibility actually changes, so repeated
	/// calls with the same value do not stack offsets. Each battle-rank child moves up 50 units on
	/// iPhone-height roots or 115 otherwise when leaving, and down the same amount when joining.
	/// For example, a row at y = -200 goes to -85 and back to -200. It only returns to its start if
	/// the aspect check gives the same result both times.
	/// </summary>
	public void SetHudForAlliance(bool isInAlliance)
	{
		if (isInAlliance == false)
		{
			if (allianceParent.activeSelf)
			{
				int i;
				for (i = 0; i < battleRankParent.transform.childCount; i++)
				{
					if(AspectRatioHelper.IsUIRootIphoneHeight())
					{
						battleRankParent.transform.GetChild(i).localPosition += new Vector3(0f, 50f, 0f);
					}
					else
					{
						battleRankParent.transform.GetChild(i).localPosition += new Vector3(0f, 115f, 0f);
					}
				}
				
				allianceParent.SetActive(false);
			}
		}
		else
		{
			if (allianceParent.activeSelf == false)
			{
				int i;
				for (i = 0; i < battleRankParent.transform.childCount; i++)
				{
					if(AspectRatioHelper.IsUIRootIphoneHeight())
					{
						battleRankParent.transform.GetChild(i).localPosition -= new Vector3(0f, 50f, 0f);
					}
					else
					{
						battleRankParent.transform.GetChild(i).localPosition -= new Vector3(0f, 115f, 0f);
					}
				}
				
				allianceParent.SetActive(true);
				// Stops any clip on the section right after enabling it, including one that
				// Animation plays automatically on enable, so it stays at its current position.
				allianceParent.GetComponent<Animation>().Stop();
			}
		}
	}
	
	
	/// <summary>
	/// Only ever sets the two flags to true. An HQ jump of more than 2 levels is treated as already
	/// seen: last 3 and HQ 6 gives 6 - 3 = 3 &gt; 2, so last becomes 6 and there is no submenu.
	/// Last 4 and HQ 6 gives 2, so the value is kept and the HQ submenu is flagged. HQ levels 1 and
	/// 2 never flag it. lastLevelUpLevel is read here but not updated.
	/// </summary>
	private void CheckIfWeShouldShowLevelUpNotifications()
	{
		if (GVar.Instance.playerBase.GetHQ().level - GVar.Instance.user.lastHqLevelUpLevel > 2)
		{
			GVar.Instance.user.lastHqLevelUpLevel = GVar.Instance.playerBase.GetHQ().level;
		}
		
		if (GVar.Instance.user.lastHqLevelUpLevel != GVar.Instance.playerBase.GetHQ().level && GVar.Instance.playerBase.GetHQ().level > 2)
		{
			showHqLevelUpSubMenu = true;
		}
		
		if (GVar.Instance.user.lastLevelUpLevel != GVar.Instance.user.level && GVar.Instance.IsDecorationUnlockLevel(GVar.Instance.user.level))
		{
			showLevelUpSubMenu = true;
		}
	}
	
	
	/// <summary>
	/// The flag is set before any work, so the restyle is attempted at most once even if a lookup
	/// below throws. It swaps in the warmaster sprites, lifts the name bar and name, clones the bar
	/// as a title bar just behind and below it, clones the name label as a smaller WARMASTER title,
	/// and squashes the experience slider beneath.
	/// </summary>
	private void ChangeTopLeftCornerToWarmasterMode(Transform sectionParent)
	{
		if(hasWarMasterCornerBeenSet)
		{
			return;
		}
		
		hasWarMasterCornerBeenSet = true;
		
		bool isIphone = AspectRatioHelper.IsUIRootIphoneHeight();
		
		GameObject playerNameLabel = sectionParent.transform.Find("Label - PlayerName").gameObject;
		if(sectionParent.transform.Find("Button - Achievements").GetComponent<UIButton>() != null)
		{
			sectionParent.transform.Find("Button - Achievements").GetComponent<UIButton>().normalSprite = "warmaster_round";
		}
		sectionParent.transform.Find("Button - Achievements/Sprite (HD_hud2_levelBall)").GetComponent<UISprite>().spriteName = "warmaster_round";
		
		// Falls back to the second object name; if neither exists, GetComponent on the null result
		// throws.
		Transform pointySprite = sectionParent.Find("Sprite (HD_hud2_barPointy)");
		if(pointySprite == null)
		{
			pointySprite = sectionParent.Find("Sprite (HD_hud2_barPointy) 1");
		}
		
		UISprite pointySpriteComponent = pointySprite.GetComponent<UISprite>();
		
		pointySpriteComponent.type = UISprite.Type.Simple;
		pointySpriteComponent.spriteName = "warmaster_namebar";
		
		// MakePixelPerfect resets the sprite to its native size, so the iPhone scale of 0.41666 is
		// applied after it, not before.
		pointySpriteComponent.MakePixelPerfect();
		
		if(isIphone)
		{
			pointySpriteComponent.transform.localScale *= 0.41666f;
		}
		
		Vector3 offsetMinus = new Vector3(0f, 15f, 0f);
		
		if(isIphone)
		{
			offsetMinus = new Vector3(0f, 6f, 0f);
		}
		
		pointySpriteComponent.transform.localPosition += offsetMinus;
		playerNameLabel.transform.localPosition += offsetMinus;
		
		// The clone's position is overwritten below with the bar's already lifted position.
		GameObject duplicate = NGUITools.AddChild(pointySpriteComponent.transform.parent.gameObject, pointySpriteComponent.gameObject);
		UISprite newSprite = duplicate.GetComponent<UISprite>();
		newSprite.type = UISprite.Type.Simple;
		newSprite.spriteName = "warmaster_titlebar";
		newSprite.depth -= 1;
		newSprite.MakePixelPerfect();
		
		if(isIphone)
		{
			newSprite.transform.localScale *= 0.41666f;
		}
		
		duplicate.transform.localPosition = pointySprite.localPosition;
		
		// Integer division applies here: bar and title heights of 40 and 30 give 20 + 15 + 4 = 39.
		// Subtracting (-60, 39) then moves the title bar 60 right and 39 down. On iPhone the
		// scaled heights are used, plus 2, with a 10-unit x shift.
		int labelYOffset = pointySpriteComponent.height / 2 + newSprite.height / 2 + 4;
		int xOffset = -60;
		
		if(isIphone)
		{
			labelYOffset = Mathf.RoundToInt(pointySpriteComponent.transform.localScale.y * pointySpriteComponent.height / 2 + newSprite.transform.localScale.y * newSprite.height / 2) + 2;
			xOffset = -10;
		}
		
		duplicate.transform.localPosition -=  new Vector3(xOffset, labelYOffset, 0);
		
		GameObject newLabel = NGUITools.AddChild(playerNameLabel.transform.parent.gameObject, playerNameLabel);
		UILabel playerNameLabelComponent = newLabel.GetComponent<UILabel>();
		
		playerNameLabelComponent.text = TextManager.GetText("WARMASTER");
		
		int fontSizeMinues = 10;
		if(isIphone)
		{
			fontSizeMinues = 5;
			labelYOffset += 3;
		}
		
		playerNameLabelComponent.fontSize -= fontSizeMinues;
		
		// The title sits labelYOffset - 4 below the name, after the extra 3 is added on iPhone.
		newLabel.transform.localPosition = playerNameLabel.transform.localPosition - new Vector3(0, labelYOffset - 4, 0);
		
		Transform sliderParent = sectionParent.Find("Slider - Exp");
		// Halves the slider's height and places it below the title bar by the title height plus a
		// quarter of the background height from experienceSliderParent, minus 2; on iPhone the
		// scaled sizes replace this.
		sliderParent.localScale = new Vector3(1, 0.5f, 1);
		sliderParent.localPosition = duplicate.transform.localPosition - new Vector3(0,  newSprite.height + experienceSliderParent.Find("Background").GetComponent<UISprite>().height/4 - 2, 0);
		
		if(isIphone)
		{
			Transform background = experienceSliderParent.Find("Background");
			sliderParent.localPosition = duplicate.transform.localPosition - new Vector3(0, newSprite.transform.localScale.y * newSprite.height + background.localScale.y * background.GetComponent<UISprite>().height/4 - 1, 0);
		}
	}
	
	
	/// <summary>
	/// Shows only when content is loading from the network, while the hide below has no such
	/// condition, so an indicator already shown can still be hidden after loadFromNet changes.
	/// </summary>
	public void ShowNetLoadingIndicator()
	{
		if(netContentLoadAnimation != null && GVar.Instance.loadFromNet)
		{
			netContentLoadAnimation.ShowIfHidden();
		}
	}
	
	
	public void HideNetLoadingIndicator()
	{
		if(netContentLoadAnimation != null)
		{
			netContentLoadAnimation.HideIfVisible();
		}
	}
	
	
	/// <summary>
	/// Each block is guarded by its anchor field and finds its labels by fixed child paths. The
	/// font is swapped before the text is assigned, and French battle and shop labels are scaled by
	/// 0.8.
	/// </summary>
	private void LocalizeAllElementsNeeded()
	{
		float frFontScaler = 0.8f;
		
		if(shieldDuration != null)
		{
			// The shield caption is a sibling of shieldDuration, found through its parent; the
			// engineer and rank captions below work the same way.
			GUIHelper.ChangeToAsianFontIfNeeded(shieldDuration.transform.parent.Find("Label - ShieldText").GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
			shieldDuration.transform.parent.Find("Label - ShieldText").GetComponent<UILabel>().text = TextManager.GetText("HUD_SHIELD_COLON");
		}
		
		if(engineersLabel != null)
		{
			GUIHelper.ChangeToAsianFontIfNeeded(engineersLabel.transform.parent.Find("Label - EngineersText").GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
			engineersLabel.transform.parent.Find("Label - EngineersText").GetComponent<UILabel>().text = TextManager.GetText("HUD_ENGINEER_COLON");
		}
		
		if(rankLabel != null)
		{
			GUIHelper.ChangeToAsianFontIfNeeded(rankLabel.transform.parent.Find("Label - RankTitle").GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
			rankLabel.transform.parent.Find("Label - RankTitle").GetComponent<UILabel>().text = TextManager.GetText("HUD_BATTLERANK_COLON");
		}
		
		if(battleButton != null)
		{
			// downscale fremch because its so long
			if(TextManager.currentLanguage == LocalizationLanguages.French)
			{
				GUIHelper.ScaleFontSize(battleButton.transform.Find("Label").GetComponent<UILabel>(), frFontScaler);
			}
				
			GUIHelper.ChangeToAsianFontIfNeeded(battleButton.transform.Find("Label").GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
			battleButton.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText("HUD_ATTACK");
		}
		
		if(botLeftCorner != null)
		{
			// downscale fremch because its so long
			if(TextManager.currentLanguage == LocalizationLanguages.French)
			{
				GUIHelper.ScaleFontSize(botLeftCorner.transform.Find("Button - Shop/Label").GetComponent<UILabel>(), frFontScaler);
			}
			
			GUIHelper.ChangeToAsianFontIfNeeded(botLeftCorner.transform.Find("Button - Shop/Label").GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
			botLeftCorner.transform.Find("Button - Shop/Label").GetComponent<UILabel>().text = TextManager.GetText("HUD_SHOP");
		}
		
		if(visitOtherHud != null)
		{
			// The visiting HUD's return button and rank caption use paths relative to
			// visitOtherHud.
			GUIHelper.ChangeToAsianFontIfNeeded(visitOtherHud.transform.Find("BotLeft/Button - ReturnToBase/Label").GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
			visitOtherHud.transform.Find("BotLeft/Button - ReturnToBase/Label").GetComponent<UILabel>().text = TextManager.GetText("RETURN_TO_BASE");
			
			GUIHelper.ChangeToAsianFontIfNeeded(visitOtherHud.transform.Find("TopLeft/NameLevelParent/Label - RankTitle").GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
			visitOtherHud.transform.Find("TopLeft/NameLevelParent/Label - RankTitle").GetComponent<UILabel>().text = TextManager.GetText("HUD_BATTLERANK_COLON");
		}
	}
}
