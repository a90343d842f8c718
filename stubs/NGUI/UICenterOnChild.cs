// Stands in for NGUI's UICenterOnChild: scrolls the list it sits in (its parent scroll view) so that
// a given child comes to the middle of the view, then calls onFinished.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	public void CenterOn(Transform target)
	{
		UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel panel = scroll != null ? NGUITools.FindInParents<UIPanel>(scroll.gameObject) : null;
		if (panel == null || target == null) return;
		Transform pt = panel.transform;
		Vector3[] corners = panel.worldCorners;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
