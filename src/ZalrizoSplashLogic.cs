/*
 * Activates whichever of the 16:9, 4:3 and 3:2 splash images best matches the screen's aspect
 * ratio. It then loads the main menu scene once animatedGO's animation stops.
 */
using UnityEngine;

public class ZalrizoSplashLogic : MonoBehaviour {
	public GameObject animatedGO;
	public GameObject splash32;
	public GameObject splash43;
	public GameObject splash169;
	
	// Use this for initialization
	void Start () {
		// The large initial delta lets the first candidate win, and strict comparison keeps the
		// earlier candidate on ties. For example, 1920x1080 picks 16:9.
		float aspectDelta = 100f;
		int currentIndex = 0;
		float arDevice = (float)Screen.width / Screen.height;
		float arImage = 16f / 9f;
		if (Mathf.Abs(arImage-arDevice) < aspectDelta) {
			aspectDelta = Mathf.Abs(arImage-arDevice);
			currentIndex = 0;
		}
		arImage = 4f / 3f;
		if (Mathf.Abs(arImage-arDevice) < aspectDelta) {
			aspectDelta = Mathf.Abs(arImage-arDevice);
			currentIndex = 1;
		}
		arImage = 3f / 2f;
		if (Mathf.Abs(arImage-arDevice) < aspectDelta) {
			aspectDelta = Mathf.Abs(arImage-arDevice);
			currentIndex = 2;
		}
		
		switch(currentIndex) {
		case 0:
			splash169.SetActive(true);
			break;
		case 1:
			splash43.SetActive(true);
			break;
		default:
			splash32.SetActive(true);
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame, so the scene loads on the first frame the animation is not playing.
		if (animatedGO.GetComponent<Animation>().isPlaying) return;
		
		Application.LoadLevel("MainMenuNew");
	}
}
