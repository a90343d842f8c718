// Stands in for NGUI's UIDragScrollView: names the scroll view that a drag on this object moves (the
// host's drag on a list).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
