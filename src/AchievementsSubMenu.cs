using UnityEngine;
using System.Collections;

public class AchievementsSubMenu : SubMenuBase
{
	/// <summary>
	/// Template row that AddAchievementToScrollList clones once per achievement; its parent holds
	/// the UIGrid, and the grandparent holds the UIScrollView.
	/// </summary>
	public GameObject clonableAchievementListItem;
	public UILabel subMenuTitle;
	public UILabel gameCenterTitle;

	public UILabel overalProgressTitle;
	public UILabel overalProgressValue;
	public Transform overallProgressBarParent;

	public GameObject claimParticleEffectGameObject;

	/// <summary>
	/// False until the first PopulateSubMenu has built the rows. Later calls only refresh the
	/// existing rows instead of cloning new ones.
	/// </summary>
	private bool isFirstPopulateDone = false;

	/// <summary>
	/// Click throttle shared by the buttons inside this sub menu. AchievementButtonClicked uses the
	/// parent's mainHudLastClickTime instead.
	/// </summary>
	private float achievementSubMenuLastClickTime = 0f;

	/// <summary>
	/// Character count above which WrapTextIfNeeded inserts one line break into a claimable row's
	/// description.
	/// </summary>
	private readonly int descriptionWrapLimit = 40;
	
	/// <summary>
	/// Makes sure only the first claimable row found in a populate or refresh pass can start the
	/// auto-scroll. It is reset at the start of each pass.
	/// </summary>
	private bool claimScrollTargetAlreadyFound = false;
	/// <summary>
	/// Position of the row currently being built or refreshed, counting only rows that are shown.
	/// It picks the alternating background and decides whether a claimable row is far enough down
	/// to scroll to.
	/// </summary>
	private int achievementAddIndexHelper = 0;

