/*
 * The fields of the HUD controller and the HUD shown over the world: the timers, harvest buttons,
 * bubbles and health bars over buildings, the floating harvest amounts, the black veil behind the
 * sub-menus and the building name text. The public fields are the scene's references; the HUD
 * over the world is cloned from the *Cloneable templates under their own parent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class InGameGUIController : MonoBehaviour
{
	#region Sub-menus
	public AchievementsSubMenu achievementsSubMenu;
	public AllianceInfoSubMenu allianceInfoSubMenu;
	public AllianceSubMenu allianceSubMenu;
	public AllianceWarSubMenu allianceWarSubMenu;
	public AnnouncementSubMenu announcementSubMenu;
	public AttackDefenceLogSubMenu attackDefenceLogSubMenu;
	public BattleSubMenu battleSubMenu;
	public BuildingReinforcementSubMenu buildingReinforcementSubMenu;
	public BuildingUpgradeSubMenu buildingUpgradeSubmenu;
	public ChatSubMenu chatSubMenu;
	public CreditsSubMenu creditsSubMenu;
	public DailyTasksSubMenu dailyTasksSubMenu;
	public DiscountSubMenu discountSubMenu;
	public FacebookLikeSubMenu facebookLikeSubMenu;
	public FindMatchSubMenu findMatchSubMenu;
	public FinishWithMedalsPopup finishWithMedalsPopup;
	public FriendsSubMenu friendsSubMenu;
	public InfoBuildingSubMenu infoBuildingSubMenu;
	public LevelUpSubMenu levelUpSubMenu;
	public MessageDialog messageDialog;
	public RankTimerSubMenu rankTimerSubMenu;
	public ReplaySubMenu replaySubMenu;
	public ResearchCenterSubMenu researchCenterSubMenu;
	public SelectDefenceUnitSubMenu selectDefenceUnitSubMenu;
	public SettingsSubMenu settingsSubMenu;
	public ShopSubMenu shopSubMenu;
	public TechCenterSubMenu techCenterSubMenu;
	public TopListSubMenu topListSubmenu;
	public TrainSubMenu trainSubMenu;
	public TutorialSubMenu tutorialSubMenu;
	public WarStartedEndedSubMenu warStartedEndedSubMenu;
	public WatchVideoSubMenu watchVideoSubMenu;
	public AsianFontLoader asianFontLoader;
	public NetContentLoadAnimation netContentLoadAnimation;
	#endregion

	#region HUD corners
	public GameObject topMid;
	public GameObject topLeftCorner;
	public GameObject topRightCorner;
	public GameObject botLeftCorner;
	public GameObject botRightCorner;
	public Vector3 topMidHidePosition;
	public Vector3 topLeftCornerHidePosition;
	public Vector3 topRightCornerHidePosition;
	public Vector3 botLeftCornerHidePosition;
	public Vector3 botRightCornerHidePosition;
	private Vector3 topMidShowPosition;
	private Vector3 topLeftCornerShowPosition;
	private Vector3 topRightCornerShowPosition;
	private Vector3 botLeftCornerShowPosition;
	private Vector3 botRightCornerShowPosition;
	#endregion

	#region Resources, level and player
	public UILabel coinLabel;
	public UILabel coinMaxLabel;
	public UISprite coinIcon;
	public GameObject coinParticleEffect;
	public Transform coinSliderParent;
	public UILabel supplyLabel;
	public UILabel supplyMaxLabel;
	public UISprite supplyIcon;
	public GameObject supplyParticleEffect;
	public Transform supplySliderParent;
	public UILabel medalLabel;
	public UISprite medalIcon;
	public GameObject medalParticleEffect;
	public GameObject medalsParent;
	public UILabel allianceMoneyLabel;
	public UILabel allianceMoneyMaxLabel;
	public UISprite allianceMoneyIcon;
	public GameObject allianceMoneyParticleEffect;
	public Transform allianceMoneySliderParent;
	public GameObject allianceMoneyParent;
	public UILabel engineersLabel;
	public UILabel levelNumber;
	public GameObject levelUpParticleEffect;
	public Transform experienceSliderParent;
	public UILabel playerName;
	public UILabel rankLabel;
	public GameObject battleRankParent;
	public GameObject nameLevelParent;
	public UILabel allianceName;
	public UISprite allianceBanner;
	public UISprite allianceFrame;
	public GameObject allianceParent;
	public UILabel shieldDuration;
	public UISprite shieldIcon;

	private int coinAmount = -1;
	private int maxCoinAmount = -1;
	private int supplyAmount = -1;
	private int maxSupplyAmount = -1;
	private int medalAmount = -1;
	private int allianceMoneyAmount = -1;
	private int maxAllianceMoneyAmount = -1;
	private int engineerAmount = -1;
	private int maxEngineerAmount = -1;
	private int levelNumberAmount = -1;
	private int experienceAmount = -1;
	private Vector3 resourceLabelsOriginalScale = Vector3.one;
	private GameObject levelUpParticleHolder;
	private GameObject highLightObject;
	private bool hasWarMasterCornerBeenSet;
	#endregion

	#region HUD buttons and badges
	public GameObject battleButton;
	public GameObject chatButton;
	public GameObject editorButton;
	public GameObject dailyTasksButton;
	public GameObject leaderBoardButton;
	public GameObject friendsButton;
	public GameObject logsButton;
	public GameObject settingsButton;
	public GameObject warButton;
	public GameObject warParent;
	public UISprite chatBadge;
	public UILabel chatBadgeNumber;
	public UISprite dailyMissionsBadge;
	public UILabel dailyMissionsBadgeNumber;
	public UISprite editorBadge;
	public UILabel editorBadgeNumber;
	public UISprite levelBadge;
	public UILabel levelBadgeNumber;
	public UISprite logBadge;
	public UILabel logBadgeNumber;
	public UISprite rankBadge;
	public UILabel rankBadgeNumber;
	public UISprite newBuildingsBadge;
	public UILabel newBuildingsBadgeNumber;
	#endregion

	#region Visited base HUD
	public GameObject visitOtherHud;
	public UILabel visitPlayerName;
	public UILabel visitAllianceName;
	public UILabel visitRank;
	public UILabel visitLevel;
	public Transform visitXpSliderParent;
	#endregion

	#region Context menu
	public GameObject contextMenuParent;
	public UILabel contextBuildingLabel;
	public UILabel contextBuildingReinforcementLabel;
	public Vector3 contextMenuHidePosition;
	public Vector3 contextMenuButtonSpriteOffset;
	public float tweenDuration = 1.0f;
	private Vector3 contextMenuShowPosition;
	private Vector3 contextMenuSpriteLocalPosition;
	private GameObject[] contextButtons;
	private ContextMenuButtonAction[] buttonActions;
	private bool contextMenuVisible = true;
	private bool didContextMenuHideBottomCornerButtons;
	private bool didShopHideContextMenu;
	private bool showParticleAfterContextMenuShow;
	private bool doesHarvestButtonNeedTimedUpdate;
	private DateTime nextHarvestButtonUpdate;
	private int harvestButtonIndex;
	private int harvestBuildingId;
	private BuildingBase lastBoostTargetBuilding;
	private BuildingBase lastFinishBuildBuilding;
	private BuildingBase lastFinishUpgradeBuilding;
	private BuildingBase lastCancelBuildBuilding;
	private BuildingBase lastCancelUpgradeBuilding;
	private BuildingBase lastSellTargetBuilding;
	private DestroyableBase lastCancelDestroyable;
	#endregion

	#region Panels over the world: OK/Cancel, show video, building text
	public GameObject okCancelParent;
	public Transform okCancelTarget;
	public Vector3 okCancelHidePosition;
	public bool useAdditionalOkCancelOffset;
	public GameObject showVideoParent;
	public Transform showVideoTarget;
	public Vector3 showVideoHidePosition;
	public UILabel buildingTextLabel;
	public UILabel buildingLevelLabel;
	private Vector3 okCancelShowPosition;
	private Vector3 showVideoShowPosition;
	private bool okCancelVisible = true;
	private bool showVideoVisible = true;
	private bool forceRefreshOkCancelPosition;
	private bool forceRefreshShowVideoPosition;
	private bool isOkButtonGrey;
	private float okAndCancelLastClickTime;
	private Base.BuildingType newBuildingType;
	private bool buildingTextVisible = true;
	private BuildingBase buildingTextBuilding;
	private int buildingTextObjectId = -1;
	private int buildingTextlastLevelNumber;
	#endregion

	#region Over the world: bars, timers, harvest buttons, bubbles, amounts
	public GameObject barEnemiesCloneable;
	public GameObject barFriendliesCloneable;
	public GameObject timerCloneable;
	public GameObject harvestButtonCloneable;
	public GameObject bubbleCloneable;
	public GameObject harvestAmountCloneable;
	public float harvestAmountRiseHeight = 100.0f;
	private Dictionary<int, BarHandler> healthBarEnemyBuildingsBarHandlers = new Dictionary<int, BarHandler>();
	private Dictionary<int, BarHandler> healthBarFriendlyBarHandlers = new Dictionary<int, BarHandler>();
	private Dictionary<int, BarHandler> healthBarBuildingBarHandlers = new Dictionary<int, BarHandler>();
	private Dictionary<int, BarHandler> fixBarBuildingBarHandlers = new Dictionary<int, BarHandler>();
	private Dictionary<int, float> healingEffectDuration = new Dictionary<int, float>();
	private Dictionary<int, TimerHandler> buildUpgradesAndDestroyablesTimerHandlers = new Dictionary<int, TimerHandler>();
	private Dictionary<int, TimerHandler> trainingTimerHandlers = new Dictionary<int, TimerHandler>();
	private Dictionary<int, TimerHandler> developTimerHandlers = new Dictionary<int, TimerHandler>();
	private List<TimerHandler> timerHandlers = new List<TimerHandler>();
	private Dictionary<int, HarvestHandler> harvestHandlers = new Dictionary<int, HarvestHandler>();
	private Dictionary<int, GameObject> buildingBubbles = new Dictionary<int, GameObject>();
	private Camera worldCam;
	private Quaternion worldCamRotation;
	#endregion

	#region Veil, cinematic bars, notifications, scene change
	public GameObject blackVeilParent;
	public GameObject cinematicBarsParent;
	public GameObject notificationParent;
	public GameObject redNotificationText;
	public GameObject whiteNotificationText;
	public GameObject looneyToonsParent;
	public float blackCloudFadeDuration = 1.0f;
	public GameObject androidExitDialog;
	private UISprite blackVeilSprite;
	private Color blackVeilStartColor;
	private bool blackVeilVisible;
	private UISprite cinematicBarTopUISprite;
	private UISprite cinematicBarBottomUISprite;
	private Color cinematicBarsStartColor;
	#endregion

	#region State
	private InGameGUIState currentState = InGameGUIState.Nothing;
	private IsometricCameraJalvovik isometricCameraJalvovik;
	private bool isDelayedStartDone;
	private bool chatMenuVisible = true;
	private bool messageDialogVisible = true;
	private bool finishWithMedalsVisible = true;
	private bool updatePlayerAndAlliance;
	private bool warSituationChanged;
	private bool newDailyMissionsReceived;
	private bool showHqLevelUpSubMenu;
	private bool showLevelUpSubMenu;
	private bool showWarmasterSubMenu;
	private bool wasAchievementCompletedHandlerAddedSuccesfully;
	private bool isQuitDialogSetupDone;
	private bool selectEnemy;
	private float lastBackButtonClickTime;
	private float lastBasicUiStateTimeStamp;
	public float mainHudLastClickTime;
	private float messageDialogLastClickTime;
	private string OnGuiDebugText = string.Empty;
	#endregion

	/// <summary>
	/// The context menu's seven buttons ("Button - Context 1".."7", whose clicks call
	/// ContextButton1Clicked..ContextButton7Clicked) and the action each one does.
	/// </summary>
	private void Awake()
	{
		contextButtons = new GameObject[7];
		for (int i = 0; i < contextButtons.Length; i++)
		{
			contextButtons[i] = contextMenuParent.transform.Find("Button - Context " + (i + 1)).gameObject;
		}
		buttonActions = new ContextMenuButtonAction[contextButtons.Length];
	}

	/// <summary>
	/// Takes the world camera for the HUD over the world, the resting scale of the resource labels
	/// and the icon position of the context buttons, and listens to the server's player, war and
	/// daily mission news (OnDestroy stops listening). DelayedStart does the rest once the base has
	/// loaded.
	/// </summary>
	private void Start()
	{
		worldCam = ControllerHelper.mainCamera;
		worldCamRotation = worldCam.transform.rotation;

		if (coinLabel != null)
		{
			resourceLabelsOriginalScale = coinLabel.transform.localScale;
		}

		contextMenuSpriteLocalPosition = contextButtons[0].transform.Find("Sprite").localPosition;

		ServerGUIBridge.AddListenerToPlayerAndAllianceInfoReceived(new EventHandler(PlayerAndAllianceInfoReceived));
		ServerGUIBridge.AddListenerToWarStarted(new EventHandler(WarStarted));
		ServerGUIBridge.AddListenerToWarEnded(new EventHandler(WarEnded));
		ServerGUIBridge.AddListenerToPlayerAllianceDataReceived(new EventHandler(PlayerAllianceInfoUpdated));
		ServerGUIBridge.AddListenerToDailyMissionsReceived(new EventHandler(NewDailyMissionsReceived));

		InvokeRepeating("RefreshBubbles", 1.0f, 1.0f);
	}

	public void SetNewBuildingType(Base.BuildingType buildingType)
	{
		newBuildingType = buildingType;
	}

	#region Popups
	public void ShowFinishWithMedalsPopup(bool withAnimation)
	{
		if (finishWithMedalsVisible)
		{
			return;
		}
		finishWithMedalsVisible = true;
		finishWithMedalsPopup.ShowSubMenu(withAnimation);
	}

	public bool IsFinishWithMedalsVisible()
	{
		return finishWithMedalsVisible;
	}

	public void ShowMessageDialog(bool withAnimation)
	{
		if (messageDialogVisible)
		{
			return;
		}
		messageDialogVisible = true;
		messageDialog.ShowSubMenu(withAnimation);
	}

	/// <summary>
	/// The half transparent veil behind an open sub-menu: it fades in to its scene colour and, when
	/// hidden, fades out and is switched off so that it no longer takes the taps.
	/// </summary>
	private void ShowBlackVeil(bool withAnimation)
	{
		if (blackVeilSprite == null)
		{
			return;
		}
		blackVeilVisible = true;
		CancelInvoke("DisableBlackVeil");
		blackVeilParent.SetActive(true);

		if (withAnimation)
		{
			TweenAlpha.Begin(blackVeilSprite.gameObject, tweenDuration / 6f, blackVeilStartColor.a);
		}
		else
		{
			blackVeilSprite.color = blackVeilStartColor;
		}
	}

	private void HideBlackVeil(bool withAnimation)
	{
		if (blackVeilSprite == null)
		{
			return;
		}
		blackVeilVisible = false;

		if (withAnimation)
		{
			TweenAlpha.Begin(blackVeilSprite.gameObject, tweenDuration / 6f, 0f);
			Invoke("DisableBlackVeil", tweenDuration / 6f);
		}
		else
		{
			blackVeilSprite.alpha = 0f;
			DisableBlackVeil();
		}
	}

	private void DisableBlackVeil()
	{
		if (!blackVeilVisible)
		{
			blackVeilParent.SetActive(false);
		}
	}
	#endregion

	#region Building text
	/// <summary>
	/// Shows the name and level of a building over it.
	/// </summary>
	public void SetBuildingText(BuildingBase building)
	{
		buildingTextBuilding = building;
		buildingTextObjectId = building.id;
		buildingTextlastLevelNumber = building.level;

		GUIHelper.ChangeToAsianFontIfNeeded(buildingTextLabel, asianFontLoader.LoadCorrectAsianFont());
		GUIHelper.ChangeToAsianFontIfNeeded(buildingLevelLabel, asianFontLoader.LoadCorrectAsianFont());
		buildingTextLabel.text = LocalizationHelper.GetLocalizedBuildingType(building.buildingType).ToUpper();
		if (GVar.Instance.GetBuildingMaxLevel(building.buildingType) > 1)
		{
			buildingLevelLabel.text = TextManager.GetText("LEVEL_SMALL") + " " + building.level;
		}
		else
		{
			buildingLevelLabel.text = string.Empty;
		}

		PlaceBuildingText(ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(building.id));
	}

	/// <summary>
	/// Shows the name of an obstacle over it.
	/// </summary>
	public void SetBuildingText(DestroyableBase destroyable)
	{
		buildingTextBuilding = null;
		buildingTextObjectId = destroyable.id;

		GUIHelper.ChangeToAsianFontIfNeeded(buildingTextLabel, asianFontLoader.LoadCorrectAsianFont());
		buildingTextLabel.text = LocalizationHelper.GetDestroyableName(destroyable.destroyableType);
		buildingLevelLabel.text = string.Empty;

		PlaceBuildingText(ControllerHelper.touchClicker.GetDestroyableGuiTargetWithId(destroyable.id));
	}

	/// <summary>
	/// A building that changed (trained, developed, upgraded) may show its text at another height.
	/// </summary>
	private void RecheckBuildingTextPositionIfNeeded(int buildingId)
	{
		if (buildingTextVisible && buildingTextBuilding != null && buildingTextObjectId == buildingId)
		{
			SetBuildingText(buildingTextBuilding);
		}
	}

	private void PlaceBuildingText(Transform guiTarget)
	{
		if (guiTarget == null)
		{
			return;
		}
		Vector3 move = guiTarget.position - buildingTextLabel.transform.position;
		buildingTextLabel.transform.position += move;
		buildingLevelLabel.transform.position += move;
		buildingTextLabel.transform.rotation = worldCamRotation;
		buildingLevelLabel.transform.rotation = worldCamRotation;
	}
	#endregion

	#region Timers
	public void SetupTimerToBuilding(Transform target, BuildingBase building, TimerHandler.TimerMode timerMode, bool isFromLevelStart)
	{
		if (GetBuildUpgradesAndDestroyablesTimerHandler(building.id) != null)
		{
			return;
		}
		TimerHandler timerHandler = CreateTimerHandler("Timer" + building.id);
		timerHandler.InitTimerHandler(target, building, timerMode, isFromLevelStart);
		buildUpgradesAndDestroyablesTimerHandlers[building.id] = timerHandler;
	}

	public void SetupTimerToDestroyable(Transform target, DestroyableBase destroyable)
	{
		if (GetBuildUpgradesAndDestroyablesTimerHandler(destroyable.id) != null)
		{
			return;
		}
		TimerHandler timerHandler = CreateTimerHandler("DestroyableTimer" + destroyable.id);
		timerHandler.InitDestruct(target, destroyable, -worldCam.transform.forward * 2f, false);
		buildUpgradesAndDestroyablesTimerHandlers[destroyable.id] = timerHandler;
	}

	/// <summary>
	/// Only while the building trains units.
	/// </summary>
	public void SetupTimerToTraining(Transform target, BuildingBase building, bool isFromLevelStart)
	{
		TimerHandler timerHandler;
		if ((trainingTimerHandlers.TryGetValue(building.id, out timerHandler) && timerHandler != null) ||
			GVar.Instance.GetCurrentBase().FindHighestTrainingTimeOfBuilding(building.id, GVar.Instance.timestamp) <= GVar.Instance.timestamp)
		{
			return;
		}
		timerHandler = CreateTimerHandler("TrainingTimer" + building.id);
		timerHandler.InitTimerHandler(target, building, TimerHandler.TimerMode.Training, isFromLevelStart);
		trainingTimerHandlers[building.id] = timerHandler;
	}

	/// <summary>
	/// Only while a battle card is being developed.
	/// </summary>
	public void SetupTimerToDevelop(Transform target, BuildingBase building, bool isFromLevelStart)
	{
		TimerHandler timerHandler;
		if ((developTimerHandlers.TryGetValue(building.id, out timerHandler) && timerHandler != null) ||
			GVar.Instance.GetCurrentBase().FindHighestDevelopmentTime() <= GVar.Instance.timestamp)
		{
			return;
		}
		timerHandler = CreateTimerHandler("DevelopTimer" + building.id);
		timerHandler.InitTimerHandler(target, building, TimerHandler.TimerMode.Develop, isFromLevelStart);
		developTimerHandlers[building.id] = timerHandler;
	}

	/// <summary>
	/// The build, upgrade or removal timer of a building or an obstacle, or null when it has none.
	/// </summary>
	private TimerHandler GetBuildUpgradesAndDestroyablesTimerHandler(int id)
	{
		TimerHandler timerHandler;
		if (buildUpgradesAndDestroyablesTimerHandlers.TryGetValue(id, out timerHandler) && timerHandler != null)
		{
			return timerHandler;
		}
		return null;
	}

	private TimerHandler CreateTimerHandler(string timerName)
	{
		timerCloneable.SetActive(true);
		GameObject go = NGUITools.AddChild(timerCloneable.transform.parent.gameObject, timerCloneable);
		go.transform.localScale = timerCloneable.transform.localScale;
		go.name = timerName;
		timerCloneable.SetActive(false);

		TimerHandler timerHandler = go.GetComponent<TimerHandler>();
		timerHandlers.Add(timerHandler);
		return timerHandler;
	}

	private void HideAllTimersForMapEditorMode()
	{
		timerHandlers.RemoveAll(timerHandler => timerHandler == null);
		for (int i = 0; i < timerHandlers.Count; i++)
		{
			timerHandlers[i].HideForMapEditor();
		}
	}

	private void ShowAllTimersForMapEditorMode()
	{
		timerHandlers.RemoveAll(timerHandler => timerHandler == null);
		for (int i = 0; i < timerHandlers.Count; i++)
		{
			timerHandlers[i].ShowForMapEditor();
		}
	}
	#endregion

	#region Harvest buttons and amounts
	public void SetupHarvestButtonToBuilding(Vector3 position, BuildingBase building)
	{
		HarvestHandler harvestHandler;
		if (!harvestHandlers.TryGetValue(building.id, out harvestHandler) || harvestHandler == null)
		{
			harvestButtonCloneable.SetActive(true);
			GameObject go = NGUITools.AddChild(harvestButtonCloneable.transform.parent.gameObject, harvestButtonCloneable);
			go.transform.localScale = harvestButtonCloneable.transform.localScale;
			go.name = "HarvestButton" + building.id;
			harvestButtonCloneable.SetActive(false);

			harvestHandler = go.GetComponent<HarvestHandler>();
			harvestHandler.Init(building);
			harvestHandlers[building.id] = harvestHandler;
		}
		harvestHandler.transform.rotation = worldCamRotation;
		harvestHandler.SetNewTarget(position);
	}

	private void HideAllHarvestButtonsForMapEditorMode()
	{
		foreach (HarvestHandler harvestHandler in harvestHandlers.Values)
		{
			if (harvestHandler != null)
			{
				harvestHandler.HideForMapEditor();
			}
		}
	}

	/// <summary>
	/// The buildings may have moved in the editor: every button goes to its building's new place.
	/// </summary>
	private void ShowAllHarvestButtonsAfterMapEditorMode()
	{
		foreach (KeyValuePair<int, HarvestHandler> pair in harvestHandlers)
		{
			if (pair.Value != null)
			{
				Transform guiTarget = ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(pair.Key);
				if (guiTarget != null)
				{
					pair.Value.SetNewTarget(guiTarget.position);
				}
				pair.Value.ShowForMapEditor();
			}
		}
	}

	/// <summary>
	/// A collected or stolen amount that rises from the building and fades to endAlpha.
	/// </summary>
	public void SetupHarvestAmount(string amountText, Vector3 position, Color color, float endAlpha, float duration)
	{
		harvestAmountCloneable.SetActive(true);
		GameObject go = NGUITools.AddChild(harvestAmountCloneable.transform.parent.gameObject, harvestAmountCloneable);
		go.transform.localScale = harvestAmountCloneable.transform.localScale;
		harvestAmountCloneable.SetActive(false);

		go.transform.position = position;
		go.transform.rotation = worldCamRotation;
		UILabel amountLabel = go.GetComponent<UILabel>();
		amountLabel.text = amountText;
		amountLabel.color = color;

		TweenPosition.Begin(go, duration, go.transform.localPosition + new Vector3(0f, harvestAmountRiseHeight, 0f));
		TweenAlpha.Begin(go, duration, endAlpha);
		Destroy(go, duration);
	}

	public void SetupHarvestAmountAfterDelay(string amountText, Vector3 position, Color color, float endAlpha, float duration, float delay)
	{
		StartCoroutine(DoSetupHarvestAmountAfterDelay(amountText, position, color, endAlpha, duration, delay));
	}

	/// <summary>
	/// The damage of a hit over the unit or building hit (debug builds).
	/// </summary>
	public void DebugHitDamage(string damageText, Vector3 position, Color color, float endAlpha, float duration, float delay)
	{
		StartCoroutine(DoSetupHarvestAmountAfterDelay(damageText, position, color, endAlpha, duration, delay));
	}

	private IEnumerator DoSetupHarvestAmountAfterDelay(string amountText, Vector3 position, Color color, float endAlpha, float duration, float delay)
	{
		yield return new WaitForSeconds(delay);
		SetupHarvestAmount(amountText, position, color, endAlpha, duration);
	}
	#endregion

	#region Bubbles
	/// <summary>
	/// A bubble over a building that asks for the player's attention: a mine to rearm, a tesla
	/// nearly out of charge, a reserve with new units to select.
	/// </summary>
	public void SetupBubbleToBuilding(Vector3 position, BuildingBase building)
	{
		string bubbleText = GetBubbleText(building);
		if (bubbleText.Length == 0)
		{
			RemoveBubbleFromBuilding(building.id);
			return;
		}

		GameObject bubble;
		if (!buildingBubbles.TryGetValue(building.id, out bubble) || bubble == null)
		{
			bubbleCloneable.SetActive(true);
			bubble = NGUITools.AddChild(bubbleCloneable.transform.parent.gameObject, bubbleCloneable);
			bubble.transform.localScale = bubbleCloneable.transform.localScale;
			bubble.name = "Bubble" + building.id;
			bubbleCloneable.SetActive(false);
			buildingBubbles[building.id] = bubble;
		}

		bubble.transform.position = position;
		bubble.transform.rotation = worldCamRotation;
		UILabel bubbleLabel = bubble.transform.Find("Label").GetComponent<UILabel>();
		GUIHelper.ChangeToAsianFontIfNeeded(bubbleLabel, asianFontLoader.LoadCorrectAsianFont());
		bubbleLabel.text = bubbleText;
	}

	private string GetBubbleText(BuildingBase building)
	{
		if (building.needRearming)
		{
			return TextManager.GetText("CONTEXT_REARM");
		}
		if (building.buildingType == Base.BuildingType.Tesla &&
			((Tesla)building).loadedAmount < GVar.Instance.teslaLoadedAmountMax * GVar.Instance.teslaShowAlmostEmptyBubble)
		{
			return TextManager.GetText("BUBBLE_RELOAD");
		}
		if (GVar.Instance.GetCurrentBase() == GVar.Instance.playerBase && GVar.Instance.user.DoesOneTimeBubbleListContain(building.id))
		{
			return TextManager.GetText("CONTEXT_SELECT");
		}
		return string.Empty;
	}

	private void RemoveBubbleFromBuilding(int buildingId)
	{
		GameObject bubble;
		if (buildingBubbles.TryGetValue(buildingId, out bubble))
		{
			if (bubble != null)
			{
				Destroy(bubble);
			}
			buildingBubbles.Remove(buildingId);
		}
	}

	/// <summary>
	/// Every second: a one-time bubble is seen once its building's context menu is open, and a
	/// bubble whose reason is gone (mine rearmed, tesla reloaded) goes away.
	/// </summary>
	private void RefreshBubbles()
	{
		if (!isDelayedStartDone || buildingBubbles.Count == 0)
		{
			return;
		}

		BuildingBase lastClickedBuilding = contextMenuVisible ? ControllerHelper.touchClicker.GetLastClickedBuilding() : null;
		List<int> buildingIds = new List<int>(buildingBubbles.Keys);
		for (int i = 0; i < buildingIds.Count; i++)
		{
			BuildingBase building = GVar.Instance.GetCurrentBase().GetBuildingWithId(buildingIds[i]);
			if (building != null && building == lastClickedBuilding && GVar.Instance.user.DoesOneTimeBubbleListContain(building.id))
			{
				GVar.Instance.user.RemoveIdFromOneTimeBubbleList(building.id);
			}
			if (building == null || GetBubbleText(building).Length == 0)
			{
				RemoveBubbleFromBuilding(buildingIds[i]);
			}
		}
	}

	private void HideAllBubblesForMapEditorMode()
	{
		foreach (GameObject bubble in buildingBubbles.Values)
		{
			if (bubble != null)
			{
				bubble.SetActive(false);
			}
		}
	}

	private void ShowAllBubblesForMapEditorMode()
	{
		foreach (KeyValuePair<int, GameObject> pair in buildingBubbles)
		{
			if (pair.Value != null)
			{
				Transform guiTarget = ControllerHelper.touchClicker.GetBuildingGuiTargetWithId(pair.Key);
				if (guiTarget != null)
				{
					pair.Value.transform.position = guiTarget.position;
				}
				pair.Value.SetActive(true);
			}
		}
	}
	#endregion

	#region Building bars
	/// <summary>
	/// The health bar of a building hit in battle, with the fortification bar above it while the
	/// building has armour.
	/// </summary>
	public void SetupBarToBuilding(Transform target, BuildingBase building, float health, float armor)
	{
		BarHandler barHandler;
		if (!healthBarBuildingBarHandlers.TryGetValue(building.id, out barHandler) || barHandler == null)
		{
			GameObject barCloneable = barFriendliesCloneable;
			if (GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq)
			{
				barCloneable = barEnemiesCloneable;
			}
			barHandler = CreateBar(barCloneable, "Building_Bar" + building.id);
			barHandler.Init(target, worldCam, armor > 0f);
			barHandler.ChangeToBattleBar();
			healthBarBuildingBarHandlers[building.id] = barHandler;
		}
		barHandler.SetBarNewValues(Mathf.Clamp(health, 0f, 1f), Mathf.Clamp(armor, 0f, 1f));
	}

	public void RemoveBarFromBuilding(int buildingId)
	{
		BarHandler barHandler;
		if (healthBarBuildingBarHandlers.TryGetValue(buildingId, out barHandler))
		{
			if (barHandler != null)
			{
				Destroy(barHandler.gameObject);
			}
			healthBarBuildingBarHandlers.Remove(buildingId);
		}
	}

	/// <summary>
	/// The bar of a building that rises again after a defence, filling up with its health.
	/// </summary>
	public void SetupFixBarToBuilding(Transform target, BuildingBase building, float fullness)
	{
		BarHandler barHandler;
		if (!fixBarBuildingBarHandlers.TryGetValue(building.id, out barHandler) || barHandler == null)
		{
			barHandler = CreateBar(barFriendliesCloneable, "Fix_Bar" + building.id);
			barHandler.Init(target, worldCam, false);
			fixBarBuildingBarHandlers[building.id] = barHandler;
		}
		barHandler.SetBarNewValue(Mathf.Clamp(fullness, 0f, 1f), false);
	}

	public void RemoveFixBarFromBuilding(BuildingBase building)
	{
		BarHandler barHandler;
		if (fixBarBuildingBarHandlers.TryGetValue(building.id, out barHandler))
		{
			if (barHandler != null)
			{
				Destroy(barHandler.gameObject);
			}
			fixBarBuildingBarHandlers.Remove(building.id);
		}
	}

	private BarHandler CreateBar(GameObject barCloneable, string barName)
	{
		barCloneable.SetActive(true);
		GameObject go = NGUITools.AddChild(barCloneable.transform.parent.gameObject, barCloneable);
		go.transform.localScale = barCloneable.transform.localScale;
		go.name = barName;
		barCloneable.SetActive(false);
		return go.GetComponent<BarHandler>();
	}

	/// <summary>
	/// The Medic card heals the unit: its bar glows for the duration, now or when the bar appears.
	/// </summary>
	public void ShowHealEffectForUnit(int unitId, int duration)
	{
		BarHandler barHandler;
		if (healthBarFriendlyBarHandlers.TryGetValue(unitId, out barHandler) && barHandler != null)
		{
			barHandler.StartHealingEffect(duration);
		}
		else
		{
			healingEffectDuration[unitId] = duration;
		}
	}
	#endregion

	/// <summary>
	/// The HUD's attack button (battleButton) opens the find-match menu.
	/// </summary>
	public void BattleButtonClicked()
	{
		ChangeStateTo(InGameGUIState.FindMatch);
	}
}
