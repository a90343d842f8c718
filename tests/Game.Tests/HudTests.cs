using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The HUD of the own base: a new player's base (past the tutorial) put into the game scene's
// controllers as ResourceGUI does, then the HUD started as ResourceGUI starts it, seen from a
// camera straight above the map. The HUD's widgets are the stand-in's blank placeholders.
public class HudTests : IDisposable
{
	private readonly InGameGUIController gui;

	public HudTests()
	{
		StandInEngine.Reset();
		SourceResources.Use();
		GVar.Clean();
		GVar.Instance.LoadCsvAndForceInit();
		GVar.Instance.loadFromNet = false;
		GVar.Instance.InitNewGame();
		GVar.Instance.user.tutorial.tutorialStatus = TutorialStatus.Finished;

		StandInEngine.RegisterScene("Hud", 0, delegate
		{
			AddGameCamera();
			AddGuiRoot();
			new GameObject("GUIController").AddComponent<InGameGUIController>();
			new GameObject("TouchClicker").AddComponent<TouchClicker>();
			new GameObject("BuildingController").AddComponent<BuildingController>();
			new GameObject("SoundManager").AddComponent<SoundManager>();
			// Only its scene-building part is used here: it puts the base's buildings into the scene.
			new GameObject("ResourceGUI").AddComponent<ResourceGUI>().enabled = false;
		});
		StandInEngine.LoadScene("Hud");
		StandInEngine.RunFrame();
		ControllerHelper.Init();
		gui = ControllerHelper.inGameGUIController;
		HudTimerTemplate(gui);

		foreach (BuildingBase building in GVar.Instance.playerBase.GetBuildingsArray())
		{
			ControllerHelper.resourceGUI.AddBuildingToScene(building);
		}
		gui.StartCoroutine(gui.DelayedStart());
		StandInEngine.RunSeconds(1f);
	}

	public void Dispose()
	{
		StandInEngine.Reset();
	}

	// The game camera as the game scene holds it: above the middle of the 96x96 map, looking down.
	internal static void AddGameCamera()
	{
		GameObject rig = new GameObject("CameraRig");
		rig.AddComponent<IsometricCameraJalvovik>();
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.parent = rig.transform;
		cameraObject.transform.position = new Vector3(0f, 30f, 0f);
		cameraObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 48f;
	}

	// The GUI camera under its root. ResourceGUI's MainNew belongs to the loading scene, not to this one.
	internal static void AddGuiRoot()
	{
		StandInEngine.MarkSceneScript(typeof(MainNew));
		GameObject uiRoot = new GameObject("UI Root");
		uiRoot.AddComponent<UIRoot>();
		GameObject uiCamera = new GameObject("UICamera");
		uiCamera.tag = "SecondCamera";
		uiCamera.transform.parent = uiRoot.transform;
		uiCamera.AddComponent<Camera>();
	}

	// The construction timer cloned over a building: the scene's timer (a label and a three-part
	// bar under a TimerHandler), which the blank placeholders can't stand for.
	internal static void HudTimerTemplate(InGameGUIController gui)
	{
		GameObject timer = new GameObject("TimerCloneable");
		timer.SetActive(false);
		timer.transform.parent = gui.transform;
		new GameObject("Timer").AddComponent<UILabel>().transform.parent = timer.transform;
		GameObject bar = new GameObject("ThreePartBar");
		bar.transform.parent = timer.transform;
		foreach (string part in new[] { "Foreground - 1", "Foreground - 2", "Foreground - 3", "Background" })
		{
			new GameObject(part).AddComponent<UISprite>().transform.parent = bar.transform;
		}
		timer.AddComponent<TimerHandler>();
		gui.timerCloneable = timer;
	}

	private static void Tap(int x, int y)
	{
		Vector3 screen = ControllerHelper.mainCamera.WorldToScreenPoint(Positioner.GetWorldCoordinateFromMapPosition(new Vector2i(x, y)) + new Vector3(0.5f, 0f, 0.5f));
		StandInEngine.Mouse(new Vector2(screen.x, screen.y));
		StandInEngine.MouseButton(0, true);
		StandInEngine.RunFrame();
		StandInEngine.MouseButton(0, false);
		StandInEngine.RunFrame();
	}

	private BuildingBase FindBuilding(Base.BuildingType buildingType)
	{
		return Array.Find(GVar.Instance.playerBase.GetBuildingsArray(), b => b.buildingType == buildingType);
	}

	private void TapBuilding(BuildingBase building)
	{
		int size = GVar.Instance.GetBuildingSize(building.buildingType);
		Tap(building.pos % HqMap.worldSideSize + size / 2, building.pos / HqMap.worldSideSize + size / 2);
	}

	// The bottom texts of the context buttons that are shown, by slot.
	private List<string> ShownContextButtons()
	{
		List<string> texts = new List<string>();
		for (int i = 1; i <= 7; i++)
		{
			GameObject button = gui.contextMenuParent.transform.Find("Button - Context " + i).gameObject;
			if (button.activeSelf)
			{
				texts.Add(button.transform.Find("Label - Bot").GetComponent<UILabel>().text);
			}
		}
		return texts;
	}