	protected override void PopulateSubMenu()
	{
		// The overall progress bar and label are refreshed on every open, whether or not the rows
		// already exist.
		UpdateOverallProgress(GVar.Instance.achievementAgent.CountOverallProgress(), GVar.Instance.achievementAgent.CountAllLevels());

		if (!isFirstPopulateDone)
		{
			claimScrollTargetAlreadyFound = false;
			achievementAddIndexHelper = 0;

			// The template is switched on while cloning, so the clones start active, and switched
			// off again afterwards so the template itself stays hidden.
			clonableAchievementListItem.SetActive(true);
			foreach (AchievementType achievementType in System.Enum.GetValues(typeof(AchievementType)))
			{
				// These three types get no row. Because `continue` skips the counter increment,
				// backgrounds alternate by visible position, not by enum value.
				if(achievementType == AchievementType.Democracy ||
				   achievementType == AchievementType.JointOperations ||
				   achievementType == AchievementType.TokenRaider)
					continue;
				
				AchievementItem achievementItem = GVar.Instance.achievementAgent.GetAchievementItem(achievementType);
				// Odd positions (1, 3, 5...) get the light background. For example, the second
				// shown achievement has index 1, so `1 % 2 == 1` gives it the alternate sprite.
				AddAchievementToScrollList(achievementType, achievementItem, achievementAddIndexHelper%2 == 1);
				++achievementAddIndexHelper;
			}
			clonableAchievementListItem.SetActive(false);

			// The grid is laid out only after all clones exist, and then the scroll view is reset
			// to its start, so the first row is on screen before any auto-scroll.
			clonableAchievementListItem.transform.parent.GetComponent<UIGrid>().Reposition();
			clonableAchievementListItem.transform.parent.parent.GetComponent<UIScrollView>().ResetPosition();

			GUIHelper.ChangeToAsianFontIfNeeded(subMenuTitle, parentScript.asianFontLoader.LoadCorrectAsianFont());
			subMenuTitle.text = TextManager.GetText("ACHIEVEMENTS_TOPIC");

			GUIHelper.ChangeToAsianFontIfNeeded(overalProgressTitle, parentScript.asianFontLoader.LoadCorrectAsianFont());
			overalProgressTitle.text = TextManager.GetText("OVERALL_PROGRESS_COLON");

			gameCenterTitle.text = TextManager.GetText("ACHIEVEMENTS_IN_GOOGLEPLAYGAMES");

			// The platform sign-in button swaps its sprite and resizes its collider by device
			// class, so the tap area follows the 2x or 0.8x scaled icon.
			targetParent.transform.Find("Button - GameCenter").GetComponent<UIButton>().normalSprite = "HD_androidLogIn_icon";
			targetParent.transform.Find("Button - GameCenter/Background").GetComponent<UISprite>().spriteName = "HD_androidLogIn_icon";
			targetParent.transform.Find("Button - GameCenter/Background").GetComponent<UISprite>().MakePixelPerfect();
			if (AspectRatioHelper.IsTabletOrHighResPhone()) // tablet & HD iPhones
			{
				targetParent.transform.Find("Button - GameCenter/Background").localScale = new Vector3(2f, 2f, 1f);
				targetParent.transform.Find("Button - GameCenter").GetComponent<BoxCollider>().size = new Vector3(145f, 110f, 0f);
			}
			else
			{
				targetParent.transform.Find("Button - GameCenter/Background").localScale = new Vector3(0.8f, 0.8f, 1f);
				targetParent.transform.Find("Button - GameCenter").GetComponent<BoxCollider>().size = new Vector3(60f, 55f, 0f);
			}

			isFirstPopulateDone = true;
		}
		else
		{
			claimScrollTargetAlreadyFound = false;
			achievementAddIndexHelper = 0;

			// Refresh pass: only children whose name starts with "Achievement" are treated as
			// rows. They are visited in the transform's child order, and the counter is advanced
			// to match that order.
			foreach (Transform child in clonableAchievementListItem.transform.parent)
			{
				if (child.name.StartsWith("Achievement"))
				{
					UpdateAchievementInScrollList(child);
					++achievementAddIndexHelper;
				}
			}
		}

		// Registers for live updates while the menu is open. CloseAchievementsButtonClicked
		// removes this listener.
		GVar.Instance.achievementAgent.AddChangeLister(HandleAchievementUpdate);
	}

	/// <summary>
	/// Change callback from the achievement agent. The row name carries the enum value as two
	/// digits, so type 5 matches the child "Achievement 05".
	/// </summary>
	public void HandleAchievementUpdate(AchievementType at)
	{
		foreach (Transform child in clonableAchievementListItem.transform.parent)
		{
			if (child.name.StartsWith("Achievement " + ((int)at).ToString("D2")))
			{
				UpdateAchievementInScrollList(child);
			}
		}
	}

	public void AchievementButtonClicked()
	{
		// Opening is blocked while the tutorial is running and when the click comes too soon after
		// the previous main HUD click.
		if(GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
		{
			return;
		}
		if(!GUIHelper.IsGoodClickTimeFor(ref parentScript.mainHudLastClickTime))
		{
			return;
		}
		if(ControllerHelper.touchClicker != null)
		{
			// Any selected building is put back in place, and an open OK/Cancel dialog is
			// cancelled, before the GUI switches to the achievements state.
			ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
		}
		parentScript.PressCancelIfOkAndCancelIsOpen();
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Achievements);
	}
	
