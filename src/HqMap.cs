using System;
using System.Collections.Generic;

/*
 * The grid of the base on screen, size x size cells in map coordinates (x, y), with the cell (0, 0)
 * at one corner. Each cell is free ground, a bridge, a canyon, or covered by a building or an
 * obstacle (blockage), whose id the cell keeps. Footprints are squares whose lowest corner is the
 * given position. The static path-finding World of the newest grid mirrors it: building, obstacle
 * and canyon cells are not free. Canyon cells that cross a canyon in a short straight line are
 * jump bridges, which jumping units may pass.
 */
public class HqMap
{
	public enum BlockType
	{
		Empty,
		Bridge,
		Canyon,
		Building,
		Blockage
	}

	public static int worldSideSize = GVar.worldDimension;
	public static AStar.World world;

	// The longest canyon crossing, in cells, that a jumping unit clears.
	private const int maxJumpBridgeLength = 6;

	private int size;
	private BlockType[,] blocks;
	private int[,] ids;
	private bool[,] jumpBridges;
	private Dictionary<int, Vector2i> buildingPositions = new Dictionary<int, Vector2i>();
	private Dictionary<int, int> buildingSizes = new Dictionary<int, int>();

	public HqMap(int size)
	{
		this.size = size;
		worldSideSize = size;
		blocks = new BlockType[size, size];
		ids = new int[size, size];
		jumpBridges = new bool[size, size];
		world = new AStar.World(size, size, 1);
	}

	private bool IsInside(int x, int y)
	{
		return x >= 0 && y >= 0 && x < size && y < size;
	}

	private void SetBlock(int x, int y, BlockType blockType, int id)
	{
		if (!IsInside(x, y))
		{
			return;
		}
		blocks[x, y] = blockType;
		ids[x, y] = id;
		world.MarkPosition(new AStar.Point3D(x, y, 0), blockType == BlockType.Canyon || blockType == BlockType.Building || blockType == BlockType.Blockage);
	}

	private void SetArea(int x, int y, int areaSize, BlockType blockType, int id)
	{
		for (int i = x; i < x + areaSize; i++)
		{
			for (int j = y; j < y + areaSize; j++)
			{
				SetBlock(i, j, blockType, id);
			}
		}
	}

	private void ClearCellsWithId(BlockType blockType, int id)
	{
		for (int i = 0; i < size; i++)
		{
			for (int j = 0; j < size; j++)
			{
				if (blocks[i, j] == blockType && ids[i, j] == id)
				{
					SetBlock(i, j, BlockType.Empty, 0);
				}
			}
		}
	}

	public void SetCanyon(int x, int y, int areaSize)
	{
		SetArea(x, y, areaSize, BlockType.Canyon, 0);
	}

	public void SetBridge(int x, int y, int areaSize)
	{
		SetArea(x, y, areaSize, BlockType.Bridge, 0);
	}

	public void SetBlockage(int x, int y, int areaSize, int destroyableId)
	{
		SetArea(x, y, areaSize, BlockType.Blockage, destroyableId);
	}

	public void RemoveBlockage(int destroyableId)
	{
		ClearCellsWithId(BlockType.Blockage, destroyableId);
	}

	public void SetBuilding(Vector2i position, int buildingSize, int buildingId)
	{
		RemoveBuilding(buildingId);
		SetArea(position.x, position.y, buildingSize, BlockType.Building, buildingId);
		buildingPositions[buildingId] = position;
		buildingSizes[buildingId] = buildingSize;
	}

	// Moves a building's footprint; the map keeps the size it was set with. The mover tells the
	// server itself (TouchClicker), so the flag is only passed on by callers that do not.
	public void MoveBuilding(int x, int y, int buildingId, bool informServer)
	{
		int buildingSize = buildingSizes.ContainsKey(buildingId) ? buildingSizes[buildingId] : GVar.Instance.GetBuildingSize(buildingId);
		SetBuilding(new Vector2i(x, y), buildingSize, buildingId);

		if (informServer && GVar.Instance.loadFromNet)
		{
			NetClient.SendMoveCommand("Building", buildingId, x, y);
		}
	}

	public void RemoveBuilding(int buildingId)
	{
		if (buildingPositions.ContainsKey(buildingId))
		{
			ClearCellsWithId(BlockType.Building, buildingId);
			buildingPositions.Remove(buildingId);
			buildingSizes.Remove(buildingId);
		}
	}

	public bool IsEmptyAtSize(int x, int y, int areaSize)
	{
		for (int i = x; i < x + areaSize; i++)
		{
			for (int j = y; j < y + areaSize; j++)
			{
				if (!IsInside(i, j) || blocks[i, j] != BlockType.Empty)
				{
					return false;
				}
			}
		}
		return true;
	}

