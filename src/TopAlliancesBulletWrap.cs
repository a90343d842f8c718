/*
 * Shows a recycled, vertically scrolling list of top alliances. A fixed set of child rows is
 * stacked from the top of the view, and as the panel moves, each row that leaves the visible band
 * jumps one full stack length to the other end and is refilled with the entry its new height
 * implies. SetTopListItems must supply the data before InitTopAlliances scrolls back to the top,
 * restacks the rows and fills them from entry 0. A row that would wrap past either end of the data
 * stays put, and the scroll view springs back inside the panel instead. Lists under ten entries
 * are locked: nothing wraps and surplus rows are hidden.
 */
using UnityEngine;

public class TopAlliancesBulletWrap : UIWrapContent
{
    /// <summary>
    /// Number of row children and their combined height in whole units; for example, 5 rows of
    /// itemSize 100 give 500, the distance a row jumps when it wraps.
    /// </summary>
    private int itemCount;

    private int itemsTotalSize;

    /// <summary>
    /// Local y of the top row; every row's list index is derived from its offset below this.
    /// </summary>
    private int startPositionForFirstItem;
    private float startY;
    /// <summary>
    /// Lazy-init flags; InitTopAlliances clears both so the counts and the move data are rebuilt
    /// for a new list.
    /// </summary>
    private bool areUpdateItemPreCalcsDone;
    private bool areOnMovePreCalcsDone;
    private AllianceListMessage currentItems;
    private float endY;
    /// <summary>
    /// Set when WrapContent held a row back at a data end; the next OnMove then restricts the
    /// scroll view instead of wrapping, and clears it.
    /// </summary>
    private bool restrict;
    /// <summary>
    /// Panel recorded on the first move, so a later InitTopAlliances can scroll it back to the top.
    /// </summary>
    private GameObject parentPanelGO;
    private UIFont ourAsianFont;

    /// <summary>
    /// True when the list is too short to scroll; see SetTopListItems.
    /// </summary>
    private bool isInLockedMode;

    private void DoUpdateItemPreCalcs()
    {
        itemCount = transform.childCount;
        itemsTotalSize = itemCount * Mathf.RoundToInt(itemSize);
    }

    /// <summary>
    /// Needs currentItems set. endY spans the rows beyond the visible stack: for example, 50
    /// entries, 8 rows and itemSize 100 give 4200, or (50-8+3)*100-30 = 4470 on iPhone-height
    /// roots.
    /// </summary>
    private void DoOnMovePreCalcs(UIPanel panel)
    {
        startY = 0.0f;
        float extraBuffer = 0;
        if (AspectRatioHelper.IsUIRootIphoneHeight())
            extraBuffer = 3;

        endY = startY + (currentItems.names.Length - this.itemCount + extraBuffer) * Mathf.RoundToInt(itemSize);
        if (AspectRatioHelper.IsUIRootIphoneHeight())
            endY = endY - 30;

        parentPanelGO = panel.gameObject;
    }

    public void InitTopAlliances(UIFont asianFont)
    {
        ourAsianFont = asianFont;

        // Null until the first OnMove; otherwise, zeroing the panel's y and its clip offset undoes
        // any scrolling so the list opens at the top.
        if (parentPanelGO != null)
        {
            Vector3 panelPos = parentPanelGO.transform.localPosition;
            panelPos.y = 0;
            parentPanelGO.transform.localPosition = panelPos;

            parentPanelGO.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        }

        // Clearing the flags makes the next move recompute its data for the new list, while the
        // row counts are rebuilt at once for the current children.
        areUpdateItemPreCalcsDone = false;
        areOnMovePreCalcsDone = false;
        if (!this.areUpdateItemPreCalcsDone)
        {
            this.areUpdateItemPreCalcsDone = true;
            this.DoUpdateItemPreCalcs();
        }
        // Rows must be stacked before filling, so child i sits at list position i and gets entry
        // i.
        RepositionChildrenToStartFromTop(NGUITools.FindInParents<UIPanel>(gameObject));
        var children = GetChildren();
        for (int i = 0, imax = children.Length; i < imax; ++i)
        {
            UpdateTopAllianceItem(children[i], i);
        }
    }

