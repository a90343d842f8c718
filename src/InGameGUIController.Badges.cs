/*
 * Drives the in-game HUD's notification badges, context-menu button layout and timers, the war
 * button and the scene-change transition. Each badge updater gets a count from the user or
 * achievement data and passes it to SetBadgeNumberTo, which turns it into a hidden, numbered or
 * exclamation badge. FadeInBlackClouds and GetSceneChangeFadeInTime both go through the circle
 * animation under looneyToonsParent, and LoadLevelAfterDelay can wait out that fade before the
 * scene changes.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class InGameGUIController : MonoBehaviour
{
	void FadeOutBlackCloud(GameObject go, bool isRightSide)
	{
		if (isRightSide) {
			// Scaling the local position by 2.5 pushes the cloud straight out from its parent's
			// origin. Only the right-side tween has an oncomplete callback, so the left side
			// triggers no callback.
			iTween.MoveTo(go, iTween.Hash("position", go.transform.localPosition * 2.5f, "time", blackCloudFadeDuration,
				"islocal", true, "oncomplete", "DisableBlackClouds", "oncompletetarget", gameObject, 
				"easeType", "easeInOutQuad"));
		} else {
			iTween.MoveTo(go, iTween.Hash("position", go.transform.localPosition * 2.5f, "time", blackCloudFadeDuration,
				"islocal", true, "easeType", "easeInOutQuad"));
		}
	}

	void DisableBlackClouds()
	{
	}
	
	public void FadeInBlackClouds(bool fadeAudio = true)
	{
		// The parent is activated before the child is looked up and the animation started, so that
		// its circle can run.
		looneyToonsParent.SetActive(true);


		FindLooneyToonsCircle().GetComponent<SceneChangeCircleAnimation>().StartFadeIn(fadeAudio);
	}

	public float GetSceneChangeFadeInTime()
	{


		return FindLooneyToonsCircle().GetComponent<SceneChangeCircleAnimation>().GetFadeInTime();
	}

	Transform FindLooneyToonsCircle()
	{
		return looneyToonsParent.transform.FindChild("LooneyToonsEnd/circle");
	}

	/// <summary>
	/// Runs only as a coroutine; the caller must start it with StartCoroutine, passing the fade
	/// time as waitTime.
	/// </summary>
	IEnumerator LoadLevelAfterDelay(string sceneName, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Application.LoadLevel(sceneName);
	}

	void AdjustContextMenuButtonPositions(int amountOfButtons)
	{
		if (amountOfButtons == 0) {
			return;
		}

		float buttonWidth = contextButtons[0].GetComponent<BoxCollider>().size.x;
		float spaceBetweenButtons = 6f;
		// Centres the row on x = 0 and truncates toward zero. For example, 3 buttons that are 100
		// wide: (1.5 - 0.5) * -106 = -106, minus 2 gives -108, so the buttons sit at -108, -2 and
		// 104.
		int firstButtonX = (int)((amountOfButtons/2f - 0.5f) * -(buttonWidth + spaceBetweenButtons)) - 2;//minus 2 gives a little bit better starting position
		
		// Every button in contextButtons is placed, not only the first amountOfButtons.
		for (int i = 0; i < contextButtons.Length; i++) {
			contextButtons[i].transform.localPosition = new Vector3(firstButtonX + (i * (buttonWidth + spaceBetweenButtons)), 
				contextButtons[i].transform.localPosition.y, contextButtons[i].transform.localPosition.z);
		}
	}
	
	public void AchievementCompletedHandler()
	{
		SetBadgeNumberTo(levelBadge, levelBadgeNumber, 
			            GVar.Instance.achievementAgent.CountUnclaimedAchievements());
	}

	public void CheckAndUpdateLogBadge()
	{
		SetBadgeNumberTo(logBadge, logBadgeNumber, 
		                 GVar.Instance.user.CountUnreadBattleLogMessages());
	}

	public void SetEditorBadgeNumber(int amount)
	{
		SetBadgeNumberTo(editorBadge, editorBadgeNumber, amount);
	}

	public void SetNewBuildingsBadge(int amount)
	{
		if (amount < 1) {
			newBuildingsBadge.gameObject.SetActive(false);
			newBuildingsBadgeNumber.gameObject.SetActive(false);
		} else {
			newBuildingsBadge.gameObject.SetActive(true);
			newBuildingsBadgeNumber.gameObject.SetActive(true);
			newBuildingsBadgeNumber.text = amount.ToString();
		}
	}

	public void CheckAndUpdateDailyMissionsBadge()
	{
		// A missing user or task list is treated as having no missions and clears the badge.
		if (GVar.Instance.user != null && GVar.Instance.user.currentDailyMissionTasks != null) {
			if(GVar.Instance.user.currentDailyMissionState == DailyMissionsState.MissionsGenerated) {
				//show ! for missions
				SetBadgeNumberTo(dailyMissionsBadge, dailyMissionsBadgeNumber, 1000);
			}
			else if(GVar.Instance.user.currentDailyMissionState == DailyMissionsState.MissionsStarted
			        || GVar.Instance.user.currentDailyMissionState == DailyMissionsState.MissionsTimeEndedButClaimable) {
				int numberOfMissionsCanBeClaimed = 0;
				// Counts tasks that are completed but not yet claimed. For example, 3 completed
				// tasks with 1 already claimed shows 2.
				for(int i = 0; i < GVar.Instance.user.currentDailyMissionTasks.Count; i++) {
					if(GVar.Instance.user.currentDailyMissionTasks[i].IsTaskCompleted() 
					   && !GVar.Instance.user.currentDailyMissionTasks[i].isClaimed) {
						numberOfMissionsCanBeClaimed++;
					}
				}
				SetBadgeNumberTo(dailyMissionsBadge, dailyMissionsBadgeNumber, numberOfMissionsCanBeClaimed);
			}
			else {//expired, or unavailable
				SetBadgeNumberTo(dailyMissionsBadge, dailyMissionsBadgeNumber, 0);
			}
		}
		else {//expired, or unavailable
			SetBadgeNumberTo(dailyMissionsBadge, dailyMissionsBadgeNumber, 0);
		}
	}

	public void SetChatBadgeNumber(int amount)
	{
		SetBadgeNumberTo(chatBadge, chatBadgeNumber, amount);
	}

	public void CheckAndUpdateRankBadge()
	{
		int rankBadgeNumberToSet = 0;
		// Compares the battle times of the current rank and the last viewed rank, not the ranks
		// themselves, so a rank change that keeps the same battle time shows no badge.
		if (GVar.Instance.GetBattleTimeOnRank(GVar.Instance.user.battleRank) != 
		    GVar.Instance.GetBattleTimeOnRank(GVar.Instance.user.lastSeenBattleRankViewRank)) {
			// 999 is at least 10, so SetBadgeNumberTo shows the exclamation sprite with no text.
			rankBadgeNumberToSet = 999;
		}
		SetBadgeNumberTo(rankBadge, rankBadgeNumber, rankBadgeNumberToSet);
	}

	/// <summary>
	/// Counts below 1 hide the icon by making it transparent. Counts from 1 to 9 show as digits on
	/// the normal red sprite, and 10 or more show the exclamation sprite without text. If either
	/// widget is null, nothing changes.
	/// </summary>
	void SetBadgeNumberTo(UISprite badgeIcon, UILabel badgeText, int number)
	{
		if(badgeIcon == null || badgeText == null) {
			return;
		}
		if (number < 1) {
			badgeIcon.color = Color.clear;
			badgeText.text = string.Empty;
		} else if (number < 10) {
			badgeIcon.color = Color.white;
			badgeIcon.spriteName = SpriteNameHelper.GetNormalRedBadgeSpriteName();
			badgeText.text = number.ToString();
		} else {
			badgeIcon.color = Color.white;
			badgeIcon.spriteName = SpriteNameHelper.GetExclamationRedBadgeSpriteName();
			badgeText.text = string.Empty;
		}
	}

	/// <summary>
	/// textPos picks the child named "Label - " + textPos. "Top" gets the finish-now format with
	/// medals, and any other position gets a plain duration. The first call adds the timer, and
	/// later calls reinitialise the same component instead of adding another.
	/// </summary>
	void CreateOrReinitContextMenuButtonTimerText(GameObject but, TimeSpan ts, string textPos)
	{
		SimpleTimer simpleT = but.transform.FindChild("Label - " + textPos).GetComponent<SimpleTimer>();
		if(simpleT == null) {
			simpleT = but.transform.FindChild("Label - " + textPos).gameObject.AddComponent<SimpleTimer>();
			if(textPos == "Top") {
				simpleT.InitToFinishNowDurationWithMedals(ts);
			}
			else {
				simpleT.InitToDuration(ts, string.Empty, string.Empty);
			}
		}
		else {
			if(textPos == "Top") {
				simpleT.ReinitToFinishNowDurationWithMedals(ts);
			}
			else {
				simpleT.ReinitToDuration(ts, string.Empty, string.Empty);
			}
		}
	}

	void RemoveContextMenuButtonTimerIfItExists(GameObject but, string textPos)
	{
		SimpleTimer simpleT = but.transform.FindChild("Label - " + textPos).GetComponent<SimpleTimer>();
		if(simpleT != null) {
			// Removes only the timer component; the label object stays.
			Destroy(simpleT);
		}
	}

	UISprite[] GetUISpritesOfThreePartBarOfXpBar(Transform barParent)
	{
		UISprite[] threePartBarSprites = new UISprite[3];
		// The bar's three foreground sprites are returned in the order of their child names, 1 to
		// 3.
		threePartBarSprites[0] = barParent.Find("Foreground - 1").GetComponent<UISprite>();
		threePartBarSprites[1] = barParent.Find("Foreground - 2").GetComponent<UISprite>();
		threePartBarSprites[2] = barParent.Find("Foreground - 3").GetComponent<UISprite>();
		return threePartBarSprites;
	}

	public void ShowOrHideWarButton()
	{
		// The button shows only when the user is in an alliance with an active war whose end time
		// is still in the future.
		if(GVar.Instance.user.allianceId != 0 && GVar.Instance.user.allianceWarId > 0 &&
		   GVar.Instance.timestamp < GVar.Instance.user.GetCurrentWarEndTime()) {
			//show the button
			if(warButton != null) {
				warButton.SetActive(true);
				GameObject warTextGO = warButton.transform.Find("Label - WarTimeLeft").gameObject;
				if(warTextGO != null) {
					GUIHelper.ChangeToAsianFontIfNeeded(warTextGO.GetComponent<UILabel>(), asianFontLoader.LoadCorrectAsianFont());
					if(TextManager.IsAsianLanguage()) {
						warTextGO.GetComponent<UILabel>().spacingX = -5;
					}
					// The updater is added once. After that, calls only move its end time, so a
					// single countdown runs on the label.
					if(warTextGO.GetComponent<LabelTimeUpdater>() == null) {
						warTextGO.AddComponent<LabelTimeUpdater>();
						warTextGO.GetComponent<LabelTimeUpdater>().Init(GVar.Instance.user.GetCurrentWarEndTime(), false);
					}
					else {
						warTextGO.GetComponent<LabelTimeUpdater>().SetNewEndTime(GVar.Instance.user.GetCurrentWarEndTime(), false);
					}
				}
			}
		}
		else if (warButton != null) {
			warButton.SetActive(false);
		}
	}
	
	public void ForceDidShopHideContextMenu(bool newValue)
	{
		didShopHideContextMenu = newValue;
	}

	public int GetCurrentlySelectedBuildingId()
	{
		if(ControllerHelper.touchClicker != null) {
			return ControllerHelper.touchClicker.GetSelectedBuildingId();
		}
		// 0 is returned when no touch clicker exists, so callers cannot tell this apart from a
		// building whose id is 0.
		return 0;
	}
}
