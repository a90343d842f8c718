// Stands in for NGUI's UIScrollView: moves its panel over the content (MoveRelative, MoveAbsolute,
// ResetPosition back to where it started) and keeps its drag settings. No drags come in from the
// host, so it is never dragging and has no momentum.
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool firstPress;
	public Vector3 currentMomentum = Vector3.zero;

	bool mStarted;
	Vector3 mStartPosition;

	public bool isDragging { get { return false; } }

	UIPanel Panel { get { return GetComponents<UIPanel>().FirstOrDefault(); } }

	void Awake() { KeepStart(); }

	void KeepStart()
	{
		if (mStarted) return;
		mStarted = true;
		mStartPosition = transform.localPosition;
	}

	public void MoveRelative(Vector3 relative)
	{
		KeepStart();
		if (Panel != null) Panel.MoveBy(relative);
		else transform.localPosition += relative;
	}

	// Moves by a world-space offset.
	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	public void ResetPosition()
	{
		KeepStart();
		SpringPanel spring = GetComponents<SpringPanel>().FirstOrDefault();
		if (spring != null) spring.enabled = false;
		MoveRelative(mStartPosition - transform.localPosition);
	}
}
