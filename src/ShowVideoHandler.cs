/*
 * Logs the click, then asks the in-game GUI controller to swap the show-video element for the
 * watch-video element.
 */
using UnityEngine;


public class ShowVideoHandler : MonoBehaviour {
	
	public void ButtonClicked(){
		
		Debug.Log("show Video clicked");
		
		ControllerHelper.inGameGUIController.HideShowVideo();
		
		ControllerHelper.inGameGUIController.ShowWatchVideo();
	}
}