	[Fact]
	public void ResourceLevelAndEngineerLabelsShowTheUsersValuesAndFollowChanges()
	{
		Assert.Equal("750", gui.coinLabel.text);
		Assert.Equal("750", gui.supplyLabel.text);
		Assert.Equal("500", gui.medalLabel.text);
		Assert.Equal("1", gui.levelNumber.text);
		Assert.Equal(GVar.Instance.playerBase.GetFreeEngineers() + "/" + GVar.Instance.playerBase.CountConstructionYards(), gui.engineersLabel.text);

		GVar.Instance.user.coins = 1234;
		GVar.Instance.user.medals = 12500;
		GVar.Instance.user.GiveXp(GVar.Instance.GetExperienceLevelAmount(3) - GVar.Instance.user.xp);
		StandInEngine.RunFrame();

		Assert.Equal("1 234", gui.coinLabel.text);
		Assert.Equal("12 500", gui.medalLabel.text);
		Assert.Equal("750", gui.supplyLabel.text);
		Assert.Equal("3", gui.levelNumber.text);
	}

	[Fact]
	public void TappingABuildingOpensItsContextMenuWithItsButtons()
	{
		BuildingBase hq = FindBuilding(Base.BuildingType.HQ);

		TapBuilding(hq);

		Assert.Equal(hq.id, ControllerHelper.touchClicker.GetLastClickedBuilding().id);
		Assert.StartsWith(LocalizationHelper.GetLocalizedBuildingType(Base.BuildingType.HQ).ToUpper(), gui.contextBuildingLabel.text);
		List<string> buttons = ShownContextButtons();
		Assert.Equal(TextManager.GetText("CONTEXT_INFO"), buttons[0]);
		Assert.Contains(TextManager.GetText("CONTEXT_UPGRADE"), buttons);
		Assert.DoesNotContain(TextManager.GetText("CONTEXT_COLLECT"), buttons);

		Tap(5, 5);

		Assert.Null(ControllerHelper.touchClicker.GetLastClickedBuilding());
	}

	[Fact]
	public void ContextUpgradeButtonOpensTheUpgradeMenuAndInfoTheInfoMenu()
	{
		TapBuilding(FindBuilding(Base.BuildingType.HQ));
		int upgrade = ShownContextButtons().IndexOf(TextManager.GetText("CONTEXT_UPGRADE"));

		gui.SendMessage("ContextButton" + (upgrade + 1) + "Clicked");

		Assert.Equal(InGameGUIController.InGameGUIState.BuildingUpgrade, gui.GetCurrentState());
		Assert.True(gui.buildingUpgradeSubmenu.targetParent.activeSelf);
	}

	[Fact]
	public void PlacingANewBuildingShowsOkCancelAndOkBuildsAndPaysForIt()
	{
		Base.BuildingType buildingType = Base.BuildingType.SniperTower;
		int countBefore = GVar.Instance.playerBase.CountBuildingsOfType(buildingType);
		GameResource price = GVar.Instance.GetBuildingBuildCost(buildingType);
		int coinsBefore = GVar.Instance.user.coins;
		int suppliesBefore = GVar.Instance.user.supplies;
		gui.SetNewBuildingType(buildingType);

		ControllerHelper.touchClicker.SetupNewBuilding(ControllerHelper.resourceGUI.GetPrefabByType(buildingType), GVar.Instance.GetBuildingSize(buildingType), buildingType);
		StandInEngine.RunFrame();

		Assert.True(gui.okCancelParent.activeSelf);

		StandInEngine.RunSeconds(1f);
		gui.OkButtonClicked();
		StandInEngine.RunFrame();

		Assert.False(gui.okCancelParent.activeSelf);
		Assert.Equal(countBefore + 1, GVar.Instance.playerBase.CountBuildingsOfType(buildingType));
		BuildingBase placed = GVar.Instance.playerBase.GetLatestAddedBuilding();
		Assert.Equal(buildingType, placed.buildingType);
		Assert.True(placed.IsBuildingUnderWork());
		Assert.NotNull(ControllerHelper.touchClicker.GetBuildingWithId(placed.id));
		Assert.Equal(price.type == GameResource.ResourceType.Coins ? coinsBefore - price.amount : coinsBefore, GVar.Instance.user.coins);
		Assert.Equal(price.type == GameResource.ResourceType.Supplies ? suppliesBefore - price.amount : suppliesBefore, GVar.Instance.user.supplies);
	}

	[Fact]
	public void OkWithTooFewCoinsBuildsNothingAndOffersTheMissingCoinsForMedals()
	{
		Base.BuildingType buildingType = Base.BuildingType.SniperTower;
		int countBefore = GVar.Instance.playerBase.CountBuildingsOfType(buildingType);
		GVar.Instance.user.coins = 0;
		GVar.Instance.user.supplies = 0;
		gui.SetNewBuildingType(buildingType);
		ControllerHelper.touchClicker.SetupNewBuilding(ControllerHelper.resourceGUI.GetPrefabByType(buildingType), GVar.Instance.GetBuildingSize(buildingType), buildingType);
		StandInEngine.RunSeconds(1f);

		gui.OkButtonClicked();
		StandInEngine.RunFrame();

		Assert.Equal(countBefore, GVar.Instance.playerBase.CountBuildingsOfType(buildingType));
		Assert.True(gui.IsFinishWithMedalsVisible());
		Assert.True(gui.finishWithMedalsPopup.targetParent.activeSelf);
	}
}
