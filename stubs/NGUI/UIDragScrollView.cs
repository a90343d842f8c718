// Stands in for NGUI's UIDragScrollView: names the scroll view that drags on this object would move
// (the host sends no drags).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
