// Stands in for LeanTween: scale starts an LTDescr on the object, which the player loop plays.
using System.Collections;
using System.Linq;
using UnityEngine;

public static class LeanTween
{
	public static bool isTweening(GameObject go) { return go.GetComponents<LTDescr>().Any(); }

	// optional may hold "ease" (a LeanTweenType).
	public static LTDescr scale(GameObject go, Vector3 to, float time, Hashtable optional)
	{
		LTDescr tween = go.AddComponent<LTDescr>();
		tween.to = to;
		tween.time = time;
		if (optional != null && optional["ease"] is LeanTweenType ease) tween.ease = ease;
		return tween;
	}
}
