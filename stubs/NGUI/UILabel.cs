// Stands in for NGUI's UILabel: keeps the text, font and spacing; ProcessText measures the lines.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public int spacingX;
	public UIFont bitmapFont;

	// No glyphs are rendered: a character counts half the font size wide, and the height becomes the
	// wrapped line count times the font size.
	public void ProcessText()
	{
		int perLine = Mathf.Max(1, width / Mathf.Max(1, fontSize / 2 + spacingX));
		int lines = 0;
		foreach (string line in (text ?? "").Split('\n'))
			lines += Mathf.Max(1, (line.Length + perLine - 1) / perLine);
		height = lines * fontSize;
	}
}
