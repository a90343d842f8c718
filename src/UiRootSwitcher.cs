using UnityEngine;

/*
 * Opens the base editor in the GUI root that InGameGUIController hands over, once the HUD has
 * gone (InGameGUIController.DelayedShowEditor): the editor's panel (the object holding the
 * EditorController, inactive while the HUD is up) is shown, its camera becomes the one whose
 * widgets take the touches, and the map's touches go to the editor. Leaving the editor loads the
 * base again (EditorController), which ends the switch with the scene; the switcher removes itself
 * once it has switched.
 */
public class UiRootSwitcher : MonoBehaviour
{
	public void Init(GameObject uiRoot)
	{
		EditorController[] editorControllers = uiRoot.GetComponentsInChildren<EditorController>(true);
		EditorController editorController = editorControllers.Length > 0 ? editorControllers[0] : ControllerHelper.GetEditorController();

		if (editorController != null)
		{
			editorController.gameObject.SetActive(true);

			Camera editorCamera = editorController.GetComponentInChildren<Camera>();
			if (editorCamera != null)
			{
				InGameGUIController.SetSecondCamera(editorCamera.transform);
			}
		}

		ControllerHelper.touchClicker.SetBaseEditorMode(BaseEditorMode.Editor);

		Destroy(gameObject);
	}
}
