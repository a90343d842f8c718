using UnityEngine;

/*
 * Flashes the highlighted copy of the experience bar that InGameGUIController lays over the bar
 * when experience is gained, then removes the copy.
 */
public class XPFlasher : MonoBehaviour
{
	public int flashCount = 3;
	public float flashTime = 0.4f;

	private UISprite sprite;
	private float timeCounter = 0.0f;

	void Start()
	{
		sprite = GetComponent<UISprite>();
	}

	void Update()
	{
		timeCounter += Time.deltaTime;

		if (timeCounter >= flashCount * flashTime)
		{
			Destroy(gameObject);
			return;
		}

		// Each flash fades the highlight in and out again.
		float flashPart = (timeCounter % flashTime) / flashTime;
		sprite.alpha = 1.0f - Mathf.Abs(flashPart * 2.0f - 1.0f);
	}
}
