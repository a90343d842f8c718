using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The battle job from the player's own base: the game started as the host starts it, against the
// server stand-in run as its own program (it builds opponents with the game's GVar, which must not
// share this process's GVar). The player has ended the tutorial and trained a slot of units.
public class BattleTests : IDisposable
{
	private readonly string folder = Path.Combine(Path.GetTempPath(), "battle-test-" + Guid.NewGuid());
	private const long RivalId = 7;
	private readonly Process server;
	private InGameGUIController gui;

	public BattleTests()
	{
		// Another player the server stand-in holds (with no save yet): the opponent it hands out.
		Directory.CreateDirectory(Path.Combine(folder, "server", "players"));
		File.WriteAllText(Path.Combine(folder, "server", "players", RivalId + ".json"), "{\"userId\": " + RivalId + ", \"name\": \"Rival\"}");
		server = StartServer(Path.Combine(folder, "server"));
		// xUnit disposes nothing whose constructor failed: the server stand-in must not outlive it.
		try
		{
			StandInEngine.Reset();
			StandInEngine.PersistentDataPath = folder;
			GameScenes.Register();
			PlayerPrefs.SetInt("AgeGateValue", 1);
			StandInEngine.LoadFirstScene();
			Assert.True(StandInEngine.RunUntil(Program.IsInOwnBase, 120f));
			gui = ControllerHelper.inGameGUIController;
			gui.EndTutorialButtonClicked();

			// A slot of units trained in a barracks (a new player's start pays for it).
			Base own = GVar.Instance.playerBase;
			own.AddBuildingImmediately(Base.BuildingType.Barracks);
			BuildingBase barracks = own.GetLatestAddedBuilding();
			ControllerHelper.resourceGUI.AddBuildingToScene(barracks);
			Assert.Equal(ActionResult.Ok, own.AddUnitToTraining(UnitBase.UnitType.Rifleman, barracks));
			own.unitSlots[0].trainingCompletedTime = GVar.Instance.timestamp;
			own.CheckIfTrainingIsDoneAndUpdateIfNeeded(GVar.Instance.timestamp);
			StandInEngine.RunSeconds(1f);
		}
		catch
		{
			Dispose();
			throw;
		}
	}

	public void Dispose()
	{
		NetClient.Reset();
		server.Kill();
		server.WaitForExit();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		StandInEngine.Reset();
		Directory.Delete(folder, true);
	}

