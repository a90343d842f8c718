/*
 * Runs the in-game shop panel, a two-level NGUI menu. The player first picks one of six
 * categories, then sees a scrolling list of building, shield or treasure cards cloned from a
 * hidden template item. Start picks the tablet or phone scroll layout and finds the templates,
 * Init builds the category grid, and SwapToCategory and ReturnToCategories fill and clear the card
 * list. Cards carry their data index in GameObject names such as "Select 3" or "Buy 12", which the
 * click handlers parse back. Resource and shield purchases take two steps: a click stores what to
 * buy and opens a confirmation popup, and the matching AfterPopupOk method completes it, while
 * Update polls static IAPAgent flags each frame to drive store purchases.
 */
using System;
using System.Collections.Generic;
using static Base;
using UnityEngine;
using System.Collections;

/// <summary>
/// Every Find path in this class assumes a fixed child hierarchy in the shop prefab and its
/// scrolls, so renaming or moving a child object makes the lookup return null at run time.
/// </summary>
public class ShopSubMenu : SubMenuBase
{
	public UILabel shopTopic;
	
	/// <summary>
	/// Only one of the two shop scrolls survives Start: the other is destroyed, and the categories
	/// scroll is shared by both layouts.
	/// </summary>
	public GameObject tabletCategoriesScroll;
	public GameObject tabletShopScroll;
	public GameObject phoneShopScroll;
	
	/// <summary>
	/// Header readouts refreshed by UpdateResourceLabels; each slider parent must hold children
	/// named Foreground - 1, Foreground - 2 and Foreground - 3.
	/// </summary>
	public UILabel coinLabelShop;
	public Transform coinSliderShopParent;
	public UILabel supplyLabelShop;
	public Transform supplySliderShopParent;
	public UILabel allianceMoneyLabelShop;
	public Transform allianceMoneySliderShopParent;
	public UILabel medalLabel;
	
	public UIButton backButton;
	public GameObject warRoomLeftBg;
	public GameObject warRoomRightBg;
	
	/// <summary>
	/// Drag forwarder whose scrollView is pointed in Start at whichever shop scroll is kept.
	/// </summary>
	public UIDragScrollView scrollerTarget;
	
	/// <summary>
	/// Panel holding the full-screen veil and the rotatingEdge spinner, shown while a store
	/// purchase is in progress.
	/// </summary>
	public GameObject iapVeilParentPanel;

	/// <summary>
	/// The numeric values 1 to 6 are written into category button names as "Select N" and parsed
	/// back as this enum. Their declaration order also decides which two categories share a row in
	/// FillOutShopCategoriesMenu.
	/// </summary>
	public enum ShopCategories
	{
		Treasure = 1,
		Army = 2,
		Resources = 3,
		Defence = 4,
		Decorations = 5,
		Shield = 6
	}

	/// <summary>
	/// Names must keep the form prefix, then '0', then one digit. The code splits the name at '0'
	/// to get the 1-based number inside a group and uses StartsWith on the prefix to pick the
	/// group. The numeric value becomes the "Buy N" suffix of a treasure card.
	/// </summary>
	public enum TreasureItems
	{
		BuyMedalsFromIAP01 = 1,
		BuyMedalsFromIAP02 = 2,
		BuyMedalsFromIAP03 = 3,
		BuyMedalsFromIAP04 = 4,
		BuyMedalsFromIAP05 = 5,
		BuySteel01 = 6,
		BuySteel02 = 7,
		BuySteel03 = 8,
		BuyGold01 = 9,
		BuyGold02 = 10,
		BuyGold03 = 11,
		BuyAllianceMoney01 = 12,
		BuyAllianceMoney02 = 13,
		BuyAllianceMoney03 = 14
	}

	#region Member Fields
	/// <summary>
	/// HQ works as the nothing-chosen value: SetupBuildingToMapAndShowOkCancelIfPossible returns at
	/// once while it is set.
	/// </summary>
	private BuildingType selectedShopBuildingType = BuildingType.HQ;
	
	/// <summary>
	/// Per-category building lists whose order is the card order on screen; phone tutorial
	/// scrolling finds resource cards by their position in resourceBuildings.
	/// RemoveBuildingsFromLists may shrink these arrays in Start.
	/// </summary>
	private BuildingType[] armyBuildings = new []
	                                       {
		BuildingType.Barracks,
		BuildingType.TechnologyCenter,
		BuildingType.VehicleFactory,
		BuildingType.Hangar,
		BuildingType.EliteBarracks,
		BuildingType.ResearchCenter
	};
	
	private BuildingType[] resourceBuildings = new []
	                                           {
		BuildingType.OilWell,
		BuildingType.SupplyFactory,
		BuildingType.SupplyDepot,
		BuildingType.Vault,
		BuildingType.ConstructionYard
	};
	
	private BuildingType[] defenceBuildings = new []
	                                          {
		BuildingType.SniperTower,
		BuildingType.Bunker,
		BuildingType.ATGun,
		BuildingType.Reserve,
		BuildingType.APMine,
		BuildingType.ATMine,
		BuildingType.Mortar,
		BuildingType.AABattery,
		BuildingType.AAMine,
		BuildingType.Turret,
		BuildingType.EMPMine,
		BuildingType.Tesla
	};
	
	private BuildingType[] decorationBuildings = new []
	                                             {
		BuildingType.DecorationWindbag,
		BuildingType.DecorationChickenFlag,
		BuildingType.DecorationSign01,
		BuildingType.DecorationSkeleton,
		BuildingType.DecorationFlagAustralia,
		BuildingType.DecorationFlagBrazil,
		BuildingType.DecorationFlagCanada,
		BuildingType.DecorationFlagChina,
		BuildingType.DecorationFlagFinland,
		BuildingType.DecorationFlagFrance,
		BuildingType.DecorationFlagGermany,
		BuildingType.DecorationFlagHongkong,
		BuildingType.DecorationFlagItaly,
		BuildingType.DecorationFlagJapan,
		BuildingType.DecorationFlagKorea,
		BuildingType.DecorationFlagNetherlands,
		BuildingType.DecorationFlagRussia,
		BuildingType.DecorationFlagSingapore,
		BuildingType.DecorationFlagSpain,
		BuildingType.DecorationFlagSweden,
		BuildingType.DecorationFlagSwitzerland,
		BuildingType.DecorationFlagTaiwan,
		BuildingType.DecorationFlagThailand,
		BuildingType.DecorationFlagUK,
		BuildingType.DecorationFlagUSA,
		BuildingType.DecorationBasketball,
		BuildingType.DecorationTorch,
		BuildingType.DecorationSkull,
		BuildingType.DecorationFountain,
		BuildingType.DecorationObelisk,
		BuildingType.DecorationSoldierStatue
	};
	
	/// <summary>
	/// Set in Start to the scrolls of the active layout.
	/// </summary>
	private GameObject ourCategoriesScroll;
	private GameObject ourShopScroll;
	
	/// <summary>
	/// Hidden template items named Item 0; every category row and every card is a clone of one of
	/// these.
	/// </summary>
	private GameObject clonableCategoriesListItem;
	private GameObject clonableShopListItem;
	
	private bool isTablet = false;
	
	/// <summary>
	/// Debounce timestamp shared by the shop's own click handlers through
	/// GUIHelper.IsGoodClickTimeFor; the HUD entry ShopButtonClicked uses the parent's timestamp
	/// instead.
	/// </summary>
	private float shopSubMenuLastClickTime;
	
	/// <summary>
	/// True while the category grid, not a card list, is shown; CloseShopSubmenu reads it to clear
	/// an open list before closing.
	/// </summary>
	private bool isCategoryVisible = false;
	
	/// <summary>
	/// Category whose cards are shown. ShopSelectBuildingButtonClicked uses it to read the number
	/// in a "Buy N" name as a building type, a treasure item or a shield index.
	/// </summary>
	private ShopCategories currentShopCategory;

	/// <summary>
	/// Links the two faces of one card so the info and back buttons can flip it; buildingType is
	/// NONE for shield cards.
	/// </summary>
	public class BuildingCardContents
	{
		public BuildingType buildingType;
		public GameObject back;
		public GameObject front;
	}

	/// <summary>
	/// Badge objects of one category button, kept so UpdateNewAmountBadges can refresh them without
	/// rebuilding the grid.
	/// </summary>
	public class CategoryContents
	{
		public ShopCategories categoryType;
		public GameObject newAmountBadge;
		public GameObject newAmountLabel;
	}
	
	
	/// <summary>
	/// Rebuilt for each opened category. Position i matches the i in a card's "InfoButton i" and
	/// "BackButton i" names, and for shields it is also the shield index.
	/// </summary>
	private List<BuildingCardContents> buildingCardContents = new List<BuildingCardContents>();

	
	/// <summary>
	/// FIFO queues of card indices whose first half-flip is still running; each tween completion
	/// handler consumes the oldest entry.
	/// </summary>
	private List<int> cardsFlippingToBack = new List<int>();
	
	private List<int> cardsFlippingToFront = new List<int>();
	
	/// <summary>
	/// Filled by FillOutShopCategoriesMenu, one entry per category, in enum order.
	/// </summary>
	private List<CategoryContents> categoryContents = new List<CategoryContents>();
	
	/// <summary>
	/// Remembers a treasure card's front so that prices and the disabled state can be refreshed
	/// after a purchase without rebuilding the list.
	/// </summary>
	private class TreasureItemData
	{
		public Transform treasureTransform;
		public TreasureItems tItem;
		public int itemNumber;
		/// <summary>
		/// Set once a card has been greyed, so a later refresh does not grey it a second time.
		/// </summary>
		public bool isDisabled;
		public TreasureItemData(Transform trans, TreasureItems treasureItem, int number)
		{
			treasureTransform = trans;
			tItem = treasureItem;
			itemNumber = number;
			isDisabled = false;
		}
	}// end of class treasureitemdata
	
	/// <summary>
	/// Cleared when the Treasure category is built and filled by FillTreasureItem, one entry per
	/// shown card.
	/// </summary>
	private List<TreasureItemData> treasureTransforms = new List<TreasureItemData>();
	
	/// <summary>
	/// What a resource purchase will grant. It is set when a buy click passes its checks and read
	/// by TreasureBuyAfterPopupOk once the popup is confirmed.
	/// </summary>
	private GameResource gameResourceToBuyAfterOk;
	
	/// <summary>
	/// Index of the shield awaiting confirmation; stays -1 until a shield buy click passes its
	/// checks.
	/// </summary>
	private int shieldToBuyAfterOk = -1;
	
	/// <summary>
	/// Icon size multipliers for treasure cards, chosen by icon group (medal packs or others) and
	/// by whether the UI root has phone height.
	/// </summary>
	private readonly float scaleFactorShopTreasureMedalsIpad = 0.8f;
	private readonly float scaleFactorShopTreasureOthersIpad = 0.9f;
	private readonly float scaleFactorShopTreasureMedalsIphone = 1.4f;
	private readonly float scaleFactorShopTreasureOthersIphone = 1.4f;
	
	/// <summary>
	/// The Top or Bot half of the category row that holds Treasure; set while building the grid and
	/// used to show the offer banner.
	/// </summary>
	private GameObject treasureCategoryGO;
	
	private GameObject removeAdsParent;
	
	#endregion
	
	
	/// <summary>
	/// Chooses the layout once from the UI root height: tablets keep tabletShopScroll and phones
	/// keep phoneShopScroll, and the other scroll is destroyed. It also finds the template items
	/// that FillOutShopCategoriesMenu and the card builders clone, so those cannot run before this.
	/// </summary>
	private void Start()
	{
		if (AspectRatioHelper.IsUIRootIphoneHeight() == false)
		{
			isTablet = true;
			Destroy(phoneShopScroll);
			ourCategoriesScroll = tabletCategoriesScroll;
			ourShopScroll = tabletShopScroll;
			
			scrollerTarget.scrollView = tabletShopScroll.GetComponent<UIScrollView>();
			Vector4 scrollerClip =  tabletShopScroll.GetComponent<UIPanel>().baseClipRegion;
			// The clip width becomes the UI width plus 10. For example, manualHeight 768 and
			// aspect 1.333 give 768 * 1.333 + 10, about 1034.
			scrollerClip.z = (GameObject.FindGameObjectWithTag("SecondCamera").transform.parent.GetComponent<UIRoot>().manualHeight * AspectRatioHelper.GetAr()) + 10; 
			tabletShopScroll.GetComponent<UIPanel>().baseClipRegion = scrollerClip;
		}
		else
		{
			isTablet = false;
			Destroy(tabletShopScroll);
			ourCategoriesScroll = tabletCategoriesScroll;
			ourShopScroll = phoneShopScroll;
			
			scrollerTarget.scrollView = phoneShopScroll.GetComponent<UIScrollView>();
			// Only screens whose width/height is about 1.5, such as 960x640, narrow the phone clip
			// by dividing its width by 1.18.
			if (Mathf.Approximately(1.5f, (float)Screen.width / (float)Screen.height ))
			{				
				Vector4 scrollerClip = phoneShopScroll.GetComponent<UIPanel>().baseClipRegion;
				scrollerClip.z /= 1.18f;
				phoneShopScroll.GetComponent<UIPanel>().baseClipRegion = scrollerClip;
			}
		}
		// On screens wider than 1.65 the side backgrounds grow, rounded up to two decimals. Aspect
		// 1.78 gives 1.78 / 1.66 = 1.0723; times 100 that is 107.23, ceiling 108, so the scale is
		// 1.08.
		if (AspectRatioHelper.GetAr() > 1.65f)
		{
			float warRoomBackgroundScale = Mathf.Ceil(AspectRatioHelper.GetAr() / 1.66f * 100f) / 100f;
			warRoomLeftBg.transform.localScale = new Vector3(warRoomBackgroundScale, warRoomBackgroundScale, 1f);
			warRoomRightBg.transform.localScale = new Vector3(warRoomBackgroundScale, warRoomBackgroundScale, 1f);
		}
		
		// Places the back button at 87% of the half UI width to the left and the close button at
		// 91% to the right. With manualHeight 640 and aspect 1.5 the half width is 480, giving x =
		// -417.6 and 436.8.
		Vector3 pos = backButton.transform.localPosition;
		int manualHeight = GameObject.FindGameObjectWithTag("SecondCamera").transform.parent.GetComponent<UIRoot>().manualHeight;
		pos.x = -(manualHeight* AspectRatioHelper.GetAr()/ 2) * 0.87f;
		backButton.transform.localPosition = pos;
		
		pos = targetParent.transform.Find("Button - X").localPosition;
		pos.x = (manualHeight* AspectRatioHelper.GetAr()/ 2) * 0.91f;
		targetParent.transform.Find("Button - X").localPosition = pos;
		
		clonableCategoriesListItem = ourCategoriesScroll.transform.Find("UIGrid/Item 0").gameObject;
		clonableShopListItem = ourShopScroll.transform.Find("UIGrid/Item 0").gameObject;
		removeAdsParent = targetParent.transform.Find("RemoveAdds").gameObject;
		
		// Filtering here means later badge counts and card lists are built from the reduced
		// arrays.
		RemoveBuildingsFromLists();
	}
	
