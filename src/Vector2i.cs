/*
 * An integer pair with component-wise equality and addition, so (1, 2) + (3, 4) = (4, 6).
 */
using UnityEngine;

public struct Vector2i 
{

	public int x;
	public int y;
	
	public Vector2i(int xx, int yy) 
	{
		x = xx;
		y = yy;
	}
	
	public static bool operator == (Vector2i x, Vector2i y)
	{
		return (x.x == y.x && x.y == y.y);
	}

	public static bool operator != (Vector2i x, Vector2i y)
	{
		return (x.x != y.x || x.y != y.y);
	}

	public static Vector2i operator + (Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x + b.x, a.y + b.y);
	}
}