	// The server stand-in as its own program on a free port of this machine.
	private static Process StartServer(string dataFolder)
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\"");
		info.UseShellExecute = false;
		info.RedirectStandardOutput = true;
		info.Environment["GAME_SERVER_PORT"] = port.ToString();
		info.Environment["GAME_SERVER_DATA"] = dataFolder;
		ManualResetEventSlim listening = new ManualResetEventSlim();
		Process process = Process.Start(info);
		process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.Contains("listening")) listening.Set(); };
		process.BeginOutputReadLine();
		Assert.True(listening.Wait(TimeSpan.FromSeconds(30)), "the server stand-in did not start");
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + port);
		return process;
	}

	// What the server stand-in holds for this player (it saves after every frame it handles).
	private PlayerRecord ServerRecord()
	{
		string file = Path.Combine(folder, "server", "players", GVar.Instance.userId + ".json");
		for (int attempt = 0; ; attempt++)
		{
			try
			{
				return JsonSerializer.Deserialize<PlayerRecord>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
			}
			catch (Exception) when (attempt < 20)
			{
				Thread.Sleep(50);
			}
		}
	}

	// Frames at the device's pace until the server stand-in's answers have come.
	private static bool RunUntilInRealTime(Func<bool> condition, float seconds)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end) return false;
			StandInEngine.RunFrame();
			Thread.Sleep(30);
		}
		return true;
	}

	private void AttackFromTheFindMatchMenu()
	{
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.FindMatch);
		StandInEngine.RunSeconds(1f);
		gui.findMatchSubMenu.FindOpponentButtonClicked();
		Assert.True(StandInEngine.RunUntil(() => GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq
			&& GVar.Instance.battleController.IsStartBattlePlanningDone(), 60f));
		gui = ControllerHelper.inGameGUIController;
		// The scene's camera looks straight down on the map, so a tap lands on the cell under it.
		Camera camera = ControllerHelper.mainCamera;
		camera.transform.position = new Vector3(0f, 30f, 0f);
		camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		camera.orthographic = true;
		camera.orthographicSize = 48f;
	}

	private static Vector3 Centre(BuildingBase building)
	{
		float size = GVar.Instance.GetBuildingSize(building.buildingType);
		return ControllerHelper.buildingController.GetBuildingGameObject(building.id).transform.position + new Vector3(size / 2f, 0f, size / 2f);
	}

	private static void PointAt(Vector3 worldPoint)
	{
		Vector3 screen = ControllerHelper.mainCamera.WorldToScreenPoint(worldPoint);
		StandInEngine.Mouse(new Vector2(screen.x, screen.y));
	}

	private static void Tap(Vector3 worldPoint)
	{
		PointAt(worldPoint);
		StandInEngine.MouseButton(0, true);
		StandInEngine.RunFrame();
		StandInEngine.MouseButton(0, false);
		StandInEngine.RunFrame();
	}

	// Slot 1 chosen in the battle menu, its units set down beside the HQ and sent at it.
	private BuildingBase DeployAndAttackTheHq()
	{
		BuildingBase hq = GVar.Instance.enemyBase.GetHQ();
		gui.battleSubMenu.BattleSlotClicked(gui.battleSubMenu.targetParent.transform.Find("Slots/Slot 1").gameObject);
		Tap(Centre(hq) + new Vector3(GVar.Instance.GetBuildingSize(Base.BuildingType.HQ), 0f, 0f));
		Tap(Centre(hq));
		return hq;
	}

	[Fact]
	public void FindOpponentLoadsAnOpponentsBaseFromTheServer()
	{
		int coinsBefore = GVar.Instance.user.coins;

		AttackFromTheFindMatchMenu();

		Assert.Equal(coinsBefore - GVar.Instance.GetPriceOfFindNextEnemy(), GVar.Instance.user.coins);
		Assert.Equal("Rival", GVar.Instance.enemyUser.name);
		Assert.NotNull(GVar.Instance.enemyBase.GetHQ());
		Assert.NotNull(ControllerHelper.buildingController.GetBuildingGameObject(GVar.Instance.enemyBase.GetHQ().id));
		Assert.Equal(BattleController.BattleState.Planning, GVar.Instance.battleController.currentBattleState);
		Assert.Equal(TutorialStatus.Finished, GVar.Instance.user.tutorial.tutorialStatus);
		int loot = GVar.Instance.battleController.GetTotalPossibleCoinsAmount();
		Assert.True(loot > 0);
		Assert.Contains(StringHelper.GetSpaceToResourceAmount(loot), gui.battleSubMenu.targetParent.transform.Find("Label - AvailableLoot").GetComponent<UILabel>().text);
		Assert.True(gui.battleSubMenu.targetParent.transform.Find("Slots/Slot 1").gameObject.activeSelf);
		Assert.False(gui.battleSubMenu.targetParent.transform.Find("Slots/Slot 8").gameObject.activeSelf);
		// The SoundManager kept from the splash is the only one after the second base load.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SoundManager>());
	}

	[Fact]
	public void ABattleEndedWhilePlanningShowsTheRankChangeItApplied()
	{
		AttackFromTheFindMatchMenu();
		int defenderRank = GVar.Instance.enemyUser.battleRank;

		gui.battleSubMenu.EndBattleButtonClicked();
		StandInEngine.RunSeconds(1f);

		Assert.Equal(BattleController.BattleState.EndedFromPlanning, GVar.Instance.battleController.currentBattleState);
		Assert.Equal(defenderRank, GVar.Instance.enemyUser.battleRank);
		Assert.Equal("0", gui.battleSubMenu.targetParent.transform.Find("Result/Label - RankChange").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ABuildingHitInBattleBlinks()
	{
		AttackFromTheFindMatchMenu();
		BuildingBase hq = DeployAndAttackTheHq();
		GameObject hqObject = ControllerHelper.buildingController.GetBuildingGameObject(hq.id);

		// Its sprites go from the resting grey towards white and back.
		Sprite3dAnimated part = hqObject.transform.Find("Wrapper/Part_01").GetComponent<Sprite3dAnimated>();
		Assert.True(StandInEngine.RunUntil(() => part.GetColor().r > 0.8f, 60f));
		Assert.NotEqual(BuildingBase.BuildingState.Destroyed, hq.GetBuildingState());

		// A unit's hit taken with no GUI controller, which TakeHit allows, still kills it.
		PeopleController.UnitObject unit = ControllerHelper.peopleController.unitList[0];
		unit.TakeHit(null, unit.GetUnitBase(), PeopleController.Direction.N, null, 1000f);
		Assert.Equal(PeopleController.UnitObject.UnitState.Dead, unit.GetUnitState());
	}

	[Fact]
	public void DeployedUnitsDestroyTheHqAndTheLootIsKeptAfterReturningHome()
	{
		AttackFromTheFindMatchMenu();
		int coinsBefore = GVar.Instance.user.coins;
		int defenderRank = GVar.Instance.enemyUser.battleRank;
		BattleController battle = GVar.Instance.battleController;

		BuildingBase hq = DeployAndAttackTheHq();
		Assert.Equal(BattleController.BattleState.Started, battle.currentBattleState);
		Assert.True(StandInEngine.RunUntil(() => hq.GetBuildingState() == BuildingBase.BuildingState.Destroyed, 200f));
		// The HQ's loot is credited at once, up to what the player's storage holds.
		Assert.True(GVar.Instance.user.coins > coinsBefore);
		Assert.Equal(Math.Min(coinsBefore + battle.maxCoinsInHQ, GVar.Instance.playerBase.maxCoinsStorage), GVar.Instance.user.coins);

		gui.battleSubMenu.EndBattleButtonClicked();
		StandInEngine.RunSeconds(1f);
		Assert.Equal(BattleController.BattleState.Ended, battle.currentBattleState);
		int rankChange = battle.GetRankChangeForAttacker();
		Assert.Equal(defenderRank - rankChange, GVar.Instance.enemyUser.battleRank);
		BattleLogEntry attack = GVar.Instance.user.battleLog.Last();
		Assert.Equal(battle.maxCoinsInHQ, attack.coinsStolen);
		Assert.Equal(rankChange, attack.rankDelta);
		Assert.Empty(GVar.Instance.playerBase.baseUnits);
		Assert.True(RunUntilInRealTime(() => ServerRecord().actions.Any(a => a.name == "BattleEndAction"), 20f));
		Assert.Contains(ServerRecord().actions, a => a.name == "DeployUnitAction");

		int coinsAfterBattle = GVar.Instance.user.coins;
		gui.battleSubMenu.ReturnHomeButtonClicked();
		Assert.True(StandInEngine.RunUntil(() => GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && ControllerHelper.resourceGUI.isDelayedStartRun(), 60f));
		StandInEngine.RunSeconds(2f);
		Assert.Equal(coinsAfterBattle, GVar.Instance.user.coins);
		Assert.Equal(StringHelper.GetSpaceToResourceAmount(coinsAfterBattle), ControllerHelper.inGameGUIController.coinLabel.text);
	}

	[Fact]
	public void UnitsTakeTheNextBuildingThemselvesAndTheBattleEndsWhenAllAreDestroyed()
	{
		AttackFromTheFindMatchMenu();
		DeployAndAttackTheHq();

		Assert.True(StandInEngine.RunUntil(() => GVar.Instance.battleController.currentBattleState == BattleController.BattleState.Ended, 900f));

		Assert.True(GVar.Instance.enemyBase.baseBuildings.TrueForAll(b => b.GetBuildingState() == BuildingBase.BuildingState.Destroyed));
		Assert.Equal(1f, GVar.Instance.battleController.buildingsDestroyedPercentage);
		Assert.Equal(3, GVar.Instance.battleController.GetBuildingsDestroyedAsBullets());
		Assert.True(GVar.Instance.user.battleLog.Last().rankDelta > 0);
		// The won battle's music: the battle music fades out and the victory fanfare in.
		StandInEngine.RunSeconds(3f);
		AudioSource[] playing = ControllerHelper.soundManager.GetComponents<AudioSource>().Where(source => source.isPlaying && source.volume > 0f).ToArray();
		Assert.Equal(new[] { "BattleWonFanfare" }, playing.Select(source => source.clip.name));
	}

	[Fact]
	public void ArtilleryCardDroppedOnTheHqDamagesItAndIsUsedUp()
	{
		Base own = GVar.Instance.playerBase;
		GVar.Instance.user.GiveResource(new GameResource(1000, GameResource.ResourceType.Coins));
		own.AddBuildingImmediately(Base.BuildingType.TechnologyCenter);
		Assert.Equal(ActionResult.Ok, own.DevelopBattleCard(BattleCardBase.CardType.ArtilleryStrike));
		own.CheckIfDevelopmentIsDoneAndUpdateIfNeeded(own.cardSlots[0].developmentCompletedTime);
		AttackFromTheFindMatchMenu();
		BuildingBase hq = GVar.Instance.enemyBase.GetHQ();
		float health = hq.battleStats.GetHealth();
		GameObject card = gui.battleSubMenu.targetParent.transform.Find("Cards/Card 1").gameObject;
		Assert.True(card.activeSelf);

		// A tap on the card plays nothing; NGUI presses the card, drags it and lets it go over the HQ.
		card.SendMessage("OnPress", true);
		card.SendMessage("OnPress", false);
		Assert.Equal(BattleCardBase.CardType.ArtilleryStrike, own.cardSlots[0].cardType);
		card.SendMessage("OnPress", true);
		card.SendMessage("OnDrag", new Vector2(0f, 200f));
		PointAt(Centre(hq));
		card.SendMessage("OnPress", false);
		StandInEngine.RunSeconds(3f);

		Assert.True(hq.battleStats.GetHealth() < health);
		Assert.Equal(BattleController.BattleState.Started, GVar.Instance.battleController.currentBattleState);
		Assert.Equal(BattleCardBase.CardType.NONE, own.cardSlots[0].cardType);
		Assert.Empty(own.baseBattleCards);
		Assert.False(card.activeSelf);
		gui.battleSubMenu.EndBattleButtonClicked();
		StandInEngine.RunSeconds(1f);
		Assert.Equal(new[] { BattleCardBase.CardType.ArtilleryStrike }, GVar.Instance.user.battleLog.Last().usedCards);
	}

	[Fact]
	public void ReplayFromTheDefenceLogPlaysTheRecordedAttackBack()
	{
		AttackFromTheFindMatchMenu();
		BuildingBase hq = DeployAndAttackTheHq();
		Assert.True(StandInEngine.RunUntil(() => hq.GetBuildingState() == BuildingBase.BuildingState.Destroyed, 200f));
		gui.battleSubMenu.EndBattleButtonClicked();
		StandInEngine.RunSeconds(1f);
		float destroyed = GVar.Instance.battleController.buildingsDestroyedPercentage;
		// What the defender gets: the recorded battle in its base, the entry in its log.
		Base defenderBase = GVar.Instance.enemyBase;
		ReplayObject recorded = defenderBase.GetReplayObject(defenderBase.replayId - 1);
		BattleLogEntry defence = GVar.Instance.enemyUser.battleLog.Last();
		gui.battleSubMenu.ReturnHomeButtonClicked();
		Assert.True(StandInEngine.RunUntil(() => GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && ControllerHelper.resourceGUI.isDelayedStartRun(), 60f));
		gui = ControllerHelper.inGameGUIController;
		GVar.Instance.playerBase.SaveReplayObject(recorded);
		GVar.Instance.user.AddBattleLogEntry(defence);

		gui.ChangeStateTo(InGameGUIController.InGameGUIState.BattleLog);
		StandInEngine.RunSeconds(1f);
		gui.attackDefenceLogSubMenu.ReplayButtonClicked(gui.attackDefenceLogSubMenu.targetParent.transform.Find("Log/Entry 1/Button - Replay").gameObject);
		Assert.True(StandInEngine.RunUntil(() => GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.ReplayHq && ControllerHelper.replay != null && ControllerHelper.replay.IsPlayerActive(), 60f));

		BuildingBase replayedHq = GVar.Instance.enemyBase.GetHQ();
		Assert.True(StandInEngine.RunUntil(() => replayedHq.GetBuildingState() == BuildingBase.BuildingState.Destroyed, 200f));
		Assert.Equal(recorded.attackerUnitSlots[0].ids.Count, ControllerHelper.peopleController.unitList.Count);
		Assert.Equal(destroyed, GVar.Instance.battleController.buildingsDestroyedPercentage);
		Assert.Equal(defence.attackerName, ControllerHelper.inGameGUIController.replaySubMenu.attackerName.text);
	}

	[Fact]
	public void VisitShowsTheBaseTheServerHoldsForThatPlayer()
	{
		gui.StartCoroutine(gui.LoadVisitLevelAfterDelay(0f, RivalId));
		Assert.True(StandInEngine.RunUntil(() => GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.VisitHq && ControllerHelper.resourceGUI != null && ControllerHelper.resourceGUI.isDelayedStartRun(), 60f));

		Assert.Equal("Rival", GVar.Instance.enemyUser.name);
		Assert.NotNull(ControllerHelper.buildingController.GetBuildingGameObject(GVar.Instance.enemyBase.GetHQ().id));
		Assert.Equal(TutorialStatus.Finished, GVar.Instance.user.tutorial.tutorialStatus);

		StandInEngine.ClickObject(ControllerHelper.inGameGUIController.visitOtherHud.transform.Find("BotLeft/Button - ReturnToBase").gameObject);
		Assert.True(StandInEngine.RunUntil(() => GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.OurHq && ControllerHelper.resourceGUI.isDelayedStartRun(), 60f));
	}

	[Fact]
	public void RevengeAttacksTheAttackerFromTheDefenceLog()
	{
		GVar.Instance.user.AddBattleLogEntry(new BattleLogEntry { attackerId = RivalId, attackerName = "Rival", defenderId = GVar.Instance.user.userID, attackTime = GVar.Instance.timestamp, rankDelta = 5 });
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.BattleLog);
		StandInEngine.RunSeconds(1f);
		int coins = GVar.Instance.user.coins;

		gui.attackDefenceLogSubMenu.RevengeButtonClicked(gui.attackDefenceLogSubMenu.targetParent.transform.Find("Log/Entry 1/Button - Revenge").gameObject);
		Assert.True(StandInEngine.RunUntil(() => GVar.Instance.playerMap.GetCurrentMapMode() == PlayerMap.MapMode.EnemyHq && GVar.Instance.battleController.IsStartBattlePlanningDone(), 60f));

		Assert.Equal("Rival", GVar.Instance.enemyUser.name);
		Assert.True(GVar.Instance.battleController.wasRevengeBattle);
		Assert.Equal(coins, GVar.Instance.user.coins);
	}

	[Fact]
	public void RevengeOnAPlayerTheServerDoesNotHoldSaysSo()
	{
		GVar.Instance.user.AddBattleLogEntry(new BattleLogEntry { attackerId = 999, attackerName = "Gone", defenderId = GVar.Instance.user.userID, attackTime = GVar.Instance.timestamp, rankDelta = 5 });
		gui.ChangeStateTo(InGameGUIController.InGameGUIState.BattleLog);
		StandInEngine.RunSeconds(1f);

		gui.attackDefenceLogSubMenu.RevengeButtonClicked(gui.attackDefenceLogSubMenu.targetParent.transform.Find("Log/Entry 1/Button - Revenge").gameObject);
		Assert.True(RunUntilInRealTime(() => ControllerHelper.inGameGUIController.finishWithMedalsPopup.bodyTextLabel.text == TextManager.GetText("REVENGE_NOT_AVAILABLE_DESCRIPTION"), 20f));

		Assert.True(ControllerHelper.inGameGUIController.finishWithMedalsPopup.targetParent.activeInHierarchy);
		Assert.Equal(PlayerMap.MapMode.EnemyHq, GVar.Instance.playerMap.GetCurrentMapMode());
		Assert.False(GVar.Instance.battleController.IsStartBattlePlanningDone());
	}
}

// The battle rules the job rests on, without a scene.
public class BattleRulesTests
{
	[Theory]
	[InlineData(0.49f, false)]
	[InlineData(0.5f, true)]
	public void HalfTheBaseDestroyedIsTheLeastThatWinsRank(float destroyed, bool wins)
	{
		int change = EloRanking.GetAttackerRankChange(1000, 1000, destroyed);
		Assert.Equal(wins, change > 0);
		Assert.NotEqual(0, change);
	}
}
