// Stands in for LeanTween's LTDescr: one running tween. Each Update scales the object from its
// scale at the start to the target over the time with the ease, then the tween removes itself.
using UnityEngine;

[NoPlaceholder]
public class LTDescr : MonoBehaviour
{
	public Vector3 to;
	public float time;
	public LeanTweenType ease = LeanTweenType.linear;

	Vector3 from;
	float elapsed;

	void Start() { from = transform.localScale; }

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		transform.localScale = from + (to - from) * (ease == LeanTweenType.easeOutBounce ? Bounce(t) : t);
		if (t >= 1f) Destroy(this);
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
