/*
 * The engine host's part of the game scene's HUD that blank placeholders can't stand for: which
 * script method each button calls, as the scene's inspector sets it on the button's NGUI
 * UIButtonMessage; the parts of the timer template that TimerHandler looks for among its children;
 * and names the game's code relies on (the shop clears its cards by the word "Shop", so its scroll
 * views are named without it); the scroll views and row wraps of the lists. The widgets are the
 * stand-in's blank placeholders, found by the fields and paths the game's code uses; a button that
 * the game clones (a shop card, a category) gets its message on the template the code clones. And
 * what the prefabs that the game instantiates hold and no code adds: the civilians' controller and
 * the birds' flight, the engineer's tag, the trees' sway.
 */
using System;
using UnityEngine;

public class GameSceneHud : MonoBehaviour
{
	void Awake()
	{
		InGameGUIController gui = FindObjectOfType<InGameGUIController>();
		foreach (string part in new[] { "Foreground - 1", "Foreground - 2", "Foreground - 3", "Background" })
			gui.timerCloneable.transform.Find("ThreePartBar/" + part).GetComponent<UISprite>();
		ShopSubMenu shop = gui.shopSubMenu;
		shop.tabletShopScroll.name = shop.phoneShopScroll.name = "Scroll View";
		Wire(gui.botLeftCorner, "Button - Shop", shop, "ShopButtonClicked");
		Wire(shop.tabletCategoriesScroll, "UIGrid/Item 0/Top/Select", shop, "ShopCategoryClicked");
		Wire(shop.tabletCategoriesScroll, "UIGrid/Item 0/Bot/Select", shop, "ShopCategoryClicked");
		Wire(shop.tabletShopScroll, "UIGrid/Item 0/Top/front/Buy", shop, "ShopSelectBuildingButtonClicked");
		Wire(shop.tabletShopScroll, "UIGrid/Item 0/Bot/front/Buy", shop, "ShopSelectBuildingButtonClicked");
		Wire(shop.phoneShopScroll, "UIGrid/Item 0/front/Buy", shop, "ShopSelectBuildingButtonClicked");
		Wire(shop.backButton.gameObject, null, shop, "ShopBackButtonClicked");
		Wire(shop.targetParent, "Button - X", shop, "ShopCloseButtonClicked");
		Wire(gui.okCancelParent, "Button - Ok", gui, "OkButtonClicked");
		Wire(gui.okCancelParent, "Button - Cancel", gui, "CancelButtonClicked");
		for (int i = 1; i <= 7; i++) Wire(gui.contextMenuParent, "Button - Context " + i, gui, "ContextButton" + i + "Clicked");
		// The tapped building's name stands in the context menu, above its buttons.
		gui.contextBuildingLabel.transform.parent.parent = gui.contextMenuParent.transform;
		// The hidden positions of the HUD's corners (put there on a visit) and of the context menu: off the
		// screen, above it for the top ones and below it for the bottom ones, as far as the frames slide.
		Vector3 above = gui.topMid.GetComponent<UIFrameAnimator>().hideOffset;
		gui.topMidHidePosition = gui.topLeftCornerHidePosition = gui.topRightCornerHidePosition = above;
		gui.botLeftCornerHidePosition = gui.botRightCornerHidePosition = gui.contextMenuHidePosition = -above;
		Wire(gui.tutorialSubMenu.tutorialStepInfoObject, "Button - Next", gui.tutorialSubMenu, "TutorialNextStepClicked");
		gui.tutorialSubMenu.tutorialStepInfoObject.transform.Find("Input - Name").GetComponent<UIInput>();
		Wire(gui.tutorialSubMenu.tutorialStepInfoObject, "Button - Ok", gui.tutorialSubMenu, "TutorialNameOkClicked");
		Wire(gui.tutorialSubMenu.targetParent, "Button - EndTutorial", gui, "EndTutorialButtonClicked");
		foreach (UnitBase.UnitType unitType in Enum.GetValues(typeof(UnitBase.UnitType)))
			Wire(gui.trainSubMenu.targetParent, "Units/Unit - " + unitType + "/Button - Train", gui.trainSubMenu, "TrainUnitButtonClicked");
		Wire(gui.trainSubMenu.targetParent, "Button - X", gui.trainSubMenu, "TrainCloseButtonClicked");
		Wire(gui.buildingUpgradeSubmenu.targetParent, "Button - Upgrade", gui.buildingUpgradeSubmenu, "UpgradeButtonClicked");
		Wire(gui.buildingUpgradeSubmenu.targetParent, "Button - X", gui.buildingUpgradeSubmenu, "CloseBuildingUpgrade");
		Wire(gui.finishWithMedalsPopup.targetParent, "Button - Ok", gui.finishWithMedalsPopup, "FinishWithMedalsOkClicked");
		Wire(gui.finishWithMedalsPopup.targetParent, "Button - X", gui.finishWithMedalsPopup, "FinishWithMedalsCloseButtonClicked");
		WireBuildingMenus(gui);
		WireScreens(gui);
		WireSocial(gui);
		WireBattle(gui);
		WireEditor(gui);
		WireCivilians(FindObjectOfType<ResourceGUI>());
	}

