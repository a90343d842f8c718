using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static GameStart;

// The people, building and sound controllers in the game scene: the game started as the host starts
// it, for a player past the tutorial with trained riflemen, who attacks from the find-match menu
// another player the server holds, whose base (a new player's, with a sniper tower beside the HQ)
// was built with the game's own code.
public class ControllersTests : IDisposable
{
	private readonly GameStart game = new GameStart();
	private InGameGUIController gui;

	public void Dispose()
	{
		game.Dispose();
	}

	// The rival's base, saved as the server hands it out; its tower's corner cell.
	private Vector2i StoreRival()
	{
		GVar.Clean();
		GVar.Instance.LoadCsvAndForceInit();
		GVar.Instance.InitNewGame();
		Base rivalBase = GVar.Instance.playerBase;
		Vector2i tower = GVar.Instance.playerMap.GetCurrentMap().FindNearestSuitablePositionOfLocation(new Vector2i(40, 50), GVar.Instance.GetBuildingSize(Base.BuildingType.SniperTower));
		rivalBase.AddBuildingImmediately(Base.BuildingType.SniperTower);
		rivalBase.SetLatestBuildingPos(tower);
		GVar.Instance.user.name = "Rival";
		lock (game.server.store)
		{
			game.server.store.Create(0, 0, "Rival").saveData = SaveSystem.ToBytes(GVar.Instance.user, rivalBase);
		}
		GVar.Clean();
		return tower;
	}

	// Slots of riflemen trained in a barracks (their training time passed), then the attack on the rival.
	private void AttackWithRiflemen(int slots)
	{
		gui = game.LoadPastTheTutorial();
		Base own = GVar.Instance.playerBase;
		GVar.Instance.user.supplies = 100000;
		BuildingBase barracks = AddFinishedBuilding(Base.BuildingType.Barracks);
		for (int i = 0; i < slots; i++)
		{
			Assert.Equal(ActionResult.Ok, own.AddUnitToTraining(UnitBase.UnitType.Rifleman, barracks));
			own.unitSlots[i].trainingCompletedTime = GVar.Instance.timestamp;
		}
		own.CheckIfTrainingIsDoneAndUpdateIfNeeded(GVar.Instance.timestamp);

		Click(gui.battleButton.transform);
		Click(gui.findMatchSubMenu.targetParent.transform.Find("Button - FindOpponent"));
		Assert.True(Run(() => GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq && GVar.Instance.battleController.IsStartBattlePlanningDone(), 60f));
		gui = ControllerHelper.inGameGUIController;
		Assert.Equal("Rival", GVar.Instance.enemyUser.name);
	}

	// The slot's units set down on the cell.
	private PeopleController.UnitObject[] Deploy(int slot, Vector2i cell)
	{
		Click(gui.battleSubMenu.targetParent.transform.Find("Slots/Slot " + slot));
		Tap(cell);
		int[] ids = GVar.Instance.playerBase.GetUnitIdsFromSlot(slot);
		return ControllerHelper.peopleController.unitList.Where(u => ids.Contains(u.unitUnitBase.id)).ToArray();
	}

	[Fact]
	public void ADefensiveBuildingShootsTheUnitsInItsRangeUntilTheyDie()
	{
		Vector2i tower = StoreRival();
		AttackWithRiflemen(1);

		PeopleController.UnitObject[] units = Deploy(1, new Vector2i(tower.x - 5, tower.y));
		Assert.NotEmpty(units);
		Tap(new Vector2i(tower.x + 1, tower.y + 1));
		Assert.Equal(BattleController.BattleState.Started, GVar.Instance.battleController.currentBattleState);

		Assert.True(Run(() => units.Any(u => u.GetUnitState() == PeopleController.UnitObject.UnitState.Dead), 30f));
		Assert.True(GVar.Instance.playerBase.GetUnitIdsFromSlot(1).Length < units.Length);
	}

	[Fact]
	public void SpeedCardMakesTheUnitsInItsAreaMoveFasterAndNoOthers()
	{
		StoreRival();
		AttackWithRiflemen(2);
		PeopleController.UnitObject covered = Deploy(1, new Vector2i(10, 10))[0];
		PeopleController.UnitObject other = Deploy(2, new Vector2i(10, 80))[0];
		ControllerHelper.peopleController.SpeedUnitsInArea(covered.GetUnitGameObject().transform.position, GVar.Instance.GetBattleCardAreaRadius(BattleCardBase.CardType.Speed), BattleCardBase.CardType.Speed);

		Vector3 coveredStart = covered.GetUnitGameObject().transform.position;
		Vector3 otherStart = other.GetUnitGameObject().transform.position;
		foreach (PeopleController.UnitObject unit in new[] { covered, other })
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
		game.LoadPastTheTutorial();

		float length = ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.LevelUp);

		AudioSource source = StandInEngine.FindPath("One shot audio").GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Equal("levelUp", source.clip.name);
		Assert.Equal(source.clip.length, length);
		Assert.Equal(0f, ControllerHelper.soundManager.PlaySFX(SoundManager.SoundType.Win));
	}
}
