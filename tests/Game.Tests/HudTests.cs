using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameStart;

// The HUD of the own base and the taps on its map: the game started as the host starts it, for a new
// player who has ended the tutorial.
public class HudTests : IDisposable
{
	private readonly GameStart game = new GameStart();
	private readonly InGameGUIController gui;

	public HudTests()
	{
		gui = game.LoadPastTheTutorial();
	}

	public void Dispose()
	{
		game.Dispose();
	}

	private static BuildingBase FindBuilding(Base.BuildingType buildingType)
	{
		return Array.Find(GVar.Instance.playerBase.GetBuildingsArray(), b => b.buildingType == buildingType);
	}

	// The bottom texts of the context buttons that are shown, by slot.
	private List<string> ShownContextButtons()
	{
		return Enumerable.Range(1, 7).Select(i => gui.contextMenuParent.transform.Find("Button - Context " + i))
			.Where(b => b.gameObject.activeSelf).Select(b => b.Find("Label - Bot").GetComponent<UILabel>().text).ToList();
	}

	private static void Drag(Vector2i from, Vector2i to)
	{
		PointAt(from);
		StandInEngine.MouseButton(0, true);
		StandInEngine.RunFrame(1f / 30f);
		PointAt(to);
		StandInEngine.RunFrame(1f / 30f);
		StandInEngine.MouseButton(0, false);
		Wait(0.3f);
	}

	[Fact]
	public void ResourceLevelAndEngineerLabelsShowTheUsersValuesAndFollowChanges()
	{
		User user = GVar.Instance.user;
		Assert.Equal(StringHelper.GetSpaceToResourceAmount(user.coins), gui.coinLabel.text);
		Assert.Equal(StringHelper.GetSpaceToResourceAmount(user.supplies), gui.supplyLabel.text);
		Assert.Equal(StringHelper.GetSpaceToResourceAmount(user.medals), gui.medalLabel.text);
		Assert.Equal("1", gui.levelNumber.text);
		Assert.Equal(GVar.Instance.playerBase.GetFreeEngineers() + "/" + GVar.Instance.playerBase.CountConstructionYards(), gui.engineersLabel.text);

		int supplies = user.supplies;
		user.coins = 1234;
		user.medals = 12500;
		user.GiveXp(GVar.Instance.GetExperienceLevelAmount(3) - user.xp);
		Wait(0.1f);

		Assert.Equal("1 234", gui.coinLabel.text);
		Assert.Equal("12 500", gui.medalLabel.text);
		Assert.Equal(StringHelper.GetSpaceToResourceAmount(supplies), gui.supplyLabel.text);
		Assert.Equal("3", gui.levelNumber.text);
	}

	[Fact]
	public void TappingABuildingSelectsItAndOpensItsContextMenuAndTappingTheGroundLetsGo()
	{
		BuildingBase hq = FindBuilding(Base.BuildingType.HQ);
		TouchClicker touchClicker = ControllerHelper.touchClicker;

		Tap(hq);

		Assert.Equal(TouchClicker.SelectedType.Building, touchClicker.GetLastHitType());
		Assert.Equal(hq.id, touchClicker.GetLastClickedBuilding().id);
		Assert.Equal(hq.id, touchClicker.GetSelectedBuildingId());
		Assert.Equal(TouchClicker.SelectMode.BuildingSelected, touchClicker.GetCurrentSelectMode());
		Assert.StartsWith(LocalizationHelper.GetLocalizedBuildingType(Base.BuildingType.HQ).ToUpper(), gui.contextBuildingLabel.text);
		List<string> buttons = ShownContextButtons();
		Assert.Equal(TextManager.GetText("CONTEXT_INFO"), buttons[0]);
		Assert.Contains(TextManager.GetText("CONTEXT_UPGRADE"), buttons);
		Assert.DoesNotContain(TextManager.GetText("CONTEXT_COLLECT"), buttons);

		Tap(GVar.Instance.playerMap.GetCurrentMap().FindNearestSuitablePositionOfLocation(new Vector2i(10, 10), 1));

		Assert.Equal(TouchClicker.SelectedType.NONE, touchClicker.GetLastHitType());
		Assert.Null(touchClicker.GetLastClickedBuilding());
		Assert.Equal(-1, touchClicker.GetSelectedBuildingId());
	}

	[Fact]
	public void SelectedBuildingDraggedOntoFreeGroundMovesThereAndOntoAnObstacleGoesBack()
	{
		BuildingBase hq = FindBuilding(Base.BuildingType.HQ);
		GameObject hqObject = ControllerHelper.touchClicker.GetBuildingWithId(hq.id);
		HqMap map = GVar.Instance.playerMap.GetCurrentMap();
		Vector2i corner = new Vector2i(hq.pos % HqMap.worldSideSize, hq.pos / HqMap.worldSideSize);
		Vector2i free = map.FindNearestSuitablePositionOfLocation(new Vector2i(15, 15), GVar.Instance.GetBuildingSize(Base.BuildingType.HQ));
		Tap(hq);

		Drag(corner, free);

		Assert.Equal(TouchClicker.SelectMode.BuildingSelected, ControllerHelper.touchClicker.GetCurrentSelectMode());
		Assert.Equal(hq.id, map.GetBuildingIdAt(free));
		Assert.Equal(-1, map.GetBuildingIdAt(corner));
		Assert.Equal(free.y * HqMap.worldSideSize + free.x, hq.pos);
		Assert.Equal(Positioner.GetBuildingPlanePosition(free, Base.BuildingType.HQ), hqObject.transform.position);

		// Over an obstacle the building waits in red; opening a menu puts it back.
		Drag(free, GVar.Instance.playerBase.baseDestroyables[0].GetMapPosition());

		Assert.Equal(TouchClicker.SelectMode.BuildingMove, ControllerHelper.touchClicker.GetCurrentSelectMode());
		Assert.False(ControllerHelper.touchClicker.IsSelectedBuildingInGreen());
		Assert.Equal(hq.id, map.GetBuildingIdAt(free));

		Click(gui.settingsButton.transform);

		Assert.Equal(Positioner.GetBuildingPlanePosition(free, Base.BuildingType.HQ), hqObject.transform.position);
		Assert.Equal(free.y * HqMap.worldSideSize + free.x, hq.pos);
	}
}