	// The civilians' prefab, which ResourceGUI instantiates on the own base, holds their controller;
	// the prefabs of the civilians it spawns wait beside it out of the world (under an inactive
	// object), the birds with the script they fly by. The engineer's prefab is tagged, as the timers
	// look for a free engineer by the tag; the trees' sprites sway.
	static void WireCivilians(ResourceGUI resourceGUI)
	{
		GameObject prefabs = new GameObject("Civilian prefabs");
		prefabs.SetActive(false);
		resourceGUI.civilianControllerPrefab.transform.parent = prefabs.transform;
		CivilianController civilians = resourceGUI.civilianControllerPrefab.GetComponent<CivilianController>();
		foreach (GameObject civilian in new[] { civilians.officerPrefab, civilians.chickenPrefab, civilians.penguinPrefab, civilians.vulturePrefab,
			civilians.cranePrefab, civilians.albatrossPrefab, civilians.butterflyPrefab, civilians.fishPrefab })
			civilian.transform.parent.parent = prefabs.transform;
		foreach (GameObject bird in new[] { civilians.vulturePrefab, civilians.cranePrefab, civilians.albatrossPrefab }) bird.AddComponent<Vulture>();
		// The assets stay loaded from one base to the next.
		GameObject engineer = (GameObject)Resources.Load("Prefabs/Civilians/Engineer_Civilian");
		if (engineer.tag == "Engineer") return;
		engineer.tag = "Engineer";
		engineer.AddComponent<Engineer>();
		DestroyableBase.DestroyableType[] trees = { DestroyableBase.DestroyableType.Tree01, DestroyableBase.DestroyableType.Tree02,
			DestroyableBase.DestroyableType.Tree03, DestroyableBase.DestroyableType.Tree04 };
		foreach (DestroyableBase.DestroyableType tree in trees)
			((GameObject)Resources.Load("Prefabs/Destroyables/" + tree)).transform.Find("MovingPlane/Wrapper/Part_01/SpriteChild").gameObject.AddComponent<TreeAnimation>();
	}

	// The HUD's editor button, and the editor's panel: save, exit, a button for each theme (named after
	// it), the obstacle's remove button and the popup that asks before each.
	static void WireEditor(InGameGUIController gui)
	{
		Wire(gui.editorButton, null, gui, "EditorButtonClicked");
		EditorController editor = gui.transform.parent.GetComponentsInChildren<EditorController>(true)[0];
		Wire(new GameObject("Button - Save"), editor, "SaveMapButtonClicked");
		Wire(new GameObject("Button - Exit"), editor, "ExitButtonClicked");
		foreach (Base.TerrainType theme in Enum.GetValues(typeof(Base.TerrainType)))
			Wire(new GameObject(theme.ToString()), editor, "ThemeButtonClicked");
		Wire(editor.removeDestroyableButton, null, editor, "RemoveDestroyableButtonClicked");
		Wire(editor.editorPopup.targetParent, "Button - Ok", editor.editorPopup, "FinishWithMedalsOkClicked");
		Wire(editor.editorPopup.targetParent, "Button - X", editor.editorPopup, "FinishWithMedalsCloseButtonClicked");
	}

	static void Wire(GameObject button, EditorController editor, string function)
	{
		button.transform.parent = editor.transform;
		Wire(button, null, editor, function);
	}

