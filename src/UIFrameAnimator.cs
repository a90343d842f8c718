using UnityEngine;

/*
 * Slides a HUD frame or a menu between the local position it has in the scene (shown) and that
 * position plus hideOffset (hidden). The forward animation hides the frame; reverse shows it.
 */
public class UIFrameAnimator : MonoBehaviour
{
	public Vector3 hideOffset = new Vector3(0f, 2000f, 0f);
	public float animationDuration = 0.3f;
	public float fastHideSpeed = 10f;

	private Vector3 showPosition;
	private bool isShowPositionSet = false;

	private bool isAnimating = false;
	private Vector3 fromPosition;
	private Vector3 toPosition;
	private float startTime;
	private float duration;

	private void Awake()
	{
		SetShowPositionIfNeeded();
	}

	private void SetShowPositionIfNeeded()
	{
		if (!isShowPositionSet)
		{
			showPosition = transform.localPosition;
			isShowPositionSet = true;
		}
	}

	public float GetDuration(float speed)
	{
		return animationDuration / speed;
	}

	public void StartAnimation(bool reverse, float speed, float delay)
	{
		SetShowPositionIfNeeded();

		fromPosition = transform.localPosition;
		toPosition = reverse ? showPosition : showPosition + hideOffset;
		duration = GetDuration(speed);
		startTime = Time.time + delay;
		isAnimating = true;

		if (duration <= 0f)
		{
			FinishAnimation();
		}
	}

	public void DoFastHide()
	{
		StartAnimation(false, fastHideSpeed, 0f);
	}

	/// <summary>
	/// Stops a running animation where the frame is now.
	/// </summary>
	public void ForceStop()
	{
		isAnimating = false;
	}

	public void ForceHide()
	{
		SetShowPositionIfNeeded();
		isAnimating = false;
		transform.localPosition = showPosition + hideOffset;
	}

	public void ForceShow()
	{
		SetShowPositionIfNeeded();
		isAnimating = false;
		transform.localPosition = showPosition;
	}

	private void Update()
	{
		if (!isAnimating || Time.time < startTime)
		{
			return;
		}

		float t = (Time.time - startTime) / duration;
		if (t >= 1f)
		{
			FinishAnimation();
		}
		else
		{
			transform.localPosition = Vector3.Lerp(fromPosition, toPosition, t);
		}
	}

	private void FinishAnimation()
	{
		isAnimating = false;
		transform.localPosition = toPosition;
	}
}
