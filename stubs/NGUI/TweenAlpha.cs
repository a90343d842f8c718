// Stands in for NGUI's TweenAlpha: fades the alpha of the object's widget (see ValueTweener).
using UnityEngine;

public class TweenAlpha : ValueTweener<float>
{
	float mAlpha = 1f;

	public TweenAlpha() { from = to = 1f; }

	public override float value
	{
		get { return Widget != null ? Widget.alpha : mAlpha; }
		set
		{
			mAlpha = value;
			if (Widget != null) Widget.alpha = value;
		}
	}

	protected override float Lerp(float a, float b, float factor) { return Mathf.Lerp(a, b, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) { return Begin<TweenAlpha>(go, duration, alpha); }
}