	// The menus a building's context buttons open (beside train and upgrade), and the popups of the
	// level-up, the discount and the reward video.
	static void WireBuildingMenus(InGameGUIController gui)
	{
		BuildingReinforcementSubMenu reinforce = gui.buildingReinforcementSubMenu;
		Wire(reinforce.targetParent, "Button - Reinforce", reinforce, "ReinforceButtonClicked");
		Wire(reinforce.targetParent, "Button - X", reinforce, "CloseBuildingReinforceButtonClicked");
		Wire(gui.infoBuildingSubMenu.targetParent, "Button - X", gui.infoBuildingSubMenu, "CloseBuildingInfo");
		SelectDefenceUnitSubMenu defence = gui.selectDefenceUnitSubMenu;
		foreach (UnitBase.UnitType unitType in SelectDefenceUnitSubMenu.defenceUnitTypes)
			Wire(defence.targetParent, "Units/Unit - " + unitType + "/Button - Select", defence, "SelectDefenceUnitClicked");
		Wire(defence.targetParent, "Button - X", defence, "SelectDefenceUnitCloseButtonClicked");
		TechCenterSubMenu techCenter = gui.techCenterSubMenu;
		foreach (BattleCardBase.CardType cardType in Enum.GetValues(typeof(BattleCardBase.CardType)))
			if (cardType != BattleCardBase.CardType.NONE) Wire(techCenter.targetParent, "Cards/Card - " + cardType + "/Button - Develop", techCenter, "DevelopCardButtonClicked");
		Wire(techCenter.targetParent, "Button - X", techCenter, "TechCenterCloseButtonClicked");
		Wire(gui.levelUpSubMenu.targetParent, "Button - Ok", gui.levelUpSubMenu, "CloseLevelUpButtonClicked");
		Wire(gui.discountSubMenu.targetParent, "Button - Shop", gui.discountSubMenu, "DiscountShopButtonClicked");
		Wire(gui.discountSubMenu.targetParent, "Button - X", gui.discountSubMenu, "CloseDiscountClicked");
		Wire(gui.watchVideoSubMenu.targetParent, "Button - X", gui.watchVideoSubMenu, "CloseWatchVideoDialog");
	}

	// The attack button, the find-match and battle menus, the replay's buttons; and the building
	// prefabs' tap areas, by which units find and measure them: tagged "BuildingArea", in the middle
	// of the building.
	static void WireBattle(InGameGUIController gui)
	{
		Wire(gui.battleButton, null, gui, "BattleButtonClicked");
		Wire(gui.findMatchSubMenu.targetParent, "Button - FindOpponent", gui.findMatchSubMenu, "FindOpponentButtonClicked");
		Wire(gui.findMatchSubMenu.targetParent, "Button - X", gui.findMatchSubMenu, "FindMatchCloseButtonClicked");
		for (int slot = 1; slot <= 8; slot++) Wire(gui.battleSubMenu.targetParent, "Slots/Slot " + slot, gui.battleSubMenu, "BattleSlotClicked");
		Wire(gui.battleSubMenu.targetParent, "Button - EndBattle", gui.battleSubMenu, "EndBattleButtonClicked");
		Wire(gui.battleSubMenu.targetParent, "Result/Button - ReturnHome", gui.battleSubMenu, "ReturnHomeButtonClicked");
		for (int card = 1; card <= 4; card++) gui.battleSubMenu.targetParent.transform.Find("Cards/Card " + card).gameObject.AddComponent<DragDropBattleCard>();
		Wire(gui.replaySubMenu.returnToBaseText.gameObject, null, gui.replaySubMenu, "ReturnToBaseButtonClicked");
		Wire(gui.replaySubMenu.speedNumberSprite.gameObject, null, gui.replaySubMenu, "ReplaySpeedButtonClicked");
		Wire(gui.replaySubMenu.replayEnd, "Button - Restart", gui.replaySubMenu, "ReplayRestartButtonClicked");
		// The prefabs wait out of the world (under an inactive object), as assets are not in the scene.
		ResourceGUI resourceGUI = FindObjectOfType<ResourceGUI>();
		GameObject prefabs = new GameObject("Building prefabs");
		prefabs.SetActive(false);
		foreach (Base.BuildingType type in Enum.GetValues(typeof(Base.BuildingType)))
		{
			GameObject prefab = resourceGUI.GetPrefabByType(type);
			float size = GVar.Instance.GetBuildingSize(type);
			prefab.transform.parent = prefabs.transform;
			Transform area = prefab.transform.Find("Area");
			area.tag = "BuildingArea";
			area.localPosition = new Vector3(size / 2f, 0f, size / 2f);
		}
	}

