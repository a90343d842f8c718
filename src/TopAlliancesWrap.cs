/*
 * Keeps a scrolling list of top alliances with a fixed pool of row children. Rows are stacked
 * downward from the top of the view, and while the panel moves, a row that drifts more than half
 * the stack height from the view centre jumps a full stack length to the opposite end and is
 * refilled with the entry its new height maps to. SetTopListItems must supply the data before
 * InitTopAlliances, which scrolls back to the top, restacks the rows and fills them with entries
 * from 0. A wrap that would run past either end of the data is skipped, and the scroll view
 * springs back inside the panel. Every row also shows a league symbol derived from the alliance's
 * battle rank.
 */
using UnityEngine;

public class TopAlliancesWrap : UIWrapContent
{

    /// <summary>
    /// Row count and combined height; for example, 6 rows of itemSize 80 give 480, the jump a
    /// wrapping row makes.
    /// </summary>
    private int itemCount;

    private int itemsTotalSize;

    /// <summary>
    /// Local y of the first row; list indexes are counted from offsets below it.
    /// </summary>
    private int startPositionForFirstItem;
    private float startY;
    /// <summary>
    /// Lazy-init flags, cleared by InitTopAlliances so a new list gets fresh counts and move data.
    /// </summary>
    private bool areUpdateItemPreCalcsDone;
    private bool areOnMovePreCalcsDone;
    private AllianceListMessage currentItems;
    private float endY;
    /// <summary>
    /// Set by WrapContent when a row was held back at a data end, then read and cleared by the next
    /// OnMove.
    /// </summary>
    private bool restrict;
    /// <summary>
    /// Panel captured on the first move; InitTopAlliances uses it to scroll back.
    /// </summary>
    private GameObject parentPanelGO;
    private UIFont ourAsianFont;

    private void DoUpdateItemPreCalcs()
    {
        this.itemCount = this.transform.childCount;
        this.itemsTotalSize = this.itemCount * Mathf.RoundToInt(this.itemSize);
    }

    /// <summary>
    /// Requires currentItems. For example, 40 entries, 6 rows and itemSize 80 give endY = 2720, or
    /// (40-6+3)*80-30 = 2930 on iPhone-height roots.
    /// </summary>
    private void DoOnMovePreCalcs(UIPanel panel)
    {
        this.startY = 0.0f;
        float extraBuffer = 0;
        if (AspectRatioHelper.IsUIRootIphoneHeight())
            extraBuffer = 3;

        this.endY = this.startY + (this.EntryCount() - this.itemCount + extraBuffer) * Mathf.RoundToInt(this.itemSize);
        if (AspectRatioHelper.IsUIRootIphoneHeight())
            this.endY = this.endY - 30;

        this.parentPanelGO = panel.gameObject;
    }

    public void InitTopAlliances(UIFont asianFont)
    {
        this.ourAsianFont = asianFont;

        // Skipped before the first move; otherwise, zeroing the panel's whole local position and
        // its clip offset undoes scrolling so the list opens at the top.
        if (this.parentPanelGO != null)
        {
            this.parentPanelGO.transform.localPosition = Vector3.zero;

            this.parentPanelGO.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        }

        // The next move will recompute its data for the new list, while the row counts are rebuilt
        // at once.
        this.areUpdateItemPreCalcsDone = false;
        this.areOnMovePreCalcsDone = false;
        if (!this.areUpdateItemPreCalcsDone)
        {
            this.areUpdateItemPreCalcsDone = true;
            this.DoUpdateItemPreCalcs();
        }
        // Stacking first lines child i up with list position i, which it is then filled with.
        this.RepositionChildrenToStartFromTop(NGUITools.FindInParents<UIPanel>(this.gameObject));
        var children = this.GetChildren();
        for (int i = 0, imax = children.Length; i < imax; ++i)
        {
            this.UpdateTopAllianceItem(children[i], i);
        }
    }

    public void SetTopListItems(AllianceListMessage topListItems)
    {
        // Only stores the list; InitTopAlliances must run afterwards to show it.
        this.currentItems = topListItems;
    }    

    private void RepositionChildrenToStartFromTop(UIPanel panel)
    {
        // For example, a 480-high view with itemSize 80 gives 240 - 40 - 10 = 190 for the first
        // row, then 110, 30 and so on.
        this.startPositionForFirstItem = (Mathf.RoundToInt(panel.GetViewSize().y) / 2) - (Mathf.RoundToInt(this.itemSize) / 2) - 10;
        var children = this.GetChildren();
        for (int i = 0, imax = children.Length; i < imax; ++i)
        {
            children[i].localPosition = new Vector3(0.0f, this.startPositionForFirstItem - (i * Mathf.RoundToInt(this.itemSize)), 0.0f);
        }
    }

    /// <summary>
    /// index is the child's slot; the list index adds a full row count for each stack length the
    /// row sits below its start.
    /// </summary>
    protected override void UpdateItem(Transform item, int index)
    {
        if (!this.HasEntries())
        {
            return;
        }

        if (!this.areUpdateItemPreCalcsDone)
        {
            this.areUpdateItemPreCalcsDone = true;
            this.DoUpdateItemPreCalcs();
        }

        // With 6 rows of 80 and start 190, slot 3 at -50 gives -240/-480 = 0, index 3; after one
        // wrap, at -530, it gives -720/-480 = 1, index 6+3 = 9.
        var realIndex = ((Mathf.RoundToInt(item.localPosition.y - this.startPositionForFirstItem) / -this.itemsTotalSize) * this.itemCount) + index;

        this.UpdateTopAllianceItem(item, realIndex);
    }

    /// <summary>
    /// The list's entries; TopPlayersWrap keeps players in the same rows.
    /// </summary>
    protected virtual bool HasEntries()
    {
        return this.currentItems != null;
    }

