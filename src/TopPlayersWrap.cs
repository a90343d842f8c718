/*
 * Keeps the scrolling list of top players in the rows of TopAlliancesWrap (the same row pool,
 * wrapping and spring-back), filled with players instead of alliances. SetTopListItems must supply
 * the players before InitTopPlayers, which scrolls back to the top and fills the rows from entry 0.
 */
using UnityEngine;

public class TopPlayersWrap : TopAlliancesWrap
{
    private TopListItem[] currentItems;

    public void InitTopPlayers()
    {
        this.InitTopAlliances(null);
    }

    public void SetTopListItems(TopListItem[] topListItems)
    {
        // Only stores the list; InitTopPlayers must run afterwards to show it.
        this.currentItems = topListItems;
    }

    protected override bool HasEntries()
    {
        return this.currentItems != null;
    }

    protected override int EntryCount()
    {
        return this.currentItems.Length;
    }

    protected override void UpdateTopAllianceItem(Transform item, int realIndex)
    {
        if (this.currentItems == null)
        {
            Debug.Log("Top player list not inited YET!!!");
            return;
        }

        // Out-of-range rows keep whatever they last showed.
        if (realIndex < 0 || realIndex >= this.currentItems.Length)
        {
            Debug.Log("Real index out of range!!! " + realIndex + " vs " + this.currentItems.Length);
            return;
        }

        TopListItem player = this.currentItems[realIndex];

        // Warmasters get the warmaster colour, title and badge, as the player's own row does.
        string colorHex = string.Empty;
        UISprite levelBadge = item.Find("Sprite (HD_hud_level_icon01)").GetComponent<UISprite>();
        if (player.isWarMaster)
        {
            colorHex = ColorHelper.ColorToNguiHex(ColorHelper.warMasterForBlueBGColor);
            item.Find("PlayerHonoraryTitle").GetComponent<UILabel>().text = TextManager.GetText("WARMASTER");
            levelBadge.spriteName = "HD_warMaster_XPbadge";
        }
        else
        {
            item.Find("PlayerHonoraryTitle").GetComponent<UILabel>().text = string.Empty;
            levelBadge.spriteName = "HD_hud2_playerRank01";
        }

        // The position is 1-based; TopListSubMenu reads it back to find the clicked player.
        item.Find("PlayerPosition").GetComponent<UILabel>().text = (realIndex + 1).ToString();
        item.Find("PlayerName").GetComponent<UILabel>().text = colorHex + player.name;
        item.Find("PlayerRank").GetComponent<UILabel>().text = StringHelper.GetSpaceToResourceAmount(player.battleRank);
        item.Find("SomeNumber").GetComponent<UILabel>().text = player.level.ToString();

        if (player.allianceId != 0)
        {
            item.Find("PlayerAlliance").GetComponent<UILabel>().text = player.allianceName;
            item.Find("PlayerTitle").GetComponent<UILabel>().text = LocalizationHelper.GetPlayerTitle(player.allianceStatus);
            GUIHelper.SetBannerAndFrame(
                item.Find("Sprite - Banner").GetComponent<UISprite>(),
                item.Find("Sprite - AllianceFrame").GetComponent<UISprite>(),
                player.allianceBanner,
                player.allianceFrame,
                false);
        }
        else
        {
            item.Find("PlayerAlliance").GetComponent<UILabel>().text = string.Empty;
            item.Find("PlayerTitle").GetComponent<UILabel>().text = string.Empty;
            item.Find("Sprite - Banner").GetComponent<UISprite>().spriteName = string.Empty;
            item.Find("Sprite - AllianceFrame").GetComponent<UISprite>().spriteName = string.Empty;
        }
    }
}
