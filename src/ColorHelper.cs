/*
 * Holds a fixed palette of Color32 values and two NGUI colour-tag strings for UI text, picks the
 * text colour for a resource type, and formats any Color32 as an NGUI tag of the form [RRGGBB].
 * Several fields share the same RGB values under different names, so each use can be recoloured on
 * its own.
 */
using System;
using UnityEngine;

public static class ColorHelper
{
	#region Colors

	/// <summary>
	/// Every colour in this region has alpha 255 and is fully opaque; ColorToNguiHex ignores alpha
	/// anyway.
	/// </summary>
	public static readonly Color32 plainWhite = new Color32 (255, 255, 255, 255);
	public static readonly Color32 coinsTextColor = new Color32 (252, 247, 67, 255);
	public static readonly Color32 suppliesTextColor = new Color32 (92, 233, 136, 255);
	public static readonly Color32 allianceMoneyTextColor = new Color32 (95, 152, 195, 255);

	public static readonly Color32 collectRedFullBackground = new Color32 (240, 0, 0, 255);
	public static readonly Color32 positiveGreen = new Color32 (93, 213, 114, 255);
	public static readonly Color32 negativeRed = new Color32 (255, 90, 90, 255);
	public static readonly Color32 upgradeOrange = new Color32 (255, 184, 73, 255);
	/// <summary>
	/// Same RGB as positiveGreen and ownAllianceColor, but a separate field, so changing one leaves
	/// the others unchanged.
	/// </summary>
	public static readonly Color32 upgradeAddColor = new Color32 (93, 213, 114, 255);
	public static readonly Color32 selectDefenceUnitColor = new Color32 (251, 133, 62, 255);

	public static readonly Color32 chatTimeStamp = new Color32 (189, 224, 254, 255);

	public static readonly Color32 donatedBy = new Color32 (98, 255, 77, 255);

	public static readonly Color32 battleFortifyBlue = new Color32 (20, 211, 255, 255);

	public static readonly Color32 nameYellow = new Color32 (254, 255, 202, 255);
	public static readonly Color32 levelGreen = new Color32 (204, 255, 107, 255);

	public static readonly Color32 reinforcementBlue = new Color32 (173, 229, 255, 255);

	public static readonly Color32 ownAllianceColor = new Color32 (93, 213, 114, 255);
	/// <summary>
	/// Same values as negativeRed, kept as its own field.
	/// </summary>
	public static readonly Color32 enemyAllianceColor = new Color32 (255, 90, 90, 255);

	public static readonly Color32 warMasterForBlackBGColor = new Color32 (247, 194, 11, 255);// label color for War Master text for BlackBG
	public static readonly Color32 warMasterForBlueBGColor = new Color32 (252, 213, 33, 255);// label color for War Master text for BlueBG

	public static readonly Color32 boardPlayerNameAndTime = new Color32 (255 , 137, 35, 255);

	public static readonly Color32 tutorialTextHighlight = new Color32 (255, 184, 73, 255);
	/// <summary>
	/// Same values as plainWhite.
	/// </summary>
	public static readonly Color32 tutorialTextBasic = new Color32 (255, 255, 255, 255);

	public static readonly Color32 cooldownYellow = new Color32 (248, 226, 134, 255);

	public static readonly Color32 disabledGreyShop = new Color32 (120, 120, 120, 255);

	public static readonly Color32 goldenIapColor = new Color32 (255, 213, 17, 255);

	/// <summary>
	/// NGUI inline colour tags written with lower-case hex digits; ColorToNguiHex produces the same
	/// bracket format but with upper-case digits.
	/// </summary>
	public static readonly string positivePopupText = "[c4f4c4]";
	public static readonly string AlliancePopupText = "[a4d1f0]";

	#endregion

	//returns the Color of Enum.ResourceType
	public static Color GetColorFromResource (GameResource.ResourceType rt)
	{
		// Any resource type other than the three named below stays white. Color32 converts to
		// Color by dividing each byte by 255, so coinsTextColor becomes about (0.99, 0.97, 0.26,
		// 1).
		Color c = Color.white;

		if (rt == GameResource.ResourceType.Coins) {
			c = coinsTextColor;
		} else if (rt == GameResource.ResourceType.Supplies) {
			c = suppliesTextColor;
		} else if (rt == GameResource.ResourceType.AllianceMoney) {
			c = allianceMoneyTextColor;
		}

		return c;
	}

	/// <summary>
	/// converts input Color32 to String which is suitable for NGUI Color option
	/// like [6bff4d], to allow it on labels e.g.
	/// </summary>
	public static string ColorToNguiHex (UnityEngine.Color32 inputColor)
	{
		// Each byte splits into two hex digits: the quotient by 16 gives the high digit and the
		// remainder the low one. For coinsTextColor (252, 247, 67) this gives F C, F 7 and 4 3, so
		// the result is "[FCF743]".
		char redHigh = GetHex (inputColor.r / 16);
		char redLow = GetHex (inputColor.r % 16);
		char greenHigh = GetHex (inputColor.g / 16);
		char greenLow = GetHex (inputColor.g % 16);
		char blueHigh = GetHex (inputColor.b / 16);
		char blueLow = GetHex (inputColor.b % 16);

		return "[" + redHigh + redLow + greenHigh + greenLow + blueHigh + blueLow + "]";
	}
	
	/// <summary>
	/// Indexes into a digit string, so deci must be 0 to 15. The callers' /16 and %16 on a byte
	/// keep it in that range; any other value throws IndexOutOfRangeException.
	/// </summary>
	private static char GetHex (int deci)
	{
		string text = "0123456789ABCDEF";
		return text [deci];
	}
}
