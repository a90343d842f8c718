// Stands in for NGUI's TweenRotation: turns the object (its local rotation; see ValueTweener).
using UnityEngine;

public class TweenRotation : ValueTweener<Quaternion>
{
	public TweenRotation() { from = to = Quaternion.identity; }

	public override Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override Quaternion Lerp(Quaternion a, Quaternion b, float factor) { return Quaternion.Slerp(a, b, factor); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) { return Begin<TweenRotation>(go, duration, rot); }
}
