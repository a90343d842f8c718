using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static GameStart;

// The in-game sub-menus that a building's context buttons open, the top list, the popups and the
// daily tasks: the game started as the host starts it, for a new player who has ended the tutorial.
public class SubMenuTests : IDisposable
{
	private readonly GameStart game = new GameStart();
	private readonly InGameGUIController gui;
	private readonly User user;

	public SubMenuTests()
	{
		gui = game.LoadPastTheTutorial();
		user = GVar.Instance.user;
		user.coins = user.supplies = user.medals = 100000;
	}

	public void Dispose()
	{
		game.Dispose();
	}

	private static UILabel Label(SubMenuBase menu, string path)
	{
		return menu.targetParent.transform.Find(path).GetComponent<UILabel>();
	}

	private static Transform Child(SubMenuBase menu, string path)
	{
		return menu.targetParent.transform.Find(path);
	}

	private void OpenFromContextMenu(BuildingBase building, string textKey)
	{
		Tap(building);
		Click(ContextButton(gui, textKey));
	}

	[Fact]
	public void TrainMenuListsThePriceTrainsAUnitAndWithoutAFreeSlotTrainsNothing()
	{
		BuildingBase barracks = AddFinishedBuilding(Base.BuildingType.Barracks);
		UnitBase.UnitType unitType = barracks.GetSupportedTrainingUnits()[0];
		int price = GVar.Instance.GetUnitTrainingPriceAtLevel(unitType, 1);
		int supplies = user.supplies;

		OpenFromContextMenu(barracks, "CONTEXT_TRAIN");

		string row = "Units/Unit - " + unitType;
		Assert.True(gui.trainSubMenu.targetParent.activeSelf);
		Assert.Contains(StringHelper.GetSpaceToResourceAmount(price), Label(gui.trainSubMenu, row + "/Label - Price").text);
		Assert.Equal("x" + GVar.Instance.GetUnitSizeAtLevel(unitType, 1), Label(gui.trainSubMenu, row + "/Label - Amount").text);

		Click(Child(gui.trainSubMenu, row + "/Button - Train"));

		Base.UnitSlot slot = GVar.Instance.playerBase.unitSlots[0];
		Assert.Equal(unitType, slot.unitType);
		Assert.Equal(barracks.id, slot.trainingBuildingId);
		Assert.Equal(supplies - price, user.supplies);

		// The queue's time counts down while the menu stays open.
		string queue = Label(gui.trainSubMenu, "Label - Queue").text;
		GVar.Instance.timestamp = GVar.Instance.timestamp.AddSeconds(5);
		Wait(0.1f);
		Assert.NotEqual(queue, Label(gui.trainSubMenu, "Label - Queue").text);

		// Every slot taken: nothing more is trained or paid.
		foreach (Base.UnitSlot s in GVar.Instance.playerBase.unitSlots)
		{
			s.unitType = unitType;
		}
		Click(Child(gui.trainSubMenu, row + "/Button - Train"));
		Assert.Equal(supplies - price, user.supplies);
		Assert.True(GVar.Instance.playerBase.unitSlots.GetRange(1, GVar.Instance.playerBase.unitSlots.Count - 1).TrueForAll(s => s.trainingBuildingId == 0));

		Click(Child(gui.trainSubMenu, "Button - X"));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
		Assert.False(gui.trainSubMenu.targetParent.activeSelf);
	}

	[Fact]
	public void UpgradeMenuStartsTheUpgradeAndTheFinishedHqsLevelUpShowsOnce()
	{
		// The level-up is told from HQ level 3 on.
		BuildingBase hq = GVar.Instance.playerBase.GetHQ();
		hq.level = 2;
		user.lastHqLevelUpLevel = 2;
		GameResource cost = hq.GetUpgradeCost();
		int before = user.GetResourceAmount(cost.type);

		OpenFromContextMenu(hq, "CONTEXT_UPGRADE");

		Assert.Equal(InGameGUIController.InGameGUIState.BuildingUpgrade, gui.GetCurrentState());
		Assert.True(gui.buildingUpgradeSubmenu.targetParent.activeSelf);
		Assert.Contains(StringHelper.GetSpaceToResourceAmount(cost.amount), Label(gui.buildingUpgradeSubmenu, "Label - Price").text);
		Assert.EndsWith(" 3", Label(gui.buildingUpgradeSubmenu, "Label - Topic").text);

		Click(Child(gui.buildingUpgradeSubmenu, "Button - Upgrade"));

		Assert.True(hq.IsUpgradeUnderWork());
		Assert.Equal(before - cost.amount, user.GetResourceAmount(cost.type));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());

