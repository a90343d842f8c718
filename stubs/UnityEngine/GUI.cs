// Stands in for Unity's engine (UnityEngine): the immediate-mode GUI called from OnGUI. Nothing is
// drawn; the texts shown in a frame are kept for the host, and a button reports true when the host
// delivered a click for its text (StandInEngine.ClickGuiButton).
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			StandInEngine.GuiTexts.Add(text);
			return StandInEngine.TakeGuiClick(text);
		}

		public static void Box(Rect position, string text) { StandInEngine.GuiTexts.Add(text); }

		public static void Label(Rect position, string text) { StandInEngine.GuiTexts.Add(text); }
	}
}
