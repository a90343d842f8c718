// Stands in for NGUI's UIButton: keeps its sprites and colours, shows its state on the widget of its
// object, and on a click (UICamera.Click sends OnClick) calls its onClick list. A disabled button
// takes no clicks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public Color disabledColor = Color.grey;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mEnabled = true;
	string mNormalSprite;
	bool mDefaultColorSet;
	Color mDefaultColor;

	UIWidget Widget { get { return GetComponents<UIWidget>().FirstOrDefault(); } }

	public Color defaultColor
	{
		get
		{
			if (!mDefaultColorSet)
			{
				mDefaultColor = Widget != null ? Widget.color : Color.white;
				mDefaultColorSet = true;
			}
			return mDefaultColor;
		}
		set { mDefaultColor = value; mDefaultColorSet = true; }
	}

	public bool isEnabled
	{
		get { return enabled && mEnabled; }
		set
		{
			Color normal = defaultColor;
			mEnabled = value;
			if (Widget != null) Widget.color = value ? normal : disabledColor;
		}
	}

	// The sprite shown in the normal state: setting it shows it on the button's own sprite.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponents<UISprite>().FirstOrDefault();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}
