// Stands in for NGUI's UIAnchor: pins a widget to a side of the screen. This stand-in lays nothing
// out; with runOnlyOnce it switches itself off after its first frame, as the anchor does.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public bool runOnlyOnce = true;

	void Update()
	{
		if (runOnlyOnce) enabled = false;
	}
}
