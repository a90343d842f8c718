/*
 * The engine host: registers the game's scenes, loads the first one and runs the player loop at
 * the device's pace, taking the player's input as lines on standard input:
 *   click <object path>      a tap on a UI object (or on an OnGUI button with that text)
 *   tap <object path>        a tap on the screen where an object of the world is (a building:
 *                            the middle of the map cell at its corner, where it stands)
 *   drag <object path> onto <world object path>
 *                            a UI object (a battle card) dragged and let go where the world object is;
 *                            a world object (a building) pressed and dragged there, or onto "<x> <y>",
 *                            a map cell
 *   drag <object path> by <dx> <dy>
 *                            a finger's drag on a list (or on a row of it): the list scrolls that far
 *   type <object path> <text> text entered into an input field
 *   wait <seconds>           let the game run
 *   screen                   print the screen: the active labels' texts and the active buttons,
 *                            and the audio playing
 *   quit
 * It first runs until the player's base is loaded (or two minutes pass) and prints the screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public static class Program
{
	const float FrameSeconds = 1f / 30f;
	static readonly Stopwatch clock = Stopwatch.StartNew();

	public static int Main(string[] args)
	{
		// The age gate screen is not in the game's code: the player has passed it.
		PlayerPrefs.SetInt("AgeGateValue", 1);
		GameScenes.Register();
		StandInEngine.LoadFirstScene();

		bool inBase = RunUntil(IsInOwnBase, 120f);
		Run(1f);
		Console.WriteLine(inBase ? "== in the player's base ==" : "== the base did not load ==");
		PrintScreen();

		string line;
		while (!StandInEngine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string argument = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "click": Click(argument); break;
				case "tap": Tap(argument); break;
				case "drag": Drag(argument); break;
				case "type": Type(argument); break;
				case "wait": Run(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture)); break;
				case "screen": PrintScreen(); break;
				case "quit": return 0;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
		return 0;
	}

	public static bool IsInOwnBase()
	{
		return ControllerHelper.resourceGUI != null && ControllerHelper.resourceGUI.isDelayedStartRun()
			&& GameObject.Find("MainLogic") == null;
	}

	static void Click(string path)
	{
		GameObject target = StandInEngine.FindPath(path);
		if (target != null && !IsShown(target)) Console.WriteLine("not on the screen: " + path);
		else if (target != null) StandInEngine.ClickObject(target);
		else if (!StandInEngine.ClickGuiButton(path)) Console.WriteLine("no object or button: " + path);
		Run(0.5f);
	}

	static void Tap(string path)
	{
		GameObject target = StandInEngine.FindPath(path);
		if (target == null) { Console.WriteLine("no object: " + path); return; }
		if (!PointAt(target)) return;
		StandInEngine.MouseButton(0, true);
		Run(0.1f);
		StandInEngine.MouseButton(0, false);
		Run(0.5f);
	}

	static void Drag(string argument)
	{
		int onto = argument.IndexOf(" onto "), by = argument.LastIndexOf(" by ");
		if (onto < 0 && by > 0) { DragList(argument.Substring(0, by), argument.Substring(by + 4)); return; }
		GameObject dragged = onto > 0 ? StandInEngine.FindPath(argument.Substring(0, onto)) : null;
		if (dragged != null && dragged.transform.root.GetComponents<UIRoot>().Length == 0) { DragOnMap(dragged, argument.Substring(onto + 6)); return; }
		GameObject target = onto > 0 ? StandInEngine.FindPath(argument.Substring(onto + 6)) : null;
		if (dragged == null || target == null) { Console.WriteLine("no object to drag or to drag onto: " + argument); return; }
		dragged.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		PointAt(target);
		dragged.SendMessage("OnDrag", new Vector2(1f, 1f), SendMessageOptions.DontRequireReceiver);
		dragged.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Run(0.5f);
	}

	// A drag on a list, or on a row of it, moves the list's scroll view (the one the row's UIDragScrollView
	// names, or the nearest one above it) by the finger's offset in the UI's pixels.
	static void DragList(string path, string by)
	{
		GameObject dragged = StandInEngine.FindPath(path);
		string[] offset = by.Split(' ');
		int dx = 0, dy = 0;
		UIScrollView scrollView = null;
		for (Transform t = dragged != null ? dragged.transform : null; t != null && scrollView == null; t = t.parent)
		{
			UIDragScrollView drag = t.GetComponents<UIDragScrollView>().FirstOrDefault();
			scrollView = drag != null && drag.scrollView != null ? drag.scrollView : t.GetComponents<UIScrollView>().FirstOrDefault();
		}
		if (scrollView == null || offset.Length != 2 || !int.TryParse(offset[0], out dx) || !int.TryParse(offset[1], out dy))
			Console.WriteLine("no list to drag by <dx> <dy>: " + path + " by " + by);
		else if (!IsShown(dragged)) Console.WriteLine("not on the screen: " + path);
		else scrollView.MoveRelative(new Vector3(dx, dy, 0f));
		Run(0.5f);
	}

	// A world object (a building) pressed where it stands, the pointer moved over a few frames to where
	// the target stands (a world object, or the map cell "<x> <y>"), and let go there.
	public static void DragOnMap(GameObject dragged, string onto)
	{
		GameObject target = StandInEngine.FindPath(onto);
		string[] cell = onto.Split(' ');
		int x = 0, y = 0;
		if (target == null && !(cell.Length == 2 && int.TryParse(cell[0], out x) && int.TryParse(cell[1], out y)))
		{
			Console.WriteLine("no world object or map cell to drag onto: " + onto);
			return;
		}
		if (!PointAt(dragged)) return;
		Vector3 end = target != null ? target.transform.position : Positioner.GetWorldCoordinateFromMapPosition(new Vector2i(x, y));
		Vector3 screenEnd = Camera.main.WorldToScreenPoint(end + new Vector3(0.5f, 0f, 0.5f));
		Vector3 screenStart = Input.mousePosition;
		StandInEngine.MouseButton(0, true);
		Run(0.1f);
		for (int step = 1; step <= 10; step++)
		{
			StandInEngine.Mouse(Vector3.Lerp(screenStart, screenEnd, step / 10f));
			Frame();
		}
		StandInEngine.MouseButton(0, false);
		Run(0.5f);
		// Where the base keeps the building now (a new one, not placed yet: where it is shown).
		BuildingBase building = GVar.Instance.GetCurrentBase().GetBuildingsArray().FirstOrDefault(b => ControllerHelper.touchClicker.GetBuildingWithId(b.id) == dragged);
		Vector2i at = building != null ? new Vector2i(building.pos % HqMap.worldSideSize, building.pos / HqMap.worldSideSize)
			: Positioner.GetMapPositionFromWorldCoordinate(dragged.transform.position);
		Console.WriteLine(dragged.name + " stands on map cell " + at.x + " " + at.y);
	}

	// The pointer on the screen where a world object stands (a building: the middle of the map cell
	// at its corner); false while a menu that covers the whole screen has switched the world's camera off.
	static bool PointAt(GameObject target)
	{
		if (Camera.main == null) { Console.WriteLine("the map is not on the screen: " + target.name); return false; }
		Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position + new Vector3(0.5f, 0f, 0.5f));
		StandInEngine.Mouse(new Vector2(screen.x, screen.y));
		return true;
	}

	// The path is the longest run of words that names an input field (paths hold spaces too).
	static void Type(string argument)
	{
		string[] words = argument.Split(' ');
		for (int n = words.Length; n > 0; n--)
		{
			GameObject target = StandInEngine.FindPath(string.Join(" ", words, 0, n));
			UIInput input = target != null ? target.GetComponent<UIInput>() : null;
			if (input == null) continue;
			input.value = string.Join(" ", words, n, words.Length - n);
			Run(0.1f);
			return;
		}
		Console.WriteLine("no input field: " + argument);
	}

	// Frames at the device's pace, so that the game's clock and the server's replies keep step.
	static void Run(float seconds)
	{
		for (float t = 0f; t < seconds && !StandInEngine.QuitRequested; t += FrameSeconds) Frame();
	}

	static bool RunUntil(Func<bool> condition, float maxSeconds)
	{
		for (float t = 0f; t < maxSeconds && !StandInEngine.QuitRequested; t += FrameSeconds)
		{
			if (condition()) return true;
			Frame();
		}
		return false;
	}

	static void Frame()
	{
		double due = clock.Elapsed.TotalSeconds + FrameSeconds;
		StandInEngine.RunFrame(FrameSeconds);
		int wait = (int)((due - clock.Elapsed.TotalSeconds) * 1000);
		if (wait > 0) System.Threading.Thread.Sleep(wait);
	}

	public static void PrintScreen()
	{
		if (ControllerHelper.inGameGUIController != null)
			Console.WriteLine("state  " + ControllerHelper.inGameGUIController.GetCurrentState());
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			if (IsShown(label.gameObject) && !string.IsNullOrEmpty(label.text))
				Console.WriteLine("label  " + PathOf(label.transform) + ": " + label.text.Replace("\n", " | "));
		HashSet<GameObject> buttons = new HashSet<GameObject>();
		foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>()) buttons.Add(button.gameObject);
		foreach (UIButtonMessage button in UnityEngine.Object.FindObjectsOfType<UIButtonMessage>()) buttons.Add(button.gameObject);
		foreach (GameObject button in buttons.Where(IsShown).OrderBy(b => PathOf(b.transform)))
			Console.WriteLine("button " + PathOf(button.transform));
		foreach (string text in StandInEngine.GuiTexts) Console.WriteLine("gui    " + text);
		// What is heard: the sources playing, with their clips.
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (source.isPlaying && source.volume > 0f) Console.WriteLine("audio  " + PathOf(source.transform) + ": " + (source.clip != null ? source.clip.name : ""));
	}

	// Active, on the screen (the UI's positions count in pixels from its middle; a frame slid away is
	// off it), and not a part of a sub-menu that is closed (the blank parts of a menu stand beside its
	// content, not in it).
	public static bool IsShown(GameObject go)
	{
		if (!go.activeInHierarchy) return false;
		Vector3 position = Vector3.zero;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			SubMenuBase menu = t.GetComponents<SubMenuBase>().FirstOrDefault();
			if (menu != null && menu.targetParent != null && !menu.targetParent.activeInHierarchy) return false;
			if (t.GetComponents<UIRoot>().Length == 0) position += t.localPosition;
		}
		return Mathf.Abs(position.x) <= Screen.width && Mathf.Abs(position.y) <= Screen.height;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
