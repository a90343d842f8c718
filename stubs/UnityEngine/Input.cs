// Stands in for Unity's engine (UnityEngine): touches, mouse and keys as the host feeds them
// (StandInEngine.Touch / Mouse / Key).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
		public static bool GetKey(KeyCode key) { return IsMouse(key) ? mouseHeld[key - KeyCode.Mouse0] : keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return IsMouse(key) ? mouseDown[key - KeyCode.Mouse0] : keysDown.Contains(key); }
		static bool IsMouse(KeyCode key) { return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2; }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

		// Down and up last one frame.
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
			keysDown.Clear();
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
			{
				Touch t = touches[i];
				if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) t.phase = TouchPhase.Stationary;
				touches[i] = t;
			}
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
