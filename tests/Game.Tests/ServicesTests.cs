using System;
using System.IO;
using UnityEngine;
using Xunit;

// The player's save, the replay of a battle and the touches on the map, run through the game's own
// code on the engine stand-in.
public class ServicesTests : IDisposable
{
	private readonly string saveFolder;

	public ServicesTests()
	{
		StandInEngine.Reset();
		GVar.Clean();
		GVar.Instance.LoadCsvAndForceInit();
		GVar.Instance.SetTime(new DateTime(2015, 3, 1, 10, 0, 0, DateTimeKind.Utc));
		saveFolder = Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveFolder);
		GVar.Instance.saveSystem.platformSavePath = saveFolder + "/";
	}

	public void Dispose()
	{
		StandInEngine.Reset();
		GVar.Clean();
		Directory.Delete(saveFolder, true);
	}

	// ---- The save ----

	private static Base BuildBase(GVar gVar)
	{
		Base playerBase = gVar.playerBase;
		playerBase.AddBuildingImmediately(Base.BuildingType.HQ);
		playerBase.SetLatestBuildingPos(new Vector2i(40, 41));
		playerBase.AddBuildingImmediately(Base.BuildingType.Tesla);
		((Tesla)playerBase.GetLatestAddedBuilding()).loadedAmount = 7;
		playerBase.AddBuilding(Base.BuildingType.Barracks).buildingCompletedTime = new DateTime(2015, 3, 1, 12, 0, 0, DateTimeKind.Utc);
		playerBase.AddDestroyable(DestroyableBase.DestroyableType.Rock01, 5, new Vector2i(3, -4));
		playerBase.baseUnits.Add(new Rifleman(1, playerBase.GetHQ().id, 1));
		playerBase.unitSlots.Add(new Base.UnitSlot(1));
		playerBase.unitSlots[0].unitType = UnitBase.UnitType.Rifleman;
		playerBase.unitSlots[0].ids.Add(1);
		playerBase.terrainType = Base.TerrainType.Snow;

		ReplayObject replay = new ReplayObject(false);
		replay.NewCommand(12, ReplayObject.ReplayCommandType.Deploy, new ReplayObject.ReplayCommandParameters(new Vector2i(9, 8), 1));
		playerBase.SaveReplayObject(replay);

		gVar.user.name = "Anna";
		gVar.user.coins = 1234;
		return playerBase;
	}

	[Fact]
	public void SaveWrittenAndLoadedBackGivesTheSameBase()
	{
		Base saved = BuildBase(GVar.Instance);
		GVar.Instance.saveSystem.Save(false);

		GVar.Instance.user = new User();
		GVar.Instance.playerBase = new Base();
		Assert.True(GVar.Instance.saveSystem.Load(null, false));

		Base loaded = GVar.Instance.playerBase;
		Assert.NotSame(saved, loaded);
		Assert.Equal("Anna", GVar.Instance.user.name);
		Assert.Equal(1234, GVar.Instance.user.coins);
		Assert.Equal(saved.baseBuildings.Count, loaded.baseBuildings.Count);
		for (int i = 0; i < saved.baseBuildings.Count; i++)
		{
			Assert.Equal(saved.baseBuildings[i].GetType(), loaded.baseBuildings[i].GetType());
			Assert.Equal(saved.baseBuildings[i].id, loaded.baseBuildings[i].id);
			Assert.Equal(saved.baseBuildings[i].buildingType, loaded.baseBuildings[i].buildingType);
			Assert.Equal(saved.baseBuildings[i].pos, loaded.baseBuildings[i].pos);
			Assert.Equal(saved.baseBuildings[i].buildingCompletedTime, loaded.baseBuildings[i].buildingCompletedTime);
			Assert.Equal(saved.baseBuildings[i].IsBuildingUnderWork(), loaded.baseBuildings[i].IsBuildingUnderWork());
		}
		Assert.Equal(7, ((Tesla)loaded.baseBuildings[1]).loadedAmount);
		Assert.Equal(new Vector2i(51, 44), loaded.GetDestroyableWithId(5).GetMapPosition());
		Assert.IsType<Rifleman>(loaded.baseUnits[0]);
		Assert.Equal(UnitBase.UnitType.Rifleman, loaded.unitSlots[0].unitType);
		Assert.Equal(new[] { 1 }, loaded.unitSlots[0].ids.ToArray());
		Assert.Equal(Base.TerrainType.Snow, loaded.terrainType);
		ReplayObject loadedReplay = loaded.GetReplayObject(0);
		Assert.Equal(ReplayObject.ReplayCommandType.Deploy, loadedReplay.replayCommands[0].commandType);
		Assert.Equal(new Vector2i(9, 8), loadedReplay.replayCommands[0].commandParameters.GetDeployMapposition());
		Assert.Equal(1, loadedReplay.replayCommands[0].commandParameters.GetDeploySlotNumber());
	}

	[Fact]
	public void SaveSlotsKeepTheOwnBaseAndTheOtherBaseApart()
	{
		BuildBase(GVar.Instance);
		SaveSystem saveSystem = GVar.Instance.saveSystem;
		saveSystem.Save(false);
		GVar.Instance.enemyBase.AddBuildingImmediately(Base.BuildingType.Bunker);
		saveSystem.SetCurrentSaveSlotNumber(2);
		saveSystem.Save(true);

		saveSystem.SetCurrentSaveSlotNumber(1);
		Assert.True(saveSystem.Load(null, true));
		Assert.Equal(Base.BuildingType.HQ, GVar.Instance.enemyBase.baseBuildings[0].buildingType);

		saveSystem.SetCurrentSaveSlotNumber(2);
		Assert.True(saveSystem.Load(null, false));
		Assert.Equal(Base.BuildingType.Bunker, GVar.Instance.playerBase.baseBuildings[0].buildingType);

		saveSystem.SetCurrentSaveSlotNumber(3);
		Assert.False(saveSystem.Load(null, false));
	}

	[Fact]
	public void ServerBytesOfTheOtherBaseLoadIntoTheEnemyAndEmptyBytesStartANewPlayer()
	{
		User otherUser = new User();
		otherUser.name = "Bert";
		Base otherBase = new Base();
		otherBase.AddBuildingImmediately(Base.BuildingType.Mortar);
		byte[] serverBytes = SaveSystem.ToBytes(otherUser, otherBase);

		Assert.True(GVar.Instance.saveSystem.Load(serverBytes, true));
		Assert.Equal("Bert", GVar.Instance.enemyUser.name);
		Assert.Equal(Base.BuildingType.Mortar, GVar.Instance.enemyBase.baseBuildings[0].buildingType);
		Assert.Empty(GVar.Instance.playerBase.baseBuildings);
		Assert.False(GVar.Instance.doCleanStart);

		Assert.False(GVar.Instance.saveSystem.Load(new byte[0], false));
		Assert.True(GVar.Instance.doCleanStart);

		Assert.Throws<InvalidDataException>(() => GVar.Instance.saveSystem.Load(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, false));
	}

	// ---- The replay ----

	private static T AddToScene<T>(string name) where T : MonoBehaviour
	{
		return new GameObject(name).AddComponent<T>();
	}

	[Fact]
	public void ReplayRecordedFromCommandsPlaysBackTheSameCommands()
	{
		GVar.Instance.goingToBattle = true;
		GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.EnemyHq);
		AddToScene<Replay>("Replay");
		TouchClicker touchClicker = AddToScene<TouchClicker>("TouchClicker");
		ControllerHelper.Init();

		ReplayObject recorded = new ReplayObject(false);
		ControllerHelper.replay.StartRecording(recorded);
		touchClicker.SetCurrentUnitSlotNumber(2);
		StandInEngine.RunFrame();
		touchClicker.SetIsUnitSlotSelectedByDoubleClick(true);
		StandInEngine.RunFrame();
		touchClicker.SetCurrentUnitSlotNumbers(new[] { 1, 3 });
		touchClicker.SetIsUnitSlotSelectedByMultiSelecting(true);
		// Once the battle runs it checks itself every 250 fixed frames; the check closes the recording.
		GVar.Instance.battleController.currentBattleState = BattleController.BattleState.Started;
		StandInEngine.RunSeconds(5.1f);

		Assert.Equal(new[]
		{
			ReplayObject.ReplayCommandType.SetCurrentUnitSlotNumber,
			ReplayObject.ReplayCommandType.SetIsUnitSlotSelectedByDoubleClick,
			ReplayObject.ReplayCommandType.SetCurrentUnitSlotNumbers,
			ReplayObject.ReplayCommandType.SetIsUnitSlotSelectedByMultiSelect,
			ReplayObject.ReplayCommandType.ValidityCheck
		}, recorded.replayCommands.ConvertAll(c => c.commandType).ToArray());
		Assert.True(recorded.replayCommands[1].fixedFrameNumber > recorded.replayCommands[0].fixedFrameNumber);

		StandInEngine.Reset();
		GVar.Instance.goingToBattle = false;
		GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.ReplayHq);
		AddToScene<Replay>("Replay");
		TouchClicker playedBack = AddToScene<TouchClicker>("TouchClicker");
		ControllerHelper.Init();
		ControllerHelper.replay.StartReplay(recorded);
		StandInEngine.RunSeconds(1f);

		Assert.Equal(2, playedBack.GetCurrentUnitSlotNumber());
		Assert.True(playedBack.IsUnitSlotSelectedByDoubleClick());
		Assert.Equal(new[] { 1, 3 }, playedBack.GetCurrentUnitSlotNumbers());
		Assert.True(playedBack.IsUnitSelectedByMultiSelecting());
		Assert.Equal(5, recorded.replayCommands.Count);
	}

	// ---- Touches on the map ----

	private const int buildingId = 100;

	// The own base with an HQ (10 x 10 cells) whose corner is the cell (40, 40), seen from straight
	// above by the game camera, with the GUI and the touch input of the game scene.
	private GameObject SetUpOwnBase()
	{
		GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.OurHq);
		Base playerBase = GVar.Instance.playerBase;
		playerBase.AddBuildingImmediately(Base.BuildingType.HQ);
		int id = playerBase.GetIdOfLatestAddedBuilding();
		Assert.Equal(buildingId, id);
		playerBase.SetBuildingPos(id, new Vector2i(40, 40));
		GVar.Instance.playerMap.GetCurrentMap().SetBuilding(new Vector2i(40, 40), 10, id);
		GVar.Instance.playerMap.GetCurrentMap().SetBlockage(60, 40, 4, 7);

		StandInEngine.RegisterScene("TouchTest", 0, delegate
		{
			HudTests.AddGameCamera();
			new GameObject("GUIController").AddComponent<InGameGUIController>();
			new GameObject("TouchClicker").AddComponent<TouchClicker>();
		});
		StandInEngine.LoadScene("TouchTest");
		ControllerHelper.Init();

		GameObject building = new GameObject(GVar.Instance.GetGameObjectNameBuilding(id));
		building.transform.position = Positioner.GetBuildingPlanePosition(new Vector2i(40, 40), Base.BuildingType.HQ);
		ControllerHelper.touchClicker.AddBuilding(building, id);
		return building;
	}

	private static Vector2 ScreenPointOfCell(int x, int y)
	{
		Vector3 screen = ControllerHelper.mainCamera.WorldToScreenPoint(Positioner.GetWorldCoordinateFromMapPosition(new Vector2i(x, y)) + new Vector3(0.5f, 0f, 0.5f));
		return new Vector2(screen.x, screen.y);
	}

	private static void Tap(int x, int y)
	{
		StandInEngine.Mouse(ScreenPointOfCell(x, y));
		StandInEngine.MouseButton(0, true);
		StandInEngine.RunFrame();
		StandInEngine.MouseButton(0, false);
		StandInEngine.RunFrame();
	}

	private static void Drag(int fromX, int fromY, int toX, int toY)
	{
		StandInEngine.Mouse(ScreenPointOfCell(fromX, fromY));
		StandInEngine.MouseButton(0, true);
		StandInEngine.RunFrame();
		StandInEngine.Mouse(ScreenPointOfCell(toX, toY));
		StandInEngine.RunFrame();
		StandInEngine.MouseButton(0, false);
		StandInEngine.RunFrame();
	}

	[Fact]
	public void TouchingABuildingsCellSelectsThatBuilding()
	{
		SetUpOwnBase();
		TouchClicker touchClicker = ControllerHelper.touchClicker;

		Tap(45, 43);

		Assert.Equal(TouchClicker.SelectedType.Building, touchClicker.GetLastHitType());
		Assert.Equal(buildingId, touchClicker.GetLastClickedBuilding().id);
		Assert.Equal(buildingId, touchClicker.GetSelectedBuildingId());
		Assert.Equal(TouchClicker.SelectMode.BuildingSelected, touchClicker.GetCurrentSelectMode());

		Tap(20, 20);

		Assert.Equal(TouchClicker.SelectedType.NONE, touchClicker.GetLastHitType());
		Assert.Null(touchClicker.GetLastClickedBuilding());
		Assert.Equal(-1, touchClicker.GetSelectedBuildingId());
	}

	[Fact]
	public void SelectedBuildingDraggedOntoFreeGroundMovesThereAndOntoAnObstacleGoesBack()
	{
		GameObject building = SetUpOwnBase();
		TouchClicker touchClicker = ControllerHelper.touchClicker;
		HqMap map = GVar.Instance.playerMap.GetCurrentMap();
		Tap(41, 41);

		Drag(41, 41, 21, 31);

		Assert.Equal(TouchClicker.SelectMode.BuildingSelected, touchClicker.GetCurrentSelectMode());
		Assert.Equal(buildingId, map.GetBuildingIdAt(new Vector2i(20, 30)));
		Assert.Equal(-1, map.GetBuildingIdAt(new Vector2i(45, 45)));
		BuildingBase hq = GVar.Instance.playerBase.GetBuildingWithId(buildingId);
		Assert.Equal(30 * HqMap.worldSideSize + 20, hq.pos);
		Assert.Equal(Positioner.GetBuildingPlanePosition(new Vector2i(20, 30), Base.BuildingType.HQ), building.transform.position);

		// The obstacle at (60, 40) is under the new place: the building waits there in red.
		Drag(21, 31, 56, 36);

		Assert.Equal(TouchClicker.SelectMode.BuildingMove, touchClicker.GetCurrentSelectMode());
		Assert.False(touchClicker.IsSelectedBuildingInGreen());
		Assert.Equal(buildingId, map.GetBuildingIdAt(new Vector2i(20, 30)));

		touchClicker.ResetBuildingPositionIfBuildingIsSelected();

		Assert.Equal(TouchClicker.SelectMode.BuildingSelected, touchClicker.GetCurrentSelectMode());
		Assert.Equal(Positioner.GetBuildingPlanePosition(new Vector2i(20, 30), Base.BuildingType.HQ), building.transform.position);
		Assert.Equal(30 * HqMap.worldSideSize + 20, hq.pos);
	}

	[Fact]
	public void BuildingRulesPriceTimeAndTurnTheWayTheGameCountsThem()
	{
		// A build time as the balancing tables write it, and the medals that finish it.
		Assert.Equal(95415, StringHelper.ParseTimeInSecondFrom("1d 2h 30m 15s"));
		Assert.Equal(90, StringHelper.ParseTimeInSecondFrom("90"));
		Assert.Equal(0, Functions.CalculateTimeToMedals(0));
		Assert.Equal(1, Functions.CalculateTimeToMedals(1));
		Assert.Equal(20, Functions.CalculateTimeToMedals(3600));
		Assert.True(Functions.CalculateResourcesToMedals(5000) < Functions.CalculateResourcesToMedals(50000));
		Assert.Equal("-1 234 567", StringHelper.GetSpaceToResourceAmount(-1234567));

		// Boosted production counts only the part of the harvest period the boost covered.
		DateTime start = new DateTime(2015, 1, 1, 10, 0, 0);
		Assert.Equal(1800.0, TimeHelper.InclusiveSeconds(start, start.AddHours(1), start.AddMinutes(30), start.AddHours(5)));
		Assert.Equal(0.0, TimeHelper.InclusiveSeconds(start, start.AddHours(1), start.AddHours(2), start.AddHours(3)));

		// Units turn one step at a time, the shorter way round.
		Assert.Equal(PeopleController.Direction.NNW, Functions.GetNewRotatedDirection(PeopleController.Direction.W, PeopleController.Direction.N));
		Assert.Equal(PeopleController.Direction.NNE, Functions.GetNewRotatedDirection(PeopleController.Direction.E, PeopleController.Direction.N));
	}
}