		// Finished with medals, the new HQ level is told once.
		OpenFromContextMenu(hq, "CONTEXT_FINISH_NOW");
		if (gui.IsFinishWithMedalsVisible()) Click(gui.finishWithMedalsPopup.targetParent.transform.Find("Button - Ok"));
		Assert.True(Run(() => gui.GetCurrentState() == InGameGUIController.InGameGUIState.LevelUp, 5f));
		Assert.Equal(3, user.lastHqLevelUpLevel);
		Assert.Contains("level 3", Label(gui.levelUpSubMenu, "Label - Description").text);
		Click(Child(gui.levelUpSubMenu, "Button - Ok"));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
		Wait(2f);
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void TechCenterMenuDevelopsAnUnlockedCardIntoAFreeSlotAndLeavesALockedOne()
	{
		// Finished with medals: its card slots come at once.
		BuildingBase techCenter = AddFinishedBuilding(Base.BuildingType.TechnologyCenter, true);
		Assert.Equal(ActionResult.Ok, techCenter.FinishBuildingNow());
		Wait(0.1f);
		BattleCardBase.CardType[] unlocked = GVar.Instance.techCenterBuildableItems[techCenter.level];
		BattleCardBase.CardType card = unlocked[0];
		BattleCardBase.CardType locked = Array.Find((BattleCardBase.CardType[])Enum.GetValues(typeof(BattleCardBase.CardType)),
			t => t != BattleCardBase.CardType.NONE && GVar.Instance.battleCardProperties.ContainsKey(t) && Array.IndexOf(unlocked, t) < 0);
		BattleCardBase.CardType noTableRow = Array.Find((BattleCardBase.CardType[])Enum.GetValues(typeof(BattleCardBase.CardType)),
			t => t != BattleCardBase.CardType.NONE && !GVar.Instance.battleCardProperties.ContainsKey(t));
		GameResource price = GVar.Instance.GetBattleCardPrice(card, GVar.Instance.playerBase.GetBattleCardLevel(card));
		int before = user.GetResourceAmount(price.type);

		OpenFromContextMenu(techCenter, "CONTEXT_DEVELOP");
		Assert.False(Child(gui.techCenterSubMenu, "Cards/Card - " + noTableRow).gameObject.activeSelf);

		Assert.Equal(InGameGUIController.InGameGUIState.Develop, gui.GetCurrentState());
		Assert.Contains(StringHelper.GetSpaceToResourceAmount(price.amount), Label(gui.techCenterSubMenu, "Cards/Card - " + card + "/Label - Price").text);
		Assert.False(Child(gui.techCenterSubMenu, "Cards/Card - " + locked + "/Button - Develop").GetComponent<UIButton>().isEnabled);

		Click(Child(gui.techCenterSubMenu, "Cards/Card - " + card + "/Button - Develop"));

		Assert.Equal(before - price.amount, user.GetResourceAmount(price.type));
		Assert.Contains(GVar.Instance.playerBase.cardSlots, s => s.cardType == card);
		string readyIn = Label(gui.techCenterSubMenu, "Label - Queue").text;
		Assert.True(Run(() => Label(gui.techCenterSubMenu, "Label - Queue").text != readyIn, 5f), "the development time stood still");
		Click(Child(gui.techCenterSubMenu, "Button - X"));
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());
	}

	[Fact]
	public void ReinforceMenuShowsTheNextArmourPriceAndItsButtonAddsALevel()
	{
		BuildingBase hq = GVar.Instance.playerBase.GetHQ();
		GameResource cost = hq.GetNextArmourUpdateCost();
		int before = user.GetResourceAmount(cost.type);
		int armour = hq.armourLevel;

		OpenFromContextMenu(hq, "BUTTON_FORTIFY");
		Assert.Equal(InGameGUIController.InGameGUIState.Reinforce, gui.GetCurrentState());
		Assert.Contains(StringHelper.GetSpaceToResourceAmount(cost.amount), Label(gui.buildingReinforcementSubMenu, "Label - Price").text);

		Click(Child(gui.buildingReinforcementSubMenu, "Button - Reinforce"));

		Assert.Equal(armour + 1, hq.armourLevel);
		Assert.Equal(before - cost.amount, user.GetResourceAmount(cost.type));
		Assert.Equal(string.Format(TextManager.GetText("REINFORCEMENT_LEVEL_WHITESPACE"), hq.armourLevel), Label(gui.buildingReinforcementSubMenu, "Label - ArmourLevel").text);
	}

	[Fact]
	public void ReserveMenuOffersTheUnitsItsLevelHoldsAndASelectChangesTheDefenders()
	{
		Reserve reserve = (Reserve)AddFinishedBuilding(Base.BuildingType.Reserve);
		UnitBase.UnitType other = Array.Find(SelectDefenceUnitSubMenu.defenceUnitTypes,
			t => t != reserve.unitType && GVar.Instance.GetReserveUnitUnlockLevel(t) > 0 && GVar.Instance.GetReserveUnitUnlockLevel(t) <= reserve.level);
		UnitBase.UnitType lockedType = Array.Find(SelectDefenceUnitSubMenu.defenceUnitTypes, t => GVar.Instance.GetReserveUnitUnlockLevel(t) > reserve.level);

		OpenFromContextMenu(reserve, "CONTEXT_SELECT");
		Assert.Equal(InGameGUIController.InGameGUIState.SelectDefenceUnit, gui.GetCurrentState());
		Assert.False(Child(gui.selectDefenceUnitSubMenu, "Units/Unit - " + lockedType + "/Button - Select").GetComponent<UIButton>().isEnabled);

		Click(Child(gui.selectDefenceUnitSubMenu, "Units/Unit - " + other + "/Button - Select"));

		Assert.Equal(other, reserve.unitType);
		Assert.True(Child(gui.selectDefenceUnitSubMenu, "Units/Unit - " + other + "/Sprite - Selected").gameObject.activeSelf);
		Assert.False(Child(gui.selectDefenceUnitSubMenu, "Units/Unit - " + other + "/Button - Select").GetComponent<UIButton>().isEnabled);
	}

	// Twelve rows of 100 in a view of the screen's height, the first half a row and 10 below its top.
	[Fact]
	public void AllianceTopListWrapsItsTopRowToTheBottomWithTheNextAllianceAndSpringsBackAboveTheFirst()
	{
		lock (game.server.store)
		{
			for (int i = 0; i < 20; i++)
			{
				AllianceRecord alliance = game.server.store.CreateAlliance();
				alliance.name = "Alliance " + i;
				PlayerRecord member = game.server.store.Create(0, 0, "Member " + i);
				member.battleRank = 1000 - i;
				member.allianceId = alliance.id;
			}
		}
		TopListSubMenu topList = gui.topListSubmenu;
		Click(gui.leaderBoardButton.transform);
		Click(topList.topAlliancesButton.transform);
		Transform first = topList.topAlliancesTab.transform.Find("UIGrid/Position 01");
		Assert.True(Run(() => first.Find("AllianceName").GetComponent<UILabel>().text == "Alliance 0", 10f));
		Assert.Equal(Screen.height / 2 - 60f, first.localPosition.y);
		UIScrollView scroll = topList.topAlliancesTab.GetComponent<UIScrollView>();

		scroll.MoveRelative(new Vector3(0f, 400f, 0f));

		Assert.Equal(Screen.height / 2 - 60f - 1200f, first.localPosition.y);
		Assert.Equal("Alliance 12", first.Find("AllianceName").GetComponent<UILabel>().text);
		Assert.Equal("13", first.Find("AlliancePosition").GetComponent<UILabel>().text);
		Assert.Equal("1/50", first.Find("MembersValue").GetComponent<UILabel>().text);
		Assert.False(scroll.restrictWithinPanel);

		scroll.MoveRelative(new Vector3(0f, -800f, 0f));

		Assert.Equal(Screen.height / 2 - 60f, first.localPosition.y);
		Assert.Equal("Alliance 0", first.Find("AllianceName").GetComponent<UILabel>().text);
		Assert.Equal("Alliance 11", topList.topAlliancesTab.transform.Find("UIGrid/Position 12/AllianceName").GetComponent<UILabel>().text);
		Assert.True(scroll.restrictWithinPanel);
		Assert.Equal(UIScrollView.DragEffect.MomentumAndSpring, scroll.dragEffect);
	}

	[Fact]
	public void ALostConnectionIsToldInANoticeFilledOnceThoughItIsAskedEveryFrame()
	{
		FinishWithMedalsPopup popup = gui.finishWithMedalsPopup;

		game.server.Stop();

		Assert.True(Run(() => popup.topicTextLabel.text == TextManager.GetText("CONNECTION_LOST").ToUpper() || popup.topicTextLabel.text == TextManager.GetText("CONNECTION_LOST"), 20f));
		Assert.True(gui.IsFinishWithMedalsVisible());
		popup.topicTextLabel.text = "changed";
		Wait(0.5f);
		Assert.Equal("changed", popup.topicTextLabel.text);
	}

	[Fact]
	public void DailyMissionsAreClaimedOneByOneAndTheSetOnceAllAreClaimed()
	{
		List<DailyMissionTask> tasks = user.currentDailyMissionTasks;
		tasks[0].counter = 0;
		// The daily tasks button shows from HQ level 3.
		GVar.Instance.playerBase.GetHQ().level = 3;
		gui.DailyTasksButtonClicked();
		Wait(0.7f);
		Assert.Equal(DailyMissionsState.MissionsStarted, user.currentDailyMissionState);

		Click(Child(gui.dailyTasksSubMenu, "Tasks/Task 1/Button - Claim"));
		Click(Child(gui.dailyTasksSubMenu, "Tasks/Task 2/Button - Claim"));
		Assert.True(tasks[0].isClaimed);
		Assert.False(tasks[1].isClaimed);
		Click(Child(gui.dailyTasksSubMenu, "Button - ClaimAll"));
		Assert.Equal(DailyMissionsState.MissionsStarted, user.currentDailyMissionState);

		// The rest done, and the menu opened again.
		Click(Child(gui.dailyTasksSubMenu, "Button - X"));
		tasks.ForEach(t => t.counter = 0);
		gui.DailyTasksButtonClicked();
		Wait(0.7f);
		for (int n = 2; n <= tasks.Count; n++)
		{
			Click(Child(gui.dailyTasksSubMenu, "Tasks/Task " + n + "/Button - Claim"));
		}
		Click(Child(gui.dailyTasksSubMenu, "Button - ClaimAll"));
		Assert.Equal(DailyMissionsState.CooldownOn, user.currentDailyMissionState);
	}
}
