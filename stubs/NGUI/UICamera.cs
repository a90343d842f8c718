// Stands in for NGUI's UICamera: the event system of the UI. A click reaches it through
// UICamera.Click, which listens to StandInEngine.ClickObject (the host's "click <object path>"):
// the object gets OnClick on every script it holds (UIButton then calls its onClick list,
// UIButtonMessage sends its message), as a tap on it would. No click gets through while the UI's
// cameras are all switched off, nor to an inactive object or a disabled button.
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static GameObject mClicked;
	static int mClickedFrame = -2;

	public static Camera currentCamera;

	// The object under the finger: the one clicked, from the click to the end of the frame that
	// follows it (a touch screen has no hover between touches).
	public static GameObject hoveredObject
	{
		get { return Time.frameCount - mClickedFrame <= 1 && Time.frameCount >= mClickedFrame ? mClicked : null; }
	}

#pragma warning disable CA2255 // hooks the engine stand-in once, when the assembly loads
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void ListenForClicks() { StandInEngine.ObjectClicked += go => Click(go); }
#pragma warning restore CA2255

	// A click is pressed and released within Click, so no object is held down between frames.
	public static bool IsPressed(GameObject go) { return false; }

	public static bool Click(GameObject go)
	{
		UICamera[] cameras = FindObjectsOfType<UICamera>();
		UICamera eventCamera = cameras.FirstOrDefault(c => c.enabled);
		if (cameras.Length > 0 && eventCamera == null)
		{
			Debug.Log("UICamera: the UI takes no input now; click on " + (go != null ? go.name : "nothing") + " ignored");
			return false;
		}
		if (go == null || !go.activeInHierarchy || go.GetComponents<UIButton>().Any(b => !b.isEnabled))
		{
			Debug.Log("UICamera: " + (go != null ? go.name : "nothing") + " cannot be clicked now");
			return false;
		}
		currentCamera = eventCamera != null ? eventCamera.GetComponents<Camera>().FirstOrDefault() : Camera.main;
		mClicked = go;
		mClickedFrame = Time.frameCount;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
