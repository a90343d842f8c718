// Stands in for NGUI's TweenPosition: moves the object's local position (see ValueTweener).
using UnityEngine;

public class TweenPosition : ValueTweener<Vector3>
{
	public override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override Vector3 Lerp(Vector3 a, Vector3 b, float factor) { return Vector3.Lerp(a, b, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin<TweenPosition>(go, duration, pos); }
}
