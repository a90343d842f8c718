using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// A new player's first session as the program runs it: the game started from its first scene as
// host/Program.cs starts it, against the server stand-in, and played with the HUD's buttons and
// taps on the map, step by step through the tutorial.
public class TutorialTests : IDisposable
{
	private readonly string folder = Path.Combine(Path.GetTempPath(), "tutorial-test-" + Guid.NewGuid());
	// The device's storage: emptied for each test (a fresh install), and kept afterwards, as the
	// game's cached tables stay where the first test put them.
	private static readonly string device = Path.Combine(Path.GetTempPath(), "tutorial-tests-device");
	private readonly GameServer server;
	private readonly InGameGUIController gui;
	private readonly Tutorial tutorial;

	public TutorialTests()
	{
		server = new GameServer(0, Path.Combine(folder, "server"));
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + server.Port);
		StandInEngine.Reset();
		if (Directory.Exists(device)) Directory.Delete(device, true);
		StandInEngine.PersistentDataPath = device;
		PlayerPrefs.SetInt("AgeGateValue", 1);
		GameScenes.Register();
		StandInEngine.LoadFirstScene();
		RunUntil(Program.IsInOwnBase);
		Run(1f);
		gui = ControllerHelper.inGameGUIController;
		tutorial = GVar.Instance.user.tutorial;
	}

	public void Dispose()
	{
		NetClient.Reset();
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		StandInEngine.Reset();
		Directory.Delete(folder, true);
	}

	// Frames at about the device's pace, so that the server's replies come in between them.
	private static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += 1f / 30f)
		{
			StandInEngine.RunFrame();
			Thread.Sleep(5);
		}
	}

	private static void RunUntil(Func<bool> condition)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(60);
		while (!condition())
		{
			Assert.True(DateTime.UtcNow < end, "timed out");
			StandInEngine.RunFrame();
			Thread.Sleep(5);
		}
	}

	private static void Click(GameObject button)
	{
		StandInEngine.ClickObject(button);
		Run(0.4f);
	}

	// A button the game names (a shop card "Buy 16", a category "Select 3").
	private static void Click(string name)
	{
		GameObject button = StandInEngine.FindPath(name);
		Assert.NotNull(button);
		Click(button);
	}

	private GameObject NextButton
	{
		get { return gui.tutorialSubMenu.tutorialStepInfoObject.transform.Find("Button - Next").gameObject; }
	}

	private string PopupText
	{
		get { return gui.tutorialSubMenu.tutorialStepInfoObject.transform.Find("Label - Text").GetComponent<UILabel>().text; }
	}

	private void ClickContextButton(string textKey)
	{
		for (int i = 1; i <= 7; i++)
		{
			Transform button = gui.contextMenuParent.transform.Find("Button - Context " + i);
			if (button.gameObject.activeSelf && button.Find("Label - Bot").GetComponent<UILabel>().text == TextManager.GetText(textKey))
			{
				Click(button.gameObject);
				return;
			}
		}
		Assert.Fail("no context button " + textKey);
	}

	// A tap on the map where the building stands (the middle of its corner cell).
	private static void Tap(BuildingBase building)
	{
		Tap(ControllerHelper.touchClicker.GetBuildingWithId(building.id));
	}

	private static void Tap(GameObject target)
	{
		Tap(target.transform.position);
	}

	private static void Tap(Vector3 cellCorner)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(cellCorner + new Vector3(0.5f, 0f, 0.5f));
		StandInEngine.Mouse(new Vector2(screen.x, screen.y));
		StandInEngine.MouseButton(0, true);
		Run(0.1f);
		StandInEngine.MouseButton(0, false);
		Run(0.2f);
	}

	private static BuildingBase Newest(Base.BuildingType buildingType)
	{
		return GVar.Instance.playerBase.GetBuildingsArray().Last(b => b.buildingType == buildingType);
	}

	// One building's steps, from the step that opens the shop to the finished building.
	private void BuildInTutorial(string category, Base.BuildingType buildingType, bool hasInfoStepAfterPlacing)
	{
		Click(gui.botLeftCorner.transform.Find("Button - Shop").gameObject);
		Click("Select " + (int)Enum.Parse(typeof(ShopSubMenu.ShopCategories), category));
		Click("Buy " + (int)buildingType);
		Run(0.5f);
		Click(gui.okCancelParent.transform.Find("Button - Ok").gameObject);
		if (hasInfoStepAfterPlacing)
		{
			Click(NextButton);
		}
		Tap(Newest(buildingType));
		ClickContextButton("CONTEXT_FINISH_NOW");
	}

	private int CommandsReceived(string name)
	{
		lock (server.store)
		{
			return server.store.Find(GVar.Instance.userId).actions.Count(a => a.name == "Command"
				&& ProtoBuf.Serializer.Deserialize<Command>(new MemoryStream(a.data)).name == name);
		}
	}

	[Fact]
	public void ATapOnEmptyGroundTakesTheContextButtonsOffTheScreen()
	{
		Tap(GVar.Instance.playerBase.GetHQ());
		GameObject info = gui.contextMenuParent.transform.Find("Button - Context 1").gameObject;
		Assert.True(Program.IsShown(info));

		HqMap map = GVar.Instance.playerMap.GetCurrentMap();
		Vector2i empty = Enumerable.Range(0, 96).Select(x => new Vector2i(x, 45)).First(cell => map.GetBlockTypeAt(cell) == HqMap.BlockType.Empty);
		Tap(Positioner.GetWorldCoordinateFromMapPosition(empty));
		Assert.False(Program.IsShown(info));
	}

	[Fact]
	public void ANewPlayerStartsTheTutorialWhoseButtonMovesOnOnlyTheStepsThatWaitForNoAction()
	{
		Assert.Equal(TutorialStatus.Started, tutorial.tutorialStatus);
		Assert.Equal(TutorialStep.Step1, tutorial.currentStep);
		Assert.Contains("Welcome, Commander!", PopupText);
		Assert.Equal("750", gui.coinLabel.text);

		for (int i = 0; i < 4; i++)
		{
			Click(NextButton);
		}
		Click(NextButton);

		Assert.Equal(TutorialStep.GoldMine2, tutorial.currentStep);
		Assert.False(NextButton.activeSelf);
		Assert.Contains("Shop", PopupText);
		RunUntil(() => CommandsReceived("GoToNextTutorialStep") == 4);
	}

	[Fact]
	public void TheGoldMineIsBoughtPlacedBuiltAndFinishedStepByStep()
	{
		tutorial.currentStep = TutorialStep.GoldMine2;
		int supplies = GVar.Instance.user.supplies;
		int medals = GVar.Instance.user.medals;

		Click(gui.botLeftCorner.transform.Find("Button - Shop").gameObject);
		Assert.Equal(TutorialStep.GoldMine3, tutorial.currentStep);
		Click("Select " + (int)ShopSubMenu.ShopCategories.Resources);
		Assert.Equal(TutorialStep.GoldMine4, tutorial.currentStep);
		Click("Buy " + (int)Base.BuildingType.OilWell);
		Assert.Equal(TutorialStep.GoldMine5, tutorial.currentStep);
		Assert.True(gui.okCancelParent.activeSelf);
		Run(0.5f);
		Click(gui.okCancelParent.transform.Find("Button - Ok").gameObject);

		Assert.Equal(TutorialStep.GoldMine6, tutorial.currentStep);
		BuildingBase mine = Newest(Base.BuildingType.OilWell);
		Assert.Equal(103, mine.id);
		Assert.True(mine.IsBuildingUnderWork());
		Assert.Equal(0, GVar.Instance.playerBase.GetFreeEngineers());
		Assert.Equal(supplies - GVar.Instance.GetBuildingBuildCost(Base.BuildingType.OilWell).amount, GVar.Instance.user.supplies);
		Assert.NotNull(StandInEngine.FindPath("Timer103"));

		Click(NextButton);
		Assert.Equal(ControllerHelper.touchClicker.GetBuildingWithId(mine.id).transform.position, gui.tutorialSubMenu.tutorialHand.endPos);
		Tap(mine);
		Assert.Equal(TutorialStep.GoldMine8, tutorial.currentStep);
		ClickContextButton("CONTEXT_FINISH_NOW");

		Assert.Equal(TutorialStep.SteelMill1, tutorial.currentStep);
		Assert.False(mine.IsBuildingUnderWork());
		Assert.True(GVar.Instance.user.medals < medals);
		Assert.Equal(1, GVar.Instance.playerBase.GetFreeEngineers());
	}

	[Fact]
	public void TheGoldMinesHarvestBonusIsCollectedInTheResourcesSteps()
	{
		tutorial.currentStep = TutorialStep.GoldMine2;
		BuildInTutorial("Resources", Base.BuildingType.OilWell, true);
		Click(NextButton);
		BuildInTutorial("Resources", Base.BuildingType.SupplyFactory, true);
		Assert.Equal(TutorialStep.Resources1, tutorial.currentStep);
		BuildingBase mine = Newest(Base.BuildingType.OilWell);
		int bonus = mine.GetHarvestAmount();
		Assert.True(bonus >= (int)(90 * 60 * GVar.Instance.GetBuildingProductionRatePerSecond(Base.BuildingType.OilWell, 1)));
		int coins = GVar.Instance.user.coins;

		Click(NextButton);
		Tap(mine);
		ClickContextButton("CONTEXT_COLLECT");

		Assert.Equal(TutorialStep.Resources4, tutorial.currentStep);
		Assert.InRange(GVar.Instance.user.coins - coins, bonus, bonus + 10);
		Assert.Equal((GVar.Instance.user.coins).ToString(), gui.coinLabel.text);
	}

	[Fact]
	public void ARiflemanIsTrainedInTheNewBarracksInTheTroopSteps()
	{
		tutorial.currentStep = TutorialStep.Barracks2;
		BuildInTutorial("Army", Base.BuildingType.Barracks, false);
		Click(NextButton);
		BuildingBase barracks = Newest(Base.BuildingType.Barracks);
		Tap(barracks);
		int supplies = GVar.Instance.user.supplies;

		ClickContextButton("CONTEXT_TRAIN");
		Assert.Equal(TutorialStep.BuildTroops4, tutorial.currentStep);
		Assert.Equal(supplies + 320, GVar.Instance.user.supplies);
		Click(gui.trainSubMenu.targetParent.transform.Find("Units/Unit - Rifleman/Button - Train").gameObject);

		Assert.Equal(TutorialStep.Engineer1, tutorial.currentStep);
		Base.UnitSlot slot = GVar.Instance.playerBase.unitSlots.Single(s => s.unitType != UnitBase.UnitType.NONE);
		Assert.Equal(UnitBase.UnitType.Rifleman, slot.unitType);
		Assert.Equal(barracks.id, slot.trainingBuildingId);
		Assert.Equal(supplies + 320 - slot.trainPrice, GVar.Instance.user.supplies);
	}

	[Fact]
	public void LeavingTheShopOrThePlacementGoesBackToTheStepThatOpensTheShop()
	{
		tutorial.currentStep = TutorialStep.GoldMine2;
		GameObject shopButton = gui.botLeftCorner.transform.Find("Button - Shop").gameObject;
		Click(shopButton);
		Click(gui.shopSubMenu.targetParent.transform.Find("Button - X").gameObject);
		Assert.Equal(TutorialStep.GoldMine2, tutorial.currentStep);

		Click(shopButton);
		Click("Select " + (int)ShopSubMenu.ShopCategories.Resources);
		Click("Buy " + (int)Base.BuildingType.OilWell);
		Click(gui.okCancelParent.transform.Find("Button - Cancel").gameObject);

		Assert.Equal(TutorialStep.GoldMine2, tutorial.currentStep);
		Assert.Equal(0, GVar.Instance.playerBase.CountBuildingsOfType(Base.BuildingType.OilWell));
		RunUntil(() => CommandsReceived("JumpBackToTutorialStep") == 2);
	}

	// The shop lets the tutorial's buildings be bought by the steps' numbers: each building's shop,
	// category and buy steps must fall in its range there, and the shop is shut between.
	[Fact]
	public void EachTutorialBuildingCanBeBoughtAtItsOwnStepsOnly()
	{
		GameObject shopButton = gui.botLeftCorner.transform.Find("Button - Shop").gameObject;
		GVar.Instance.user.coins = GVar.Instance.user.supplies = 1000;
		GVar.Instance.playerBase.GetHQ().level = 2;
		var builds = new[]
		{
			Tuple.Create(TutorialStep.GoldMine2, "Resources", Base.BuildingType.OilWell),
			Tuple.Create(TutorialStep.SteelMill2, "Resources", Base.BuildingType.SupplyFactory),
			Tuple.Create(TutorialStep.MgTower1, "Defence", Base.BuildingType.SniperTower),
			Tuple.Create(TutorialStep.Barracks2, "Army", Base.BuildingType.Barracks),
			Tuple.Create(TutorialStep.Engineer2, "Resources", Base.BuildingType.ConstructionYard),
			Tuple.Create(TutorialStep.Vault2, "Resources", Base.BuildingType.Vault),
			Tuple.Create(TutorialStep.SteelYard1, "Resources", Base.BuildingType.SupplyDepot)
		};
		foreach (var build in builds)
		{
			tutorial.currentStep = build.Item1;
			Click(shopButton);
			Click("Select " + (int)Enum.Parse(typeof(ShopSubMenu.ShopCategories), build.Item2));
			Click("Buy " + (int)build.Item3);

			Assert.Equal(build.Item1 + 3, tutorial.currentStep);
			Assert.True(gui.okCancelParent.activeSelf, build.Item3.ToString());
			Click(gui.okCancelParent.transform.Find("Button - Cancel").gameObject);
		}

		tutorial.currentStep = TutorialStep.OwnBaseAttack1;
		Click(shopButton);
		Assert.NotEqual(InGameGUIController.InGameGUIState.Shop, gui.GetCurrentState());
	}

	[Fact]
	public void TheNameEnteredAtTheNameStepShowsInTheChatLineAndTheTopList()
	{
		tutorial.currentStep = TutorialStep.Name1;
		Click(NextButton);
		GameObject ok = gui.tutorialSubMenu.tutorialStepInfoObject.transform.Find("Button - Ok").gameObject;
		Click(ok);
		Assert.Equal(TutorialStep.Name2, tutorial.currentStep);

		gui.tutorialSubMenu.tutorialStepInfoObject.transform.Find("Input - Name").GetComponent<UIInput>().value = "Zed";
		Click(ok);
		Assert.Equal(TutorialStep.show_logs_and_settings, tutorial.currentStep);
		Assert.Equal("Zed", gui.playerName.text);

		Click(gui.tutorialSubMenu.targetParent.transform.Find("Button - EndTutorial").gameObject);
		Click(gui.chatButton);
		gui.chatSubMenu.targetParent.transform.Find("Input - Message").GetComponent<UIInput>().value = "hi";
		Click(gui.chatSubMenu.targetParent.transform.Find("Button - Send").gameObject);
		UILabel chat = gui.chatSubMenu.targetParent.transform.Find("Label - Messages").GetComponent<UILabel>();
		RunUntil(() => chat.text == "Zed: hi");
		Click(gui.chatSubMenu.targetParent.transform.Find("Button - X").gameObject);
		Click(gui.leaderBoardButton);
		UILabel firstRow = gui.topListSubmenu.topPlayersTab.transform.Find("UIGrid/Position 01/PlayerName").GetComponent<UILabel>();
		RunUntil(() => firstRow.text == "Zed");
	}

	[Fact]
	public void TheLastStepEndsTheTutorialAndShowsTheWholeHud()
	{
		Assert.False(gui.chatButton.activeSelf);
		tutorial.currentStep = TutorialStep.daily_tasks_available;

		Click(NextButton);

		Assert.Equal(TutorialStep.Ended, tutorial.currentStep);
		Assert.Equal(TutorialStatus.Finished, tutorial.tutorialStatus);
		Assert.False(gui.tutorialSubMenu.tutorialStepInfoObject.activeSelf);
		Assert.True(gui.chatButton.activeSelf);
		Assert.True(gui.leaderBoardButton.activeSelf);
		tutorial.GoToNextPhase();
		Assert.Equal(TutorialStep.Ended, tutorial.currentStep);
	}

	// The base's civilians walk in the numbers the HQ level gives; a tapped chicken is scared and
	// counts for the running daily mission and the chicken achievement.
	[Fact]
	public void TheCiviliansWalkTheBaseAndATappedChickenCountsForTheMissionAndTheAchievement()
	{
		byte hqLevel = GVar.Instance.playerBase.GetHQ().level;
		List<CivilianController.CivilianObject> civilians = ControllerHelper.civilianController.civilianList;
		Assert.Equal(GVar.Instance.GetCivilianMaxCount(CivilianController.CivilianType.Officer, hqLevel), civilians.Count(c => c.GetCivilianType() == CivilianController.CivilianType.Officer));
		Assert.Equal(GVar.Instance.GetCivilianMaxCount(CivilianController.CivilianType.Chicken, hqLevel), civilians.Count(c => c.GetCivilianType() == CivilianController.CivilianType.Chicken));
		User user = GVar.Instance.user;
		user.currentDailyMissionTasks = new List<DailyMissionTask> { new DailyMissionTask(DailyMissionType.TapChickens, hqLevel, 5) };
		user.SetNewDailyMissionsStarted();
		int scared = GVar.Instance.achievementAgent.GetAchievementItem(AchievementType.ChickenHIDDEN).GetCurrentCounter();

		Tap(civilians.First(c => c.GetCivilianType() == CivilianController.CivilianType.Chicken).GetCivilianGameObject());

		Assert.Equal(4, user.currentDailyMissionTasks[0].counter);
		Assert.Equal(scared + 1, GVar.Instance.achievementAgent.GetAchievementItem(AchievementType.ChickenHIDDEN).GetCurrentCounter());
		RunUntil(() => CommandsReceived("ChickenTap") == 1);
	}

	// A placed building (the workshop), selected and dragged onto the HQ, can't stand there: the base
	// keeps it where it stood. Dragged on to free ground, it stands there, on the map and in the base.
	[Fact]
	public void APlacedBuildingIsMovedToFreeGroundButNotOntoTheHq()
	{
		BuildingBase workshop = Newest(Base.BuildingType.ConstructionYard);
		int stood = workshop.pos;
		GameObject workshopObject = ControllerHelper.touchClicker.GetBuildingWithId(workshop.id);
		Tap(workshop);

		Program.DragOnMap(workshopObject, GVar.Instance.GetGameObjectNameBuilding(GVar.Instance.playerBase.GetHQ().id));
		Assert.Equal(stood, workshop.pos);

		Program.DragOnMap(workshopObject, "88 48");
		Assert.Equal(48 * HqMap.worldSideSize + 88, workshop.pos);
		Assert.Equal(workshop.id, GVar.Instance.playerMap.GetCurrentMap().GetBuildingIdAt(new Vector2i(89, 49)));
		Assert.Equal(HqMap.BlockType.Empty, GVar.Instance.playerMap.GetCurrentMap().GetBlockTypeAt(new Vector2i(stood % HqMap.worldSideSize, stood / HqMap.worldSideSize)));
	}

	[Fact]
	public void TheEndTutorialButtonEndsItAtOnceAndTellsTheServer()
	{
		Click(gui.tutorialSubMenu.targetParent.transform.Find("Button - EndTutorial").gameObject);

		Assert.Equal(TutorialStatus.Finished, tutorial.tutorialStatus);
		Assert.Equal(TutorialStep.Ended, tutorial.currentStep);
		Assert.False(gui.tutorialSubMenu.targetParent.activeSelf);
		Assert.True(gui.chatButton.activeSelf);
		RunUntil(() => CommandsReceived("DebugEndTutorial") == 1);
	}
}
