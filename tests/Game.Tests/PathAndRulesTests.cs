using System;
using System.Collections.Generic;
using AStar;
using UnityEngine;
using Xunit;

// The path finder, the timed events of a base and the polygon triangulation.
public class PathAndRulesTests
{
	private static List<Point3D> Path(World world, Point3D start, Point3D end, bool isFlying)
	{
		List<Point3D> cells = new List<Point3D>();
		for (SearchNode node = PathFinder.FindPath(world, start, end, isFlying, false, false); node != null; node = node.next)
			cells.Add(node.position);
		return cells;
	}

	[Fact]
	public void GroundPathGoesAroundAWallAndAFlyingOneOverIt()
	{
		World world = new World(10, 10, 1);
		for (int y = 0; y < 9; y++)
			world.MarkPosition(new Point3D(5, y, 0), true);

		List<Point3D> ground = Path(world, new Point3D(2, 2, 0), new Point3D(8, 2, 0), false);
		Assert.Equal(2, ground[0].X);
		Assert.Equal(8, ground[ground.Count - 1].X);
		Assert.All(ground, cell => Assert.True(world.PositionIsFree(cell)));
		Assert.Contains(ground, cell => cell.Y == 9);

		List<Point3D> flying = Path(world, new Point3D(2, 2, 0), new Point3D(8, 2, 0), true);
		Assert.DoesNotContain(flying, cell => cell.Y > 3);
	}

	[Fact]
	public void NoPathIntoAWalledOffCell()
	{
		World world = new World(10, 10, 1);
		for (int x = 6; x < 10; x++)
			world.MarkPosition(new Point3D(x, 6, 0), true);
		for (int y = 7; y < 10; y++)
			world.MarkPosition(new Point3D(6, y, 0), true);

		Assert.Empty(Path(world, new Point3D(1, 1, 0), new Point3D(8, 8, 0), false));
	}

	[Fact]
	public void TimedEventsFireEarliestFirstAndOnlyWhenOverdue()
	{
		GameEventSystem events = new GameEventSystem();
		List<int> fired = new List<int>();
		events.AddListenerForBoostEnded(id => fired.Add(id));
		DateTime now = new DateTime(2020, 1, 1);
		events.AddEvent(new GameEvent(GameEventType.BoostEnded, now.AddMinutes(3), 3));
		events.AddEvent(new GameEvent(GameEventType.BoostEnded, now.AddMinutes(1), 1));
		events.AddEvent(new GameEvent(GameEventType.BoostEnded, now.AddMinutes(2), 2));

		events.CheckListAndProcessHappenedEvents(now.AddMinutes(2));
		Assert.Equal(new[] { 1 }, fired);

		events.CheckListAndProcessHappenedEvents(now.AddMinutes(5));
		Assert.Equal(new[] { 1, 2, 3 }, fired);
		Assert.Equal(-1, events.firstEventToCompleteIndex);
	}

	[Fact]
	public void ConcavePolygonIsCutIntoTrianglesCoveringItsArea()
	{
		Vector2[] lShape = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
		int[] indices = new Triangulator(lShape).Triangulate();

		Assert.Equal(3 * (lShape.Length - 2), indices.Length);
		float area = 0f;
		for (int i = 0; i < indices.Length; i += 3)
		{
			Vector2 a = lShape[indices[i]], b = lShape[indices[i + 1]], c = lShape[indices[i + 2]];
			area += Mathf.Abs((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2f;
		}
		Assert.Equal(3f, area, 3);
	}
}
