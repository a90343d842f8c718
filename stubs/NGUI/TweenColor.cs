// Stands in for NGUI's TweenColor: blends the colour of the object's widget (see UITweener).
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color mColor = Color.white;

	public Color value
	{
		get { return Widget != null ? Widget.color : mColor; }
		set
		{
			mColor = value;
			if (Widget != null) Widget.color = value;
		}
	}

	protected override void OnUpdate(float factor) { value = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.from = tween.value;
		tween.to = color;
		return tween;
	}
}
