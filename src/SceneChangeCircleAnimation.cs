using UnityEngine;

/*
 * The circle that closes over the screen before a scene change and opens over the new scene once
 * its base has been loaded from the net (ResourceGUI sets netLoaded).
 */
public class SceneChangeCircleAnimation : MonoBehaviour
{
	public float fadeInTime = 0.8f;
	public float fadeOutTime = 0.8f;

	public bool netLoaded = false;

	private Vector3 openScale;
	private bool isOpened = false;

	private void Awake()
	{
		openScale = transform.localScale;
		transform.localScale = Vector3.zero;
	}

	private void Update()
	{
		if (netLoaded && !isOpened)
		{
			isOpened = true;
			TweenScale.Begin(gameObject, fadeOutTime, openScale);
		}
	}

	public float GetFadeInTime()
	{
		return fadeInTime;
	}

	/// <summary>
	/// Closes the circle; with fadeAudio the music and ambient sounds fade out with it.
	/// </summary>
	public void StartFadeIn(bool fadeAudio)
	{
		TweenScale.Begin(gameObject, fadeInTime, Vector3.zero);

		if (fadeAudio && ControllerHelper.soundManager != null)
		{
			ControllerHelper.soundManager.SilenceAmbientAndMusic();
		}
	}
}
