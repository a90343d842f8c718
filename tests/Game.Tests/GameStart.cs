using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The game as host/Program.cs starts it: the scenes that host/GameScenes.cs registers, from the first
// one until the player's base is in, against the server stand-in started here on a free port of this
// machine. Each device is a folder of its own (its PlayerPrefs, save and cached tables).
internal sealed class GameStart : IDisposable
{
	public readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
	public readonly GameServer server;

	public GameStart()
	{
		server = new GameServer(0, Path.Combine(folder, "server"));
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + server.Port);
	}

	public void Dispose()
	{
		NetClient.Disconnect();
		NetClient.Reset();
		StandInEngine.Reset();
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		Directory.Delete(folder, true);
	}

	// The device's player (a new one the first time) in the own base; the settings are the device's
	// PlayerPrefs set before the game starts. Each device is a folder of its own.
	public InGameGUIController Load(Action settings = null, string device = "device")
	{
		NetClient.Disconnect();
		NetClient.Reset();
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(folder, device);
		PlayerPrefs.SetInt("AgeGateValue", 1);
		if (settings != null) settings();
		GameScenes.Register();
		StandInEngine.LoadFirstScene();
		Assert.True(Run(Program.IsInOwnBase, 60f), "the base did not load");
		return ControllerHelper.inGameGUIController;
	}

	// A new player who has ended the tutorial with its button.
	public InGameGUIController LoadPastTheTutorial()
	{
		InGameGUIController gui = Load();
		Click(gui.tutorialSubMenu.targetParent.transform.Find("Button - EndTutorial"));
		return gui;
	}

	/// <summary>Frames at the device's pace (the server answers in real time) until the condition holds.</summary>
	public static bool Run(Func<bool> condition, float maxSeconds = 20f)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > maxSeconds) return false;
			StandInEngine.RunFrame(1f / 30f);
			System.Threading.Thread.Sleep(10);
		}
		return true;
	}

	/// <summary>Game time in frames, with a short pause for the server's answers after each.</summary>
	public static void Wait(float seconds)
	{
		for (float t = 0f; t < seconds; t += 1f / 30f)
		{
			StandInEngine.RunFrame(1f / 30f);
			System.Threading.Thread.Sleep(5);
		}
	}

	/// <summary>A tap on a button, then the time the menus' click guard and animations take.</summary>
	public static void Click(Transform button)
	{
		StandInEngine.ClickObject(button.gameObject);
		Wait(0.7f);
	}

	/// <summary>The shown object of that name under the root (a shop card the game has cloned).</summary>
	public static Transform Find(Transform root, string name)
	{
		return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name && t.gameObject.activeInHierarchy);
	}

	/// <summary>A tap on the map in the middle of the cell, as the game camera shows it.</summary>
	public static void Tap(Vector2i cell)
	{
		PointAt(cell);
		StandInEngine.MouseButton(0, true);
		StandInEngine.RunFrame(1f / 30f);
		StandInEngine.MouseButton(0, false);
		Wait(0.3f);
	}

	public static void PointAt(Vector2i cell)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(Positioner.GetWorldCoordinateFromMapPosition(cell) + new Vector3(0.5f, 0f, 0.5f));
		StandInEngine.Mouse(new Vector2(screen.x, screen.y));
	}

	/// <summary>A tap on the middle of a building.</summary>
	public static void Tap(BuildingBase building)
	{
		int size = GVar.Instance.GetBuildingSize(building.buildingType);
		Tap(new Vector2i(building.pos % HqMap.worldSideSize + size / 2, building.pos / HqMap.worldSideSize + size / 2));
	}

	/// <summary>A finished building of the player's (or one under construction) put into the scene where
	/// there is room, as the base's loading puts its buildings there.</summary>
	public static BuildingBase AddFinishedBuilding(Base.BuildingType buildingType, bool underConstruction = false)
	{
		Base own = GVar.Instance.playerBase;
		if (underConstruction) own.AddBuilding(buildingType);
		else own.AddBuildingImmediately(buildingType);
		BuildingBase building = own.GetLatestAddedBuilding();
		own.SetBuildingPos(building.id, GVar.Instance.playerMap.GetCurrentMap().FindNearestSuitablePositionOfLocation(new Vector2i(30, 30), GVar.Instance.GetBuildingSize(buildingType)));
		ControllerHelper.resourceGUI.AddBuildingToScene(building);
		return building;
	}

	/// <summary>The shown button of the tapped building's context menu whose text has that key, or null.</summary>
	public static Transform ContextButton(InGameGUIController gui, string textKey)
	{
		return Enumerable.Range(1, 7).Select(i => gui.contextMenuParent.transform.Find("Button - Context " + i))
			.FirstOrDefault(b => b.gameObject.activeSelf && b.Find("Label - Bot").GetComponent<UILabel>().text == TextManager.GetText(textKey));
	}
}
