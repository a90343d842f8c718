/*
 * Drives the research building's menu. Each opening reads the last-clicked building, caches UI
 * children by path the first time, and then redraws the blueprint counts, the left-hand bonus
 * buttons and the detail panel for the selected bonus. SetBoostSelected puts the panel into one of
 * three states: locked by building level, already running with a countdown, or ready to start with
 * a price. It then hands off to SetUpgradePart for the level strip. Every button handler shares
 * one click stamp, changes user data through GVar.Instance.user, and redraws only the parts that
 * action affects. The gold conversion dialog builds its red and green cards the first time it
 * opens, by cloning the blue card.
 */
using UnityEngine;
using System;

public class ResearchCenterSubMenu : SubMenuBase 
{		
	#region Fields ----------------------------
	/// <summary>
	/// Passed by reference to GUIHelper.IsGoodClickTimeFor by every button handler below, so all
	/// the buttons of this menu share one click stamp rather than one each.
	/// </summary>
	private float researchCenterSubMenuLastClickTime = 0;
	
	/// <summary>
	/// Set only at the end of InitIfNeeded; it guards the one-time path lookups and price labels,
	/// so later openings reuse the cached references.
	/// </summary>
	private bool firstTimeInitDone = false;
	/// <summary>
	/// Guards the cloning in ShowGoldConversionDialog; without it every opening of the dialog would
	/// add another red and green card.
	/// </summary>
	private bool conversionDialogInitDone = false;
	/// <summary>
	/// Refreshed from the touch clicker on each PopulateSubMenu; its level decides locks, the start
	/// button and the upgrade caps throughout this class.
	/// </summary>
	private BuildingBase selectedBuilding ;
	#endregion ---------- fields end ---------
	
	
	
	
	
	#region Private variables ------------------
	private GameObject upgradeParent;
	private UILabel boostTitle;
	private UILabel boostDescription;
	private UILabel boostDuration;
	private UILabel lvlRequirement;
	private UILabel boostTimeValue;
	private UILabel boostTimeText;
	private UILabel costText;
	private UILabel costPrice;
	private GameObject attentionSigns;

	private UISprite costPrint;
	private UISprite iconLarge;
	/// <summary>
	/// Captured at init, before any MakePixelPerfect call, so SetBoostSelected can put back this
	/// scale after each sprite swap.
	/// </summary>
	private Vector3 iconOriginalLocalScale;
	
	
	private UILabel blueprintsAmount;
	private UILabel redprintsAmount;
	private UILabel greenprintsAmount;
	private UILabel goldprintsAmount;
	
	private GameObject goldConversionDialog;
	/// <summary>
	/// blueConversion is found in the scene; redConversion and greenConversion are clones of it
	/// made on the first ShowGoldConversionDialog.
	/// </summary>
	private GameObject blueConversion;
	private GameObject redConversion;
	private GameObject greenConversion;
	/// <summary>
	/// Starts at the enum's default (zero) value, so the first opening shows that bonus;
	/// SetUpgradePart, DoActualUpgrade and the start and upgrade handlers all read it.
	/// </summary>
	private BlueprintBonusType selectedBonus;
	/// <summary>
	/// Lets MoveSelectorToButton reset the previous button's sprites before it marks a new one; it
	/// stays null until the first selection.
	/// </summary>
	private Transform lastSelectedButton;
	/// <summary>
	/// Atlas of the start button background as found at init, before any greying;
	/// TurnSpriteToNormalIfNeeded puts it back on both the start button and the convert buttons.
	/// </summary>
	private UIAtlas originalSoftEdgesAtlas;
	
	
	#endregion ---------- Private variables end ---------
   	
	
	
	
	#region Constructor -------------------	
	public ResearchCenterSubMenu(){}
	#endregion ----- constructor end --------
	
	
	
	
	
	
	#region Properties --------------------------
	/// <summary>
	/// Gap in UI units that is added to a card's scaled width when the three conversion cards are
	/// spaced; it is 12 on an iPhone-height UI root and 20 otherwise.
	/// </summary>
	private int spaceBetweenConversionCards
	{
		get
		{
			if(AspectRatioHelper.IsUIRootIphoneHeight())
			{
				return 12;
			}
			else
			{
				return 20;
			}
		}
	}
	#endregion -------- Properties end ----------
	
	
	
	
	#region Mono functions ----------------------
	#endregion ----------- Mono functions end ---------
	
	
	
	
	
	#region Public functions -------------------
	
