// Stands in for NGUI's TweenAlpha: fades the alpha of the object's widget (see UITweener).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	public float value
	{
		get { return Widget != null ? Widget.alpha : mAlpha; }
		set
		{
			mAlpha = value;
			if (Widget != null) Widget.alpha = value;
		}
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		return tween;
	}
}
