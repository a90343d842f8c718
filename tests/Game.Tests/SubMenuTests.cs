using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The in-game sub-menus on a new player's base: a scene of the camera, the touch handling and the
// GUI controller, whose sub-menus and their children are the stand-in's blank placeholders.
public class SubMenuTests : IDisposable
{
	private readonly InGameGUIController gui;

	public SubMenuTests()
	{
		SourceResources.Use();
		StandInEngine.Reset();
		GVar.Clean();
		GVar.Instance.LoadCsvAndForceInit();
		GVar.Instance.loadFromNet = false;
		GVar.Instance.InitNewGame();
		GVar.Instance.user.tutorial.tutorialStatus = TutorialStatus.Finished;
		GVar.Instance.playerBase.AddEmptyUnitSlotsIfNeeded();
		NetClient.Reset();
		NetClient.containerNames = new List<string>();
		NetClient.containerDatas = new System.Collections.ArrayList();
		NetClient.containerOrderNumbers = new List<int>();
		NetClient.newChatMessages.Clear();

		// The game scene's GUI as ResourceGUI starts it (InGameGUIController.DelayedStart calls Init
		// on every sub-menu).
		StandInEngine.RegisterScene("SubMenus", 0, () =>
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			GameObject uiRoot = new GameObject("UI Root");
			uiRoot.AddComponent<UIRoot>();
			GameObject uiCamera = new GameObject("UICamera");
			uiCamera.tag = "SecondCamera";
			uiCamera.transform.parent = uiRoot.transform;
			new GameObject("GUIController").AddComponent<InGameGUIController>();
			new GameObject("TouchClicker").AddComponent<TouchClicker>();
			new GameObject("BuildingController").AddComponent<BuildingController>();
			new GameObject("SoundManager").AddComponent<SoundManager>();
		});
		StandInEngine.LoadScene("SubMenus");
		StandInEngine.RunFrame();
		ControllerHelper.Init();
		gui = ControllerHelper.inGameGUIController;
		HudTests.HudTimerTemplate(gui);
		gui.StartCoroutine(gui.DelayedStart());
		StandInEngine.RunSeconds(1f);
	}

	public void Dispose()
	{
		StandInEngine.Reset();
	}

	private static UILabel Label(SubMenuBase menu, string path)
	{
		return menu.targetParent.transform.Find(path).GetComponent<UILabel>();
	}

	private static GameObject Child(SubMenuBase menu, string path)
	{
		return menu.targetParent.transform.Find(path).gameObject;
	}

	// Lets the click debounce and the show/hide animations pass.
	private static void Wait()
	{
		StandInEngine.RunSeconds(0.5f);
	}

	private BuildingBase AddBuilding(Base.BuildingType buildingType)
	{
		GVar.Instance.playerBase.AddBuildingImmediately(buildingType);
		return GVar.Instance.playerBase.GetLatestAddedBuilding();
	}

	[Fact]
	public void TrainMenuListsThePriceTrainsAUnitAndClosesToTheHud()
	{
		BuildingBase barracks = AddBuilding(Base.BuildingType.Barracks);
		UnitBase.UnitType unitType = barracks.GetSupportedTrainingUnits()[0];
		int price = GVar.Instance.GetUnitTrainingPriceAtLevel(unitType, 1);
		int suppliesBefore = GVar.Instance.user.supplies;

		gui.ChangeStateTo(InGameGUIController.InGameGUIState.TrainInfantry);
		gui.trainSubMenu.UpdateTrainingMenuItems(barracks, true);

		string row = "Units/Unit - " + unitType;
		Assert.True(gui.trainSubMenu.targetParent.activeSelf);
		Assert.Contains(StringHelper.GetSpaceToResourceAmount(price), Label(gui.trainSubMenu, row + "/Label - Price").text);
		Assert.Equal("x" + GVar.Instance.GetUnitSizeAtLevel(unitType, 1), Label(gui.trainSubMenu, row + "/Label - Amount").text);

		gui.trainSubMenu.TrainUnitButtonClicked(Child(gui.trainSubMenu, row + "/Button - Train"));

		Base.UnitSlot slot = GVar.Instance.playerBase.unitSlots[0];
		Assert.Equal(unitType, slot.unitType);
		Assert.Equal(barracks.id, slot.trainingBuildingId);
		Assert.Equal(suppliesBefore - price, GVar.Instance.user.supplies);

		Wait();
		gui.trainSubMenu.TrainCloseButtonClicked();
		Wait();
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
		Assert.False(gui.trainSubMenu.targetParent.activeSelf);
	}

	[Fact]
	public void TrainingWithoutAFreeSlotLeavesTheSuppliesAndTheSlots()
	{
		BuildingBase barracks = AddBuilding(Base.BuildingType.Barracks);
		UnitBase.UnitType unitType = barracks.GetSupportedTrainingUnits()[0];
		foreach (Base.UnitSlot s in GVar.Instance.playerBase.unitSlots)
		{
			s.unitType = unitType;
		}
		int suppliesBefore = GVar.Instance.user.supplies;
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.TrainInfantry);
		gui.trainSubMenu.UpdateTrainingMenuItems(barracks, true);

		gui.trainSubMenu.TrainUnitButtonClicked(Child(gui.trainSubMenu, "Units/Unit - " + unitType + "/Button - Train"));

		Assert.Equal(suppliesBefore, GVar.Instance.user.supplies);
		Assert.True(GVar.Instance.playerBase.unitSlots.TrueForAll(s => s.trainingBuildingId == 0));
	}

	[Fact]
	public void UpgradeMenuShowsTheNextLevelsPriceAndStartsTheUpgrade()
	{
		BuildingBase hq = GVar.Instance.playerBase.GetHQ();
		GVar.Instance.user.coins = 1000000;
		GVar.Instance.user.supplies = 1000000;
		GameResource cost = hq.GetUpgradeCost();
		int before = GVar.Instance.user.GetResourceAmount(cost.type);

		gui.ChangeStateTo(InGameGUIController.InGameGUIState.BuildingUpgrade);
		gui.buildingUpgradeSubmenu.DoUpgradeButtonAction(hq, hq.buildingType, hq.level);

		Assert.Contains(StringHelper.GetSpaceToResourceAmount(cost.amount), Label(gui.buildingUpgradeSubmenu, "Label - Price").text);
		Assert.EndsWith(" " + (hq.level + 1), Label(gui.buildingUpgradeSubmenu, "Label - Topic").text);

		gui.buildingUpgradeSubmenu.UpgradeButtonClicked();

		Assert.True(hq.IsUpgradeUnderWork());
		Assert.Equal(before - cost.amount, GVar.Instance.user.GetResourceAmount(cost.type));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void TechCenterMenuDevelopsAnUnlockedCardIntoAFreeSlotAndLeavesALockedOne()
	{
		BuildingBase techCenter = AddBuilding(Base.BuildingType.TechnologyCenter);
		BattleCardBase.CardType[] unlocked = GVar.Instance.techCenterBuildableItems[techCenter.level];
		BattleCardBase.CardType card = unlocked[0];
		BattleCardBase.CardType locked = Array.Find((BattleCardBase.CardType[])Enum.GetValues(typeof(BattleCardBase.CardType)),
			t => t != BattleCardBase.CardType.NONE && GVar.Instance.battleCardProperties.ContainsKey(t) && Array.IndexOf(unlocked, t) < 0);
		GVar.Instance.user.coins = GVar.Instance.user.supplies = 1000000;
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.Develop);
		GameResource price = GVar.Instance.GetBattleCardPrice(card, GVar.Instance.playerBase.GetBattleCardLevel(card));
		Assert.Contains(StringHelper.GetSpaceToResourceAmount(price.amount), Label(gui.techCenterSubMenu, "Cards/Card - " + card + "/Label - Price").text);
		Assert.False(Child(gui.techCenterSubMenu, "Cards/Card - " + locked + "/Button - Develop").GetComponent<UIButton>().isEnabled);
		int before = GVar.Instance.user.GetResourceAmount(price.type);

		gui.techCenterSubMenu.DevelopCardButtonClicked(Child(gui.techCenterSubMenu, "Cards/Card - " + card + "/Button - Develop"));

		Assert.Equal(before - price.amount, GVar.Instance.user.GetResourceAmount(price.type));
		Assert.Contains(GVar.Instance.playerBase.cardSlots, s => s.cardType == card);
		Wait();
		gui.techCenterSubMenu.TechCenterCloseButtonClicked();
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void ReinforceMenuShowsTheNextArmourPriceAndItsButtonAddsALevel()
	{
		BuildingBase hq = GVar.Instance.playerBase.GetHQ();
		GVar.Instance.user.coins = GVar.Instance.user.supplies = 1000000;
		GameResource cost = hq.GetNextArmourUpdateCost();
		int before = GVar.Instance.user.GetResourceAmount(cost.type);
		int armour = hq.armourLevel;
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.Reinforce);
		gui.buildingReinforcementSubMenu.DoReinforceButtonAction(hq);
		Assert.Contains(StringHelper.GetSpaceToResourceAmount(cost.amount), Label(gui.buildingReinforcementSubMenu, "Label - Price").text);

		gui.buildingReinforcementSubMenu.ReinforceButtonClicked();

		Assert.Equal(armour + 1, hq.armourLevel);
		Assert.Equal(before - cost.amount, GVar.Instance.user.GetResourceAmount(cost.type));
		Assert.EndsWith(hq.armourLevel.ToString(), Label(gui.buildingReinforcementSubMenu, "Label - ArmourLevel").text);
	}

	[Fact]
	public void ReserveMenuOffersTheUnitsItsLevelHoldsAndASelectChangesTheDefenders()
	{
		Reserve reserve = (Reserve)AddBuilding(Base.BuildingType.Reserve);
		UnitBase.UnitType other = Array.Find(SelectDefenceUnitSubMenu.defenceUnitTypes,
			t => t != reserve.unitType && GVar.Instance.GetReserveUnitUnlockLevel(t) > 0 && GVar.Instance.GetReserveUnitUnlockLevel(t) <= reserve.level);
		UnitBase.UnitType lockedType = Array.Find(SelectDefenceUnitSubMenu.defenceUnitTypes, t => GVar.Instance.GetReserveUnitUnlockLevel(t) > reserve.level);
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.SelectDefenceUnit);
		gui.selectDefenceUnitSubMenu.DoSelectDefenceUnitAction(reserve);
		Assert.False(Child(gui.selectDefenceUnitSubMenu, "Units/Unit - " + lockedType + "/Button - Select").GetComponent<UIButton>().isEnabled);

		gui.selectDefenceUnitSubMenu.SelectDefenceUnitClicked(Child(gui.selectDefenceUnitSubMenu, "Units/Unit - " + other + "/Button - Select"));

		Assert.Equal(other, reserve.unitType);
		Assert.True(Child(gui.selectDefenceUnitSubMenu, "Units/Unit - " + other + "/Sprite - Selected").activeSelf);
		Assert.False(Child(gui.selectDefenceUnitSubMenu, "Units/Unit - " + other + "/Button - Select").GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void PopupOkDoesTheChosenActionAndClosesButCloseDoesNot()
	{
		int calls = 0;

		gui.finishWithMedalsPopup.ExternalLinkWarningPopup(() => { calls++; return false; });
		Assert.True(gui.IsFinishWithMedalsVisible());
		gui.finishWithMedalsPopup.FinishWithMedalsCloseButtonClicked();
		Assert.Equal(0, calls);
		Assert.False(gui.IsFinishWithMedalsVisible());

		gui.finishWithMedalsPopup.ExternalLinkWarningPopup(() => { calls++; return false; });
		gui.finishWithMedalsPopup.FinishWithMedalsOkClicked();
		Assert.Equal(1, calls);
		Assert.False(gui.IsFinishWithMedalsVisible());
		Assert.Equal(FinishWithMedalsPopup.ActionType.None, gui.finishWithMedalsPopup.actionType);
	}

	[Fact]
	public void PopupThatCannotPayWithMedalsTurnsIntoTheShopOffer()
	{
		GVar.Instance.user.medals = 0;
		int coinsBefore = GVar.Instance.user.coins;

		gui.ShowFinishWithMedalsPopup(false);
		gui.finishWithMedalsPopup.SetNotEnoughCoins(5000, 100);
		gui.finishWithMedalsPopup.SetNewBuildingAction(new GameResource(5000, GameResource.ResourceType.Coins), false);
		gui.finishWithMedalsPopup.FinishWithMedalsOkClicked();

		Assert.Equal(FinishWithMedalsPopup.ActionType.GoToShop, gui.finishWithMedalsPopup.actionType);
		Assert.True(gui.IsFinishWithMedalsVisible());
		Assert.Equal(coinsBefore, GVar.Instance.user.coins);
	}

	[Fact]
	public void ConnectionNoticeAskedEveryFrameFillsThePopupOnce()
	{
		gui.finishWithMedalsPopup.SetConnectionLostAction();
		gui.finishWithMedalsPopup.topicTextLabel.text = "changed";

		gui.finishWithMedalsPopup.SetConnectionLostAction();

		Assert.Equal("changed", gui.finishWithMedalsPopup.topicTextLabel.text);
		Assert.True(gui.IsFinishWithMedalsVisible());
	}

	[Fact]
	public void ClickDebounceRejectsASecondClickInsideTheInterval()
	{
		float lastClick = 0f;
		StandInEngine.RunFrame();

		Assert.True(GUIHelper.IsGoodClickTimeFor(ref lastClick));
		Assert.False(GUIHelper.IsGoodClickTimeFor(ref lastClick));
		StandInEngine.RunSeconds(GUIHelper.minimumClickInterval + 0.1f);
		Assert.True(GUIHelper.IsGoodClickTimeFor(ref lastClick));
	}

	[Fact]
	public void HqLevelUpIsRecordedSoItShowsOnce()
	{
		GVar.Instance.playerBase.GetHQ().level = 3;
		GVar.Instance.user.lastHqLevelUpLevel = 2;

		gui.levelUpSubMenu.SetLevelUpMode(LevelUpSubMenu.LevelUpMode.Hq);
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.LevelUp);

		Assert.Equal(3, GVar.Instance.user.lastHqLevelUpLevel);
		Assert.Contains("level 3", Label(gui.levelUpSubMenu, "Label - Description").text);
		gui.levelUpSubMenu.CloseLevelUpButtonClicked();
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void ClosingTheWarEndNewsGivesTheRewardsAndClearsIt()
	{
		User user = GVar.Instance.user;
		user.allianceId = 7;
		user.userID = 42;
		int medalsBefore = user.medals;
		ServerGUIBridge.warEndedInfo = new GetWarInfo(1, new long[] { 7, 8 }, new[] { "Ours", "Theirs" }, new[] { 100, 50 }, 0,
			new short[] { 1, 1 }, new short[] { 1, 1 }, DateTime.MinValue, DateTime.MinValue, new string[0], new[] { "42,7,0,100," }, null, null);

		gui.warStartedEndedSubMenu.SetMode(false);
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.WarStartedEnded);
		int rewardMedals = user.lastWarMedals;
		gui.warStartedEndedSubMenu.CloseWarStartedEnded();

		Assert.True(rewardMedals > 0);
		Assert.Equal(medalsBefore + rewardMedals, user.medals);
		Assert.Equal(0, user.lastWarMedals);
		Assert.Null(ServerGUIBridge.warEndedInfo);
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void DailyMissionsStartWhenSeenAndTheSetIsClaimedOnceAllAreClaimed()
	{
		User user = GVar.Instance.user;
		user.currentDailyMissionTasks = new List<DailyMissionTask>
		{
			new DailyMissionTask(DailyMissionType.StealCoins, 1, 0),
			new DailyMissionTask(DailyMissionType.TapChickens, 1, 3)
		};
		user.currentDailyMissionState = DailyMissionsState.MissionsGenerated;

		gui.ChangeStateTo(InGameGUIController.InGameGUIState.DailyTasks);
		Assert.Equal(DailyMissionsState.MissionsStarted, user.currentDailyMissionState);
		Assert.Equal("3", Label(gui.dailyTasksSubMenu, "Tasks/Task 2/Label - Left").text);

		gui.dailyTasksSubMenu.ClaimTaskClicked(Child(gui.dailyTasksSubMenu, "Tasks/Task 1/Button - Claim"));
		Wait();
		gui.dailyTasksSubMenu.ClaimTaskClicked(Child(gui.dailyTasksSubMenu, "Tasks/Task 2/Button - Claim"));
		Assert.True(user.currentDailyMissionTasks[0].isClaimed);
		Assert.False(user.currentDailyMissionTasks[1].isClaimed);

		Wait();
		gui.dailyTasksSubMenu.ClaimAllClicked();
		Assert.Equal(DailyMissionsState.MissionsStarted, user.currentDailyMissionState);

		user.currentDailyMissionTasks[1].counter = 0;
		Wait();
		gui.dailyTasksSubMenu.ClaimTaskClicked(Child(gui.dailyTasksSubMenu, "Tasks/Task 2/Button - Claim"));
		Wait();
		gui.dailyTasksSubMenu.ClaimAllClicked();
		Assert.Equal(DailyMissionsState.CooldownOn, user.currentDailyMissionState);
	}

	[Fact]
	public void ChatShowsIncomingMessagesAndQueuesWhatThePlayerWrites()
	{
		gui.chatSubMenu.ShowSubMenu(false);
		NetClient.newChatMessages.Add(new ChatMessage("Ann", 5, string.Empty, 0, "hello"));

		StandInEngine.RunFrame();

		Assert.Equal("Ann: hello", Label(gui.chatSubMenu, "Label - Messages").text);
		Assert.Empty(NetClient.newChatMessages);

		gui.chatSubMenu.targetParent.transform.Find("Input - Message").GetComponent<UIInput>().value = " attack! ";
		gui.chatSubMenu.ChatSendButtonClicked();
		lock (NetClient.netClientLock)
		{
			Assert.Contains("ChatMessage", NetClient.containerNames);
		}
		Assert.Equal(string.Empty, gui.chatSubMenu.targetParent.transform.Find("Input - Message").GetComponent<UIInput>().value);
	}

	[Fact]
	public void TimeLabelCountsDownInGameTime()
	{
		GameObject labelObject = new GameObject("Timer");
		UILabel label = labelObject.AddComponent<UILabel>();
		LabelTimeUpdater updater = labelObject.AddComponent<LabelTimeUpdater>();

		updater.Init(GVar.Instance.timestamp.AddMinutes(2), true);
		string atStart = label.text;
		GVar.Instance.timestamp = GVar.Instance.timestamp.AddMinutes(3);
		StandInEngine.RunFrame();

		Assert.Equal(TimerHandler.GetStringFromTimeSpan(TimeSpan.FromMinutes(2), 2), atStart);
		Assert.Equal(TimerHandler.GetStringFromTimeSpan(TimeSpan.Zero, 2), label.text);
	}
}