    public void SetTopListItems(AllianceListMessage topListItems)
    {
        this.currentItems = topListItems;
        // Fewer than ten entries locks the list: OnMove stops wrapping, rows past the end are
        // hidden and the info buttons stop dragging the view.
        if (topListItems.names.Length < 10)
        {
            isInLockedMode = true;
        }
        else
        {
            isInLockedMode = false;
        }
    }    

    private void RepositionChildrenToStartFromTop(UIPanel panel)
    {
        // For example, a 600-high view with itemSize 100 puts the first row at 300 - 50 - 10 =
        // 240, the next at 140, and so on downward.
        this.startPositionForFirstItem = (Mathf.RoundToInt(panel.GetViewSize().y) / 2) - (Mathf.RoundToInt(this.itemSize) / 2) - 10;
        var children = GetChildren();
        for (int i = 0, imax = children.Length; i < imax; ++i)
        {
            children[i].localPosition = new Vector3(0.0f, this.startPositionForFirstItem - (i * Mathf.RoundToInt(this.itemSize)), 0.0f);
        }
    }

    /// <summary>
    /// Called with the row's child index; the list index adds the number of whole stack lengths the
    /// row has been moved down.
    /// </summary>
    protected override void UpdateItem(Transform item, int index)
    {
        if (currentItems == null)
        {
            return;
        }

        if (!this.areUpdateItemPreCalcsDone)
        {
            this.areUpdateItemPreCalcsDone = true;
            this.DoUpdateItemPreCalcs();
        }

        // Integer division counts completed wraps. With 5 rows of 100 and start 240, child 2 at 40
        // gives -200/-500 = 0, index 2; after one wrap, at -460, it gives -700/-500 = 1, index 5+2
        // = 7.
        var realIndex = ((Mathf.RoundToInt(item.localPosition.y - this.startPositionForFirstItem) / -this.itemsTotalSize) * this.itemCount) + index;

        UpdateTopAllianceItem(item, realIndex);
    }

    private void UpdateTopAllianceItem(Transform item, int realIndex)
    {
        if (currentItems == null)
        {
            Debug.Log("Top alliance list not inited YET!!!");
            return;
        }

        // Out-of-range rows keep their old content; in locked mode they are hidden, and any
        // in-range row is reactivated in case it was hidden before.
        if (realIndex < 0 || realIndex >= currentItems.names.Length)
        {
            Debug.Log("Real index out of range!!! " + realIndex + " vs " + currentItems.names.Length);
            if (isInLockedMode)
            {
                (item.gameObject).SetActive(false);
            }

            return;
        }
        else
        {
            (item.gameObject).SetActive(true);
        }

        item.Find("AllianceName").GetComponent<UILabel>().text = currentItems.names[realIndex];
        // Only when InitTopAlliances was given a font does the join label get the chance to switch
        // to it, and that happens before its text is set.
        if (ourAsianFont != null)
        {
            GUIHelper.ChangeToAsianFontIfNeeded(item.Find("JoinStatus").GetComponent<UILabel>(), ourAsianFont);
        }
        item.Find("JoinStatus").GetComponent<UILabel>().text = LocalizationHelper.GetJoinTypeAsString((AllianceJoinType)currentItems.types[realIndex]);
        
        item.Find("AllianceRank").GetComponent<UILabel>().text = StringHelper.GetSpaceToResourceAmount(currentItems.battleRanks[realIndex]);
        // The position shown is 1-based, so entry 0 shows 1; the members label shows the count out
        // of a fixed 50.
        item.Find("AlliancePosition").GetComponent<UILabel>().text = (realIndex + 1).ToString();
        item.Find("MembersValue").GetComponent<UILabel>().text = currentItems.playerCounts[realIndex] + "/50";

        // In locked mode, the info button no longer forwards drags to the scroll view.
        if (isInLockedMode)
        {
            item.Find("Button - Info").GetComponent<UIDragScrollView>().enabled = false;
        }
        else
        {
            item.Find("Button - Info").GetComponent<UIDragScrollView>().enabled = true;
        }

        GUIHelper.SetBannerAndFrame(
            item.Find("Sprite - Banner").GetComponent<UISprite>(),
            item.Find("Sprite - AllianceFrame").GetComponent<UISprite>(),
            currentItems.flagBanners[realIndex], 
            currentItems.flagFrames[realIndex],
            false);
    }

