using UnityEngine;

#if UNITY_WEBPLAYER
using UnityPlayerPrefs = KPlayerPrefs;
#elif UNITY_ANDROID
using UnityPlayerPrefs = KPlayerPrefs;
#elif UNITY_IOS
using UnityPlayerPrefs = KPlayerPrefs;
#endif

public class ShowVideoHandler : MonoBehaviour {
	
	public void ButtonClicked(){
		
		Debug.Log("show Video clicked");
		
		ControllerHelper.inGameGUIController.HideShowVideo();
		
		ControllerHelper.inGameGUIController.ShowWatchVideo();
	}
}
