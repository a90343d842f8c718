// Stands in for NGUI's UIPanel: the clipped view of a scroll list. Keeps its clip region and clip
// offset, and tells onClipMove when the view is moved (a scroll view or a spring moves it).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public OnClippingMoved onClipMove;

	// The size of the clipped view; an unclipped panel sees the whole screen.
	public Vector2 GetViewSize()
	{
		if (baseClipRegion.z > 0f && baseClipRegion.w > 0f) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	// The view's corners in world space: bottom left, top left, top right, bottom right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 size = GetViewSize();
			float x0 = clipOffset.x + baseClipRegion.x - size.x * 0.5f, x1 = x0 + size.x;
			float y0 = clipOffset.y + baseClipRegion.y - size.y * 0.5f, y1 = y0 + size.y;
			return new[]
			{
				transform.TransformPoint(new Vector3(x0, y0, 0f)), transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)), transform.TransformPoint(new Vector3(x1, y0, 0f))
			};
		}
	}

	// Moves the panel while its clipped view keeps looking at the same content.
	internal void MoveBy(Vector3 relative)
	{
		transform.localPosition += relative;
		clipOffset -= new Vector2(relative.x, relative.y);
		if (onClipMove != null) onClipMove(this);
	}
}