	private void Start()
	{
	}
	
	
	#region SubMenu functions ------------------
	protected override void PopulateSubMenu()
	{
		// Must be read before the button loop below, because DisableHighlightForButton and the
		// lock test both use its level.
		selectedBuilding = ControllerHelper.touchClicker.GetLastClickedBuilding();
		
		InitIfNeeded();
		
		UILabel topLabel = targetParent.transform.Find("Topic").GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(topLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
		topLabel.text = LocalizationHelper.GetLocalizedBuildingType(selectedBuilding.buildingType).ToUpper() +" "+TextManager.GetText("LEVEL") + 
			" " + selectedBuilding.level;
		
		
		UpdateBlueprintsAmounts();
		
		
		// Every button is first un-highlighted and then locked or unlocked; the glow for running
		// boosts comes back only after the show animation, in
		// DoAdditionalStepsAfterShowAnimationIsDone.
		foreach(BlueprintBonusType i in Enum.GetValues(typeof(BlueprintBonusType)))
		{
			DisableHighlightForButton(i);
			
			
			// A bonus is locked while its level-1 requirement is above the building level, e.g.
			// requirement 3 with building level 2 locks it; equal values unlock it.
			if(GVar.Instance.blueprintBonusProperties[i].GetResearchCenterLevelRequirement( 1 ) > selectedBuilding.level)
			{
				SetButtonToLockedState(i);
			}
			else
			{
				SetButtonToUnlockedState(i);
			}
		}
		
		// Redraws the panel for the bonus chosen last time, so the choice carries over between
		// openings.
		SetBoostSelected(selectedBonus);
	}
	
	#endregion ------- SubMenu functions -------
	
	protected override void DoAdditionalStepsAfterShowAnimationIsDone()
	{
		// The glow and per-button countdowns for running boosts are switched on only once the show
		// animation has finished.
		EnableNeededHighlights();
	}
	
	
	#region UI functions -----------------------
	/// <summary>
	/// Transform.Find returns null for a missing path, so renaming any child named here makes the
	/// chained GetComponent or gameObject access throw.
	/// </summary>
	private void InitIfNeeded()
	{
		if(firstTimeInitDone)
		{
			return;
		}
		
		upgradeParent = targetParent.transform.Find("UpgradeParent").gameObject;
		boostTitle = targetParent.transform.Find("BoostSection/Label - BoostTitle").GetComponent<UILabel>();
		boostDescription = targetParent.transform.Find("BoostSection/Label - BoostDescription").GetComponent<UILabel>();
		boostDuration = targetParent.transform.Find("BoostSection/Label - Duration").GetComponent<UILabel>();
		lvlRequirement = targetParent.transform.Find("BoostSection/Label - Requirement").GetComponent<UILabel>();
		
		boostTimeValue = targetParent.transform.Find("BoostSection/Label - BoostTime").GetComponent<UILabel>();
		boostTimeText = targetParent.transform.Find("BoostSection/Label - BoostLeft").GetComponent<UILabel>();
		
		costText = targetParent.transform.Find("BoostSection/Label - Cost").GetComponent<UILabel>();
		attentionSigns = targetParent.transform.Find("BoostSection/WarningSigns").gameObject;
		
		blueprintsAmount = targetParent.transform.Find("BlueprintsBottom/BlueAmount").GetComponent<UILabel>();
		redprintsAmount = targetParent.transform.Find("BlueprintsBottom/RedAmount").GetComponent<UILabel>();
		greenprintsAmount = targetParent.transform.Find("BlueprintsBottom/GreenAmount").GetComponent<UILabel>();
		goldprintsAmount = targetParent.transform.Find("BlueprintsBottom/GoldAmount").GetComponent<UILabel>();
		
		
		goldConversionDialog = targetParent.transform.Find("GoldConversion").gameObject;
		
		costPrice = targetParent.transform.Find("BoostSection/Cost - Amount").GetComponent<UILabel>();
		costPrint = targetParent.transform.Find("BoostSection/Cost - Blueprint").GetComponent<UISprite>();
		
		iconLarge = targetParent.transform.Find("BoostSection/Icon").GetComponent<UISprite>();
		iconOriginalLocalScale = iconLarge.transform.localScale;
		
		// Read at init so the normal atlas is known even after the button has been swapped to a
		// grey atlas.
		originalSoftEdgesAtlas = targetParent.transform.Find("BoostSection/Button - StartBoost/Background").GetComponent<UISprite>().atlas;
		
		
		// Bonus buttons are named "Button - " plus the enum name, and BoostElementButtonClicked
		// parses that same pattern back. Only this one-time init writes these price labels.
		foreach(BlueprintBonusType i in Enum.GetValues(typeof(BlueprintBonusType)))
		{
			targetParent.transform.Find("LeftButtons/Button - " + i.ToString() + "/CostParent/Label").GetComponent<UILabel>().text = GVar.Instance.blueprintBonusProperties[i].GetPrice() + "x";
		}
		
		// Uses goldConversionDialog and the boost labels assigned above, so it has to stay after
		// the lookups.
		LocalizeElementsNeeded();
		
		
		
		
		firstTimeInitDone = true;
	}
	
	
	/// <summary>
	/// The "Not enough" label is set only on the blue card, and this runs before the red and green
	/// cards are cloned from it, so the clones copy that label as it is.
	/// </summary>
	private void LocalizeElementsNeeded()
	{
		UILabel availableBoosts = targetParent.transform.Find("Label - Available boosts").GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(availableBoosts, parentScript.asianFontLoader.LoadCorrectAsianFont());
		availableBoosts.text = TextManager.GetText("AVAILABLE_BOOSTS_COLON");
		
		UILabel convertHeader = goldConversionDialog.transform.Find("ConvertText").GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(convertHeader, parentScript.asianFontLoader.LoadCorrectAsianFont());
		convertHeader.text = TextManager.GetText("BLUEPRINT_CONVERTER").ToUpper();
		
		UILabel convertDescription = goldConversionDialog.transform.Find("Label - Description").GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(convertDescription, parentScript.asianFontLoader.LoadCorrectAsianFont());
		convertDescription.text = TextManager.GetText("CONVERT_TO_GOLD");
		
		UILabel notEnough = goldConversionDialog.transform.Find("BlueConversion/Label - Not enough").GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(notEnough, parentScript.asianFontLoader.LoadCorrectAsianFont());
		notEnough.text = TextManager.GetText("ACTION_RESULT_NotEnoughBlueprints");
		
		GUIHelper.ChangeToAsianFontIfNeeded(boostTitle, parentScript.asianFontLoader.LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(boostDescription, parentScript.asianFontLoader.LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(boostDuration, parentScript.asianFontLoader.LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(lvlRequirement, parentScript.asianFontLoader.LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(boostTimeValue, parentScript.asianFontLoader.LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(boostTimeText, parentScript.asianFontLoader.LoadCorrectAsianFont());
		
		
		GUIHelper.ChangeToAsianFontIfNeeded(upgradeParent.transform.Find("Level").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(upgradeParent.transform.Find("CurrentBoostAmount").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(upgradeParent.transform.Find("UpgradeBoostAmount").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
	
	}
	
	
	/// <summary>
	/// Called on open and again after each action that spends or converts blueprints.
	/// </summary>
	private void UpdateBlueprintsAmounts()
	{
		blueprintsAmount.text = GVar.Instance.user.GetAmountOfBlueprints( BlueprintType.Blue ).ToString();
		redprintsAmount.text = GVar.Instance.user.GetAmountOfBlueprints( BlueprintType.Red ).ToString();
		greenprintsAmount.text = GVar.Instance.user.GetAmountOfBlueprints( BlueprintType.Green ).ToString();
		goldprintsAmount.text = GVar.Instance.user.GetAmountOfBlueprints( BlueprintType.Gold ).ToString();
	}
	
	/// <summary>
	/// Shows one bonus in the detail panel and marks its button. Like SetUpgradePart, it expects
	/// selectedBonus to equal bbt, which both callers ensure.
	/// </summary>
	private void SetBoostSelected(BlueprintBonusType bbt)
	{
		BlueprintBoost bb = GVar.Instance.user.GetBlueprintBoostData(bbt);
		
		boostTitle.text = LocalizationHelper.GetBlueprintBonusTypeTitle(bbt).ToUpper();
		// The description is a format string whose placeholder is filled with the bonus factor.
		boostDescription.text = string.Format( LocalizationHelper.GetBlueprintBonusTypeDescription(bbt) , bb.bonusFactor);
		boostDuration.text = TextManager.GetText("CARD_DURATION") + bb.lengthHours + TextManager.GetText("HOUR_ABBREVIATION");
		
		
		// Uses the same level-1 requirement test as the button lock in PopulateSubMenu.
		byte requiredLevel = GVar.Instance.blueprintBonusProperties[bbt].GetResearchCenterLevelRequirement( 1 );
		
		// Tells SetUpgradePart to hide the upgrade strip; it is true only on the locked branch.
		bool forceHide = false;
		if(requiredLevel > selectedBuilding.level)
		{
			// Locked: no start button and no countdown. The price is shown as a plain cost line
			// beside the requirement text and warning signs.
			HideBoostButton();
			costText.text = TextManager.GetText("COST_COLON");
			
			EndBoostTimeLeft();
			forceHide = true;
			
			lvlRequirement.text = string.Format(TextManager.GetText("RESEARCH_CENTER_REQUIREMENT"), requiredLevel);
			attentionSigns.SetActive(true);
			
			SetCostPrice( GVar.Instance.blueprintBonusProperties[bbt].GetPrice(), bb.costType );
		}
		else if( GVar.Instance.user.IsBlueprintBoostActive(bbt , GVar.Instance.timestamp) ) 
		{
			// Running at the current game timestamp: the start button is hidden and a countdown
			// takes the place of any cost.
			HideBoostButton();
			SetBoostTimeLeft( GVar.Instance.user.GetBlueprintBoostEndTime(bbt) );
			
			lvlRequirement.text = string.Empty;
			attentionSigns.SetActive(false);
			costText.text = string.Empty;
			HideCostPrice();
		}
		else
		{
			// Unlocked and idle: the start button carries the price, red and greyed when the user
			// can't afford it.
			SetBoostPrice( GVar.Instance.blueprintBonusProperties[bbt].GetPrice(), bb.costType );
			EndBoostTimeLeft();
			lvlRequirement.text = string.Empty;
			attentionSigns.SetActive(false);
			costText.text = string.Empty;
			HideCostPrice();
		}
		
		
		
		// Picking any bonus closes the conversion dialog.
		HideGoldConversionDialog();
		
		
		iconLarge.spriteName = "HD_ResearchC_" + bbt.ToString() + "_large";
		iconLarge.MakePixelPerfect();
		// MakePixelPerfect sizes the icon to the new sprite, and then the saved scale is put back.
		iconLarge.transform.localScale = iconOriginalLocalScale;
		
		// Passes the current level, the highest level this building allows, and the bonus's
		// absolute maximum.
		SetUpgradePart(bb.currentLevel, 
			GVar.Instance.blueprintBonusProperties[bbt].GetHighestLevelThatResearchCenterAllows(selectedBuilding.level), 
			GVar.Instance.blueprintBonusProperties[bbt].GetMaxLevel(), 
			forceHide );
		
		MoveSelectorToButton(bbt);
	}
	
	/// <summary>
	/// Draws up to three level pips with locks and one of three upgrade states. Values are read for
	/// selectedBonus rather than for a parameter, so callers must pass levels of that same bonus.
	/// </summary>
	private void SetUpgradePart(byte currentLevel, byte researchCenterAllowedLevel, byte maxLevel, bool forceHide)
	{
		// A bonus with a single level has nothing to upgrade, and locked bonuses hide the strip as
		// well.
		if(maxLevel == 1 || forceHide)
		{
			upgradeParent.SetActive(false);
			return;
		}
		
		// The level an upgrade would reach, e.g. current level 1 gives 2.
		byte nextLevel = currentLevel;
		++nextLevel;
		
		
		upgradeParent.SetActive(true);
		
		upgradeParent.transform.Find("Level").GetComponent<UILabel>().text = TextManager.GetText("LEVEL_CAPITAL") + " " + currentLevel;
		
		int currentValue = GVar.Instance.blueprintBonusProperties[selectedBonus].GetIncreaseValue(currentLevel);
		upgradeParent.transform.Find("CurrentBoostAmount").GetComponent<UILabel>().text = TextManager.GetText("BOOST_COLON") + " " + currentValue + "%";
		
		// Pip i maps to children "1" to "3". Example with current 1 and allowed 2: i=0 is lit and
		// open, i=1 is dark and open, i=2 is dark with "3_lock" shown.
		for(byte i = 0; i < 3; ++i)
		{
			bool lightUpSprite = false;
			bool operatesLock = false;
			
			
			if(i < currentLevel)
			{
				lightUpSprite = true;
			}
			
			
			if(i >= researchCenterAllowedLevel)
			{
				operatesLock = true;
			}
			
			
			upgradeParent.transform.Find( (i + 1).ToString() ).gameObject.SetActive( lightUpSprite );
			upgradeParent.transform.Find( (i + 1) + "_lock" ).gameObject.SetActive( operatesLock );
		}
		
		
		
		
		
		// Checked before the allowance test, so a maxed bonus shows no requirement text even when
		// the building caps it.
		if(currentLevel == maxLevel)
		{
			upgradeParent.transform.Find("Button - RealUpgrade").gameObject.SetActive(false);
			upgradeParent.transform.Find("UpgradeBoostAmount").GetComponent<UILabel>().text = string.Empty;
			upgradeParent.transform.Find("RequirementText").GetComponent<UILabel>().text = string.Empty;
		}
		else if(currentLevel >= researchCenterAllowedLevel)
		{
			upgradeParent.transform.Find("Button - RealUpgrade").gameObject.SetActive(false);
			upgradeParent.transform.Find("UpgradeBoostAmount").GetComponent<UILabel>().text = string.Empty;
			
			byte requiredLevel = GVar.Instance.blueprintBonusProperties[selectedBonus].GetResearchCenterLevelRequirement( nextLevel );
			upgradeParent.transform.Find("RequirementText").GetComponent<UILabel>().text = string.Format(TextManager.GetText("RESEARCH_CENTER_REQUIREMENT"), requiredLevel);
		}
		else
		{
			upgradeParent.transform.Find("Button - RealUpgrade").gameObject.SetActive(true);
			
			int nextValue = GVar.Instance.blueprintBonusProperties[selectedBonus].GetIncreaseValue(nextLevel);
			upgradeParent.transform.Find("UpgradeBoostAmount").GetComponent<UILabel>().text = FormatBoostValueString(currentValue, nextValue);
			
			
			GameResource cost = GVar.Instance.blueprintBonusProperties[selectedBonus].GetUpgradeCost(nextLevel);
			
			string colorSign = String.Empty;
			// A red colour prefix marks a cost the user can't cover; it changes only the label,
			// and the button stays active.
			if( !GVar.Instance.user.CanAfford(cost) )
			{
				colorSign = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
			}
			
			upgradeParent.transform.Find("Button - RealUpgrade/Label").GetComponent<UILabel>().text = colorSign + StringHelper.GetSpaceToResourceAmount( cost.amount ) + cost.GetTypeNguiIcon();
			
			upgradeParent.transform.Find("RequirementText").GetComponent<UILabel>().text = string.Empty;
		}
	}
	
	/// <summary>
	/// Shows the start button with its blueprint icon and price. Affordability both reddens the
	/// text and swaps the background to the grey atlas. StartBoostButtonClicked repeats the same
	/// affordability check.
	/// </summary>
	private void SetBoostPrice(int price, BlueprintType bt)
	{
		string colorSign = string.Empty;
		bool canAffordBlueprint = GVar.Instance.user.CanAffordBlueprint(bt, price);
		if(! canAffordBlueprint )
		{
			colorSign = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
		}
		
		targetParent.transform.Find("BoostSection/Button - StartBoost").gameObject.SetActive(true);
		targetParent.transform.Find("BoostSection/Button - StartBoost/Blueprint").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetBlueprintIconNameWithBlueprintType(bt);
		targetParent.transform.Find("BoostSection/Button - StartBoost/Label").GetComponent<UILabel>().text = colorSign + price;
		
		
		if(canAffordBlueprint)
		{
			TurnSpriteToNormalIfNeeded(targetParent.transform.Find("BoostSection/Button - StartBoost/Background"),originalSoftEdgesAtlas);
		}
		else
		{
			TurnSpriteToGreyScaleIfNeeded(targetParent.transform.Find("BoostSection/Button - StartBoost/Background"));
		}
	}
	
	/// <summary>
	/// Used only on the locked branch, where the start button is hidden.
	/// </summary>
	private void SetCostPrice(int price, BlueprintType bt)
	{
		costPrice.text =  price.ToString();
		costPrint.gameObject.SetActive( true );
		costPrint.spriteName = SpriteNameHelper.GetBlueprintIconNameWithBlueprintType(bt);
	}
	
	private void HideCostPrice()
	{
		costPrice.text =  string.Empty;
		costPrint.gameObject.SetActive( false );
	}
	
	private void HideBoostButton()
	{
		targetParent.transform.Find("BoostSection/Button - StartBoost").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Reuses an existing LabelTimeUpdater, so switching between running bonuses only retargets the
	/// countdown; otherwise one is added and initialised.
	/// </summary>
	private void SetBoostTimeLeft(DateTime boostEndTime)
	{
		if(boostTimeValue.GetComponent<LabelTimeUpdater>() != null)
		{
			boostTimeValue.GetComponent<LabelTimeUpdater>().SetNewEndTime(boostEndTime, true);
		}
		else
		{
			boostTimeValue.gameObject.AddComponent<LabelTimeUpdater>();
			boostTimeValue.GetComponent<LabelTimeUpdater>().Init( boostEndTime );
		}
		
		boostTimeText.text = TextManager.GetText("BOOST_LEFT_COLON");
	}
	
	private void EndBoostTimeLeft()
	{
		// Removes the countdown component so nothing keeps rewriting the label, then blanks both
		// texts.
		if(boostTimeValue.GetComponent<LabelTimeUpdater>() != null)
		{
			GameObject.Destroy( boostTimeValue.GetComponent<LabelTimeUpdater>() );
		}
		
		boostTimeValue.text = string.Empty;
		boostTimeText.text = string.Empty;
	}
	
	#endregion -------- UI functions -------------
	
	#region Button functions -------------------
	
	#endregion ---- Button functions end ---------
	#endregion --------- Public functions end --------
	
	
	
	
	
	
	#region Private functions ------------------
	
	#region Method group 1 ---------------------
	/// <summary>
	/// Rebuilt from the current timestamp each time, so a boost that has run out loses its glow on
	/// the next call.
	/// </summary>
	private void EnableNeededHighlights()
	{
		foreach(BlueprintBonusType i in Enum.GetValues(typeof(BlueprintBonusType)))
		{
			if(GVar.Instance.user.IsBlueprintBoostActive(i , GVar.Instance.timestamp) )
			{
				EnableHighlightForButton(i);
			}
			else
			{
				DisableHighlightForButton(i);
			}
		}
	}
	
	/// <summary>
	/// Used when the conversion dialog opens; CloseGoldConversionButtonClicked brings the
	/// highlights back.
	/// </summary>
	private void ForceHideAllHighlights()
	{
		foreach(BlueprintBonusType i in Enum.GetValues(typeof(BlueprintBonusType)))
		{
			DisableHighlightForButton(i);
		}
	}
	
	/// <summary>
	/// The glow component is disabled before its object is deactivated. The cost badge is shown
	/// again only for unlocked bonuses, and the per-button countdown is removed and its text
	/// cleared.
	/// </summary>
	private void DisableHighlightForButton(BlueprintBonusType bbt)
	{
		GameObject go = targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/glow").gameObject;
		
		ResearchCenterGlowMenu rgm = go.GetComponent<ResearchCenterGlowMenu>();
		if(rgm != null)
		{
			rgm.enabled = false;
		}
		
		go.SetActive(false);
		
		
		if(GVar.Instance.blueprintBonusProperties[bbt].GetResearchCenterLevelRequirement( 1 ) > selectedBuilding.level )
		{
		}
		else
		{
			targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/CostParent").gameObject.SetActive(true);
		}
		
		
		LabelTimeUpdater timeUpdater = targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/TimeLeft").GetComponent<LabelTimeUpdater>();
		if(timeUpdater != null)
		{
			GameObject.Destroy(timeUpdater);
		}
		
		targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/TimeLeft").GetComponent<UILabel>().text = string.Empty;
		
	}
	
	
	/// <summary>
	/// Reverse of DisableHighlightForButton: glow on, cost badge hidden, and the per-button
	/// countdown aimed at the boost's end time.
	/// </summary>
	private void EnableHighlightForButton(BlueprintBonusType bbt)
	{
		GameObject go = targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/glow").gameObject;
		go.SetActive(true);
		
		ResearchCenterGlowMenu rgm = go.GetComponent<ResearchCenterGlowMenu>();
		if(rgm != null)
		{
			rgm.enabled = true;
		}
		
		targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/CostParent").gameObject.SetActive(false);
		
		
		DateTime endTime = GVar.Instance.user.GetBlueprintBoostEndTime(bbt);
		
		LabelTimeUpdater timeUpdater = targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/TimeLeft").GetComponent<LabelTimeUpdater>();
		if(timeUpdater == null)
		{
			timeUpdater = targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/TimeLeft").gameObject.AddComponent<LabelTimeUpdater>();
			timeUpdater.Init( endTime );
		}
		else
		{
			timeUpdater.SetNewEndTime( endTime, true );
		}
	}
	
	/// <summary>
	/// The lock overlay and the cost badge are always set opposite to each other, here and in
	/// SetButtonToUnlockedState.
	/// </summary>
	private void SetButtonToLockedState(BlueprintBonusType bbt)
	{
		targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/Locked").gameObject.SetActive(true);		
		targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/CostParent").gameObject.SetActive(false);
	}
	
	private void SetButtonToUnlockedState(BlueprintBonusType bbt)
	{
		targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/Locked").gameObject.SetActive(false);		
		targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString() + "/CostParent").gameObject.SetActive(true);
	}
	#endregion ---- method group 1 -------------
	
	#region Method group Actions ---------------
	/// <summary>
	/// On success it redraws the upgrade strip and the description, since the factor changes with
	/// level. On a coin or supply shortage it opens the medals popup with the shortfall for the
	/// next level. Other results change nothing here.
	/// </summary>
	private void DoActualUpgrade()
	{
		ActionResult result = GVar.Instance.user.UpgradeBlueprintBoost(selectedBonus);
		
		if(result == ActionResult.Ok)
		{
			ResetValuesAfterUpgrade();
			BlueprintBoost bb = GVar.Instance.user.GetBlueprintBoostData(selectedBonus);
			
			boostDescription.text = string.Format( LocalizationHelper.GetBlueprintBonusTypeDescription(selectedBonus) , bb.bonusFactor);
		}
		else if(result == ActionResult.NotEnoughCoins ||
			result == ActionResult.NotEnoughSupplies)
		{
			BlueprintProperties bp = GVar.Instance.blueprintBonusProperties[selectedBonus];
			BlueprintBoost boost = GVar.Instance.user.GetBlueprintBoostData(selectedBonus);
			// The next level is worked out from stored boost data, not from what the panel shows.
			byte actualNextUpgradeLevel = boost.currentLevel;
			++actualNextUpgradeLevel;
			
			GameResource costOfNextUpgrade = bp.GetUpgradeCost( actualNextUpgradeLevel );
			
			GameResource howMuchIsNeeded = GVar.Instance.user.HowMuchMoreIsNeededFor( costOfNextUpgrade );
			
			parentScript.ShowFinishWithMedalsPopup(true);
			parentScript.finishWithMedalsPopup.SetNotEnoughResources( howMuchIsNeeded );
			// Passing this same method as the popup's handler means a retry goes through the same
			// result checks.
			parentScript.finishWithMedalsPopup.SetUpgradeBlueprintAction(howMuchIsNeeded, new EventHandler(DoActualUpgrade));
		}
	}
	
	
	/// <summary>
	/// forceHide is false because only unlocked bonuses can reach an upgrade.
	/// </summary>
	private void ResetValuesAfterUpgrade()
	{
		BlueprintBoost bb = GVar.Instance.user.GetBlueprintBoostData(selectedBonus);
		
		SetUpgradePart(bb.currentLevel, 
			GVar.Instance.blueprintBonusProperties[selectedBonus].GetHighestLevelThatResearchCenterAllows(selectedBuilding.level), 
			GVar.Instance.blueprintBonusProperties[selectedBonus].GetMaxLevel(),
			false );
	}
	
	private string FormatBoostValueString(int currentValue, int nextValue)
	{
		// Example: current 10 and next 15 give the boost label plus "+5%" in positive green.
		int diff = nextValue - currentValue;
		
		
		return TextManager.GetText("BOOST_COLON") + " " + ColorHelper.ColorToNguiHex(ColorHelper.positiveGreen) + "+" + diff + "%";
	}
	#endregion ---- Method group Actions end -------
	
	
	#region goldconversion ----------------------
	/// <summary>
	/// Opens the dialog and refreshes all three cards on every show; the cloning and layout happen
	/// only once.
	/// </summary>
	private void ShowGoldConversionDialog()
	{
		goldConversionDialog.SetActive( true );
		
		if(! conversionDialogInitDone)
		{
			blueConversion = goldConversionDialog.transform.Find("BlueConversion").gameObject;
			
			// NGUITools.AddChild puts each copy under the blue card's own parent, so all three
			// cards sit in the same space.
			redConversion = NGUITools.AddChild(blueConversion.transform.parent.gameObject, blueConversion);
			redConversion.name = "RedConversion";
			string spriteName = SpriteNameHelper.GetBlueprintIconNameWithBlueprintType( BlueprintType.Red );
			redConversion.transform.Find("ConvertButton/Blueprint").GetComponent<UISprite>().spriteName = spriteName;

			
			
			greenConversion = NGUITools.AddChild(blueConversion.transform.parent.gameObject, blueConversion);
			greenConversion.name = "GreenConversion";
			string spriteName2 = SpriteNameHelper.GetBlueprintIconNameWithBlueprintType( BlueprintType.Green );
			greenConversion.transform.Find("ConvertButton/Blueprint").GetComponent<UISprite>().spriteName = spriteName2;
			
			
			// Step is the card's scaled width plus the gap, e.g. width 200, scale 1, gap 20 gives
			// 220. Blue sits at -220, red at 0 and green at 220, all keeping the blue card's
			// height.
			float step = (blueConversion.transform.Find("BG").localScale.x * blueConversion.transform.Find("BG").GetComponent<UISprite>().width) + spaceBetweenConversionCards;
			float yPos = blueConversion.transform.localPosition.y;
			
			blueConversion.transform.localPosition = new Vector3(-step,yPos,0);
			redConversion.transform.localPosition = new Vector3(0,yPos,0);;
			greenConversion.transform.localPosition = new Vector3(step,yPos,0);
			
			conversionDialogInitDone = true;
		}
		
		
		UpdateConversionElement(blueConversion, BlueprintType.Blue);
		UpdateConversionElement(redConversion, BlueprintType.Red);
		UpdateConversionElement(greenConversion, BlueprintType.Green);
	}
	
	
	/// <summary>
	/// A card is usable when the count reaches blueprintsNeededForConvertingToGold, with equality
	/// counting. Otherwise its button is disabled and greyed, the cost turns red, a warning shows
	/// and the arrows turn grey.
	/// </summary>
	private void UpdateConversionElement(GameObject element, BlueprintType bt)
	{
		bool hasEnough = (GVar.Instance.user.GetAmountOfBlueprints(bt) >= GVar.Instance.blueprintsNeededForConvertingToGold );
		
		string spriteName = string.Empty;
		
		if(hasEnough)
		{
			spriteName = SpriteNameHelper.GetBlueprintArrowSpriteName(bt);
			
			element.transform.Find("Label - Not enough").GetComponent<UILabel>().text = string.Empty;
			
			element.transform.Find("ConvertButton/Label").GetComponent<UILabel>().text = ColorHelper.ColorToNguiHex(ColorHelper.plainWhite) + GVar.Instance.blueprintsNeededForConvertingToGold + " x";
			element.transform.Find("ConvertButton").GetComponent<UIButton>().isEnabled = true;
			TurnSpriteToNormalIfNeeded(element.transform.Find("ConvertButton/Background"),originalSoftEdgesAtlas);
		}
		else
		{
			spriteName = SpriteNameHelper.GetBlueprintGreyArrowSpriteName();
			
			element.transform.Find("Label - Not enough").GetComponent<UILabel>().text = TextManager.GetText("ACTION_RESULT_NotEnoughBlueprints");
			
			element.transform.Find("ConvertButton/Label").GetComponent<UILabel>().text = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed) + GVar.Instance.blueprintsNeededForConvertingToGold + " x";
			element.transform.Find("ConvertButton").GetComponent<UIButton>().isEnabled = false;
			TurnSpriteToGreyScaleIfNeeded(element.transform.Find("ConvertButton/Background"));
		}
		
		
		element.transform.Find("ArrowLeft").GetComponent<UISprite>().spriteName = spriteName;
		element.transform.Find("ArrowRight").GetComponent<UISprite>().spriteName = spriteName;
		
	}
	
	
	private void HideGoldConversionDialog()
	{
		goldConversionDialog.SetActive( false );
	}
	#endregion ---- goldconversion end ---------
	
	#region Helpers -----------------------------
	/// <summary>
	/// Both the UIButton normal sprite and the background sprite are set, so the marked look
	/// survives hover and press. The previous button is reset first, so only one button looks
	/// selected.
	/// </summary>
	private void MoveSelectorToButton(BlueprintBonusType bbt)
	{
		if(lastSelectedButton != null)
		{
			lastSelectedButton.GetComponent<UIButton>().normalSprite="HD_research_button_base_quarter";
			lastSelectedButton.Find("Background").GetComponent<UISprite>().spriteName="HD_research_button_base_quarter";
		}
		
		Transform selectedButton = targetParent.transform.Find("LeftButtons/Button - " + bbt.ToString());
		
		selectedButton.GetComponent<UIButton>().normalSprite="HD_research_button_base_quarter_active";
		selectedButton.Find("Background").GetComponent<UISprite>().spriteName="HD_research_button_base_quarter_active";
		
		lastSelectedButton = selectedButton;
	}
	
	
	/// <summary>
	/// Atlas names ending in "_grey" mark the greyed copy; the check stops a grey version being
	/// requested for an atlas that is already grey.
	/// </summary>
	private void TurnSpriteToGreyScaleIfNeeded(Transform sprite)
	{
		UISprite spriteCom = sprite.GetComponent<UISprite>();
		if(! spriteCom.atlas.name.EndsWith("_grey") )
		{
			spriteCom.atlas = ControllerHelper.atlasHandler.GetGreyScaledAtlasWithNormal( spriteCom.atlas );
		}
	}
	
	/// <summary>
	/// Only a grey atlas is replaced. Callers pass originalSoftEdgesAtlas, so any button greyed
	/// here goes back to that atlas.
	/// </summary>
	private void TurnSpriteToNormalIfNeeded(Transform sprite, UIAtlas originalAtlas)
	{
		if( sprite.GetComponent<UISprite>().atlas.name.EndsWith("_grey") )
		{
			sprite.GetComponent<UISprite>().atlas = originalAtlas;
		}
	}
	#endregion ---------------- Helpers end -----
	
	#region Button functions -------------------
	/// <summary>
	/// Returns to the basic in-game state and restores the context menu and the building label.
	/// </summary>
	public void CloseResearchCenterButtonClicked()
	{
		if( ! GUIHelper.IsGoodClickTimeFor(ref researchCenterSubMenuLastClickTime))
		{
			return;
		}
		
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
		parentScript.ShowContextMenu(true);
		parentScript.ShowBuildingText(true);
	}
	
	/// <summary>
	/// Highlights were forced off when the dialog opened, so they are worked out again here.
	/// </summary>
	public void CloseGoldConversionButtonClicked()
	{
		if( ! GUIHelper.IsGoodClickTimeFor(ref researchCenterSubMenuLastClickTime))
		{
			return;
		}
		
		HideGoldConversionDialog();
		EnableNeededHighlights();
	}
	
	/// <summary>
	/// Shared by all bonus buttons. The text after the first "-" in the caller's name, trimmed,
	/// must exactly match an enum name, e.g. "Button - X" gives X; otherwise Enum.Parse throws.
	/// </summary>
	public void BoostElementButtonClicked(GameObject caller)
	{
		if( ! GUIHelper.IsGoodClickTimeFor(ref researchCenterSubMenuLastClickTime))
		{
			return;
		}
		
		selectedBonus = (BlueprintBonusType)Enum.Parse(typeof(BlueprintBonusType), caller.name.Split('-')[1].Trim() );
		SetBoostSelected(selectedBonus);
	}
	
	public void StartBoostButtonClicked()
	{
		if( ! GUIHelper.IsGoodClickTimeFor(ref researchCenterSubMenuLastClickTime))
		{
			return;
		}
		
		// Affordability is checked again here, independent of the label colour. After activation
		// only the glow, counts, start button and countdown are updated, not the whole panel.
		BlueprintBoost bb = GVar.Instance.user.GetBlueprintBoostData(selectedBonus);
		if( ! GVar.Instance.user.CanAffordBlueprint(bb.costType, GVar.Instance.blueprintBonusProperties[selectedBonus].GetPrice() ) )
		{
			ActionResult r = ActionResult.NotEnoughBlueprints;
			parentScript.ShowRedNotificationText(r);
			
			return;
		}
		
		
		GVar.Instance.user.ActivateBlueprintBoost(selectedBonus);
		EnableHighlightForButton(selectedBonus);
		UpdateBlueprintsAmounts();
		HideBoostButton();
		SetBoostTimeLeft( GVar.Instance.user.GetBlueprintBoostEndTime(selectedBonus) );
	}
	
	
	
	/// <summary>
	/// Goes through the shared click stamp, then DoActualUpgrade; the medals popup calls
	/// DoActualUpgrade directly.
	/// </summary>
	public void RealUpgrade()
	{
		if( ! GUIHelper.IsGoodClickTimeFor(ref researchCenterSubMenuLastClickTime))
		{
			return;
		}
		
		DoActualUpgrade();
	}
	
	
	/// <summary>
	/// Highlights stay hidden while the conversion dialog is open.
	/// </summary>
	public void StartBlueprintCombine()
	{
		if( ! GUIHelper.IsGoodClickTimeFor(ref researchCenterSubMenuLastClickTime))
		{
			return;
		}
		
		ForceHideAllHighlights();
		ShowGoldConversionDialog();
	}
	
	/// <summary>
	/// The colour comes from the clicked button's parent name: BlueConversion, RedConversion or
	/// GreenConversion. Gold is only the starting value; a name that matches none leaves
	/// colorElement null, and nothing happens.
	/// </summary>
	public void RealCombine(GameObject caller)
	{
		if( ! GUIHelper.IsGoodClickTimeFor(ref researchCenterSubMenuLastClickTime))
		{
			return;
		}
		
		
		string textName = caller.transform.parent.name; // Blue, Green or Red
		GameObject colorElement = null;
		BlueprintType clickedColor = BlueprintType.Gold;
		
		if(textName.StartsWith("Blue"))
		{
			colorElement = blueConversion;
			clickedColor = BlueprintType.Blue;
		}
		else if(textName.StartsWith("Red"))
		{
			colorElement = redConversion;
			clickedColor = BlueprintType.Red;
		}
		else if(textName.StartsWith("Green"))
		{
			colorElement = greenConversion;
			clickedColor = BlueprintType.Green;
		}
		
		if(colorElement != null)
		{
			// There is no count check here; it relies on UpdateConversionElement having disabled
			// the button when the count is short.
			GVar.Instance.user.ConvertBlueprintsToGold(clickedColor);
			UpdateConversionElement(colorElement, clickedColor);
			UpdateBlueprintsAmounts();
			
			
			// Borrows the gold-print particle from the daily tasks menu and spawns it at the
			// card's Goldprint child. The sound plays only when that particle was spawned.
			GameObject source = parentScript.dailyTasksSubMenu.claimParticleGoldprint;
			Transform target = colorElement.transform.Find("Goldprint");
			if(source != null && target != null)
			{
				GameObject fxObject = (GameObject)GameObject.Instantiate(source, target.position, source.transform.rotation);
				fxObject.SetActive(true);
				
				
				if(ControllerHelper.soundManager != null)
				{
					ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.BlueprintFound);
				}
			}
		}
	}
	#endregion ---- Button functions end ---------
	#endregion -------- Private functions end --------
}
