// Stands in for NGUI's UITweener: the base of the Tween* components. Each frame of the player loop
// moves its factor on by the frame time over duration and applies the value; at the end of a
// one-way tween it switches itself off, calls onFinished and sends callWhenFinished to the
// eventReceiver. Loop starts over, PingPong turns back at either end.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[NoPlaceholder]
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	float mDirection = 1f;

	protected abstract void OnUpdate(float factor);

	// Starts a tween of type T on the object, reusing the one it already has, from the start.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponents<T>().FirstOrDefault() ?? go.AddComponent<T>();
		tween.style = Style.Once;
		tween.duration = duration;
		tween.mFactor = 0f;
		tween.mDirection = 1f;
		tween.eventReceiver = null;
		tween.callWhenFinished = null;
		tween.enabled = true;
		return tween;
	}

	// Plays towards the end value; a tween that has already reached it starts over.
	public void PlayForward()
	{
		if (mFactor >= 1f) mFactor = 0f;
		mDirection = 1f;
		enabled = true;
	}

	protected void Update()
	{
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		if (style == Style.Loop && mFactor > 1f)
			mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		if (style != Style.Once || (mFactor >= 0f && mFactor < 1f))
		{
			OnUpdate(Mathf.Clamp01(mFactor));
			return;
		}
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);
		enabled = false;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	// The widget that the tween changes: the object's own, else the first below it.
	protected UIWidget Widget
	{
		get { return GetComponents<UIWidget>().FirstOrDefault() ?? GetComponentInChildren<UIWidget>(); }
	}
}
