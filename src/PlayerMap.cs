/*
 * Which base is on screen and its grid. The mode says whose base it is: the player's own (OurHq),
 * an enemy being attacked (EnemyHq), a visited player (VisitHq) or a replayed battle (ReplayHq).
 * Each change of mode starts an empty grid, which the scene then fills with canyons, buildings and
 * obstacles of the base it shows.
 */
public class PlayerMap
{
	public enum MapMode
	{
		OurHq,
		EnemyHq,
		VisitHq,
		ReplayHq
	}

	private MapMode currentMapMode = MapMode.OurHq;
	private HqMap currentMap;

	public void ChangeMapModeTo(MapMode newMapMode)
	{
		currentMapMode = newMapMode;
		currentMap = null;
	}

	public MapMode GetCurrentMapMode()
	{
		return currentMapMode;
	}

	public void InitCurrentMap(int size)
	{
		currentMap = new HqMap(size);
	}

	public HqMap GetCurrentMap()
	{
		if (currentMap == null)
		{
			InitCurrentMap(GVar.worldDimension);
		}
		return currentMap;
	}
}
