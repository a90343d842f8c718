/*
 * Converts between Unity world positions and a 96 by 96 cell base map whose cell 48,48 lies at the
 * world origin. The pathfinding grid uses the same cells, so its conversions return their input
 * unchanged. GetZeroPosition goes from world to map, adds an offset, clamps the result to fit the
 * building and converts it back to world space.
 */
using UnityEngine;

/**
 * The positioner class that returns the correct map positions for
 * ingame objects. 
 */
public static class Positioner
{
	/**
	 * Returns the input point rounded and offset by 0.5 on X and Z.
	 */
	public static Vector3 GetZeroPointFivePosition(Vector3 inputPosition)
	{
		// Example: x 2.4 rounds to 2 and becomes 2.5; Mathf.Round sends exact halves to the even
		// integer, so 2.5 also gives 2 and then 2.5.
		return new Vector3 (
			Mathf.Round (inputPosition.x) + 0.5F,
			inputPosition.y,
			Mathf.Round (inputPosition.z) + 0.5F);
	}

	/**
	 * Gets the starting position for a building, clamped so that a building
	 * of the given size stays inside the base map.
	 */
	public static Vector3 GetZeroPosition (Vector3 inputPosition, Vector2i correction, int size)
	{
		Vector2i pos = GetMapPositionFromWorldCoordinate (inputPosition);
		Vector2i correctedPosition = new Vector2i (pos.x + correction.x, pos.y + correction.y);
		// Keeps the whole footprint inside cells 0 to 95: size 3 allows at most 93, covering 93,
		// 94 and 95.
		correctedPosition.x = Mathf.Clamp (correctedPosition.x, 0, 95 - (size - 1));
		correctedPosition.y = Mathf.Clamp (correctedPosition.y, 0, 95 - (size - 1));
		return GetWorldCoordinateFromMapPosition (correctedPosition);
	}



	/**
	 * Converts the input world coordinate to a map position in the 
	 * base 2D map.
	 */
	public static Vector2i GetMapPositionFromWorldCoordinate (Vector3 worldCoordinate)
	{
		Vector2i mapPos;
		// Floors before adding 48, so world x from -0.99 to -0.01 maps to cell 47 and 0 to 0.99 to
		// cell 48; positions off the map clamp to the edge cells.
		mapPos.x = Mathf.Clamp (Mathf.FloorToInt (worldCoordinate.x) + 48, 0, 95);
		mapPos.y = Mathf.Clamp (Mathf.FloorToInt (worldCoordinate.z) + 48, 0, 95);
		return mapPos;
	}

	/// <summary>
	/// Identity, because map and pathfinding cells share coordinates.
	/// </summary>
	public static Vector2i GetPathFindPosFromMapPosition(Vector2i mapPos)
	{
		Vector2i pathPos = new Vector2i (
			mapPos.x,
			mapPos.y);

		return pathPos;
	}

	/// <summary>
	/// Same computation as GetMapPositionFromWorldCoordinate.
	/// </summary>
	public static Vector2i GetPathPosFromWorldCoordinate(Vector3 worldCoordinate)
	{
		Vector2i mapPos;
		mapPos.x = Mathf.Clamp (Mathf.FloorToInt (worldCoordinate.x) + 48, 0, 95);
		mapPos.y = Mathf.Clamp (Mathf.FloorToInt (worldCoordinate.z) + 48, 0, 95);
		return mapPos;
	}

	public static Vector2i GetMapPositionFromPath(Vector2i mapPos)
	{
		Vector2i pathPos = new Vector2i (
			mapPos.x,
			mapPos.y);
		return pathPos;
	}

	/// <summary>
	/// Gives the same result as GetWorldCoordinateFromMapPosition because both grids share cells.
	/// </summary>
	public static Vector3 GetWorldCoordinateFromPathPosition(Vector2i mapPosition)
	{
		return new Vector3 (mapPosition.x - 48, 0, mapPosition.y - 48);
	}

	public static Vector3 GetWorldCoordinateFromMapPosition(Vector2i mapPosition)
	{
		// Inverse of the flooring conversion, returning the cell's lower corner: cell 47 gives -1,
		// not its centre.
		return new Vector3 (mapPosition.x - 48, 0, mapPosition.y - 48);
	}

	/**
	 * The plane positions where the actual buildings are.
	 */
	public static Vector3 GetBuildingPlanePosition(Vector2i mapPos, Base.BuildingType buildingType)
	{
		// The building type is not used, so every building sits on its cell's corner.
		return new Vector3 (mapPos.x - 48F, 0F, mapPos.y - 48F);
	}
		
	public static Vector3 GetBuildingTargetPositionFromPivot(Transform building, Base.BuildingType buildingType)
	{
		// Returns the pivot position unchanged for every building type.
		Vector3 returnPosition = building.position;
		return returnPosition;
	}
}