	// The free spot for a square of the given size whose corner lies closest to the location, searched
	// in growing rings; (-1, -1) when the grid has none.
	public Vector2i FindNearestSuitablePositionOfLocation(Vector2i location, int areaSize)
	{
		for (int radius = 0; radius < size; radius++)
		{
			for (int i = location.x - radius; i <= location.x + radius; i++)
			{
				for (int j = location.y - radius; j <= location.y + radius; j++)
				{
					if (Math.Max(Math.Abs(i - location.x), Math.Abs(j - location.y)) == radius && IsEmptyAtSize(i, j, areaSize))
					{
						return new Vector2i(i, j);
					}
				}
			}
		}
		return new Vector2i(-1, -1);
	}

	public BlockType GetBlockTypeAt(Vector2i position)
	{
		return IsInside(position.x, position.y) ? blocks[position.x, position.y] : BlockType.Blockage;
	}

	public bool IsCanyonAt(int x, int y)
	{
		return IsInside(x, y) && blocks[x, y] == BlockType.Canyon;
	}

	public int GetBuildingIdAt(Vector2i position)
	{
		return GetBlockTypeAt(position) == BlockType.Building ? ids[position.x, position.y] : -1;
	}

	// 0 for a cell a unit can stand on, 1 for any other.
	public byte[,] GetPathfindTable()
	{
		byte[,] table = new byte[size, size];
		for (int i = 0; i < size; i++)
		{
			for (int j = 0; j < size; j++)
			{
				table[i, j] = world.PositionIsFree(new AStar.Point3D(i, j, 0)) ? (byte)0 : (byte)1;
			}
		}
		return table;
	}

	// Marks every canyon cell of a row or column run no longer than maxJumpBridgeLength that has
	// standing ground on both ends.
	public void GenerateJumpBridges()
	{
		jumpBridges = new bool[size, size];
		for (int line = 0; line < size; line++)
		{
			MarkJumpBridgesOnLine(line, true);
			MarkJumpBridgesOnLine(line, false);
		}
	}

	private void MarkJumpBridgesOnLine(int line, bool isRow)
	{
		int runStart = -1;
		for (int i = 0; i < size; i++)
		{
			int x = isRow ? i : line;
			int y = isRow ? line : i;

			if (blocks[x, y] == BlockType.Canyon)
			{
				if (runStart < 0)
				{
					runStart = i;
				}
				continue;
			}

			if (runStart > 0 && i - runStart <= maxJumpBridgeLength && IsStandable(isRow ? runStart - 1 : line, isRow ? line : runStart - 1) && IsStandable(x, y))
			{
				for (int k = runStart; k < i; k++)
				{
					jumpBridges[isRow ? k : line, isRow ? line : k] = true;
				}
			}
			runStart = -1;
		}
	}

	private bool IsStandable(int x, int y)
	{
		return IsInside(x, y) && (blocks[x, y] == BlockType.Empty || blocks[x, y] == BlockType.Bridge);
	}

	public bool IsCanyonJumpBridgeAt(int x, int y)
	{
		return IsInside(x, y) && jumpBridges[x, y];
	}

	public bool IsCanyonJumpBridgeAt(Vector2i position)
	{
		return IsCanyonJumpBridgeAt(position.x, position.y);
	}

	// The free cells around a building's footprint, as (x, y, 0) path positions.
	public BasicTypes.Vector3[] GetBuildingBorderAreaForCache(int buildingId)
	{
		List<BasicTypes.Vector3> border = new List<BasicTypes.Vector3>();
		if (!buildingPositions.ContainsKey(buildingId))
		{
			return border.ToArray();
		}

		Vector2i position = buildingPositions[buildingId];
		int buildingSize = buildingSizes[buildingId];
		for (int i = position.x - 1; i <= position.x + buildingSize; i++)
		{
			for (int j = position.y - 1; j <= position.y + buildingSize; j++)
			{
				bool onRing = i == position.x - 1 || j == position.y - 1 || i == position.x + buildingSize || j == position.y + buildingSize;
				if (onRing && world.PositionIsFree(new AStar.Point3D(i, j, 0)))
				{
					border.Add(new BasicTypes.Vector3(i, j, 0));
				}
			}
		}
		return border.ToArray();
	}

	public BasicTypes.Vector3[] GetBuildingBorderArea(int buildingId, Vector2i point)
	{
		BasicTypes.Vector3[] border = GetBuildingBorderAreaForCache(buildingId);
		SortBuildingBorderArea(border, point);
		return border;
	}

	// Orders the border cells by their distance to the point, nearest first.
	public void SortBuildingBorderArea(BasicTypes.Vector3[] border, Vector2i point)
	{
		if (border == null)
		{
			return;
		}
		Array.Sort(border, delegate(BasicTypes.Vector3 a, BasicTypes.Vector3 b)
		{
			float da = (a.x - point.x) * (a.x - point.x) + (a.y - point.y) * (a.y - point.y);
			float db = (b.x - point.x) * (b.x - point.x) + (b.y - point.y) * (b.y - point.y);
			return da.CompareTo(db);
		});
	}
}
