// Stands in for NGUI's TweenScale: scales the object (its local scale; see ValueTweener).
using UnityEngine;

public class TweenScale : ValueTweener<Vector3>
{
	public TweenScale() { from = to = Vector3.one; }

	public override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override Vector3 Lerp(Vector3 a, Vector3 b, float factor) { return Vector3.Lerp(a, b, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) { return Begin<TweenScale>(go, duration, scale); }
}