	/// <summary>
	/// Acts only in release builds and only when BuildHelper lists buildings to hide; otherwise the
	/// arrays keep their declared contents.
	/// </summary>
	private void RemoveBuildingsFromLists()
	{
		if (BuildHelper.isReleaseMode && BuildHelper.hideTheseBuildings != null && BuildHelper.hideTheseBuildings.Length > 0)
		{
			RemoveIfContains(ref armyBuildings, BuildHelper.hideTheseBuildings);
			RemoveIfContains(ref resourceBuildings, BuildHelper.hideTheseBuildings);
			RemoveIfContains(ref defenceBuildings, BuildHelper.hideTheseBuildings);
			RemoveIfContains(ref decorationBuildings, BuildHelper.hideTheseBuildings);
		}
	}
	
	/// <summary>
	/// Rebuilds the array through a list. List.Remove drops only the first match and ignores absent
	/// types, and the ref parameter replaces the caller's field with the new, possibly shorter
	/// array.
	/// </summary>
	private void RemoveIfContains(ref BuildingType[] btArray, BuildingType[] removeThese)
	{
		List<BuildingType> tmpList = new List<BuildingType>(btArray);
		for (int i = 0; i < removeThese.Length; i++)
		{
			tmpList.Remove(removeThese[i]);
		}
		btArray = tmpList.ToArray();
	}
	
	/// <summary>
	/// UpdateNewAmountBadges runs before the grid exists, so on the first call categoryContents is
	/// empty and only the HUD's total badge is set. FillOutShopCategoriesMenu then sets each
	/// category badge itself.
	/// </summary>
	public override void Init()
	{
		base.Init();
		UpdateNewAmountBadges();
		FillOutShopCategoriesMenu();
	}

	#region Checks and Shows From IAP
	
