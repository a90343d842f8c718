using System;
using UnityEngine;
using Xunit;

// The building, people and sound controllers in the game scene: buildings put into the scene as
// ResourceGUI does, units deployed from the player's unit slot as PeopleController deploys them,
// and battles fought by the controllers' own frame updates.
public class ControllersTests : IDisposable
{
	public ControllersTests()
	{
		StandInEngine.Reset();
		SourceResources.Use();
		GVar.Clean();
		GVar.Instance.LoadCsvAndForceInit();
		GVar.Instance.loadFromNet = false;
		GVar.Instance.InitNewGame();
		GVar.Instance.user.tutorial.tutorialStatus = TutorialStatus.Finished;
	}

	public void Dispose()
	{
		StandInEngine.Reset();
	}

	private void LoadGameScene()
	{
		StandInEngine.RegisterScene("Game", 0, delegate
		{
			GameObject cameraObject = new GameObject("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.transform.position = new Vector3(0f, 30f, 0f);
			cameraObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			cameraObject.AddComponent<Camera>();
			HudTests.AddGuiRoot();
			new GameObject("GUIController").AddComponent<InGameGUIController>();
			new GameObject("TouchClicker").AddComponent<TouchClicker>();
			new GameObject("BuildingController").AddComponent<BuildingController>();
			new GameObject("PeopleController").AddComponent<PeopleController>();
			new GameObject("ProjectileController").AddComponent<ProjectileController>();
			new GameObject("ParticleManager").AddComponent<ParticleManager>();
			new GameObject("SoundManager").AddComponent<SoundManager>();
			new GameObject("ResourceGUI").AddComponent<ResourceGUI>().enabled = false;
		});
		StandInEngine.LoadScene("Game");
		StandInEngine.RunFrame();
		ControllerHelper.Init();
	}

	// An enemy base that holds its HQ (in a far corner) and what the test builds.
	private void EnterEnemyBase()
	{
		GVar.Instance.playerMap.ChangeMapModeTo(PlayerMap.MapMode.EnemyHq);
		GVar.Instance.playerMap.InitCurrentMap(GVar.worldDimension);
		GVar.Instance.enemyBase.FirstTimeInit();
		LoadGameScene();
		ControllerHelper.buildingController.InitBattleRandom(1);
		ControllerHelper.peopleController.InitBattleRandom(2);
		ControllerHelper.projectileController.InitBattleRandom(3);
		PeopleController.InitEnemyUnitsBattleRandomForSeedRandom(4);
		AddBuilding(GVar.Instance.enemyBase, Base.BuildingType.HQ, 80, 80);
	}

	// The battle against the enemy base's buildings starts now.
	private static void StartBattle()
	{
		GVar.Instance.battleController.InitEnemy(GVar.Instance.timestamp);
		GVar.Instance.battleController.StartBattle();
		ControllerHelper.buildingController.InitBuildingObjectsBattleRandom();
	}

	private static BuildingBase AddBuilding(Base currentBase, Base.BuildingType buildingType, int x, int y)
	{
		currentBase.AddBuildingImmediately(buildingType);
		BuildingBase building = currentBase.GetLatestAddedBuilding();
		currentBase.SetBuildingPos(building.id, new Vector2i(x, y));
		ControllerHelper.resourceGUI.AddBuildingToScene(building);
		return building;
	}

	private static BuildingController.BuildingObject BuildingObjectOf(BuildingBase building)
	{
		return ControllerHelper.buildingController.buildingList.Find(b => b.GetBuildingBase().id == building.id);
	}

	// Riflemen of one of the player's unit slots (ids 500 + 10 * slot + i), deployed on the cell.
	private static PeopleController.UnitObject[] DeployRiflemen(int slotNumber, int count, int x, int y)
	{
		Base playerBase = GVar.Instance.playerBase;
		playerBase.AddEmptyUnitSlotsIfNeeded();
		Base.UnitSlot slot = playerBase.unitSlots[slotNumber - 1];
		slot.unitType = UnitBase.UnitType.Rifleman;
		int first = ControllerHelper.peopleController.unitList.Count;
		for (int i = 0; i < count; i++)
		{
			Rifleman rifleman = new Rifleman(500 + 10 * slotNumber + i, 0, slotNumber);
			playerBase.baseUnits.Add(rifleman);
			slot.ids.Add(rifleman.id);
			ControllerHelper.peopleController.AddUnit(rifleman, null, -1, false, slotNumber, new Vector2i(x, y));
		}
		return ControllerHelper.peopleController.unitList.GetRange(first, count).ToArray();
	}

	[Fact]
	public void BuildingPutIntoTheSceneGetsItsObjectHarvestButtonAndTouchArea()
	{
		LoadGameScene();
		BuildingBase oilWell = AddBuilding(GVar.Instance.playerBase, Base.BuildingType.OilWell, 20, 20);
		BuildingBase tower = AddBuilding(GVar.Instance.playerBase, Base.BuildingType.SniperTower, 30, 20);

		BuildingController.BuildingObject oilWellObject = BuildingObjectOf(oilWell);
		Assert.NotNull(oilWellObject);
		Assert.Equal(GVar.Instance.GetGameObjectNameBuilding(oilWell.id), oilWellObject.GetBuildingGameObject().name);
		Assert.Same(oilWellObject.GetBuildingGameObject(), ControllerHelper.touchClicker.GetBuildingWithId(oilWell.id));
		Assert.False(oilWellObject.IsDefensiveBuilding());
		Assert.True(BuildingObjectOf(tower).IsDefensiveBuilding());
		Assert.NotNull(StandInEngine.FindPath("HarvestButton" + oilWell.id));
		Assert.Null(StandInEngine.FindPath("HarvestButton" + tower.id));
	}

	[Fact]
	public void DefensiveBuildingShootsAUnitInRangeUntilItDies()
	{
		EnterEnemyBase();
		AddBuilding(GVar.Instance.enemyBase, Base.BuildingType.SniperTower, 40, 40);
		StartBattle();
		PeopleController.UnitObject unit = DeployRiflemen(1, 1, 52, 42)[0];
		PeopleController.UnitObject farUnit = DeployRiflemen(2, 1, 90, 90)[0];
		unit.SetNewHealthToUnit(1f);
		farUnit.SetNewHealthToUnit(1f);

		StandInEngine.RunSeconds(10f);

		Assert.Equal(PeopleController.UnitObject.UnitState.Dead, unit.GetUnitState());
		Assert.NotEqual(PeopleController.UnitObject.UnitState.Dead, farUnit.GetUnitState());
		Assert.Empty(GVar.Instance.playerBase.GetUnitIdsFromSlot(1));
	}

	[Fact]
	public void UnitAttackingABuildingTakesItsHealth()
	{
		EnterEnemyBase();
		BuildingBase vault = AddBuilding(GVar.Instance.enemyBase, Base.BuildingType.Vault, 40, 40);
		StartBattle();
		PeopleController.UnitObject unit = DeployRiflemen(1, 1, 47, 41)[0];
		float healthBefore = vault.battleStats.GetHealth();

		unit.SetShootingTarget(BuildingObjectOf(vault).GetBuildingGameObject(), vault, true);
		unit.SetProgress(1f);
		StandInEngine.RunSeconds(10f);

		Assert.True(vault.battleStats.GetHealth() < healthBefore);
		Assert.NotNull(StandInEngine.FindPath("Building_Bar" + vault.id));
	}

	[Fact]
	public void SpeedCardMakesTheUnitsInItsAreaMoveFasterAndNoOthers()
	{
		EnterEnemyBase();
		StartBattle();
		PeopleController.UnitObject covered = DeployRiflemen(1, 1, 20, 20)[0];
		PeopleController.UnitObject other = DeployRiflemen(2, 1, 20, 60)[0];
		PeopleController.UnitObject[] units = { covered, other };
		ControllerHelper.peopleController.SpeedUnitsInArea(covered.GetUnitGameObject().transform.position, 3f, BattleCardBase.CardType.Speed);

		Vector3 coveredStart = covered.GetUnitGameObject().transform.position;
		Vector3 otherStart = other.GetUnitGameObject().transform.position;
		foreach (PeopleController.UnitObject unit in units)
		{
			Vector3 start = unit.GetUnitGameObject().transform.position;
			unit.SetStart(new Vector2(start.x, start.z));
			unit.SetDestination(new Vector2(start.x + 30f, start.z));
			unit.SetProgress(0f);
			unit.SetUnitState(PeopleController.UnitObject.UnitState.Move);
		}
		StandInEngine.RunSeconds(1f);

		float coveredDistance = Vector3.Distance(coveredStart, covered.GetUnitGameObject().transform.position);
		float otherDistance = Vector3.Distance(otherStart, other.GetUnitGameObject().transform.position);
		float bonus = GVar.Instance.GetBattleCardEffectValue(BattleCardBase.CardType.Speed, GVar.Instance.GetPlayerBase().GetBattleCardLevel(BattleCardBase.CardType.Speed));
		Assert.True(otherDistance > 0f);
		Assert.Equal(otherDistance * (1f + bonus), coveredDistance, 2);
	}

	[Fact]
	public void PlayingASoundEffectPlaysItsClip()
	{
		LoadGameScene();
		StandInEngine.RunSeconds(0.5f);

		float length = ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.LevelUp);

		AudioSource source = StandInEngine.FindPath("One shot audio").GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Equal("levelUp", source.clip.name);
		Assert.Equal(source.clip.length, length);
		Assert.Equal(0f, ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.Win));
	}
}
