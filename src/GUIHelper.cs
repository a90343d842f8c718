using System.Collections.Generic;
using UnityEngine;

/*
 * Shared helpers of the NGUI screens: the click debounce every button handler goes through, the
 * three-part bars (left cap, stretching middle, right cap), fonts, the context menu buttons, and
 * the common values of the floating texts and the tab buttons.
 */
public static class GUIHelper
{
	public const float minimumClickInterval = 0.3f;

	public static Color debugHitColor = Color.red;
	public static float debugHitEndAlpha = 0f;
	public static float debugHitDuration = 1f;

	public static float collectAmountEndAlpha = 0f;
	public static float collectAmountDuration = 1.5f;
	public static float firstBattleCollectAmountDelay = 0.2f;
	public static float secondBattleCollectAmountDelay = 0.7f;

	public static int activeTabSpriteHeight = 110;
	public static int nonActiveTabSpriteHeight = 96;
	public static string transparentTabSpriteName = "HD_tab_transparent";
	public static string visibleTabSpriteName = "HD_tab_visible";

	public static string viewAllianceButtonName = "ViewAlliance";
	public static string visitButtonName = "VisitButton";

	private static Dictionary<UISprite, int> threePartBarFullWidths = new Dictionary<UISprite, int>();

	/// <summary>
	/// True (and remembers the time) when at least minimumClickInterval has passed since the last
	/// accepted click of the same button group; a time of 0 means there was no click yet.
	/// </summary>
	public static bool IsGoodClickTimeFor(ref float lastClickTime)
	{
		float now = Time.realtimeSinceStartup;
		if (lastClickTime != 0f && now - lastClickTime < minimumClickInterval)
		{
			return false;
		}
		lastClickTime = now;
		return true;
	}

	public static void ChangeToAsianFontIfNeeded(UILabel label, UIFont asianFont)
	{
		if (asianFont != null && TextManager.IsAsianLanguage())
		{
			label.bitmapFont = asianFont;
		}
	}

	public static void ScaleFontSize(UILabel label, float scale)
	{
		label.fontSize = Mathf.RoundToInt(label.fontSize * scale);
	}

	public static UISprite[] GetUISpritesOfThreePartBar(Transform barParent)
	{
		return new UISprite[]
		{
			barParent.Find("Foreground - 1").GetComponent<UISprite>(),
			barParent.Find("Foreground - 2").GetComponent<UISprite>(),
			barParent.Find("Foreground - 3").GetComponent<UISprite>()
		};
	}

	/// <summary>
	/// Shows value (0..1) on a three-part bar: the middle part gets that share of its full width, the
	/// caps are hidden when the bar is empty.
	/// </summary>
	public static void SetValueForThreePartBar(UISprite[] barParts, float value)
	{
		value = Mathf.Clamp01(value);

		UISprite middle = barParts[1];
		if (!threePartBarFullWidths.ContainsKey(middle))
		{
			threePartBarFullWidths[middle] = middle.width;
		}
		int fullWidth = threePartBarFullWidths[middle];

		bool isVisible = value > 0f;
		barParts[0].gameObject.SetActive(isVisible);
		barParts[1].gameObject.SetActive(isVisible);
		barParts[2].gameObject.SetActive(isVisible);

		middle.width = Mathf.RoundToInt(fullWidth * value);

		Vector3 rightCapPosition = barParts[2].transform.localPosition;
		rightCapPosition.x = middle.transform.localPosition.x + middle.width;
		barParts[2].transform.localPosition = rightCapPosition;
	}

	public static void SetSpriteNameAndSnap(UISprite sprite, string spriteName)
	{
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
	}

	public static void SetBannerAndFrame(UISprite banner, UISprite frame, short bannerNumber, short frameNumber, bool bigFrame)
	{
		banner.spriteName = SpriteNameHelper.GetAllianceBannerSpriteName(bannerNumber);
		frame.spriteName = bigFrame ? SpriteNameHelper.GetAllianceFrameBigSpriteName(frameNumber) : SpriteNameHelper.GetAllianceFrameSmallSpriteName(frameNumber);
	}

	/// <summary>
	/// Clones the context menu's template button beside it under the given name; a click on the new
	/// button calls functionName on the template's message target.
	/// </summary>
	public static GameObject CreateButtonForContextMenu(GameObject clonableButton, string buttonName, string functionName, string text, UIFont asianFont)
	{
		GameObject newButton = NGUITools.AddChild(clonableButton.transform.parent.gameObject, clonableButton);
		newButton.name = buttonName;
		newButton.transform.localScale = clonableButton.transform.localScale;
		newButton.SetActive(true);

		UIButtonMessage buttonMessage = newButton.GetComponent<UIButtonMessage>();
		buttonMessage.target = clonableButton.GetComponent<UIButtonMessage>().target;
		buttonMessage.functionName = functionName;

		UILabel label = newButton.transform.Find("Label").GetComponent<UILabel>();
		ChangeToAsianFontIfNeeded(label, asianFont);
		label.text = text;

		return newButton;
	}

	public static void TurnButtonToInvisible(GameObject button)
	{
		SetButtonVisibility(button, false);
	}

	public static void TurnButtonToVisible(GameObject button)
	{
		SetButtonVisibility(button, true);
	}

	/// <summary>
	/// Keeps the button in its place in the layout but fades its widgets and stops it taking clicks.
	/// </summary>
	private static void SetButtonVisibility(GameObject button, bool visible)
	{
		button.GetComponent<UIButton>().isEnabled = visible;
		foreach (UIWidget widget in button.GetComponentsInChildren<UIWidget>(true))
		{
			widget.alpha = visible ? 1f : 0f;
		}
	}

	/// <summary>
	/// Enables a context menu button and shows its coloured icon, or disables it and shows the grey
	/// icon (when the button has one).
	/// </summary>
	public static void UpdateBasicButtonState(GameObject button, bool isEnabled)
	{
		button.GetComponent<UIButton>().isEnabled = isEnabled;

		Transform greySprite = button.transform.Find("SpriteGrey");
		if (greySprite != null)
		{
			greySprite.gameObject.SetActive(!isEnabled);
			button.transform.Find("Sprite").gameObject.SetActive(isEnabled);
		}
	}

	public static void EnableBasicButtonIfNeeded(GameObject button)
	{
		if (!button.GetComponent<UIButton>().isEnabled)
		{
			UpdateBasicButtonState(button, true);
		}
	}

	public static void UpdateButtonTopText(GameObject button, string text, UIFont asianFont)
	{
		SetButtonLabelText(button.transform.Find("Label - Top").GetComponent<UILabel>(), text, asianFont);
	}

	public static void UpdateButtonBotText(GameObject button, string text, UIFont asianFont)
	{
		SetButtonLabelText(button.transform.Find("Label - Bot").GetComponent<UILabel>(), text, asianFont);
	}

	private static void SetButtonLabelText(UILabel label, string text, UIFont asianFont)
	{
		ChangeToAsianFontIfNeeded(label, asianFont);
		label.text = text;
	}
}