	// The achievements, research, settings, credits and Facebook-like screens, and the HUD's shop shortcuts.
	static void WireScreens(InGameGUIController gui)
	{
		ShopSubMenu shop = gui.shopSubMenu;
		foreach (string card in new[] { "Top/", "Bot/" })
		{
			Wire(shop.tabletShopScroll, "UIGrid/Item 0/" + card + "front/InfoButton", shop, "BuildingInfoButtonClicked");
			Wire(shop.tabletShopScroll, "UIGrid/Item 0/" + card + "back/BackButton", shop, "BuildingInfoBackButtonClicked");
		}
		Wire(shop.phoneShopScroll, "UIGrid/Item 0/front/InfoButton", shop, "BuildingInfoButtonClicked");
		Wire(shop.phoneShopScroll, "UIGrid/Item 0/back/BackButton", shop, "BuildingInfoBackButtonClicked");
		Wire(gui.shieldIcon.gameObject, null, shop, "BuyShieldButtonClicked");
		Wire(gui.medalIcon.gameObject, null, shop, "BuyMedalsButtonClicked");
		Wire(gui.engineersLabel.gameObject, null, shop, "BuyEngineersButtonClicked");
		AchievementsSubMenu achievements = gui.achievementsSubMenu;
		Wire(gui.playerName.transform.parent.gameObject, "Button - Achievements", achievements, "AchievementButtonClicked");
		Wire(achievements.clonableAchievementListItem, "Button - Claim", achievements, "ClaimButtonClicked");
		ListScrollView(achievements.clonableAchievementListItem);
		Wire(achievements.targetParent, "Button - GameCenter", achievements, "GameCenterButtonClicked");
		Wire(achievements.targetParent, "Button - X", achievements, "CloseAchievementsButtonClicked");
		ResearchCenterSubMenu research = gui.researchCenterSubMenu;
		foreach (BlueprintBonusType bonus in Enum.GetValues(typeof(BlueprintBonusType)))
			Wire(research.targetParent, "LeftButtons/Button - " + bonus, research, "BoostElementButtonClicked");
		Wire(research.targetParent, "BoostSection/Button - StartBoost", research, "StartBoostButtonClicked");
		Wire(research.targetParent, "UpgradeParent/Button - RealUpgrade", research, "RealUpgrade");
		Wire(research.targetParent, "BlueprintsBottom/Button - Converter", research, "StartBlueprintCombine");
		Wire(research.targetParent, "GoldConversion/BlueConversion/ConvertButton", research, "RealCombine");
		Wire(research.targetParent, "GoldConversion/Button - X", research, "CloseGoldConversionButtonClicked");
		Wire(research.targetParent, "Button - X", research, "CloseResearchCenterButtonClicked");
		SettingsSubMenu settings = gui.settingsSubMenu;
		Wire(gui.settingsButton, null, gui, "SettingsButtonClicked");
		Wire(settings.tabButton1, null, settings, "SettingsTabButtonClicked");
		Wire(settings.tabButton2, null, settings, "SettingsTabButtonClicked");
		Wire(settings.musicMuteButton, null, settings, "MusicMuteButtonClicked");
		Wire(settings.soundsMuteButton, null, settings, "SoundMuteButtonClicked");
		Wire(settings.targetParent, "Settings section/Button - GameCenter", achievements, "GameCenterButtonClicked");
		Wire(settings.defaultView, "Button - Language", settings, "SelectLanguageButtonClicked");
		foreach (string column in new[] { "Left", "Mid", "Right" })
			Wire(settings.clonableLanguageItem, "Button - Flag " + column, settings, "LanguageButtonClicked");
		ListScrollView(settings.clonableLanguageItem);
		Wire(settings.defaultView, "Button - Help and Support", settings, "HelpSupportButtonClicked");
		Wire(settings.supportView, "Button - FAQ", settings, "FaqButtonClicked");
		Wire(settings.supportView, "Button - Forums", settings, "ForumsButtonClicked");
		// Each legal button opens the page its label names ("Button - EULA" is labelled the privacy policy).
		Wire(settings.defaultView, "Button - EULA", settings, "PrivacyButtonClicked");
		Wire(settings.defaultView, "Button - Privacy", settings, "EulaButtonClicked");
		Wire(settings.defaultView, "Button - ToS", settings, "TosButtonClicked");
		Wire(settings.defaultView, "Button - Trust", settings, "TrustButton");
		Wire(settings.defaultView, "Button - Credits", settings, "CreditsButtonClicked");
		Wire(settings.returnToDefaultViewButton, null, settings, "ReturnToDefaultViewButtonClicked");
		Wire(settings.targetParent, "Button - X", settings, "CloseSettingsButtonClicked");
		Wire(gui.creditsSubMenu.targetParent, "Button - X", gui.creditsSubMenu, "CloseCreditsButtonClicked");
		// The credits' label template, under their scroll view, named as the credits file names it.
		gui.creditsSubMenu.clonableTexts = new[] { gui.creditsSubMenu.targetParent.transform.Find("Scroll View/COPYRIGHT").gameObject };
		Wire(gui.facebookLikeSubMenu.targetParent, "Button - Like", gui.facebookLikeSubMenu, "FacebookLikePopupButtonClicked");
		Wire(gui.facebookLikeSubMenu.targetParent, "Button - X", gui.facebookLikeSubMenu, "CloseFacebookLikeDialog");
	}

