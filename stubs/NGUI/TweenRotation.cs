// Stands in for NGUI's TweenRotation: turns the object (its local rotation; see UITweener).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Quaternion from = Quaternion.identity;
	public Quaternion to = Quaternion.identity;

	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Slerp(from, to, factor); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tween = Begin<TweenRotation>(go, duration);
		tween.from = go.transform.localRotation;
		tween.to = rot;
		return tween;
	}
}
