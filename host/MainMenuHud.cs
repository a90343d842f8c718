/*
 * The engine host's part of the loading screen that blank placeholders can't stand for: the button
 * of its notice (MainMenuInfoPopup, shown when the game can't go on), whose label the notice fills
 * and whose click the scene's inspector sends to the notice.
 */
using UnityEngine;

public class MainMenuHud : MonoBehaviour
{
	void Awake()
	{
		MainMenuInfoPopup notice = FindObjectOfType<MainNew>().infoPopup;
		GameSceneHud.Wire(notice.buttonTextLabel.gameObject, null, notice, "InfoPopupButtonClicked");
	}
}