	public void ClaimButtonClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref achievementSubMenuLastClickTime)) return;
		
		// The claim button sits directly under its row, so the parent's name holds the achievement
		// number. For example, "Achievement 07" splits into ["Achievement", "07"], and the second
		// part parses to type 7.
		string callerName = caller.transform.parent.name;
		if (callerName.Contains("Achievement"))
		{
			string[] splittedText = callerName.Split(' ');
			AchievementType achievementType = (AchievementType)(int.Parse(splittedText[1]));
			
			ClaimButtonAction(achievementType, caller.transform.parent);
		}
	}
	
	public void GameCenterButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref achievementSubMenuLastClickTime)) return;
		
		// Inside the achievements screen the button shows the platform achievement list, or asks
		// the player to sign in. Elsewhere it opens a sign-out prompt or a sign-in prompt,
		// depending on login state.
		if (parentScript.GetCurrentState() == InGameGUIController.InGameGUIState.Achievements)
		{
			if (GoogleGamesAgent.IsPlayerLoggedIn())
			{
                GoogleGamesAgent.ShowAchievements();
			}
			else
			{
				parentScript.finishWithMedalsPopup.SetSignInGooglePlay();
				parentScript.ShowFinishWithMedalsPopup(true);
			}
		}
		else
		{
			if (GoogleGamesAgent.IsPlayerLoggedIn())
			{
				parentScript.finishWithMedalsPopup.SetSignOutGooglePlay();
				parentScript.ShowFinishWithMedalsPopup(true);
			}
			else
			{
				parentScript.finishWithMedalsPopup.SetSignInGooglePlay();
				parentScript.ShowFinishWithMedalsPopup(true);
			}
		}
	}
	
	public void CloseAchievementsButtonClicked()
	{
		if(!GUIHelper.IsGoodClickTimeFor(ref achievementSubMenuLastClickTime))
		{
			return;
		}

		// Order matters here. The parent handles completed achievements, then the change listener
		// is dropped so no more row updates arrive, then the state returns to Basic.
		parentScript.AchievementCompletedHandler();
		GVar.Instance.achievementAgent.RemoveChangeLister(HandleAchievementUpdate);
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}

	/// <summary>
	/// Builds one row from the template and fills its texts. It then picks one of four layouts from
	/// two checks (max level reached, and claim possible), and finally lights the level bullets
	/// without animation.
	/// </summary>
	private void AddAchievementToScrollList(AchievementType at, AchievementItem ai, bool differentBG)
	{
		GameObject child = NGUITools.AddChild(clonableAchievementListItem.transform.parent.gameObject, clonableAchievementListItem);
		// The name format "Achievement NN" is the key that ClaimButtonClicked,
		// HandleAchievementUpdate and UpdateAchievementInScrollList parse, so it must stay in step
		// with them.
		child.name = "Achievement " + ((int)at).ToString("D2");
		
		GUIHelper.ChangeToAsianFontIfNeeded(child.transform.Find("Label - Title").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		child.transform.Find("Label - Title").GetComponent<UILabel>().text = LocalizationHelper.GetLocalizedAchievementString(at, ai.GetCurrentLevel());
		
		GUIHelper.ChangeToAsianFontIfNeeded(child.transform.Find("Label - Description").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		// The localized description is a format string whose placeholder is filled with the
		// current level's target, spaced by GetSpaceToResourceAmount.
		child.transform.Find("Label - Description").GetComponent<UILabel>().text = string.Format(LocalizationHelper.GetLocalizedAchievementDescriptionString(at, ai.GetCurrentLevel()), StringHelper.GetSpaceToResourceAmount(ai.GetCurrentUnclaimedLevelLimit()));

		GUIHelper.ChangeToAsianFontIfNeeded(child.transform.Find("Label - Progress").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		child.transform.Find("Label - Progress").GetComponent<UILabel>().text = TextManager.GetText("PROGRESS_COLON");
		
		GUIHelper.ChangeToAsianFontIfNeeded(child.transform.Find("Button - Claim/Label").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		child.transform.Find("Button - Claim/Label").GetComponent<UILabel>().text = TextManager.GetText("BUTTON_CLAIM_REWARD");

		GUIHelper.ChangeToAsianFontIfNeeded(child.transform.Find("RewardParent/Label - Reward").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		child.transform.Find("RewardParent/Label - Reward").GetComponent<UILabel>().text = TextManager.GetText("REWARD_COLON");

		UpdateAchievementLevel(child.transform.Find("Label - Level").GetComponent<UILabel>(), ai.GetLevelsClaimed());
		
		if (differentBG)
		{
			child.transform.Find("Sprite - Bg").GetComponent<UISprite>().spriteName = "HD_achievements_BG_light";
		}
		
		// Below max level the reward labels are always filled. The claim button is hidden when
		// nothing is claimable yet, and progress shows counter against the level limit.
		if (!ai.IsMaxLevelReached())
		{
			UpdateAchievementReward(child.transform.Find("RewardParent/Label - MedalAmount").GetComponent<UILabel>(),
			                        child.transform.Find("RewardParent/Label - XpAmount").GetComponent<UILabel>(),
			                        ai);
			
			if (!ai.IsPossibleToClaim())
			{
				GUIHelper.TurnButtonToInvisible(child.transform.Find("Button - Claim").gameObject);
				UpdateAchievementProgress(child.transform.Find("Label - ProgressValue").GetComponent<UILabel>(), 
				     					  child.transform.Find("Progress Bar"),
				                          ai.GetCurrentCounter(), 
				                          ai.GetCurrentUnclaimedLevelLimit());

			}
			else
			{
				UpdateAchievementProgress(child.transform.Find("Label - ProgressValue").GetComponent<UILabel>(), 
				      					  child.transform.Find("Progress Bar"),
				                          ai.GetCurrentCounter(), 
				                          ai.GetCurrentUnclaimedLevelLimit());
				
				// wrap text
				child.transform.Find("Label - Description").GetComponent<UILabel>().text = WrapTextIfNeeded(child.transform.Find("Label - Description").GetComponent<UILabel>().text);
				// Auto-scroll only starts when the first claimable row is at position 3 or later,
				// meaning the fourth shown row. Earlier rows are left to be seen from the top
				// position.
				if (!claimScrollTargetAlreadyFound)
				{
				    if (achievementAddIndexHelper > 2)
				    {
						StartCoroutine(ScrollToItemAfterWait(child.transform));
				    }
					claimScrollTargetAlreadyFound = true;
				}
			}
		}
		else
		{
			// At max level with nothing left to claim, the reward, button, progress bar and
			// progress label are all removed from view, and only the title, description and
			// bullets stay.
			if (!ai.IsPossibleToClaim())
			{
				child.transform.Find ("RewardParent").gameObject.SetActive(false);
				child.transform.Find("Button - Claim").gameObject.SetActive(false);
				TurnProgressBarInvisible(child.transform.Find ("Progress Bar"));
				child.transform.Find ("Label - Progress").GetComponent<UILabel>().color = Color.clear;
				child.transform.Find ("Label - ProgressValue").GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				UpdateAchievementProgress(child.transform.Find("Label - ProgressValue").GetComponent<UILabel>(), 
				                          child.transform.Find("Progress Bar"),
				                          ai.GetCurrentCounter(), 
				                          ai.GetCurrentUnclaimedLevelLimit());

				// wrap text
				child.transform.Find("Label - Description").GetComponent<UILabel>().text = WrapTextIfNeeded(child.transform.Find("Label - Description").GetComponent<UILabel>().text);

				UpdateAchievementReward(child.transform.Find("RewardParent/Label - MedalAmount").GetComponent<UILabel>(),
				                        child.transform.Find("RewardParent/Label - XpAmount").GetComponent<UILabel>(),
				                        ai);
				if (!claimScrollTargetAlreadyFound)
				{
				    if (achievementAddIndexHelper > 2)
				    {
						StartCoroutine(ScrollToItemAfterWait(child.transform));
				    }
					claimScrollTargetAlreadyFound = true;
				}
			}
		}
		
		// Bullets show claimed levels, capped at three, with no tween while the list is being
		// built.
		EnableBullets(child.transform.Find("BulletParent"), ai.GetLevelsClaimed(), false);
	}

	/// <summary>
	/// Refreshes an existing row from current agent data. It is used by the refresh pass and by the
	/// change callback, and relies on the "Achievement NN" name for the type.
	/// </summary>
	private void UpdateAchievementInScrollList(Transform achievementParent)
	{
		string[] splittedText = achievementParent.name.Split(' ');
		AchievementType achievementType = (AchievementType)(int.Parse(splittedText[1])); // 00, 01, 02 ... etc 
		AchievementItem achievementItem = GVar.Instance.achievementAgent.GetAchievementItem(achievementType);

		achievementParent.Find("Label - Title").GetComponent<UILabel>().text = 
			LocalizationHelper.GetLocalizedAchievementString(achievementType, achievementItem.GetCurrentLevel());
		
		// Unlike the build path, the limit is passed to string.Format as a raw number. The
		// claimable branch below replaces this text with a wrapped version.
		achievementParent.Find("Label - Description").GetComponent<UILabel>().text = 
			string.Format(LocalizationHelper.GetLocalizedAchievementDescriptionString(achievementType, achievementItem.GetCurrentLevel()), achievementItem.GetCurrentUnclaimedLevelLimit());

		// check if claim is possible
		if (achievementItem.IsPossibleToClaim())
		{
			TurnAchievementToClaimMode(achievementParent);

			achievementParent.Find("Label - Description").GetComponent<UILabel>().text = 
				WrapTextIfNeeded(string.Format(LocalizationHelper.GetLocalizedAchievementDescriptionString(achievementType, achievementItem.GetCurrentLevel()), achievementItem.GetCurrentUnclaimedLevelLimit()));

			if (!claimScrollTargetAlreadyFound)
			{
				// This uses the same rule as the build path: only the first claimable row, and
				// only when its position is 3 or more.
				if (achievementAddIndexHelper > 2)
				{
					StartCoroutine(ScrollToItemAfterWait(achievementParent));
				}
				claimScrollTargetAlreadyFound = true;
			}
			// update progress bar
			UpdateAchievementProgress(achievementParent.transform.Find("Label - ProgressValue").GetComponent<UILabel>(),
			                          achievementParent.transform.Find("Progress Bar"),
			                          achievementItem.GetCurrentCounter(),
			                          achievementItem.GetCurrentUnclaimedLevelLimit());
		}
		else if (achievementItem.IsMaxLevelReached())
		{
			achievementParent.Find("RewardParent").gameObject.SetActive(false);
			achievementParent.Find("Button - Claim").gameObject.SetActive(false);
			achievementParent.Find("Label - ProgressValue").GetComponent<UILabel>().text = string.Empty;
			achievementParent.Find("Progress Bar").gameObject.SetActive(false);
			achievementParent.Find("Label - Progress").GetComponent<UILabel>().color = Color.clear;
		}
		else
		{
			UpdateAchievementProgress(achievementParent.transform.Find("Label - ProgressValue").GetComponent<UILabel>(),
			                          achievementParent.transform.Find("Progress Bar"),
			                          achievementItem.GetCurrentCounter(),
			                          achievementItem.GetCurrentUnclaimedLevelLimit());
		}
	}

    /// <summary>
    /// Handles one claim. It updates overall progress, the level label, description and bullets
    /// (with animation), then rearranges the row for the item's new state and shows a medals
    /// notification.
    /// </summary>
    private void ClaimButtonAction(AchievementType at, Transform achievementParent) 
	{
		// The medal amount is read before ClaimAchievement runs, so the notification reports the
		// reward as it stood when the claim was made.
		int claimedMedal = GVar.Instance.achievementAgent.GetAchievementItem(at).GetCurrentUncollectedMedalReward();
		
		// Nothing on the row changes when the agent refuses the claim.
		if (GVar.Instance.achievementAgent.ClaimAchievement(at))
		{
			UpdateOverallProgress(GVar.Instance.achievementAgent.CountOverallProgress(), GVar.Instance.achievementAgent.CountAllLevels());
			
			AchievementItem ai = GVar.Instance.achievementAgent.GetAchievementItem(at);
			UpdateAchievementLevel(achievementParent.transform.Find("Label - Level").GetComponent<UILabel>(), ai.GetLevelsClaimed());
			achievementParent.transform.Find("Label - Description").GetComponent<UILabel>().text = string.Format(LocalizationHelper.GetLocalizedAchievementDescriptionString(at, ai.GetCurrentLevel()), ai.GetCurrentUnclaimedLevelLimit());
				
			// update bullet points
			Transform bullets = achievementParent.transform.Find("BulletParent");
			EnableBullets(bullets, ai.GetLevelsClaimed(), true);
				
			if (!ai.IsMaxLevelReached()) // still not max reward
			{
				// reinit rewards
				UpdateAchievementReward(achievementParent.transform.Find("RewardParent/Label - MedalAmount").GetComponent<UILabel>(),
				                        achievementParent.transform.Find("RewardParent/Label - XpAmount").GetComponent<UILabel>(),
				                        ai);

				if (ai.IsPossibleToClaim())
				{
					// reinit progress bar
					UpdateAchievementProgress(achievementParent.transform.Find("Label - ProgressValue").GetComponent<UILabel>(),
					                          achievementParent.transform.Find("Progress Bar"),
					                          ai.GetCurrentCounter(),
					                          ai.GetCurrentUnclaimedLevelLimit());
				}
				else
				{
					// Nothing more is claimable on the next level, so the button is hidden and the
					// bar and label are shown again before the new counter is drawn.
					TurnAchievementToProgressMode(achievementParent);
					UpdateAchievementProgress(achievementParent.transform.Find("Label - ProgressValue").GetComponent<UILabel>(),
					                          achievementParent.transform.Find("Progress Bar"),
					                          ai.GetCurrentCounter(),
					                          ai.GetCurrentUnclaimedLevelLimit());
				}
			}
			else // max reward reached
			{
				if (!ai.IsPossibleToClaim())
				{
					// The last level is now claimed, so the row is reduced to title, description,
					// level and bullets.
					achievementParent.transform.Find ("RewardParent").gameObject.SetActive(false);
					achievementParent.transform.Find ("Button - Claim").gameObject.SetActive(false);
					achievementParent.transform.Find ("Label - ProgressValue").GetComponent<UILabel>().text = string.Empty;
					achievementParent.transform.Find ("Progress Bar").gameObject.SetActive(false);
					achievementParent.transform.Find ("Label - Progress").GetComponent<UILabel>().color = Color.clear;
				}
				else
				{
					// reinit rewards
					UpdateAchievementReward(achievementParent.transform.Find("RewardParent/Label - MedalAmount").GetComponent<UILabel>(),
				                        	achievementParent.transform.Find("RewardParent/Label - XpAmount").GetComponent<UILabel>(),
				                        	ai);

					// reinit progress bar
					UpdateAchievementProgress(achievementParent.transform.Find("Label - ProgressValue").GetComponent<UILabel>(),
					                          achievementParent.transform.Find("Progress Bar"),
					                          ai.GetCurrentCounter(),
					                          ai.GetCurrentUnclaimedLevelLimit());
				}
			}
			
			// The localized text takes the medal amount captured before the claim as its
			// placeholder value.
			parentScript.ShowPositiveNotificationText(string.Format(TextManager.GetText("YOU_GOT_MEDALS"), claimedMedal), typeof(InGameGUIController).Name, ColorHelper.positivePopupText);
		}
	}
	
	private void ExitAfterClaiming()
	{
		parentScript.AchievementCompletedHandler();
		GVar.Instance.achievementAgent.RemoveChangeLister(HandleAchievementUpdate);
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
	
	private void SubmitAchievementToSocialNetwork(AchievementType at)
	{
	}
	
	/// <summary>
	/// Colors bullets 1..n white and the rest clear, with n capped at 3. For example, n = 2 lights
	/// Bullet1 and Bullet2 and clears Bullet3.
	/// </summary>
	private void EnableBullets (Transform bulletParent, byte bulletAmount, bool doTween)
	{
		if (bulletAmount > 3)
		{
			bulletAmount = 3;
		}
		
		for (byte i = 1; i <= bulletAmount; ++i)
		{
			bulletParent.Find("Sprite - Bullet" + i).GetComponent<UISprite>().color = Color.white;
		}
		
		for (int i = bulletAmount + 1; i < 4; ++i)
		{
			bulletParent.Find("Sprite - Bullet" + i).GetComponent<UISprite>().color = Color.clear;
		}
		
		// use tween when a bullet is coloured to white
		if (doTween)
		{
			// The newest lit bullet is animated. With n = 0 the name "Sprite - Bullet0" is looked
			// up, and the null check skips the animation in that case.
			Transform tweenedBullet = bulletParent.Find("Sprite - Bullet" + bulletAmount);
			if (tweenedBullet != null)
			{
				// The bullet starts fully transparent at four times its scale. It shrinks back to
				// its original scale over 0.3 s and fades in over 0.1 s, while a particle effect
				// spawns at its position.
				Color tempColor = Color.white;
				tempColor.a = 0f;
				tweenedBullet.GetComponent<UISprite>().color = tempColor;
				
				Vector3 tweenedBulletSourceScale = tweenedBullet.localScale;
				tweenedBullet.localScale = tweenedBulletSourceScale * 4f;
				
				TweenScale.Begin(tweenedBullet.gameObject, 0.3f, tweenedBulletSourceScale);
				TweenAlpha.Begin(tweenedBullet.gameObject, 0.1f, 1f);
				
				GameObject particleEffect = Instantiate(claimParticleEffectGameObject, tweenedBullet.position, claimParticleEffectGameObject.transform.rotation) as GameObject;
				particleEffect.SetActive(true);
				
				if (ControllerHelper.soundManager != null)
				{
					ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.ClaimReward);
				}
			}
		}
	}

	/// <summary>
	/// Writes "current/max" and fills the three-part bar. The cast to float prevents integer
	/// division: 7 of 20 gives 0.35 instead of 0.
	/// </summary>
	private void UpdateOverallProgress(byte current, byte max)
	{
		overalProgressValue.text = current + "/" + max;
		GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(overallProgressBarParent), current/(float)max);
	}
	
	/// <summary>
	/// Shows "counter / limit" with spaced numbers and fills the bar by their ratio. For example,
	/// 1500 of 3000 fills the bar to 0.5.
	/// </summary>
	private void UpdateAchievementProgress(UILabel label, Transform barParent, int current, int max)
	{
		label.text = StringHelper.GetSpaceToResourceAmount(current) + " / " + StringHelper.GetSpaceToResourceAmount(max);
		GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(barParent), current/(float)max);
	}
	
	private void TurnProgressBarInvisible(Transform bar)
	{
		// GetComponentsInChildren includes the bar's own transform. Only sprites are recolored, so
		// the objects stay active and TurnProgressBarVisible can bring them back.
		Transform[] childs = bar.GetComponentsInChildren<Transform>();
		for (int i = 0; i < childs.Length; ++i)
		{
			if (childs[i].GetComponent<UISprite>() != null)
				childs[i].GetComponent<UISprite>().color = Color.clear;
		}
	}
	
	private void TurnProgressBarVisible(Transform bar)
	{
		Transform[] childs = bar.GetComponentsInChildren<Transform>();
		for (int i = 0; i < childs.Length; ++i)
		{
			if (childs[i].GetComponent<UISprite>() != null)
				childs[i].GetComponent<UISprite>().color = Color.white;
		}
	}

	/// <summary>
	/// Only the claim button changes. The progress bar and label keep whatever state they already
	/// had.
	/// </summary>
	private void TurnAchievementToClaimMode(Transform achievementParent)
	{
		GUIHelper.TurnButtonToVisible(achievementParent.transform.Find("Button - Claim").gameObject);
	}
	
	/// <summary>
	/// Undoes the claim layout after a claim when the next level is not yet reached: the button is
	/// hidden, and the bar sprites and progress label are recolored white.
	/// </summary>
	private void TurnAchievementToProgressMode(Transform achievementParent)
	{
		GUIHelper.TurnButtonToInvisible(achievementParent.transform.Find ("Button - Claim").gameObject);
		TurnProgressBarVisible(achievementParent.transform.Find ("Progress Bar"));
		achievementParent.transform.Find ("Label - Progress").GetComponent<UILabel>().color = Color.white;
	}
	
	/// <summary>
	/// Levels are shown out of a fixed three, with larger claimed counts capped. For example, 2
	/// claimed shows "2/3".
	/// </summary>
	private void UpdateAchievementLevel(UILabel levelText, byte claimedLevel)
	{
		if (claimedLevel > 3)
		{
			claimedLevel = 3;
		}
		levelText.text = claimedLevel + "/" + 3;
	}
	
	private void UpdateAchievementReward(UILabel medalText, UILabel xpText, AchievementItem ai)
	{
		medalText.text = ai.GetCurrentUncollectedMedalReward() + " x ";
		xpText.text = ai.GetCurrentUncollectedXpReward() + " x ";
	}

	/// <summary>
	/// Inserts one line break after the index that StringHelper.FindIndexForNewLine returns for the
	/// 40-character limit. Longer texts still get only one break, and texts of 40 characters or
	/// fewer are returned unchanged.
	/// </summary>
	private string WrapTextIfNeeded(string inputString)
	{
		if (inputString.Length > descriptionWrapLimit)
		{
			int wrapIndex = StringHelper.FindIndexForNewLine(inputString, descriptionWrapLimit);
			inputString = inputString.Insert(wrapIndex+1, "\n");
		}

		return inputString;
	}

	/// <summary>
	/// The three foreground sprites are returned in order 1, 2, 3, which is the order
	/// SetValueForThreePartBar receives them.
	/// </summary>
	private UISprite[] GetUISpritesOfThreePartBar(Transform barParent)
	{
		UISprite[] res = new UISprite[3];
		res[0] = barParent.Find("Foreground - 1").GetComponent<UISprite>();
		res[1] = barParent.Find("Foreground - 2").GetComponent<UISprite>();
		res[2] = barParent.Find("Foreground - 3").GetComponent<UISprite>();
		return res;
	}

	/// <summary>
	/// Waits one frame, so centering runs after this frame's layout work, such as the grid
	/// Reposition in PopulateSubMenu.
	/// </summary>
	IEnumerator ScrollToItemAfterWait(Transform scrollTarget)
	{
		yield return null;

		UICenterOnChild uicod = clonableAchievementListItem.transform.parent.GetComponent<UICenterOnChild>();
		if (uicod != null)
		{
			// The centering component is switched on just for this one move. Its onFinished
			// callback switches it off again.
			uicod.enabled = true;

			// need to disable, if not scroll back triggers an update... 
			uicod.onFinished = DisableUIOnCenterWithPhone;
			uicod.CenterOn(scrollTarget);
		}
	}

	/// <summary>
	/// Called by UICenterOnChild when centering ends. It switches the component off, so later
	/// manual scrolling is not pulled back to the target row.
	/// </summary>
	void DisableUIOnCenterWithPhone()
	{
		UICenterOnChild uicod = clonableAchievementListItem.transform.parent.GetComponent<UICenterOnChild>();
		if (uicod != null)
		{
			uicod.enabled = false;
		}
	}
}