	// The chat, alliance, top list, war, log, friends, daily tasks and announcement screens (their buttons and
	// the input fields the game reads) and their HUD buttons.
	static void WireSocial(InGameGUIController gui)
	{
		Wire(gui.chatButton, null, gui, "ChatButtonClicked");
		Wire(gui.leaderBoardButton, null, gui, "TopListButtonClicked");
		Wire(gui.logsButton, null, gui, "AttackLogButtonClicked");
		Wire(gui.friendsButton, null, gui, "FriendsButtonClicked");
		Wire(gui.dailyTasksButton, null, gui, "DailyTasksButtonClicked");
		Wire(gui.warButton, null, gui, "WarButtonClicked");
		Wire(gui.allianceParent, null, gui, "OwnAllianceInfoClicked");
		// The visited player's alliance name stands in the visited base's HUD.
		gui.visitAllianceName.transform.parent.parent = gui.visitOtherHud.transform;
		Wire(gui.visitAllianceName.gameObject, null, gui, "VisitAllianceInfoClicked");
		Wire(gui.visitOtherHud, "BotLeft/Button - ReturnToBase", gui, "BackToBaseButtonClicked");
		Wire(gui.battleRankParent, null, gui, "RankTimerButtonClicked");
		Wire(gui.rankTimerSubMenu.targetParent, "Button - X", gui.rankTimerSubMenu, "CloseRankTimerButtonClicked");
		Wire(gui.messageDialog.targetParent, "Button - Ok", gui, "CloseMessageDialogButtonClicked");
		ChatSubMenu chat = gui.chatSubMenu;
		chat.targetParent.transform.Find("Input - Message").GetComponent<UIInput>();
		Wire(chat.targetParent, "Button - Global", chat, "ChatGlobalTabClicked");
		Wire(chat.targetParent, "Button - Alliance", chat, "ChatAllianceTabClicked");
		Wire(chat.targetParent, "Button - Send", chat, "ChatSendButtonClicked");
		Wire(chat.targetParent, "Button - Request", chat, "RequestTroopsClicked");
		for (int n = 1; n <= ChatSubMenu.shownMessageCount; n++)
			Wire(chat.targetParent, "Requests/Request " + n + "/Button - Donate", chat, "DonateTroopsClicked");
		Wire(chat.targetParent, "Button - X", chat, "CloseChatButtonClicked");
		AllianceSubMenu alliance = gui.allianceSubMenu;
		for (int n = 1; n <= AllianceSubMenu.maxShownAlliances; n++)
			Wire(alliance.targetParent, "NoAlliance/Alliances/Alliance " + n + "/Button - Join", alliance, "JoinAllianceClicked");
		alliance.targetParent.transform.Find("NoAlliance/Input - Name").GetComponent<UIInput>();
		Wire(alliance.targetParent, "NoAlliance/Button - Create", alliance, "CreateAllianceClicked");
		alliance.targetParent.transform.Find("NoAlliance/Input - Search").GetComponent<UIInput>();
		Wire(alliance.targetParent, "NoAlliance/Button - Search", alliance, "SearchAllianceClicked");
		foreach (string input in new[] { "Input - Topic", "Input - Text", "Input - BoardTopic" })
			alliance.targetParent.transform.Find("Member/Board/" + input).GetComponent<UIInput>();
		Wire(alliance.targetParent, "Member/Board/Button - Post", alliance, "PostBoardMessageClicked");
		Wire(alliance.targetParent, "Member/Board/Button - EditTopic", alliance, "EditBoardTopicClicked");
		for (int n = 1; n <= AllianceSubMenu.maxShownBoardMessages; n++)
		{
			Wire(alliance.targetParent, "Member/Board/Message " + n + "/Button - Edit", alliance, "EditBoardMessageClicked");
			Wire(alliance.targetParent, "Member/Board/Message " + n + "/Button - Delete", alliance, "DeleteBoardMessageClicked");
		}
		Wire(alliance.targetParent, "Member/Button - Leave", alliance, "LeaveAllianceClicked");
		Wire(alliance.targetParent, "Button - X", alliance, "CloseAlliance");
		Wire(gui.allianceInfoSubMenu.targetParent, "Button - Join", gui.allianceInfoSubMenu, "JoinAllianceClicked");
		Wire(gui.allianceInfoSubMenu.targetParent, "Button - X", gui.allianceInfoSubMenu, "CloseAllianceInfo");
		Wire(gui.allianceWarSubMenu.targetParent, "Button - Attack", gui.allianceWarSubMenu, "WarAttackButtonClicked");
		Wire(gui.allianceWarSubMenu.targetParent, "Button - X", gui.allianceWarSubMenu, "CloseAllianceWarClicked");
		Wire(gui.warStartedEndedSubMenu.targetParent, "Button - Ok", gui.warStartedEndedSubMenu, "CloseWarStartedEnded");
		Wire(gui.announcementSubMenu.targetParent, "Button - Ok", gui.announcementSubMenu, "CloseAndClaimIfNeeded");
		AttackDefenceLogSubMenu log = gui.attackDefenceLogSubMenu;
		for (int n = 1; n <= AttackDefenceLogSubMenu.maxShownEntries; n++)
		{
			Wire(log.targetParent, "Log/Entry " + n + "/Button - Replay", log, "ReplayButtonClicked");
			Wire(log.targetParent, "Log/Entry " + n + "/Button - Revenge", log, "RevengeButtonClicked");
		}
		Wire(log.targetParent, "Button - X", log, "CloseAttackLogButtonClicked");
		FriendsSubMenu friends = gui.friendsSubMenu;
		for (int n = 1; n <= FriendsSubMenu.maxShownFriends; n++)
			Wire(friends.targetParent, "Friends/Friend " + n + "/Button - Visit", friends, "VisitFriendClicked");
		Wire(friends.facebookButtonText.transform.parent.gameObject, null, friends, "FacebookLoginButtonClicked");
		Wire(friends.targetParent, "Button - FacebookPage", friends, "OpenFacebookPageButtonAction");
		Wire(friends.targetParent, "Button - X", friends, "CloseFriendsButtonClicked");
		DailyTasksSubMenu tasks = gui.dailyTasksSubMenu;
		for (int n = 1; n <= DailyTasksSubMenu.maxTasks; n++)
			Wire(tasks.targetParent, "Tasks/Task " + n + "/Button - Claim", tasks, "ClaimTaskClicked");
		Wire(tasks.targetParent, "Button - ClaimAll", tasks, "ClaimAllClicked");
		Wire(tasks.targetParent, "Button - X", tasks, "CloseDailyTasksButtonClicked");
		WireTopList(gui.topListSubmenu);
	}

