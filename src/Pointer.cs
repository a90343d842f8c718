using UnityEngine;

/*
 * The player's pointers: the touches on a device, or the mouse (as one pointer while its button is
 * held) where there are no touches.
 */
public static class Pointer
{
	public static int Count()
	{
		if (Input.touchCount > 0)
		{
			return Input.touchCount;
		}
		return Input.GetMouseButton(0) ? 1 : 0;
	}

	public static Vector2 Position(int index)
	{
		if (index < Input.touchCount)
		{
			return Input.GetTouch(index).position;
		}
		return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}
}
