// Stands in for NGUI's TweenColor: blends the colour of the object's widget (see ValueTweener).
using UnityEngine;

public class TweenColor : ValueTweener<Color>
{
	Color mColor = Color.white;

	public TweenColor() { from = to = Color.white; }

	public override Color value
	{
		get { return Widget != null ? Widget.color : mColor; }
		set
		{
			mColor = value;
			if (Widget != null) Widget.color = value;
		}
	}

	protected override Color Lerp(Color a, Color b, float factor) { return Color.Lerp(a, b, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color) { return Begin<TweenColor>(go, duration, color); }
}
