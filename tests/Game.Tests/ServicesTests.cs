using System;
using System.IO;
using UnityEngine;
using Xunit;

// The player's save (SaveSystem), run through the game's own code.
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
}
