/*
 * The passability of the level tiles that GeneratePathMap lays on the base: data[tile, row * 10 +
 * column] for a 10 x 10 tile, 0 canyon, 1 ground, 2 bridge. Canyons run through the middle four
 * rows or columns of a tile. Tile numbers follow GeneratePathMap's names: BH, BL, BR, BV, C, CD, CL,
 * CR, CU, G, H, UL, UR, V, GB, GB2 and the exits E1 to E4.
 */
public static class PathRaw
{
	public static readonly int[,] data = new int[20, 100];

	// Which sides of a tile its canyon reaches: up (row 0), down (row 9), left (column 0), right (column 9).
	private const int up = 1, down = 2, left = 4, right = 8;

	static PathRaw()
	{
		int[] canyonSides = { left | right, down | left, down | right, up | down, up | down | left | right, down, left, right, up, 0, left | right, up | left, up | right, up | down, 0, 0, 0, 0, 0, 0 };

		for (int tile = 0; tile < canyonSides.Length; tile++)
		{
			int sides = canyonSides[tile];
			for (int row = 0; row < 10; row++)
			{
				for (int column = 0; column < 10; column++)
				{
					bool middleRow = row >= 3 && row <= 6;
					bool middleColumn = column >= 3 && column <= 6;
					bool canyon = sides != 0 && ((middleRow && middleColumn)
						|| (middleColumn && ((sides & up) != 0 && row < 3 || (sides & down) != 0 && row > 6))
						|| (middleRow && ((sides & left) != 0 && column < 3 || (sides & right) != 0 && column > 6)));

					data[tile, row * 10 + column] = canyon ? 0 : 1;
				}
			}
		}

		// The bridges (BH, BV) cross the canyon's middle square.
		for (int row = 3; row <= 6; row++)
		{
			for (int column = 3; column <= 6; column++)
			{
				data[0, row * 10 + column] = 2;
				data[3, row * 10 + column] = 2;
			}
		}
	}
}
