using System;
using UnityEngine;

/*
 * Counts down to an end time on the UILabel of its object, in game time (GVar's timestamp). The
 * short format shows the two largest time units (e.g. "2d 5h"), the long one every unit.
 */
public class LabelTimeUpdater : MonoBehaviour
{
	private UILabel label;
	private DateTime endTime;
	private bool shortFormat;
	private bool isInited = false;

	public void Init(DateTime endTime, bool shortFormat = true)
	{
		label = GetComponent<UILabel>();
		SetNewEndTime(endTime, shortFormat);
	}

	public void SetNewEndTime(DateTime endTime, bool shortFormat)
	{
		this.endTime = endTime;
		this.shortFormat = shortFormat;
		isInited = true;
		UpdateLabel();
	}

	private void Update()
	{
		if (isInited)
		{
			UpdateLabel();
		}
	}

	private void UpdateLabel()
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}

		TimeSpan timeLeft = endTime - GVar.Instance.timestamp;
		if (timeLeft < TimeSpan.Zero)
		{
			timeLeft = TimeSpan.Zero;
		}

		label.text = shortFormat ? TimerHandler.GetStringFromTimeSpan(timeLeft, 2) : TimerHandler.GetStringFromTimeSpan(timeLeft);
	}
}
