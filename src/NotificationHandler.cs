using UnityEngine;

/*
 * A red or white notification text that InGameGUIController puts on the screen: once started it
 * drifts upwards for a while, fades out and removes itself.
 */
public class NotificationHandler : MonoBehaviour
{
	public float showTime = 2.5f;
	public float fadeTime = 0.5f;
	public float riseSpeed = 20.0f;

	private bool isInited = false;
	private bool isFading = false;
	private float timeCounter = 0.0f;

	public void Init()
	{
		timeCounter = 0.0f;
		isFading = false;
		isInited = true;
	}

	void Update()
	{
		if (!isInited)
		{
			return;
		}

		timeCounter += Time.deltaTime;
		transform.localPosition += Vector3.up * (riseSpeed * Time.deltaTime);

		if (!isFading && timeCounter >= showTime)
		{
			TweenAlpha.Begin(gameObject, fadeTime, 0f);
			isFading = true;
		}

		if (timeCounter >= showTime + fadeTime)
		{
			Destroy(gameObject);
		}
	}
}
