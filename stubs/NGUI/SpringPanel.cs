// Stands in for NGUI's SpringPanel: eases a panel to a target position over the next frames, then
// calls onFinished.
using System.Linq;
using UnityEngine;

[NoPlaceholder]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponents<SpringPanel>().FirstOrDefault() ?? go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 next = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		bool done = (next - target).magnitude < 0.01f;
		if (done) next = target;
		UIPanel panel = GetComponents<UIPanel>().FirstOrDefault();
		if (panel != null) panel.MoveBy(next - before);
		else transform.localPosition = next;
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}