	// The top list's tabs are told apart by the digit in their names; its rows, league stands and
	// context menu buttons are cloned from the templates wired here. The rows' wraps are on their
	// grids from the start, as in the scene, so that they stack the rows before they are filled.
	static void WireTopList(TopListSubMenu topList)
	{
		topList.topPlayersButton.name = "Tab 1";
		topList.topAlliancesButton.name = "Tab 2";
		topList.topPlayersTab.transform.Find("UIGrid").GetComponent<TopPlayersWrap>();
		topList.topAlliancesTab.transform.Find("UIGrid").GetComponent<TopAlliancesWrap>();
		topList.topAlliancesBulletTab.transform.Find("UIGrid").GetComponent<TopAlliancesBulletWrap>();
		Wire(topList.topPlayersButton, null, topList, "TopListTabButtonClicked");
		Wire(topList.topAlliancesButton, null, topList, "TopListTabButtonClicked");
		Wire(topList.globalButton, null, topList, "GlobalButtonClicked");
		Wire(topList.localButton, null, topList, "LocalButtonClicked");
		Wire(topList.rankButton, null, topList, "AllianceRankButtonClicked");
		Wire(topList.bulletsButton, null, topList, "WarBulletsButtonClicked");
		Wire(topList.topPlayersTab, "UIGrid/Position 01/Button - Info", topList, "TopListPlayerInfoClicked");
		Wire(topList.topAlliancesTab, "UIGrid/Position 01/Button - Info", topList, "TopListAllianceInfoClicked");
		Wire(topList.topAlliancesBulletTab, "UIGrid/Position 01/Button - Info", topList, "TopListAllianceInfoClicked");
		for (int division = 1; division <= 3; division++)
			Wire(topList.topAlliancesBulletLeagues, "Grid/Item0/Divisions/Button - Divisons " + division, topList, "Division" + division + "Clicked");
		Wire(topList.clonablePlayerContextMenuButton, null, topList, "TopListVisitButtonClicked");
		Wire(topList.clonableAllianceContextMenuButton, null, topList, "TopListViewAllianceAlliance");
		topList.playerContextMenu = ContextMenu(topList.playerContextMenu, topList.clonablePlayerContextMenuButton);
		topList.allianceContextMenu = ContextMenu(topList.allianceContextMenu, topList.clonableAllianceContextMenuButton);
		Wire(topList.topAlliancesBulletTab, "Button - BulletsInfo", topList, "AllianceTopListWarBulletsInfoClicked");
		Wire(topList.bulletInfoPanel, "Button - Next", topList, "NextBulletInfoText");
		Wire(topList.bulletInfoPanel, "Button - Previous", topList, "PreviousBulletInfoText");
		Wire(topList.bulletInfoPanel, "Button - X", topList, "CloseBulletInfoClicked");
		Wire(topList.targetParent, "Button - X", topList, "CloseTopListClicked");
	}

