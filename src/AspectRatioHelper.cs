using UnityEngine;

/*
 * The screen's aspect ratio and the UI root height the screens are laid out for: phones (wide
 * screens) use the phone UI height, tablets (4:3 and 3:2) the pad UI height.
 */
public static class AspectRatioHelper
{
	public const int padHeight = 1536;
	public const int phoneHeight = 640;
	public const float phonePadHeightRatio = (float)phoneHeight / (float)padHeight;

	private const float widestPadAspectRatio = 1.5f;
	private const int highResolutionShortSide = 1080;

	/// <summary>
	/// The long side over the short side, whatever the orientation.
	/// </summary>
	public static float GetAr()
	{
		float width = Screen.width;
		float height = Screen.height;
		return width > height ? width / height : height / width;
	}

	public static bool IsUIRootIphoneHeight()
	{
		return GetAr() > widestPadAspectRatio;
	}

	public static bool IsTabletOrHighResPhone()
	{
		return !IsUIRootIphoneHeight() || Mathf.Min(Screen.width, Screen.height) >= highResolutionShortSide;
	}
}
