// Stands in for the spline library's Spline (outside code, not the game's own): moves a point along
// a Catmull-Rom curve whose first and last points only steer it, at a given speed.
using UnityEngine;

public static class Spline
{
	// Advances lerp (0..1) by speed times the frame time over the curve's length (measured with
	// samples steps) and returns the point at the eased lerp; rotation faces from current to it.
	public static Vector3 MoveOnPath(Vector3[] path, Vector3 current, ref float lerp, out Quaternion rotation, float speed, int samples, EasingType easing, bool orientToPath)
	{
		float length = 0f;
		for (int i = 1; i <= samples; ++i)
			length += (PointAt(path, (float)i / samples) - PointAt(path, (float)(i - 1) / samples)).magnitude;
		lerp = Mathf.Clamp01(lerp + (length > 0f ? speed * Time.deltaTime / length : 1f));
		float t = lerp < 0.5f ? 2f * lerp * lerp : 1f - 2f * (1f - lerp) * (1f - lerp);
		Vector3 next = PointAt(path, t);
		Vector3 direction = next - current;
		rotation = orientToPath && direction.sqrMagnitude > 0f ? Quaternion.LookRotation(direction) : Quaternion.identity;
		return next;
	}

	static Vector3 PointAt(Vector3[] path, float t)
	{
		int segments = path.Length - 3;
		int seg = Mathf.Min((int)(t * segments), segments - 1);
		float u = t * segments - seg;
		Vector3 p0 = path[seg], p1 = path[seg + 1], p2 = path[seg + 2], p3 = path[seg + 3];
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u * u + (3f * p1 - p0 - 3f * p2 + p3) * u * u * u);
	}
}