	// A list's rows stand in a grid (their template's parent) in a scroll view of its own (the grid's
	// parent), as in the scene, so that a drag on the list moves its rows and not the whole menu.
	static void ListScrollView(GameObject rowTemplate)
	{
		Transform grid = rowTemplate.transform.parent;
		GameObject view = new GameObject("Scroll View");
		view.AddComponent<UIPanel>();
		view.AddComponent<UIScrollView>();
		view.transform.SetParent(grid.parent, false);
		grid.SetParent(view.transform, false);
	}

	// A context menu holds its background and its button template, and looks up the buttons it has
	// cloned by name: a plain object in the blank one's place (a blank would answer every name), which
	// goes, so that the menu's path names one object.
	static GameObject ContextMenu(GameObject blank, GameObject buttonTemplate)
	{
		GameObject menu = new GameObject(blank.name);
		menu.transform.parent = blank.transform.parent;
		GameObject background = new GameObject("BG");
		background.AddComponent<UISprite>();
		background.transform.parent = menu.transform;
		buttonTemplate.transform.parent = menu.transform;
		buttonTemplate.SetActive(false);
		Destroy(blank);
		return menu;
	}

	internal static void Wire(GameObject parent, string path, Component target, string function)
	{
		GameObject button = path == null ? parent : parent.transform.Find(path).gameObject;
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target.gameObject;
		message.functionName = function;
	}
}