    protected override void OnMove(UIPanel panel)
    {
        // Locked lists never wrap or change the restriction; otherwise, the first move computes
        // its data and records the panel for InitTopAlliances.
        if(isInLockedMode)
        {
            return;
        }

        if (!this.areOnMovePreCalcsDone)
        {
            this.areOnMovePreCalcsDone = true;
            this.DoOnMovePreCalcs(panel);
        }

        // A restriction from the previous WrapContent makes this move spring back inside the panel
        // and skips base.OnMove, which would run the wrapping again; clearing the flag lets the
        // next move wrap normally.
        if (this.restrict)
        {
            mScroll.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
            mScroll.restrictWithinPanel = true;
        }
        else
        {
            mScroll.restrictWithinPanel = false;
            mScroll.dragEffect = UIScrollView.DragEffect.Momentum;

            base.OnMove(panel);
        }
        restrict = false;
    }

    public override void WrapContent()
    {
        // Half the stack height; for example, 5 rows of 100 give 250, so a row more than this from
        // the view centre is out of band and jumps 500.
        float extents = itemSize * mChildren.size * 0.5f;

        // Calculate the 4 corners of the drawable area
        Vector3[] corners = mPanel.worldCorners;

        for (int i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            // Converts the panel corners into this transform's local space, so they compare
            // directly with the rows' local positions.
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        // The culling band is the view widened by one row at each edge.
        float areaMin = corners[0].y - itemSize;
        float areaMax = corners[2].y + itemSize;
        // Move the items that are out of bounds
        restrict = false;
        for (int i = 0; i < mChildren.size; ++i)
        {
            Transform t = mChildren[i];
            float distance = t.localPosition.y - center.y;

            // A row far below the centre would wrap to the top; a positive offset from the start
            // position there means an index below 0, so the row stays and restrict is set.
            if (distance < -extents)
            {
                Vector3 pos = t.localPosition + new Vector3(0.0f, extents * 2f, 0.0f);
                if (Mathf.RoundToInt(pos.y - startPositionForFirstItem) > 0)
                {
                    restrict = true;
                    continue;
                }

                t.localPosition = pos;
                distance = t.localPosition.y - center.y;
                UpdateItem(t, i);
                
            }
            else if (distance > extents)
            {
                // A row far above the centre wraps to the bottom only if the index at its new
                // height is within the data.
                Vector3 pos = t.localPosition - new Vector3(0f, extents * 2f, 0f);
                int realIndex = Mathf.RoundToInt(pos.y - startPositionForFirstItem) / -itemsTotalSize * itemCount + i;
                if (realIndex < 0 || realIndex >= currentItems.names.Length)
                {
                    restrict = true;
                    continue;
                }

                t.localPosition = pos;
                distance = t.localPosition.y - center.y;
                UpdateItem(t, i);
            }

            // Rows outside the widened band are deactivated, except one being pressed, so a touch
            // in progress keeps its target.
            if (cullContent)
            {
                distance += mPanel.clipOffset.y - mTrans.localPosition.y;
                if (!UICamera.IsPressed(t.gameObject)) NGUITools.SetActive(t.gameObject, (distance > areaMin && distance < areaMax), false);
            }
        }

        // Restrict the scroll view if necessary
        if (restrict)
        {
            // Restricting makes the scroll view spring back within the panel rather than coast
            // past the ends of the data.
            mScroll.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
            mScroll.restrictWithinPanel = true;
        }
        else
        {
            mScroll.restrictWithinPanel = false;
            mScroll.dragEffect = UIScrollView.DragEffect.Momentum;
        }
    }
}
