// Part of the NGUI stand-in: the base of the Tween* components that move one value (a widget's
// alpha or colour, the object's position, rotation or scale) from "from" to "to" (see UITweener).
// Begin starts such a tween from the value the object has now.
using UnityEngine;

public abstract class ValueTweener<T> : UITweener
{
	public T from;
	public T to;

	public abstract T value { get; set; }

	protected abstract T Lerp(T a, T b, float factor);

	protected override void OnUpdate(float factor) { value = Lerp(from, to, factor); }

	protected static TTween Begin<TTween>(GameObject go, float duration, T end) where TTween : ValueTweener<T>
	{
		TTween tween = Begin<TTween>(go, duration);
		tween.from = tween.value;
		tween.to = end;
		return tween;
	}
}