	/// <summary>
	/// Polls static IAPAgent state every frame. Each flag is reset before it is acted on, so its
	/// alert or step runs once per raise.
	/// </summary>
	private void Update()
	{
		// IAP_purchase
		
		if (IAPAgent.IsPurchaseHappening())
		{
			// The first frame of a purchase shows the veil; later frames spin the circle at 200
			// degrees per second, clockwise on screen.
			if (!iapShowStarted)
			{
				ShowFullscreenBlackVeil();
				iapShowStarted = true;
			}
			else if (iapShowrotateCircle != null)
			{
				iapShowrotateCircle.Rotate(0, 0, -200 * Time.deltaTime);
			}
		}
		else if (!IAPAgent.IsPurchaseHappening() && iapShowStarted)
		{
			// When the purchase ends, the veil goes away and the header amounts are refreshed,
			// since medals may have changed.
			HideFullscreenBlackVeil();
			UpdateResourceLabels();
			iapShowStarted = false;
		}
		
		
		if (IAPAgent.shouldWeShowPurchaseSuccessDialog)
		{
			// On success the offer corner and the treasure cards are refreshed too, because their
			// prices and affordability depend on the new medal count.
			IAPAgent.shouldWeShowPurchaseSuccessDialog = false;
			EtceteraAndroid.showAlert(TextManager.GetText("IAP_SUCCESS_TOPIC"), TextManager.GetText("IAP_SUCCESS_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
			ShowDoubleValueCornerIfNeeded();
			UpdateResourceFillItems();
			UpdateResourceLabels();
		}

		if (IAPAgent.shouldWeShowValidationServerUnavailable)
		{
			IAPAgent.shouldWeShowValidationServerUnavailable = false;
			EtceteraAndroid.showAlert(TextManager.GetText("ERROR"), TextManager.GetText("IAP_VERIFICATION_OFFLINE_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
		}

		if (IAPAgent.shouldWeShowIapValidationFailed)
		{
			IAPAgent.shouldWeShowIapValidationFailed = false;
			EtceteraAndroid.showAlert(TextManager.GetText("ERROR"), TextManager.GetText("IAP_VERIFICATION_FAILED_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
		}
		
		if (IAPAgent.shouldWeStartPurchase)
		{
			// Purchase, consume and reporting steps are started from this loop when IAPAgent
			// raises their flags; consume is preceded by the post-purchase reports.
			IAPAgent.shouldWeStartPurchase = false;
			IAPAgent.StartPurchaseFromShopSubMenu();
		}
		
		if (IAPAgent.shouldWeStartConsume)
		{
			IAPAgent.shouldWeStartConsume = false;

			IAPAgent.DoAndroidReportsAfterPurchase();
			
			IAPAgent.StartConsume();
		}
		
		if (IAPAgent.shouldWeSendFuseInfo)
		{
			IAPAgent.shouldWeSendFuseInfo = false;
			IAPAgent.SendPurchaseInfoToFuse();
		}
	}
	#endregion
	
	/// <summary>
	/// Runs when the shop is shown. It starts on the category grid with the back button hidden and
	/// the generic shop title.
	/// </summary>
	protected override void PopulateSubMenu()
	{
		isCategoryVisible = true;
		UpdateResourceLabels();
		// Needs treasureCategoryGO, which exists only after FillOutShopCategoriesMenu has run.
		ModifyTreasureCategory();
		
		backButton.gameObject.SetActive(false);
		
		GUIHelper.ChangeToAsianFontIfNeeded(shopTopic, parentScript.asianFontLoader.LoadCorrectAsianFont());
		shopTopic.text =  TextManager.GetText("SHOP_TOPIC");
		
		UILabel removeAdsLabel = removeAdsParent.transform.Find("Label - RemoveAdds").GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(removeAdsLabel, parentScript.asianFontLoader.LoadCorrectAsianFont());
		removeAdsLabel.text = TextManager.GetText("PURCHASE_ADS_TIP_ANDROID");
		
		ShowDoubleValueCornerIfNeeded();
	}

	/// <summary>
	/// Each bar gets current divided by maximum storage, so 2500 coins of 10000 fills 0.25; the
	/// medal readout has no bar.
	/// </summary>
	private void UpdateResourceLabels()
	{
		coinLabelShop.text = StringHelper.GetSpaceToResourceAmount(GVar.Instance.user.coins);
		GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(coinSliderShopParent), (float)GVar.Instance.user.coins / (float)GVar.Instance.playerBase.maxCoinsStorage);
		
		supplyLabelShop.text = StringHelper.GetSpaceToResourceAmount(GVar.Instance.user.supplies);
		GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(supplySliderShopParent), (float)GVar.Instance.user.supplies / (float)GVar.Instance.playerBase.maxSupplyStorage);
		
		allianceMoneyLabelShop.text = StringHelper.GetSpaceToResourceAmount(GVar.Instance.user.allianceMoney); 
		GUIHelper.SetValueForThreePartBar(GetUISpritesOfThreePartBar(allianceMoneySliderShopParent), (float)GVar.Instance.user.allianceMoney / (float)GVar.Instance.playerBase.maxAllianceMoneyStorage);
		
		medalLabel.text = StringHelper.GetSpaceToResourceAmount(GVar.Instance.user.medals);
	}

	/// <summary>
	/// Walks the categories in enum order and packs two per cloned row: even positions create a row
	/// and use its Top half, odd ones reuse the row as Bot. With the six values this gives Category
	/// 1 = Treasure/Army, Category 2 = Resources/Defence and Category 3 = Decorations/Shield.
	/// </summary>
	private void FillOutShopCategoriesMenu()
	{		
		int x = 0;
		GameObject addedItem = null;
		string whichSide = null;
		foreach (ShopCategories category in Enum.GetValues(typeof(ShopCategories)))
		{
			if (x % 2 == 0)
			{
				addedItem = NGUITools.AddChild(clonableCategoriesListItem.transform.parent.gameObject, clonableCategoriesListItem);
				addedItem.name = "Category " + (x / 2 + 1);
				whichSide = "Top";
			}
			else
			{
				whichSide = "Bot";
			}
			GUIHelper.ChangeToAsianFontIfNeeded(addedItem.transform.Find(whichSide + "/Name").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			addedItem.transform.Find(whichSide + "/Name").GetComponent<UILabel>().text = LocalizationHelper.GetShopCategoryText(category);
			// The category number is stored in the button name so that ShopCategoryClicked can
			// parse it back.
			addedItem.transform.Find(whichSide + "/Select").name = "Select " + ((int)category);
			GUIHelper.SetSpriteNameAndSnap(addedItem.transform.Find(whichSide + "/Sprite").GetComponent<UISprite>(), SpriteNameHelper.GetShopCategorySpriteName(category));

			CategoryContents cc = new CategoryContents();
			cc.categoryType = category;
			cc.newAmountBadge = addedItem.transform.Find(whichSide + "/NewCategoryParent/Shop - New category").gameObject;
			cc.newAmountLabel = addedItem.transform.Find(whichSide + "/NewCategoryParent/Shop - New category/Label - amount").gameObject;

			categoryContents.Add(cc);

			// Only the four building categories count new buildings; Treasure and Shield keep null
			// and never show a badge.
			BuildingType[] hasNewBuildingsToCheck = null;
			
			// Every category except Army gets a y offset for its icon. Army must not be passed to
			// GetCategoriesSpriteOffSet, which has no entry for it.
			switch (category)
			{
			case ShopCategories.Army:
				hasNewBuildingsToCheck = armyBuildings;
				break;
			case ShopCategories.Decorations:
				hasNewBuildingsToCheck = decorationBuildings;
				addedItem.transform.Find(whichSide + "/Sprite").localPosition = GetCategoriesSpriteOffSet(category, !isTablet);	
				break;
			case ShopCategories.Defence:
				hasNewBuildingsToCheck = defenceBuildings;
				addedItem.transform.Find(whichSide + "/Sprite").localPosition = GetCategoriesSpriteOffSet(category, !isTablet);	
				break;
			case ShopCategories.Resources:
				hasNewBuildingsToCheck = resourceBuildings;
				addedItem.transform.Find(whichSide + "/Sprite").localPosition = GetCategoriesSpriteOffSet(category, !isTablet);	
				break;
			case ShopCategories.Shield:
				addedItem.transform.Find(whichSide + "/Sprite").localPosition = GetCategoriesSpriteOffSet(category, !isTablet);	
				break;
			case ShopCategories.Treasure:
				addedItem.transform.Find(whichSide + "/Sprite").localPosition = GetCategoriesSpriteOffSet(category, !isTablet);	
				treasureCategoryGO = addedItem.transform.Find(whichSide).gameObject;
				break;
			}
			
			int newTotalBuildingsAvailable = 0;
			if (hasNewBuildingsToCheck != null)
			{
				newTotalBuildingsAvailable = GVar.Instance.user.GetTotalNewBuildingsAvailable(hasNewBuildingsToCheck);
			}
			
			// The badge shows the count when it is positive; at zero both badge objects are
			// hidden.
			if (newTotalBuildingsAvailable > 0)
			{
				addedItem.transform.Find(whichSide + "/NewCategoryParent/Shop - New category/Label - amount").GetComponent<UILabel>().text = newTotalBuildingsAvailable.ToString();
			}
			else
			{
				addedItem.transform.Find(whichSide + "/NewCategoryParent/Shop - New category/Label - amount").gameObject.SetActive(false);
				addedItem.transform.Find(whichSide + "/NewCategoryParent/Shop - New category").gameObject.SetActive(false);
			}
			x++;
		}
		
		// The template is hidden after cloning so it stays out of the grid layout; then the grid
		// is laid out and the scroll is reset to its start.
		clonableCategoriesListItem.SetActive(false);
		
		clonableCategoriesListItem.transform.parent.GetComponent<UIGrid>().Reposition();
		clonableCategoriesListItem.transform.parent.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Shows the offer banner with a countdown on the Treasure category only while the one-time
	/// offer is on at GVar.Instance.timestamp; otherwise it hides the banner.
	/// </summary>
	private void ModifyTreasureCategory()
	{
		if (GVar.Instance.user.IsOneTimeOfferOn(GVar.Instance.timestamp) == true)
		{
			treasureCategoryGO.transform.Find("OfferParent").gameObject.SetActive(true);
			treasureCategoryGO.transform.Find("OfferParent/OfferText").GetComponent<UILabel>().text = TextManager.GetText("SHOP_OFFER").ToUpper();
			
			// Reuses a countdown component already on TimeLeft, so repeated calls move the end
			// time instead of stacking updaters.
			LabelTimeUpdater countDown = treasureCategoryGO.transform.Find("OfferParent/TimeLeft").GetComponent<LabelTimeUpdater>();
			if (countDown != null)
			{
				countDown.SetNewEndTime(GVar.Instance.user.GetOneTimeOfferEndTime(), false);
			}
			else
			{
				countDown = treasureCategoryGO.transform.Find("OfferParent/TimeLeft").gameObject.AddComponent<LabelTimeUpdater>();
				countDown.Init(GVar.Instance.user.GetOneTimeOfferEndTime(), false);
			}
		}
		else
		{
			treasureCategoryGO.transform.Find("OfferParent").gameObject.SetActive(false);	
		}
	}
	
	
	/// <summary>
	/// Builds one card per building, in array order. Tablet rows hold two cards (Top and Bot) named
	/// Shop 01, Shop 02 by row, while phone rows hold one card named by position, so there Shop 04
	/// is the fourth building.
	/// </summary>
	private void AddBuildingShopItems(BuildingType[] buildingArray)
	{
		// A new list each time, so card indices restart at 0 and match the InfoButton and
		// BackButton numbers set by SetShopListItem.
		buildingCardContents = new List<BuildingCardContents>();
		
		GameObject addedItem = null;
		
		if (isTablet)
		{
			string whichSide;
			for (int i = 0; i < buildingArray.Length; i++)
			{
				BuildingCardContents bcc = new BuildingCardContents();
				
				if (i % 2 == 0)
				{
					addedItem = NGUITools.AddChild(clonableShopListItem.transform.parent.gameObject, clonableShopListItem);
					addedItem.name = "Shop " + (i / 2 + 1).ToString("D2");
					whichSide = "Top";
				}
				else
				{
					whichSide = "Bot";
				}
				// Tutorial hooks are set before SetShopListItem renames the Buy child, because
				// they look it up by its original name.
				SetTutorialHooksForBuildingBuy(buildingArray[i], addedItem.transform.Find(whichSide).gameObject);
				SetShopListItem(buildingArray[i], addedItem.transform.Find(whichSide).gameObject, i);
				
				// Building cards have no shield cooldown, so those two labels are hidden.
				addedItem.transform.Find(whichSide + "/front/ShieldCooldownLabel").gameObject.SetActive(false);
				addedItem.transform.Find(whichSide + "/front/ShieldCooldownValue").gameObject.SetActive(false);
				
				bcc.front = addedItem.transform.Find(whichSide).Find("front").gameObject;
				bcc.back = addedItem.transform.Find(whichSide).Find("back").gameObject;
				// Each card starts face up; the back is shown only through the info flip.
				bcc.back.SetActive(false);
				bcc.buildingType = buildingArray[i];
				
				buildingCardContents.Add(bcc);
			}
			
			// With an odd count, the last row's Bot half was never filled and is destroyed. For
			// example, 5 buildings give rows 1 to 3, and row 3 loses its Bot.
			if (buildingArray.Length % 2 == 1)
			{
				RemoveBotFromClonable(addedItem.transform.Find("Bot").gameObject);
			}
		}
		else
		{
			for (int i = 0; i < buildingArray.Length; i++)
			{
				BuildingCardContents bcc = new BuildingCardContents();
				
				addedItem = NGUITools.AddChild(clonableShopListItem.transform.parent.gameObject, clonableShopListItem);
				addedItem.name = "Shop " + (i + 1).ToString("D2");
				SetTutorialHooksForBuildingBuy(buildingArray[i], addedItem);
				SetShopListItem(buildingArray[i], addedItem, i);
				
				addedItem.transform.Find("front/ShieldCooldownLabel").gameObject.SetActive(false);
				addedItem.transform.Find("front/ShieldCooldownValue").gameObject.SetActive(false);
				
				bcc.front = addedItem.transform.Find("front").gameObject;
				bcc.back = addedItem.transform.Find("back").gameObject;
				bcc.back.SetActive(false);
				bcc.buildingType = buildingArray[i];
				
				buildingCardContents.Add(bcc);
			}
		}
		
		
		// SetShopListItem has just marked these buildings as seen, so the badges are recounted.
		UpdateNewAmountBadges();
	}
	
	/// <summary>
	/// Updates the HUD total and every category badge from the user's unseen-building counts;
	/// Treasure and Shield always end up hidden.
	/// </summary>
	public void UpdateNewAmountBadges()
	{
		ControllerHelper.inGameGUIController.SetNewBuildingsBadge(GVar.Instance.user.GetTotalNewBuildingsAvailable());

		foreach (CategoryContents cc in categoryContents)
		{
			BuildingType[] hasNewBuildingsToCheck = null;
			switch (cc.categoryType)
			{
			case ShopCategories.Army:
				hasNewBuildingsToCheck = armyBuildings;
				break;
			case ShopCategories.Decorations:
				hasNewBuildingsToCheck = decorationBuildings;
				break;
			case ShopCategories.Defence:
				hasNewBuildingsToCheck = defenceBuildings;
				break;
			case ShopCategories.Resources:
				hasNewBuildingsToCheck = resourceBuildings;
				break;
			}
			
			int newTotalBuildingsAvailable = 0;
			if (hasNewBuildingsToCheck != null)
			{
				newTotalBuildingsAvailable = GVar.Instance.user.GetTotalNewBuildingsAvailable(hasNewBuildingsToCheck);
			}
			
			if (newTotalBuildingsAvailable > 0)
			{
				cc.newAmountBadge.SetActive(true);
				cc.newAmountLabel.SetActive(true);
				cc.newAmountLabel.GetComponent<UILabel>().text = newTotalBuildingsAvailable.ToString();
			}
			else
			{
				cc.newAmountBadge.SetActive(false);
				cc.newAmountLabel.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Does not remove existing cards; ReturnToCategories does that. The template is active while
	/// cloning so the clones start active, and it is hidden again at the end.
	/// </summary>
	private void FillOutCategoryMenu(ShopCategories selection)
	{
		clonableShopListItem.SetActive(true);
		// The remove-ads strip is hidden for every category and turned back on only inside
		// Treasure.
		removeAdsParent.SetActive(false);
		switch (selection)
		{
		case ShopCategories.Army:
			AddBuildingShopItems(armyBuildings);
			break;
			
		case ShopCategories.Decorations:
			AddBuildingShopItems(decorationBuildings);
			break;
			
		case ShopCategories.Defence:
			AddBuildingShopItems(defenceBuildings);
			break;
			
		case ShopCategories.Resources:
			AddBuildingShopItems(resourceBuildings);
			break;
			
		// One card per entry in buyableShieldCooldowns, added in index order, so a card's list
		// position equals its shield index; ShieldBuyAfterPopupOk relies on this.
		case ShopCategories.Shield:
			
			GameObject addedItemX = null;
			Transform addedItemTransformX = null;
			
			buildingCardContents = new List<BuildingCardContents>();
			if (isTablet)
			{
				int howManyItems = 0;

				for (int i = 0; i < GVar.Instance.user.buyableShieldCooldowns.Length; i++)
				{
					int tmpI = i;
					
					if (howManyItems % 2 == 0)
					{
						addedItemX = NGUITools.AddChild(clonableShopListItem.transform.parent.gameObject, clonableShopListItem);
						// Tablet row names use the index of the Top shield and the next one, for
						// example Shop 00 01 for shields 0 and 1.
						addedItemX.name = "Shop " + tmpI.ToString("D2") + " " + (tmpI + 1).ToString("D2");
						addedItemTransformX = addedItemX.transform.Find("Top");
					}
					else
					{
						addedItemTransformX = addedItemX.transform.Find("Bot");
					}
					FillShieldItem(addedItemTransformX.transform.Find("front"), tmpI);
					addedItemTransformX.transform.Find("back").gameObject.SetActive(false);
					
					// Shield cards never show a new-item badge.
					addedItemTransformX.Find("front").Find("NewItemParent/New amount/Label").gameObject.SetActive(false);
					addedItemTransformX.Find("front").Find("NewItemParent/New amount").gameObject.SetActive(false);

					howManyItems ++;
					BuildingCardContents bccX = new BuildingCardContents();
					bccX.front = addedItemTransformX.Find("front").gameObject;
					bccX.back = addedItemTransformX.Find("back").gameObject;
					bccX.back.SetActive(false);
					bccX.buildingType = BuildingType.NONE;
					
					buildingCardContents.Add(bccX);
				}
				
				// With an odd shield count, the last row's unused Bot half is removed.
				if (howManyItems % 2 == 1)
				{
					RemoveBotFromClonable(addedItemX.transform.Find("Bot").gameObject);
				}
			}
			else
			{
				for (int i = 0; i < GVar.Instance.user.buyableShieldCooldowns.Length; i++)
				{
					int tmpI = i;
					
					addedItemX = NGUITools.AddChild(clonableShopListItem.transform.parent.gameObject, clonableShopListItem);
					addedItemX.name = "Shop " + tmpI.ToString("D2");
					
					addedItemTransformX = addedItemX.transform;
					FillShieldItem(addedItemTransformX.transform.Find("front"), tmpI);
					addedItemTransformX.transform.Find("back").gameObject.SetActive(false);
					
					addedItemTransformX.Find("front").Find("NewItemParent/New amount/Label").gameObject.SetActive(false);
					addedItemTransformX.Find("front").Find("NewItemParent/New amount").gameObject.SetActive(false);
					
					BuildingCardContents bccX = new BuildingCardContents();
					bccX.front = addedItemTransformX.Find("front").gameObject;
					bccX.back = addedItemTransformX.Find("back").gameObject;
					bccX.back.SetActive(false);
					bccX.buildingType = BuildingType.NONE;
					
					buildingCardContents.Add(bccX);
				}
			}
			
			break;

		// Treasure cards are not added to buildingCardContents, so they cannot be flipped; their
		// fronts are recorded in treasureTransforms instead.
		case ShopCategories.Treasure:
			GameObject addedItem = null;
			Transform addedItemTransform = null;
			
			treasureTransforms.Clear();
			
			int numberOfItems = 0;
			
			// The remove-ads text appears only while skipAfterBattleAds is below 1.
			if (GVar.Instance.user.skipAfterBattleAds < 1)
			{
				removeAdsParent.SetActive(true);
			}
			
			foreach (TreasureItems tItem in Enum.GetValues(typeof(TreasureItems)))
			{
				// Packs that would overflow storage are left out when the list is built.
				// numberOfItems counts only shown items, so tablet pairing stays dense.
				if (ShouldWeShowThisTreasureItem(tItem) == false) continue;
				int itemNumber = (int)tItem;
				
				if (isTablet)
				{
					if (numberOfItems % 2 == 0)
					{
						addedItem = NGUITools.AddChild(clonableShopListItem.transform.parent.gameObject, clonableShopListItem);
						int index1 = itemNumber;
						// Named after the item value and the next one, so item 6 gives Shop 06 07
						// whether or not item 7 is shown.
						addedItem.name = "Shop " + index1.ToString("D2") + " " + (itemNumber + 1).ToString("D2");
						addedItemTransform = addedItem.transform.Find("Top");
					}
					else
					{
						addedItemTransform = addedItem.transform.Find("Bot");
					}
					numberOfItems++;
				}
				else
				{
					addedItem = NGUITools.AddChild(clonableShopListItem.transform.parent.gameObject, clonableShopListItem);
					addedItem.name = "Shop " + itemNumber.ToString("D2");
					addedItemTransform = addedItem.transform;
				}
				
				
				FillTreasureItem(addedItemTransform.transform.Find("front"), tItem, itemNumber);
				
				addedItemTransform.transform.Find("back").gameObject.SetActive(false);
				
				addedItemTransform.Find("front/NewItemParent/New amount/Label").gameObject.SetActive(false);
				addedItemTransform.Find("front/NewItemParent/New amount").gameObject.SetActive(false);
				
				addedItemTransform.Find("front/ShieldCooldownLabel").gameObject.SetActive(false);
				addedItemTransform.Find("front/ShieldCooldownValue").gameObject.SetActive(false);
			}
			
			// numberOfItems grows only on tablets, so on phones this check never removes anything.
			if (numberOfItems % 2 == 1)
			{
				RemoveBotFromClonable(addedItem.transform.Find("Bot").gameObject);
			}
			
			break;

		}

		// The template is hidden again before the grid repositions, so it is not laid out among
		// the new cards.
		clonableShopListItem.SetActive(false);
	
		clonableShopListItem.transform.parent.parent.GetComponent<UIScrollView>().firstPress = true; 
		clonableShopListItem.transform.parent.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Shows the double-value corner with its own countdown while the one-time offer runs;
	/// otherwise it hides the corner.
	/// </summary>
	private void ShowDoubleValueCornerIfNeeded()
	{
		if (GVar.Instance.user.IsOneTimeOfferOn(GVar.Instance.timestamp) == true)
		{
			targetParent.transform.Find("DiscountCorner").gameObject.SetActive(true);
			GUIHelper.ChangeToAsianFontIfNeeded(targetParent.transform.Find("DiscountCorner/DoubleValueText").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			targetParent.transform.Find("DiscountCorner/DoubleValueText").GetComponent<UILabel>().text = TextManager.GetText("SPECIAL_OFFER_DOUBLE_VALUE").ToUpper();
			
			// The ends-text format is filled with an empty string; the separate TimeLeft label
			// shows the remaining time.
			targetParent.transform.Find("DiscountCorner/OfferEndsText").GetComponent<UILabel>().text = string.Format(TextManager.GetText("SPECIAL_OFFER_ENDS"), string.Empty);
			LabelTimeUpdater countDown = targetParent.transform.Find("DiscountCorner/TimeLeft").GetComponent<LabelTimeUpdater>();
			if (countDown != null)
			{
				countDown.SetNewEndTime(GVar.Instance.user.GetOneTimeOfferEndTime(), false);
			}
			else
			{
				countDown = targetParent.transform.Find("DiscountCorner/TimeLeft").gameObject.AddComponent<LabelTimeUpdater>();
				countDown.Init(GVar.Instance.user.GetOneTimeOfferEndTime(), false);
			}
			StartCoroutine(WaitAndEnableAnchor());
		}
		else
		{
			targetParent.transform.Find("DiscountCorner").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Coroutine that waits 0.5 seconds of scaled game time, then enables the corner's anchor and
	/// sets it to run a single time.
	/// </summary>
	private IEnumerator WaitAndEnableAnchor()
	{
		yield return new WaitForSeconds(0.5f);
		targetParent.transform.Find("DiscountCorner").GetComponent<UIAnchor>().enabled = true;
		targetParent.transform.Find("DiscountCorner").GetComponent<UIAnchor>().runOnlyOnce = true;	
	}
	

	/// <summary>
	/// Fills one treasure card front and records it in treasureTransforms. The group number comes
	/// from the enum name: BuyGold02 splits at '0' into BuyGold and 2, so humanReadableItemNumber
	/// is 2, while itemNumber is the enum value 10.
	/// </summary>
	private void FillTreasureItem(Transform editTarget, TreasureItems tItem, int itemNumber)
	{
		treasureTransforms.Add(new TreasureItemData(editTarget, tItem, itemNumber));
		int humanReadableItemNumber = int.Parse(tItem.ToString().Split('0')[1]);
		
		editTarget.Find("InfoButton").gameObject.SetActive(false);
		
		if (tItem.ToString().StartsWith("BuyMedalsFromIAP"))
		{
			GUIHelper.ChangeToAsianFontIfNeeded(editTarget.Find("Name").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			editTarget.Find("Name").GetComponent<UILabel>().text = LocalizationHelper.GetTreasureItemText(tItem);
			editTarget.Find("Name").GetComponent<UILabel>().color = ColorHelper.goldenIapColor;
			
			editTarget.Find("Price").GetComponent<UILabel>().text = string.Empty;

			// For medal packs the enum value and the group number are equal (1 to 5), so both
			// indexings pick the same iapProducts entry; BuyMedalsFromIAP03 uses index 2.
			string formattedPrice = IAPAgent.GetFormattedPrice(GVar.Instance.iapProducts[humanReadableItemNumber-1]);
			Debug.Log("formattedPrice: " + formattedPrice);

			editTarget.Find("PriceReal").GetComponent<UILabel>().text = formattedPrice;

			int medalsAmountNormal = GVar.Instance.GetMedalsAmountWithIapBundleId(GVar.Instance.iapProducts[itemNumber - 1]);
			editTarget.Find("AmountMedals").GetComponent<UILabel>().text = StringHelper.medalsTag + " " + StringHelper.GetSpaceToResourceAmount(medalsAmountNormal);
			editTarget.Find("Amount").GetComponent<UILabel>().text = string.Empty;
			
			// During the offer the card also shows the doubled medal amount.
			if (GVar.Instance.user.IsOneTimeOfferOn(GVar.Instance.timestamp))
			{
				SetDiscountToTreasure(editTarget, medalsAmountNormal);
			}
		}
		else
		{
			GUIHelper.ChangeToAsianFontIfNeeded(editTarget.Find("Name").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			editTarget.Find("Name").GetComponent<UILabel>().text = LocalizationHelper.GetTreasureItemText(tItem);
			
			if (tItem.ToString().StartsWith("BuyAllianceMoney"))
			{
				// Packs 1 and 2 buy a GetFillAmount portion of maximum storage (index 0 or 1), and
				// pack 3 buys whatever fills storage from the current amount. The medal price
				// turns red when the user cannot afford it.
				int allianceMoneyToFill = 0;
				if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
				{
					allianceMoneyToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxAllianceMoneyStorage, humanReadableItemNumber - 1);
				}
				else
				{
					allianceMoneyToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.allianceMoney, GVar.Instance.playerBase.maxAllianceMoneyStorage);
				}
				
				GameResource gameResourceToBuy = new GameResource(Functions.CalculateAllianceMoneyToMedals(allianceMoneyToFill), GameResource.ResourceType.Medals);
				string medalColor = string.Empty;
				if (GVar.Instance.user.CanAfford(gameResourceToBuy) == false)
				{
					medalColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
				}
				editTarget.Find("Price").GetComponent<UILabel>().text = medalColor + StringHelper.GetSpaceToResourceAmount(gameResourceToBuy.amount) + gameResourceToBuy.GetTypeNguiIcon();
			}
			else
			{
				int resourceAmountToFill = 0;
				
				if (tItem.ToString().StartsWith("BuySteel"))
				{
					if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
					{
						resourceAmountToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxSupplyStorage, humanReadableItemNumber - 1);
					}
					else
					{
						resourceAmountToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.supplies, GVar.Instance.playerBase.maxSupplyStorage);
					}
				}
				else
				{
					if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
					{
						resourceAmountToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxCoinsStorage, humanReadableItemNumber - 1);
					}
					else
					{
						resourceAmountToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.coins, GVar.Instance.playerBase.maxCoinsStorage);
					}
				}
				
				GameResource gameResourceToBuy = new GameResource(Functions.CalculateResourcesToMedals(resourceAmountToFill), GameResource.ResourceType.Medals);
				string medalColor = string.Empty;
				if (GVar.Instance.user.CanAfford(gameResourceToBuy) == false)
				{
					medalColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
				}
				editTarget.Find("Price").GetComponent<UILabel>().text = medalColor + StringHelper.GetSpaceToResourceAmount(gameResourceToBuy.amount) + gameResourceToBuy.GetTypeNguiIcon();
			}

			editTarget.Find("Amount").GetComponent<UILabel>().text = string.Empty;
		}
		
		// The Buy child is renamed "Buy N" with the enum value, which
		// ShopSelectBuildingButtonClicked parses back as a TreasureItems value.
		editTarget.Find("Buy").name = "Buy " + itemNumber;
		
		// A new sprite is added under IconPos using Bling's atlas, one depth above Bling so the
		// icon draws on top of it.
		UISprite propUI = editTarget.Find("IconPos").gameObject.AddComponent<UISprite>();
		propUI.atlas = editTarget.Find("Sprite - Bling").GetComponent<UISprite>().atlas;
		propUI.depth = editTarget.Find("Sprite - Bling").GetComponent<UISprite>().depth + 1;
		
		GUIHelper.SetSpriteNameAndSnap(propUI, SpriteNameHelper.GetShopTreasureSprite(tItem));
		// The scale multiplies the snapped size and rounds up: a 100-pixel medal icon becomes 80
		// on tablets and 140 on phones.
		if (tItem.ToString().StartsWith("BuyMedalsFromIAP"))
		{
			if (AspectRatioHelper.IsUIRootIphoneHeight())
			{
				propUI.width = Mathf.CeilToInt(propUI.width * scaleFactorShopTreasureMedalsIphone);
				propUI.height = Mathf.CeilToInt(propUI.height * scaleFactorShopTreasureMedalsIphone);
			}
			else
			{
				propUI.width = Mathf.CeilToInt(propUI.width * scaleFactorShopTreasureMedalsIpad);
				propUI.height = Mathf.CeilToInt(propUI.height * scaleFactorShopTreasureMedalsIpad);
			}
		}
		else
		{
			if (AspectRatioHelper.IsUIRootIphoneHeight())
			{
				propUI.width = Mathf.CeilToInt(propUI.width * scaleFactorShopTreasureOthersIphone);
				propUI.height = Mathf.CeilToInt(propUI.height * scaleFactorShopTreasureOthersIphone);
			}
			else
			{
				propUI.width = Mathf.CeilToInt(propUI.width * scaleFactorShopTreasureOthersIpad);
				propUI.height = Mathf.CeilToInt(propUI.height * scaleFactorShopTreasureOthersIpad);
			}
		}
		
		// Treasure items have no build time, so the duration is cleared and the clock hidden.
		editTarget.Find("Duration").GetComponent<UILabel>().text = string.Empty;
		editTarget.Find("Sprite - Clock").gameObject.SetActive(false);
	}
	
	// call this if doublevalue on
	private void SetDiscountToTreasure(Transform target, int medalsAmountNormal)
	{
		target.Find("DiscountParent").gameObject.SetActive(true);
		
		string nowString = TextManager.GetText("SHOP_OFFER_NOW");
		
		string whichText1 = nowString.Replace("{0}", "|").Split('|')[0];
		string whichText2 = nowString.Replace("{0}", "|").Split('|')[1];
		
		target.Find("DiscountParent/DiscountStar/NewAmount").GetComponent<UILabel>().text = (medalsAmountNormal * 2).ToString();
		GUIHelper.ChangeToAsianFontIfNeeded(target.Find("DiscountParent/DiscountStar/TextNow").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		target.Find("DiscountParent/DiscountStar/TextNow").GetComponent<UILabel>().text = whichText1;
		GUIHelper.ChangeToAsianFontIfNeeded(target.Find("DiscountParent/DiscountStar/TextMedals").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		target.Find("DiscountParent/DiscountStar/TextMedals").GetComponent<UILabel>().text = whichText2;
	}
	
	// call this after successful resource purchase
	private void UpdateResourceFillItems()
	{
		for (int i = 0; i < treasureTransforms.Count; i++)
		{
			string whichType = treasureTransforms[i].tItem.ToString();
			int humanReadableItemNumber = int.Parse(whichType.Split('0')[1]);

			if (whichType.StartsWith("BuyMedalsFromIAP"))
			{
				if (GVar.Instance.user.IsOneTimeOfferOn(GVar.Instance.timestamp))
				{
					SetDiscountToTreasure(treasureTransforms[i].treasureTransform, GVar.Instance.GetMedalsAmountWithIapBundleId(GVar.Instance.iapProducts[treasureTransforms[i].itemNumber-1]));
				}
				else
				{
					treasureTransforms[i].treasureTransform.Find("DiscountParent").gameObject.SetActive(false);
				}
			}
			else if (whichType.StartsWith("BuyAllianceMoney"))
			{
				int allianceMoneyToFill = 0;
				if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
				{
					allianceMoneyToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxAllianceMoneyStorage, humanReadableItemNumber - 1);
				}
				else
				{
					allianceMoneyToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.allianceMoney, GVar.Instance.playerBase.maxAllianceMoneyStorage);
				}
				
				GameResource gameResourceToBuy = new GameResource(Functions.CalculateAllianceMoneyToMedals(allianceMoneyToFill), GameResource.ResourceType.Medals);
				string medalColor = string.Empty;
				if (GVar.Instance.user.CanAfford(gameResourceToBuy) == false)
				{
					medalColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
				}
				treasureTransforms[i].treasureTransform.Find("Price").GetComponent<UILabel>().text = medalColor + StringHelper.GetSpaceToResourceAmount(gameResourceToBuy.amount) + gameResourceToBuy.GetTypeNguiIcon();

				// A pack that no longer fits in storage is greyed once, with the same greying used
				// for shields, and flagged so it is not greyed twice.
				if (!ShouldWeShowThisTreasureItem(treasureTransforms[i].tItem) &&
				    treasureTransforms[i].isDisabled == false)
				{
					this.TurnShieldItemDisabled(treasureTransforms[i].treasureTransform);
					treasureTransforms[i].isDisabled = true;
				}
			}
			else
			{
				int resourceAmountToFill = 0;

				if (whichType.StartsWith("BuySteel"))
				{
					if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
					{
						resourceAmountToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxSupplyStorage, humanReadableItemNumber - 1);
					}
					else
					{
						resourceAmountToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.supplies, GVar.Instance.playerBase.maxSupplyStorage);
					}
				}
				else
				{
					if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
					{
						resourceAmountToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxCoinsStorage, humanReadableItemNumber - 1);
					}
					else
					{
						resourceAmountToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.coins, GVar.Instance.playerBase.maxCoinsStorage);
					}
				}
				
				GameResource gameResourceToBuy = new GameResource(Functions.CalculateResourcesToMedals(resourceAmountToFill), GameResource.ResourceType.Medals);
				string medalColor = string.Empty;
				if (GVar.Instance.user.CanAfford(gameResourceToBuy) == false)
				{
					medalColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
				}
				treasureTransforms[i].treasureTransform.Find("Price").GetComponent<UILabel>().text = medalColor + StringHelper.GetSpaceToResourceAmount(gameResourceToBuy.amount) + gameResourceToBuy.GetTypeNguiIcon();

				if (!ShouldWeShowThisTreasureItem(treasureTransforms[i].tItem) &&
				    treasureTransforms[i].isDisabled == false)
				{
					this.TurnShieldItemDisabled(treasureTransforms[i].treasureTransform);
					treasureTransforms[i].isDisabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Fills one shield card front. itemNumber is the 0-based shield index, used for the name,
	/// price, icon and cooldown lookups and for the "Buy N" name.
	/// </summary>
	private void FillShieldItem(Transform editTarget, int itemNumber)
	{
		int humanReadableItemNumber = itemNumber;
		
		editTarget.Find("InfoButton").gameObject.SetActive(false);
		
		GUIHelper.ChangeToAsianFontIfNeeded(editTarget.Find("Name").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		editTarget.Find("Name").GetComponent<UILabel>().text = LocalizationHelper.GetLocalizedBuyableShieldName(itemNumber);

		GameResource gameResourceToBuy = new GameResource(GVar.Instance.GetBuyableShieldPrice(itemNumber), GameResource.ResourceType.Medals);
		string medalColor = string.Empty;
		if (GVar.Instance.user.CanAfford(gameResourceToBuy) == false)
		{
			medalColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
		}
		editTarget.Find("Price").GetComponent<UILabel>().text = medalColor + StringHelper.GetSpaceToResourceAmount(gameResourceToBuy.amount) + StringHelper.medalsTag;

		editTarget.Find("Buy").name = "Buy " + itemNumber;
		
		UISprite propUI = editTarget.Find("IconPos").gameObject.AddComponent<UISprite>();
		propUI.atlas = editTarget.Find("Sprite - Bling").GetComponent<UISprite>().atlas;
		propUI.depth = editTarget.Find("Sprite - Bling").GetComponent<UISprite>().depth + 1;
		
		GUIHelper.SetSpriteNameAndSnap(propUI, SpriteNameHelper.GetShieldShopSprite(itemNumber));
		
		editTarget.Find("Amount").GetComponent<UILabel>().text = string.Empty;

		editTarget.Find("Duration").GetComponent<UILabel>().text = string.Empty;
		editTarget.Find("Sprite - Clock").gameObject.SetActive(false);
		
		// While the shield's cooldown end lies after the current timestamp, the card is greyed and
		// shows the remaining time; otherwise it shows the cooldown length in days, in yellow.
		if (GVar.Instance.user.GetBuyableShieldCooldownEndTime(itemNumber) > GVar.Instance.timestamp)
		{
			TurnShieldItemDisabled(editTarget);
			GUIHelper.ChangeToAsianFontIfNeeded(editTarget.Find("ShieldCooldownLabel").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			editTarget.Find("ShieldCooldownLabel").GetComponent<UILabel>().text = TextManager.GetText("AVAILABLE_AFTER_COLON");
			GUIHelper.ChangeToAsianFontIfNeeded(editTarget.Find("ShieldCooldownValue").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			editTarget.Find("ShieldCooldownValue").GetComponent<UILabel>().text = TimerHandler.GetStringFromTimeSpan((GVar.Instance.user.GetBuyableShieldCooldownEndTime(itemNumber) - GVar.Instance.timestamp), 2);
		}
		else
		{
			GUIHelper.ChangeToAsianFontIfNeeded(editTarget.Find("ShieldCooldownLabel").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			editTarget.Find("ShieldCooldownLabel").GetComponent<UILabel>().text = TextManager.GetText("COOLDOWN_COLON");
			GUIHelper.ChangeToAsianFontIfNeeded(editTarget.Find("ShieldCooldownValue").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			editTarget.Find("ShieldCooldownValue").GetComponent<UILabel>().text = ColorHelper.ColorToNguiHex(ColorHelper.cooldownYellow) + GVar.Instance.GetBuyableShieldCoolDown(itemNumber).ToString() + TextManager.GetText("DAY_ABBREVIATION");
		}
	}
	
	
	/// <summary>
	/// Destroys every object under the shop scroll whose name contains "Shop", which covers the
	/// cloned rows; the template Item 0 stays. Unity performs the destruction at the end of the
	/// frame.
	/// </summary>
	private void RemoveItemsFromShopScroll()
	{
		Transform[] trans = ourShopScroll.GetComponentsInChildren<Transform>();
		for (int i = 0; i < trans.Length; i++)
		{
			if (trans[i].name.Contains("Shop"))
			{
				Destroy(trans[i].gameObject);
			}
		}
	}
	
	/// <summary>
	/// Destroys the unused Bot half of a tablet row.
	/// </summary>
	private void RemoveBotFromClonable(GameObject objectToHandle)
	{
		NGUITools.Destroy(objectToHandle);
	}

	/// <summary>
	/// Opens one category: shows the shop scroll and back button, hides the grid, builds the cards
	/// and resets scrolling. The category is stored first so that buy clicks are read against it.
	/// </summary>
	public void SwapToCategory(ShopCategories selection)
	{
		isCategoryVisible = false;
		currentShopCategory = selection;
		ourShopScroll.SetActive(true);
		ourCategoriesScroll.SetActive(false);
		backButton.gameObject.SetActive(true);
		FillOutCategoryMenu(selection);
		ourShopScroll.GetComponent<UIScrollView>().ResetPosition();
		GUIHelper.ChangeToAsianFontIfNeeded(shopTopic, parentScript.asianFontLoader.LoadCorrectAsianFont());
		shopTopic.text = LocalizationHelper.GetShopCategoryText(selection);
	}
	
	/// <summary>
	/// Clears the card list and returns to the grid, telling the tutorial menu about the return and
	/// hiding the remove-ads strip.
	/// </summary>
	private void ReturnToCategories()
	{
		RemoveItemsFromShopScroll();
		ourShopScroll.SetActive(false);
		ourCategoriesScroll.SetActive(true);
		isCategoryVisible = true;
		backButton.gameObject.SetActive(false);
		ControllerHelper.inGameGUIController.tutorialSubMenu.BackToCategories();
		
		GUIHelper.ChangeToAsianFontIfNeeded(shopTopic, parentScript.asianFontLoader.LoadCorrectAsianFont());
		shopTopic.text =  TextManager.GetText("SHOP_TOPIC");
		removeAdsParent.gameObject.SetActive(false);
	}
	
	private int GetShieldDuration(int number)
	{
		return 0;
	}
	
	/// <summary>
	/// The back button is visible only inside a category, so the Android back key leaves a category
	/// when one is open and closes the shop when the grid is shown.
	/// </summary>
	public void HandleAndroidBackButton()
	{
		if (backButton.gameObject.activeSelf)
		{
			ShopBackButtonClicked();
		}
		else
		{
			ShopCloseButtonClicked();
		}
	}

#region BUTTON CLICKS
	
	
	#region MainHud Button Clicks
	
	/// <summary>
	/// HUD entry to the shop. It drops a selected building back to its place, presses Cancel on any
	/// open OK/Cancel dialog, switches state and shows the grid.
	/// </summary>
	public void ShopButtonClicked()
	{	
		if (!GUIHelper.IsGoodClickTimeFor(ref parentScript.mainHudLastClickTime))
		{
			return;
		}
		
		// During the tutorial the shop stays shut for steps 44 to 65 and otherwise opens only on
		// one of the seven listed steps.
		if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
		{
			if ((int)GVar.Instance.user.tutorial.currentStep > 43 && (int)GVar.Instance.user.tutorial.currentStep < 66)
			{
				return;
			}
			
			TutorialStep currStep = GVar.Instance.user.tutorial.currentStep;
			if (currStep != TutorialStep.GoldMine2 && currStep != TutorialStep.SteelMill2 && currStep != TutorialStep.MgTower1 && currStep != TutorialStep.Barracks2 && currStep != TutorialStep.Engineer2 && currStep != TutorialStep.Vault2 && currStep != TutorialStep.SteelYard1)
			{
				return;
			}
		}
		
		if (ControllerHelper.touchClicker != null)
		{
			ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
		}
		
		parentScript.PressCancelIfOkAndCancelIsOpen();
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Shop);
		ReturnToCategories();
	}
	
	/// <summary>
	/// Shortcut to the Resources list, blocked for the whole tutorial. On phones it also scrolls to
	/// the fifth resources card.
	/// </summary>
	public void BuyEngineersButtonClicked()
	{
		if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
		{
			return;
		}
		
		if (!GUIHelper.IsGoodClickTimeFor(ref shopSubMenuLastClickTime))
		{
			return;
		}

		if (ControllerHelper.touchClicker != null)
		{
			ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
		}
		
		parentScript.PressCancelIfOkAndCancelIsOpen();
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Shop);
		SwapToCategory(ShopCategories.Resources);
		
		if (isTablet == false)
		{
			ScrollToEngineerBuilding();
		}
	}
	
	/// <summary>
	/// Shortcut to the Shield list, blocked for the whole tutorial and debounced by the shop's own
	/// timestamp.
	/// </summary>
	public void BuyShieldButtonClicked()
	{
		if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
		{
			return;
		}
		
		if (!GUIHelper.IsGoodClickTimeFor(ref shopSubMenuLastClickTime))
		{
			return;
		}

		if (ControllerHelper.touchClicker != null)
		{
			ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
		}
		
		parentScript.PressCancelIfOkAndCancelIsOpen();
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Shop);
		SwapToCategory(ShopCategories.Shield);
	}
	
	/// <summary>
	/// Shortcut to the Treasure list, under the same tutorial and debounce rules as the other
	/// shortcuts.
	/// </summary>
	public void BuyMedalsButtonClicked()
	{
		if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
		{
			return;
		}
		
		if (!GUIHelper.IsGoodClickTimeFor(ref shopSubMenuLastClickTime))
		{
			return;
		}

		if (ControllerHelper.touchClicker != null)
		{
			ControllerHelper.touchClicker.ResetBuildingPositionIfBuildingIsSelected();
		}
		
		parentScript.PressCancelIfOkAndCancelIsOpen();
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Shop);
		SwapToCategory(ShopCategories.Treasure);
	}

	#endregion
	
	
	/// <summary>
	/// Closing and going back are both ignored while the finish-with-medals popup is visible.
	/// </summary>
	public void ShopCloseButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref shopSubMenuLastClickTime))
		{
			return;
		}
		
		if (parentScript != null && parentScript.IsFinishWithMedalsVisible())
		{
			Debug.Log("Finish popup visible, don't go back!!");
			return;
		}
		
		CloseShopSubmenu();
	}
	
	public void ShopBackButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref shopSubMenuLastClickTime))
		{
			return;
		}
		
		if (parentScript != null && parentScript.IsFinishWithMedalsVisible())
		{
			Debug.Log("Finish popup visible, don't go back!!");
			return;
		}
		
		ReturnToCategories();
	}
	
	/// <summary>
	/// Reads the number after "Buy " in the clicked object's name, for example "Buy 12". Building
	/// categories treat it as a BuildingType, Treasure as a TreasureItems value and Shield as a
	/// 0-based shield index.
	/// </summary>
	public void ShopSelectBuildingButtonClicked(GameObject caller)
	{		
		if (!GUIHelper.IsGoodClickTimeFor(ref shopSubMenuLastClickTime))
		{
			return;
		}
		
		if (caller.name.Contains("Buy"))
		{
			string[] splitName = caller.name.Split(' ');
			int index = int.Parse(splitName[1]);
			BuildingType bt = (BuildingType)index;
			
			switch (currentShopCategory)
			{
			case ShopCategories.Army:
			case ShopCategories.Defence:
			case ShopCategories.Decorations:
				selectedShopBuildingType = bt;
				SetupBuildingToMapAndShowOkCancelIfPossible();
				break;
			case ShopCategories.Resources:
				// During the tutorial the Resources list allows one building per step range: below
				// 9 OilWell, below 17 SupplyFactory, below 31 Bunker, below 70 ConstructionYard,
				// below 77 Vault and below 83 SupplyDepot. From step 83 on, any building is
				// allowed.
				if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
				{
					if ((int)GVar.Instance.user.tutorial.currentStep < 9)
					{
						if (bt != BuildingType.OilWell)
						{
							return;
						}
					}
					else if ((int)GVar.Instance.user.tutorial.currentStep < 17)
					{
						if (bt != BuildingType.SupplyFactory)
						{
							return;
						}
					}
					else if ((int)GVar.Instance.user.tutorial.currentStep < 31)
					{
						if (bt != BuildingType.Bunker)
						{
							return;
						}
					}
					else if ((int)GVar.Instance.user.tutorial.currentStep < 70)
					{
						if (bt != BuildingType.ConstructionYard)
						{
							return;
						}
					}
					else if ((int)GVar.Instance.user.tutorial.currentStep < 77)
					{
						if (bt != BuildingType.Vault)
						{
							return;
						}
					}
					else if ((int)GVar.Instance.user.tutorial.currentStep < 83)
					{
						if (bt != BuildingType.SupplyDepot)
						{
							return;
						}
					}
				}
				selectedShopBuildingType = bt;
				SetupBuildingToMapAndShowOkCancelIfPossible();
				break;
			case ShopCategories.Treasure:
				TreasureItems tItem = (TreasureItems)index;
				// The same '0' split as in FillTreasureItem, so BuyAllianceMoney03 gives 3.
				int humanReadableItemNumber = int.Parse(tItem.ToString().Split('0')[1]);
				
				// Medal packs go through the store when IAPAgent allows purchases; otherwise an
				// alert is shown.
				if (tItem.ToString().StartsWith("BuyMedals"))
				{
					if (IAPAgent.CanPurchasesBeDone() == false)
					{
						EtceteraAndroid.showAlert(TextManager.GetText("ERROR"), TextManager.GetText("IAP_DISABLED_DESCRIPTION"), TextManager.GetText("BUTTON_OK"));
					}
					else
					{
						IAPAgent.PuchaseMedals(humanReadableItemNumber);
					}
					
				}
				else if (tItem.ToString().StartsWith("BuySteel"))
				{
					// Each resource pack is checked against storage for its own size (01, 02,
					// otherwise 03), then against medals. Only then is the grant stored in
					// gameResourceToBuyAfterOk and the confirmation popup shown. Every resource
					// branch returns here.
					int resourceAmountToFill = 0;
					if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
					{
						resourceAmountToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxSupplyStorage, humanReadableItemNumber - 1);
					}
					else
					{
						resourceAmountToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.supplies, GVar.Instance.playerBase.maxSupplyStorage);
					}
					
					if (humanReadableItemNumber == 1 && !ShouldWeShowThisTreasureItem(TreasureItems.BuySteel01) )
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
						return;
					}
					else if (humanReadableItemNumber == 2 && !ShouldWeShowThisTreasureItem(TreasureItems.BuySteel02))
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
						return;
					}
					else
					{
						if (!ShouldWeShowThisTreasureItem(TreasureItems.BuySteel03))
						{
							parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
							return;
						}
					}
					
					gameResourceToBuyAfterOk = new GameResource(resourceAmountToFill, GameResource.ResourceType.Supplies);
					bool canAfford = GVar.Instance.user.CanBuyWithMedals(gameResourceToBuyAfterOk);
					if (!canAfford)
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_MEDALS"), typeof(ShopSubMenu).ToString());
						return;
					}
					parentScript.finishWithMedalsPopup.ShowResourceBuyConfirmationPopup(GVar.Instance.user.CalculateNeededMedalsForResourceBuy(gameResourceToBuyAfterOk), gameResourceToBuyAfterOk);
					return;
				}
				
				else if (tItem.ToString().StartsWith("BuyGold"))
				{
					
					int resourceAmountToFill = 0;
					if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
					{
						resourceAmountToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxCoinsStorage, humanReadableItemNumber - 1);
					}
					else
					{
						resourceAmountToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.coins, GVar.Instance.playerBase.maxCoinsStorage);
					}
					
					if (humanReadableItemNumber == 1 && !ShouldWeShowThisTreasureItem(TreasureItems.BuyGold01) )
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
						return;
					}
					else if (humanReadableItemNumber == 2 && !ShouldWeShowThisTreasureItem(TreasureItems.BuyGold02))
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
						return;
					}
					else
					{
						if (!ShouldWeShowThisTreasureItem(TreasureItems.BuyGold03))
						{
							parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
							return;
						}
					}
					
					gameResourceToBuyAfterOk = new GameResource(resourceAmountToFill, GameResource.ResourceType.Coins);
					
					bool canAfford = GVar.Instance.user.CanBuyWithMedals(gameResourceToBuyAfterOk);
					if (!canAfford)
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_MEDALS"), typeof(ShopSubMenu).ToString());
						return;
					}
					parentScript.finishWithMedalsPopup.ShowResourceBuyConfirmationPopup(GVar.Instance.user.CalculateNeededMedalsForResourceBuy(gameResourceToBuyAfterOk), gameResourceToBuyAfterOk);
					return;
				}
				else if (tItem.ToString().StartsWith("BuyAllianceMoney"))
				{
					
					int resourceAmountToFill = 0;
					if (humanReadableItemNumber == 1 || humanReadableItemNumber == 2)
					{
						resourceAmountToFill = GVar.Instance.GetFillAmount(GVar.Instance.playerBase.maxAllianceMoneyStorage, humanReadableItemNumber - 1);
					}
					else
					{
						resourceAmountToFill = GVar.Instance.GetFillFullAmount(GVar.Instance.user.allianceMoney, GVar.Instance.playerBase.maxAllianceMoneyStorage);
					}
					
					if (humanReadableItemNumber == 1 && !ShouldWeShowThisTreasureItem(TreasureItems.BuyAllianceMoney01) )
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
						return;
					}
					else if (humanReadableItemNumber == 2 && !ShouldWeShowThisTreasureItem(TreasureItems.BuyAllianceMoney02))
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
						return;
					}
					else
					{
						if (!ShouldWeShowThisTreasureItem(TreasureItems.BuyAllianceMoney03))
						{
							parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_SPACE_FOR_RESOURCES"), typeof(ShopSubMenu).ToString());
							return;
						}
					}
					
					gameResourceToBuyAfterOk = new GameResource(resourceAmountToFill, GameResource.ResourceType.AllianceMoney);
					bool canAfford = GVar.Instance.user.CanBuyWithMedals(gameResourceToBuyAfterOk);
					if (!canAfford)
					{
						parentScript.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_MEDALS"), typeof(ShopSubMenu).ToString());
						return;
					}
					parentScript.finishWithMedalsPopup.ShowResourceBuyConfirmationPopup(GVar.Instance.user.CalculateNeededMedalsForResourceBuy(gameResourceToBuyAfterOk), gameResourceToBuyAfterOk);
					return;
				}
				
				// Reached only from the medal branch, because the resource branches return
				// earlier.
				UpdateResourceFillItems();
				UpdateResourceLabels();
				break;
			case ShopCategories.Shield:
				Debug.Log("Buy shield: " + index);
				// A shield on cooldown is ignored silently, and an unaffordable one shows a
				// notice. Otherwise the index is kept for ShieldBuyAfterPopupOk and the popup
				// shows duration and price.
				GameResource gameResourceToBuy = new GameResource(GVar.Instance.GetBuyableShieldPrice(index), GameResource.ResourceType.Medals);
				if (GVar.Instance.user.buyableShieldCooldowns[index] > GVar.Instance.timestamp)
				{
					return;
				}
				else if (!GVar.Instance.user.CanAfford(gameResourceToBuy))
				{
					ControllerHelper.inGameGUIController.ShowRedNotificationText(TextManager.GetText("NOT_ENOUGH_MEDALS"), typeof(ShopSubMenu).ToString());
					return;
				}
				
				shieldToBuyAfterOk = index;
				parentScript.finishWithMedalsPopup.ShowShieldConfirmationPopup(GVar.Instance.GetBuyableShieldDuration(index), gameResourceToBuy.amount);
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Completes the resource purchase chosen by the last buy click, announces the amount, then
	/// re-prices the treasure cards and the header.
	/// </summary>
	public void TreasureBuyAfterPopupOk()
	{
		GVar.Instance.user.BuyWithMedals(gameResourceToBuyAfterOk);
		parentScript.ShowPositiveNotificationText(string.Format(LocalizationHelper.GetResourceFilledMessage(gameResourceToBuyAfterOk.type), StringHelper.GetSpaceToResourceAmount(gameResourceToBuyAfterOk.amount)), typeof(ShopSubMenu).ToString(), ColorHelper.positivePopupText);
		UpdateResourceFillItems();
		UpdateResourceLabels();
	}
	
	/// <summary>
	/// Completes the confirmed shield buy. The index into buildingCardContents is the shield index,
	/// which works because shield cards are added in index order. The whole card (the front's
	/// parent) is greyed and shows the remaining cooldown.
	/// </summary>
	public void ShieldBuyAfterPopupOk()
	{
		bool didBuy = GVar.Instance.user.BuyShield(shieldToBuyAfterOk, GVar.Instance.timestamp);
		if (didBuy)
		{
			TurnShieldItemDisabled(buildingCardContents[shieldToBuyAfterOk].front.transform.parent);
			GUIHelper.ChangeToAsianFontIfNeeded(buildingCardContents[shieldToBuyAfterOk].front.transform.Find("ShieldCooldownLabel").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			buildingCardContents[shieldToBuyAfterOk].front.transform.Find("ShieldCooldownLabel").GetComponent<UILabel>().text = TextManager.GetText("AVAILABLE_AFTER_COLON");
			GUIHelper.ChangeToAsianFontIfNeeded(buildingCardContents[shieldToBuyAfterOk].front.transform.Find("ShieldCooldownValue").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
			buildingCardContents[shieldToBuyAfterOk].front.transform.Find("ShieldCooldownValue").GetComponent<UILabel>().text = TimerHandler.GetStringFromTimeSpan((GVar.Instance.user.GetBuyableShieldCooldownEndTime(shieldToBuyAfterOk) - GVar.Instance.timestamp), 2);
			UpdateResourceLabels();
			parentScript.ShowPositiveNotificationText(string.Format(TextManager.GetText("SHIELD_BUY_SUCCEEDED"), GVar.Instance.GetBuyableShieldDuration(shieldToBuyAfterOk)), typeof(ShopSubMenu).ToString(), ColorHelper.positivePopupText);
		}
	}
	
	/// <summary>
	/// Opens the category named "Select N". During the tutorial, steps below 24 or from 66 allow
	/// only Resources, 24 to 30 only Defence, 31 to 42 only Army, and 43 to 65 any category.
	/// </summary>
	public void ShopCategoryClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref shopSubMenuLastClickTime))
		{
			return;
		}
		
		if (caller.name.Contains("Select"))
		{
			string[] splitName = caller.name.Split(' ');
			int index = int.Parse(splitName[1]);
			ShopCategories chosenCategory = (ShopCategories)index;
			
			if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started)
			{
				if ((int)GVar.Instance.user.tutorial.currentStep < 24 || (int)GVar.Instance.user.tutorial.currentStep >= 66)
				{
					if (chosenCategory != ShopCategories.Resources)
					{
						return;
					}
				}
				else if ((int)GVar.Instance.user.tutorial.currentStep < 31)
				{
					if (chosenCategory != ShopCategories.Defence)
					{
						return;
					}
				}
				else if ((int)GVar.Instance.user.tutorial.currentStep < 43)
				{
					if (chosenCategory != ShopCategories.Army) 
					{
						return;
					}
				}
			}
			
			// After the swap, on phones during the tutorial, steps whose names start with
			// Engineer, Vault or SteelYard scroll the new list to that building's card.
			SwapToCategory(chosenCategory);
			
			//iPhone tutorial scroll to specific position
			if (GVar.Instance.user.tutorial.tutorialStatus == TutorialStatus.Started && isTablet == false)
			{
				string stepAsString = GVar.Instance.user.tutorial.currentStep.ToString();
				if (stepAsString.StartsWith("Engineer"))
				{
					ScrollToEngineerBuilding();
				}
				else if (stepAsString.StartsWith("Vault"))
				{
					ScrollToVaultBuilding();
				}
				else if (stepAsString.StartsWith("SteelYard"))
				{
					ScrollToSteelYardBuilding();
				}
			}
		}
	} // end of function
	
	#endregion
	
	/// <summary>
	/// Checks, in order, the HQ-level prerequisite, the XP unlock level and the current count
	/// against the HQ's maximum; the first failure shows a red notice and stops. On success the
	/// building type goes to the parent GUI, touchClicker gets the prefab and footprint size to
	/// start placement, and the shop closes.
	/// </summary>
	public void SetupBuildingToMapAndShowOkCancelIfPossible()
	{	
		if (selectedShopBuildingType == BuildingType.HQ)
		{
			return;
		}			
		
		if (GVar.Instance.playerBase.IsBuildingBuildPrerequisiteMet(GVar.Instance.GetBuildingBuildMinimumHqLevel(selectedShopBuildingType)) == false)
		{
			parentScript.ShowRedNotificationText(TextManager.GetText("HQ_REQUIREMENT_NOT_MET"), typeof(ShopSubMenu).ToString());
			return;					
		}
		
		if (GVar.Instance.GetDecorationXpUnlockLevel(selectedShopBuildingType) > GVar.Instance.user.level)
		{
			parentScript.ShowRedNotificationText(TextManager.GetText("XP_REQUIREMENT_NOT_MET"), typeof(ShopSubMenu).ToString());
			return;					
		}
		
		
		int builtAmount = GVar.Instance.playerBase.CountBuildingsOfType(selectedShopBuildingType);
		int maxAmount = GVar.Instance.GetBuildingMaxAmountInHqLevel(selectedShopBuildingType, GVar.Instance.playerBase.GetHQ().level);
		bool isMaxStillIncreasesViaHq = GVar.Instance.DoesBuildingAmountStillIncreaseViaHqUpgrade(selectedShopBuildingType, GVar.Instance.playerBase.GetHQ().level);
		
		// At the cap, the notice says whether a higher HQ level would raise the limit or the
		// absolute maximum is reached.
		if (builtAmount >= maxAmount)
		{
			if (isMaxStillIncreasesViaHq)
			{
				parentScript.ShowRedNotificationText(TextManager.GetText("HQ_REQUIREMENT_NOT_MET"), typeof(ShopSubMenu).ToString());	
			}
			else
			{
				parentScript.ShowRedNotificationText(TextManager.GetText("ALREADY_BUILT_MAXIMUM_AMOUNT_OF") + LocalizationHelper.GetLocalizedBuildingType(selectedShopBuildingType) + "!", typeof(ShopSubMenu).ToString());
			}
			return;					
		}
		
		GameObject prefabToSetup = null;
		int spriteSize = 0;
		
		parentScript.ForceDidShopHideContextMenu(false);
		
	
		parentScript.SetNewBuildingType(selectedShopBuildingType);
		
		prefabToSetup = ControllerHelper.resourceGUI.GetPrefabByType(selectedShopBuildingType);
		spriteSize = GVar.Instance.GetBuildingSize(selectedShopBuildingType);
		
		ControllerHelper.touchClicker.SetupNewBuilding(prefabToSetup, spriteSize, selectedShopBuildingType);
		
		CloseShopSubmenu();
	}
	
	
	/// <summary>
	/// Greys a building card recursively, child by child: sprites switch to greyscale atlases,
	/// textures to cached greyscale materials and labels to grey. The Amount label then explains
	/// the unmet XP or HQ requirement.
	/// </summary>
	private void TurnShopItemToDisabled(Transform shopItemToDisable, BuildingType bt)
	{
		foreach (Transform trans in shopItemToDisable)
		{
			if (trans.GetComponent<UISprite>() != null)
			{
				trans.GetComponent<UISprite>().atlas = ControllerHelper.atlasHandler.GetGreyScaledAtlasWithNormal(trans.GetComponent<UISprite>().atlas);
			}
			else if (trans.GetComponent<UITexture>() != null)
			{
				trans.GetComponent<UITexture>().material = GetGreyScaleMaterialForAndroid(trans.GetComponent<UITexture>().material);
			}
			else if (trans.GetComponent<UILabel>() != null)
			{
				trans.GetComponent<UILabel>().color = ColorHelper.disabledGreyShop;
				
				if (trans.name == "Price")
				{
					// Keeps the text after the first ']', dropping a leading NGUI colour code such
					// as the red prefix for unaffordable prices, then swaps the resource icons for
					// grey ones.
					if (trans.GetComponent<UILabel>().text.Contains("]"))
					{
						trans.GetComponent<UILabel>().text = trans.GetComponent<UILabel>().text.Split(']')[1];
					}
					
					trans.GetComponent<UILabel>().text = trans.GetComponent<UILabel>().text.Replace(StringHelper.coinsTag, StringHelper.coinsTagGrey);
					trans.GetComponent<UILabel>().text = trans.GetComponent<UILabel>().text.Replace(StringHelper.allianceTag, StringHelper.allianceTagGrey);
				}
				else if (trans.name == "Name")
				{
					trans.GetComponent<UILabel>().color = Color.grey;
				}
				else if (trans.name == "Amount")
				{
					// The XP requirement is reported before the HQ one; if neither applies, the
					// label keeps its built/max text.
					if (GVar.Instance.GetDecorationXpUnlockLevel(bt) > GVar.Instance.user.level)
					{
						int newXpLevel = GVar.Instance.GetDecorationXpUnlockLevel(bt);
						trans.GetComponent<UILabel>().text = TextManager.GetText("XP_LEVEL") + newXpLevel + TextManager.GetText("WHITESPACE_REQUIRED");
					}
					else if (GVar.Instance.DoesBuildingAmountStillIncreaseViaHqUpgrade(bt, GVar.Instance.playerBase.GetHQ().level))
					{
						int newHqLevel = GVar.Instance.GetNextBuildingAmountIncreaseLevel(bt, GVar.Instance.playerBase.GetHQ().level);
						trans.GetComponent<UILabel>().text = LocalizationHelper.GetLocalizedBuildingType(BuildingType.HQ) + " " + TextManager.GetText("LEVEL_SMALL") + " " + newHqLevel + TextManager.GetText("WHITESPACE_REQUIRED");
					}
				}
			}
			TurnShopItemToDisabled(trans, bt);
		}
	}
	
	/// <summary>
	/// The same recursive greying for shield and treasure cards, using a greyscale shader on
	/// textures and the grey medal tag on labels.
	/// </summary>
	private void TurnShieldItemDisabled(Transform shopItemToDisable)
	{
		foreach (Transform trans in shopItemToDisable)
		{
			if (trans.GetComponent<UISprite>() != null)
			{
				trans.GetComponent<UISprite>().atlas = ControllerHelper.atlasHandler.GetGreyScaledAtlasWithNormal(trans.GetComponent<UISprite>().atlas);
			}
			else if (trans.GetComponent<UITexture>() != null)
			{
				trans.GetComponent<UITexture>().shader = Shader.Find("Unlit/Transparent Greyscale");
			}
			else if (trans.GetComponent<UILabel>() != null)
			{
				trans.GetComponent<UILabel>().color = Color.gray;
				
				if (trans.GetComponent<UILabel>().text.Contains("]"))
				{
					trans.GetComponent<UILabel>().text = trans.GetComponent<UILabel>().text.Split(']')[1];
				}
				trans.GetComponent<UILabel>().text = trans.GetComponent<UILabel>().text.Replace(StringHelper.medalsTag, StringHelper.medalsTagGrey);
				
			}
			TurnShieldItemDisabled(trans);
		}
	}
	
	/// <summary>
	/// Clears an open category first so the shop reopens on the grid, then returns the GUI to the
	/// Basic state.
	/// </summary>
	private void CloseShopSubmenu()
	{
		if (!isCategoryVisible)
		{
			ReturnToCategories();
		}		
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);		
	}
	
	/// <summary>
	/// Fills one building card, front and back. Showing a card also marks its new buildings as
	/// seen, locally and on the server when loadFromNet is set, so badge counts drop after this
	/// call.
	/// </summary>
	private void SetShopListItem(BuildingType bt, GameObject newItem, int index)
	{
		GUIHelper.ChangeToAsianFontIfNeeded(newItem.transform.Find("front").Find("Name").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		newItem.transform.Find("front").Find("Name").GetComponent<UILabel>().text = LocalizationHelper.GetLocalizedBuildingType(bt);
		
		GUIHelper.ChangeToAsianFontIfNeeded(newItem.transform.Find("back").Find("Name").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		newItem.transform.Find("back").Find("Name").GetComponent<UILabel>().text = LocalizationHelper.GetLocalizedBuildingType(bt);
		
		GUIHelper.ChangeToAsianFontIfNeeded(newItem.transform.Find("back").Find("InfoText").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		newItem.transform.Find("back").Find("InfoText").GetComponent<UILabel>().text = LocalizationHelper.GetLocalizedBuildingDescription(bt);
		
		int amountOfNewBuildings = GVar.Instance.user.GetNewBuildingsAvailableOfType(bt);

		if (amountOfNewBuildings > 0)
		{
			newItem.transform.Find("front").Find("NewItemParent/New amount/Label").GetComponent<UILabel>().text = amountOfNewBuildings.ToString();
		}
		else
		{
			newItem.transform.Find("front").Find("NewItemParent/New amount/Label").gameObject.SetActive(false);
			newItem.transform.Find("front").Find("NewItemParent/New amount").gameObject.SetActive(false);
		}
		
		
		if (amountOfNewBuildings > 0)
		{
			GVar.Instance.user.RemoveNewBuildingAmount(bt);
			if (GVar.Instance.loadFromNet)
			{
				NetClient.SendCommand("NewBuildingsOfTypeSeen", (int)bt);
			}
		}
		
		GameResource buildCost = GVar.Instance.GetBuildingBuildCost(bt);
		string realColor = string.Empty;
		if (GVar.Instance.user.CanAfford(buildCost) == false)
		{
			realColor = ColorHelper.ColorToNguiHex(ColorHelper.negativeRed);
		}
		// The price is red when the build cost is unaffordable.
		newItem.transform.Find("front").Find("Price").GetComponent<UILabel>().text = realColor + StringHelper.GetSpaceToResourceAmount(buildCost.amount) + buildCost.GetTypeNguiIcon();
		
		
		// Name suffixes: Buy holds the building type value, while InfoButton and BackButton hold
		// the card's list index.
		newItem.transform.Find("front").Find("Buy").name = "Buy " + (int)bt;
		
		// info buttons
		newItem.transform.Find("front").Find("InfoButton").name = "InfoButton " + index;
		newItem.transform.Find("back").Find("BackButton").name = "BackButton " + index;
		
		GUIHelper.ChangeToAsianFontIfNeeded(newItem.transform.Find("front").Find("Duration").GetComponent<UILabel>(), parentScript.asianFontLoader.LoadCorrectAsianFont());
		// A build time of 0 or less is shown as instant.
		if (GVar.Instance.GetBuildingBuildTimeInSeconds(bt) > 0)
		{
			newItem.transform.Find("front").Find("Duration").GetComponent<UILabel>().text = TimerHandler.GetStringFromSecondsInt(GVar.Instance.GetBuildingBuildTimeInSeconds(bt), 1);
		}
		else
		{
			newItem.transform.Find("front").Find("Duration").GetComponent<UILabel>().text = TextManager.GetText("INSTANT");
		}
		
		int builtAmount = GVar.Instance.playerBase.CountBuildingsOfType(bt);
		int maxAmount = GVar.Instance.GetBuildingMaxAmountInHqLevel(bt, GVar.Instance.playerBase.GetHQ().level);
		newItem.transform.Find("front").Find("Amount").GetComponent<UILabel>().text = "(" + builtAmount + "/" + maxAmount + TextManager.GetText("WHITESPACE_BUILT_SMALL") + ")";
		
		bool shouldForceDisable = false;
		if (builtAmount >= maxAmount || GVar.Instance.GetDecorationXpUnlockLevel(bt) > GVar.Instance.user.level)
		{
			shouldForceDisable = true;
		}

		// Setting transform.parent keeps the world scale, so the original local scale is restored
		// before the shop scale factor is applied. A null image leaves only the IconPos
		// placeholder.
		GameObject createdImage = Functions.InstantiateBuildingToUI(Vector3.zero, bt, 1, shouldForceDisable);
		if (createdImage != null)
		{
			Vector3 originalScale = createdImage.transform.localScale;
			createdImage.transform.parent = newItem.transform.Find("front");
			createdImage.transform.localPosition = newItem.transform.Find("front").Find("IconPos").localPosition;
			createdImage.transform.localScale = originalScale;
			createdImage.transform.localScale *= GVar.Instance.scaleFactorBuildingShopUISprite;
		}
		
		// Cards at the cap, or above the user's level, are greyed.
		if (builtAmount >= maxAmount || GVar.Instance.GetDecorationXpUnlockLevel(bt) > GVar.Instance.user.level)
		{
			TurnShopItemToDisabled(newItem.transform, bt);
		}
	}
	
	/// <summary>
	/// Gives the tutorial menu the Buy buttons of seven building types so it can point at them.
	/// </summary>
	private void SetTutorialHooksForBuildingBuy(BuildingType bt, GameObject newItem)
	{
		if (bt == BuildingType.OilWell)
		{
			ControllerHelper.inGameGUIController.tutorialSubMenu.goldMineBuyButtonObject = newItem.transform.Find("front").Find("Buy").gameObject;
		}
		
		if (bt == BuildingType.SupplyFactory)
		{
			ControllerHelper.inGameGUIController.tutorialSubMenu.steelMillBuyButtonObject = newItem.transform.Find("front").Find("Buy").gameObject;
		}
		
		if (bt == BuildingType.SniperTower)
		{
			ControllerHelper.inGameGUIController.tutorialSubMenu.mgTowerBuyButton = newItem.transform.Find("front").Find("Buy").gameObject;
		}
		
		if (bt == BuildingType.Barracks)
		{
			ControllerHelper.inGameGUIController.tutorialSubMenu.barracksBuyButtonObject = newItem.transform.Find("front").Find("Buy").gameObject;
		}
		
		if (bt == BuildingType.ConstructionYard)
		{
			ControllerHelper.inGameGUIController.tutorialSubMenu.engineerBuyButtonObject = newItem.transform.Find("front").Find("Buy").gameObject;
		}
		
		if (bt == BuildingType.Vault)
		{
			ControllerHelper.inGameGUIController.tutorialSubMenu.vaultBuyButtonObject = newItem.transform.Find("front").Find("Buy").gameObject;
		}
		
		if (bt == BuildingType.SupplyDepot)
		{
			ControllerHelper.inGameGUIController.tutorialSubMenu.steelYardBuyButtonObject = newItem.transform.Find("front").Find("Buy").gameObject;
		}
	}
	
	
	/// <summary>
	/// Phone card names are "Shop NN" by position, so with the unfiltered resourceBuildings Shop 04
	/// is Vault, Shop 05 is ConstructionYard and Shop 03 is SupplyDepot.
	/// </summary>
	private void ScrollToVaultBuilding()
	{
		StartCoroutine(ScrollToItemAfterWait(ourShopScroll.transform.Find("UIGrid/Shop 04")));
	}
	
	private void ScrollToEngineerBuilding()
	{
		StartCoroutine(ScrollToItemAfterWait(ourShopScroll.transform.Find("UIGrid/Shop 05")));
	}
	
	private void ScrollToSteelYardBuilding()
	{
		StartCoroutine(ScrollToItemAfterWait(ourShopScroll.transform.Find("UIGrid/Shop 03")));
	}
	
	/// <summary>
	/// Waits one frame, then enables centering on the target card. DisableUIOnCenterWithPhone
	/// switches centering off when it finishes, so later drags are not pulled back to that card.
	/// </summary>
	private IEnumerator ScrollToItemAfterWait(Transform scrollTarget)
	{
		yield return null;
		UICenterOnChild uicod = ourShopScroll.transform.Find("UIGrid").GetComponent<UICenterOnChild>();
		if (uicod != null)
		{
			uicod.enabled = true;
			uicod.onFinished = DisableUIOnCenterWithPhone;
			uicod.CenterOn(scrollTarget);
		}
	}
		
	private void DisableUIOnCenterWithPhone()
	{
		UICenterOnChild uicod = ourShopScroll.transform.Find("UIGrid").GetComponent<UICenterOnChild>();
		if (uicod != null)
		{
			uicod.enabled = false;
		}
	}

	/// <summary>
	/// Returns the three foreground sprites of a bar, in order, for
	/// GUIHelper.SetValueForThreePartBar.
	/// </summary>
	private UISprite[] GetUISpritesOfThreePartBar(Transform barParent)
	{
		UISprite[] sprites = new UISprite[3];
		sprites[0] = barParent.Find("Foreground - 1").GetComponent<UISprite>();
		sprites[1] = barParent.Find("Foreground - 2").GetComponent<UISprite>();
		sprites[2] = barParent.Find("Foreground - 3").GetComponent<UISprite>();
		return sprites;
	}
	
	/// <summary>
	/// Decides whether a resource pack fits in storage. Pack 01 adds a tenth and pack 02 half of
	/// maximum storage, using integer division, and pack 03 needs any free space. With max 10000
	/// and 9500 stored, 01 gives 9500 + 1000 &gt; 10000, so it is hidden, while 03 is shown; medal
	/// packs always return true.
	/// </summary>
	private bool ShouldWeShowThisTreasureItem(TreasureItems ti)
	{
		bool result = true;
		
		if (ti == TreasureItems.BuySteel01)
		{
			int expectedFillResult = GVar.Instance.playerBase.maxSupplyStorage / 10;
			result = ((GVar.Instance.user.supplies + expectedFillResult) <= GVar.Instance.playerBase.maxSupplyStorage);
		}
		else if (ti == TreasureItems.BuySteel02)
		{
			int expectedFillResult = GVar.Instance.playerBase.maxSupplyStorage / 2;
			result = ((GVar.Instance.user.supplies + expectedFillResult) <= GVar.Instance.playerBase.maxSupplyStorage);
		}
		else if (ti == TreasureItems.BuySteel03)
		{
			result = GVar.Instance.user.supplies < GVar.Instance.playerBase.maxSupplyStorage;
		}
		else if (ti == TreasureItems.BuyGold01)
		{
			int expectedFillResult = GVar.Instance.playerBase.maxCoinsStorage / 10;
			result = ((GVar.Instance.user.coins + expectedFillResult) <= GVar.Instance.playerBase.maxCoinsStorage);
		}
		else if (ti == TreasureItems.BuyGold02)
		{
			int expectedFillResult = GVar.Instance.playerBase.maxCoinsStorage / 2;
			result = ((GVar.Instance.user.coins + expectedFillResult) <= GVar.Instance.playerBase.maxCoinsStorage);
		}
		else if (ti == TreasureItems.BuyGold03)
		{
			result = GVar.Instance.user.coins < GVar.Instance.playerBase.maxCoinsStorage;
		}
		else if (ti == TreasureItems.BuyAllianceMoney01)
		{
			int expectedFillResult = GVar.Instance.playerBase.maxAllianceMoneyStorage / 10;
			result = ((GVar.Instance.user.allianceMoney + expectedFillResult) <= GVar.Instance.playerBase.maxAllianceMoneyStorage);
		}
		else if (ti == TreasureItems.BuyAllianceMoney02)
		{
			int expectedFillResult = GVar.Instance.playerBase.maxAllianceMoneyStorage / 2;
			result = ((GVar.Instance.user.allianceMoney + expectedFillResult) <= GVar.Instance.playerBase.maxAllianceMoneyStorage);
		}
		else if (ti == TreasureItems.BuyAllianceMoney03)
		{
			result = GVar.Instance.user.allianceMoney < GVar.Instance.playerBase.maxAllianceMoneyStorage;
		}
		
		return result;
	}

	#region IAP
	
	/// <summary>
	/// True from the first frame a store purchase is seen until it ends; Update uses it to show and
	/// hide the veil once per purchase.
	/// </summary>
	private bool iapShowStarted;
	
	private Transform iapShowrotateCircle;

	/// <summary>
	/// Sizes the veil to the UI area plus 2 units each way: manualHeight 640 and aspect 1.5 give
	/// 962 by 642.
	/// </summary>
	private void ShowFullscreenBlackVeil()
	{
		int manualHeight = GameObject.FindGameObjectWithTag("SecondCamera").transform.parent.GetComponent<UIRoot>().manualHeight;
		int modifiedHeight = Mathf.CeilToInt(AspectRatioHelper.GetAr() * manualHeight);
		iapVeilParentPanel.SetActive(true);
		iapShowrotateCircle = iapVeilParentPanel.transform.Find("rotatingEdge");
		iapVeilParentPanel.transform.Find("Sprite veil").GetComponent<UISprite>().width = modifiedHeight + 2;
		iapVeilParentPanel.transform.Find("Sprite veil").GetComponent<UISprite>().height = manualHeight + 2;
	}

	private void HideFullscreenBlackVeil()
	{
		iapVeilParentPanel.SetActive(false);
	}
	
	#endregion
	
	// shop scrolls with phone, this corrects the sprites on categories to look aligned
	private readonly Dictionary<ShopCategories, float> phoneCategoriesOffsets = new Dictionary<ShopCategories, float>
	{
		{ShopCategories.Defence, -3.66f},
		{ShopCategories.Decorations, -9f},
		{ShopCategories.Resources, -14.8f},
		{ShopCategories.Shield, -14.6f},
		{ShopCategories.Treasure, -15.94f}
	};
	
	/// <summary>
	/// Y offsets for category icons on tablets; like the phone table, it has no Army entry.
	/// </summary>
	private readonly Dictionary<ShopCategories, float> tableCategoriesOffsets = new Dictionary<ShopCategories, float>
	{
		{ShopCategories.Defence, -7.35f},
		{ShopCategories.Decorations, -20f},
		{ShopCategories.Resources, -29.67f},
		{ShopCategories.Shield, -35.32f},
		{ShopCategories.Treasure, -44.15f}
	};

	
	/// <summary>
	/// isPhone selects the table; a category without an entry, such as Army, makes the Dictionary
	/// indexer throw KeyNotFoundException.
	/// </summary>
	private Vector3 GetCategoriesSpriteOffSet(ShopCategories chosenCategory, bool isPhone)
	{
		float yOffset = 0;
		if (isPhone)
		{
			yOffset = phoneCategoriesOffsets[chosenCategory];
		}
		else
		{
			yOffset = tableCategoriesOffsets[chosenCategory];
		}
		
		Vector3 result = Vector3.zero;
		result.y = yOffset;
		return result;
	}
	#region TWEEN FLIPS
	
	/// <summary>
	/// Starts a flip to the back: the front turns about Y from -0.1 to -90 degrees in 0.1 seconds,
	/// then FlipAndShowBack continues. Names containing Clone, and indices past the current list,
	/// are ignored.
	/// </summary>
	public void BuildingInfoButtonClicked(GameObject caller)
	{
		if (caller.name.Contains("InfoButton") && !caller.name.Contains("Clone"))
		{
			string[] splitName = caller.name.Split(' ');
			int index = int.Parse(splitName[1]);
			
			if (index < buildingCardContents.Count)
			{
				buildingCardContents[index].front.transform.localEulerAngles = new Vector3(0, -0.1f, 0);
				TweenRotation twee = TweenRotation.Begin(buildingCardContents[index].front, 0.1f, Quaternion.Euler(0, -90, 0));
				EventDelegate.Add(twee.onFinished, FlipAndShowBack);
				cardsFlippingToBack.Add(index);
			}
		}
	}
	/// <summary>
	/// Second half of the flip: swaps the faces and turns the back from 90 to 0 degrees. It takes
	/// the oldest queued index, so when several flips are running they finish in click order.
	/// </summary>
	public void FlipAndShowBack()
	{
		
		if (cardsFlippingToBack.Count < 1) return;
		
		int cardIndex = cardsFlippingToBack[0];
		
		buildingCardContents[cardIndex].front.SetActive(false);
		buildingCardContents[cardIndex].back.SetActive(true);
		buildingCardContents[cardIndex].back.transform.localEulerAngles = new Vector3(0, 90, 0);
		TweenRotation.Begin(buildingCardContents[cardIndex].back, 0.1f, Quaternion.Euler(0, 0, 0));
		cardsFlippingToBack.RemoveAt(0);
	}
	
	/// <summary>
	/// Mirror of the info flip, debounced, queueing into cardsFlippingToFront.
	/// </summary>
	public void BuildingInfoBackButtonClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref shopSubMenuLastClickTime))
		{
			return;
		}
		
		if (caller.name.Contains("BackButton"))
		{
			string[] splitName = caller.name.Split(' ');
			int index = int.Parse(splitName[1]);
			
			if (index < buildingCardContents.Count)
			{
				buildingCardContents[index].back.transform.localEulerAngles = new Vector3(0, -0.1f, 0);
				TweenRotation twee = TweenRotation.Begin(buildingCardContents[index].back, 0.1f, Quaternion.Euler(0, -90, 0));
				EventDelegate.Add(twee.onFinished, FlipAndShowFront);
				cardsFlippingToFront.Add(index);
			}
		}
	}
	/// <summary>
	/// Shows the front again, turning it from 90 to 0 degrees, and consumes the oldest queued
	/// index.
	/// </summary>
	public void FlipAndShowFront()
	{
		if (cardsFlippingToFront.Count < 1) return;
		
		int cardIndex = cardsFlippingToFront[0];
		
		buildingCardContents[cardIndex].front.SetActive(true);
		buildingCardContents[cardIndex].back.SetActive(false);
		buildingCardContents[cardIndex].front.transform.localEulerAngles = new Vector3(0, 90, 0);
		TweenRotation.Begin(buildingCardContents[cardIndex].front, 0.1f, Quaternion.Euler(0, 0, 0));
		cardsFlippingToFront.RemoveAt(0);
	}
	
	#endregion
	
	
	#region Material creation Android
	
	/// <summary>
	/// Greyscale copies made at run time; OnDestroy destroys them, since created materials are not
	/// released with the scene objects.
	/// </summary>
	List<Material> tempShopMaterialsForAndroid;
	
	/// <summary>
	/// Caches one greyscale copy per main texture name; a material whose texture name matches an
	/// existing copy gets that copy back.
	/// </summary>
	private Material GetGreyScaleMaterialForAndroid(Material currentMaterial)
	{
		
		
		if (tempShopMaterialsForAndroid == null)
		{
			tempShopMaterialsForAndroid = new List<Material>();
			
			Material mat = CreateGreyScaleMaterial(currentMaterial);
			
			tempShopMaterialsForAndroid.Add(mat);
			return mat;
		}
		else
		{
			Material mat = tempShopMaterialsForAndroid.Find(element => element.mainTexture.name == currentMaterial.mainTexture.name);
			if (mat == null)
			{
				Material materToAdd = CreateGreyScaleMaterial(currentMaterial);
				tempShopMaterialsForAndroid.Add(materToAdd);
				mat = materToAdd;
			}
			return mat;
		}
	}
	
	/// <summary>
	/// Copies the material's properties and swaps in the Android greyscale shader.
	/// </summary>
	private Material CreateGreyScaleMaterial(Material currentMaterial)
	{
		return new Material(currentMaterial)
		{
			shader = Shader.Find("Unlit/Transparent Greyscale Android")
		};

	}
	
	/// <summary>
	/// Frees the materials created for greyed cards when the menu is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (tempShopMaterialsForAndroid != null)
		{
			for (int i = 0; i < tempShopMaterialsForAndroid.Count; i++)
			{
				Destroy(tempShopMaterialsForAndroid[i]);
			}
		}
	}
	#endregion
}
