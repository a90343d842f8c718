// Stands in for NGUI's UIWrapContent: a scroll list with a fixed pool of rows. The rows are stacked
// itemSize apart below each other; whenever the panel moves, a row that has drifted more than half
// the stack height from the view's centre jumps a whole stack length to the other end and is
// refilled through UpdateItem.
using System.Linq;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;
	public bool cullContent = true;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected BetterList<Transform> mChildren = new BetterList<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		if (mScroll == null) return;
		WrapContent();
		mPanel.onClipMove = OnMove;
	}

	protected virtual void OnMove(UIPanel panel) { WrapContent(); }

	bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponents<UIScrollView>().FirstOrDefault() : null;
		return mScroll != null;
	}

	// The rows in child order (mChildren follows it).
	public Transform[] GetChildren()
	{
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
		return mChildren.ToArray();
	}

	// Orders the rows from the top down and restacks them from this object's origin.
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		Transform[] rows = GetChildren().OrderByDescending(t => t.localPosition.y).ToArray();
		mChildren.Clear();
		for (int i = 0; i < rows.Length; ++i)
		{
			mChildren.Add(rows[i]);
			rows[i].localPosition = new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(rows[i], i);
		}
	}

	public virtual void WrapContent()
	{
		float extents = itemSize * mChildren.size * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		Vector3 center = Vector3.Lerp(mTrans.InverseTransformPoint(corners[0]), mTrans.InverseTransformPoint(corners[2]), 0.5f);
		for (int i = 0; i < mChildren.size; ++i)
		{
			Transform t = mChildren[i];
			float distance = t.localPosition.y - center.y;
			if (distance < -extents) t.localPosition += new Vector3(0f, extents * 2f, 0f);
			else if (distance > extents) t.localPosition -= new Vector3(0f, extents * 2f, 0f);
			else continue;
			UpdateItem(t, i);
		}
	}

	// Fills a row for the list position it now shows; the lists override it.
	protected virtual void UpdateItem(Transform item, int index) { }
}