    protected virtual int EntryCount()
    {
        return this.currentItems.names.Length;
    }

    protected virtual void UpdateTopAllianceItem(Transform item, int realIndex)
    {
        if (this.currentItems == null)
        {
            Debug.Log("Top alliance list not inited YET!!!");
            return;
        }

        // Out-of-range rows keep whatever they last showed.
        if (realIndex < 0 || realIndex >= this.currentItems.names.Length)
        {
            Debug.Log("Real index out of range!!! " + realIndex + " vs " + this.currentItems.names.Length);
            return;
        }

        item.Find("AllianceName").GetComponent<UILabel>().text = this.currentItems.names[realIndex];
        if (this.ourAsianFont != null)
        {
            GUIHelper.ChangeToAsianFontIfNeeded(item.Find("JoinStatus").GetComponent<UILabel>(), this.ourAsianFont);
        }
        item.Find("JoinStatus").GetComponent<UILabel>().text = LocalizationHelper.GetJoinTypeAsString((AllianceJoinType)this.currentItems.types[realIndex]);
        item.Find("AllianceRank").GetComponent<UILabel>().text = StringHelper.GetSpaceToResourceAmount(this.currentItems.battleRanks[realIndex]);
        // The position is 1-based, and members are shown out of a fixed 50.
        item.Find("AlliancePosition").GetComponent<UILabel>().text = (realIndex + 1).ToString();
        item.Find("MembersValue").GetComponent<UILabel>().text = this.currentItems.playerCounts[realIndex] + "/50";
        // The league level from the battle rank is grouped in threes and made 1-based; for
        // example, level 7 gives 7/3+1 = 3.
        item.Find("Sprite - League symbol").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetLeagueSmallSpriteName((GVar.Instance.CalculateLeagueLevelFromAllianceRank(this.currentItems.battleRanks[realIndex]) / 3) + 1);
        // The friends label is always cleared here.
        item.Find("FriendsInAlliance").GetComponent<UILabel>().text = string.Empty;

        GUIHelper.SetBannerAndFrame(
            item.Find("Sprite - Banner").GetComponent<UISprite>(),
            item.Find("Sprite - AllianceFrame").GetComponent<UISprite>(),
            currentItems.flagBanners[realIndex], 
            currentItems.flagFrames[realIndex],
            false);
    }

    protected override void OnMove(UIPanel panel)
    {
        // The first move computes the end data and records the panel for InitTopAlliances.
        if (!this.areOnMovePreCalcsDone)
        {
            this.areOnMovePreCalcsDone = true;
            this.DoOnMovePreCalcs(panel);
        }

        // A held-back wrap springs the view back and skips base.OnMove, whose wrapping would hit
        // the same end; clearing the flag lets the following move wrap again.
        if (this.restrict)
        {
            this.mScroll.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
            this.mScroll.restrictWithinPanel = true;
        }
        else
        {
            this.mScroll.restrictWithinPanel = false;
            this.mScroll.dragEffect = UIScrollView.DragEffect.Momentum;

            base.OnMove(panel);
        }
        this.restrict = false;
    }

    public override void WrapContent()
    {
        // Half the stack height; for example, 6 rows of 80 give 240, so out-of-band rows jump 480.
        float extents = this.itemSize * this.mChildren.size * 0.5f;

        // Calculate the 4 corners of the drawable area
        Vector3[] corners = this.mPanel.worldCorners;

        for (int i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            // Corners are moved into local space so they compare with the row positions.
            v = this.mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        // The culling band is the view grown by one row on each side.
        float areaMin = corners[0].y - this.itemSize;
        float areaMax = corners[2].y + this.itemSize;
        // Move the items that are out of bounds
        this.restrict = false;
        for (int i = 0; i < this.mChildren.size; ++i)
        {
            Transform t = this.mChildren[i];
            float distance = t.localPosition.y - center.y;

            // Below the band, wrapping up is refused when the new height is above the first row's
            // start, meaning an index under 0.
            if (distance < -extents)
            {
                Vector3 pos = t.localPosition + new Vector3(0.0f, extents * 2f, 0.0f);
                if (Mathf.RoundToInt(pos.y - this.startPositionForFirstItem) > 0)
                {
                    this.restrict = true;
                    continue;
                }
                t.localPosition = pos;
                distance = t.localPosition.y - center.y;
                this.UpdateItem(t, i);
                
            }
            else if (distance > extents)
            {
                // Above the band, wrapping down is refused when the index at the new height is
                // past the last entry.
                Vector3 pos = t.localPosition - new Vector3(0f, extents * 2f, 0f);
                int realIndex = Mathf.RoundToInt(pos.y - this.startPositionForFirstItem) / -this.itemsTotalSize * this.itemCount + i;
                if (realIndex < 0 || realIndex >= this.EntryCount())
                {
                    this.restrict = true;
                    continue;
                }

                t.localPosition = pos;
                distance = t.localPosition.y - center.y;
                this.UpdateItem(t, i);
            }

            // Rows outside the band go inactive unless pressed, so an ongoing touch keeps its
            // target.
            if (this.cullContent)
            {
                distance += this.mPanel.clipOffset.y - this.mTrans.localPosition.y;
                if (!UICamera.IsPressed(t.gameObject)) NGUITools.SetActive(t.gameObject, (distance > areaMin && distance < areaMax), false);
            }
        }

        // Restrict the scroll view if necessary
        if (this.restrict)
        {
            // Springs back inside the panel instead of coasting past the data.
            this.mScroll.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
            this.mScroll.restrictWithinPanel = true;
        }
        else
        {
            this.mScroll.restrictWithinPanel = false;
            this.mScroll.dragEffect = UIScrollView.DragEffect.Momentum;
        }
    }
}
