using UnityEngine;

/*
 * The special offer the server announces: how long it lasts. Its button opens the shop's treasure
 * (medal) category, where the offer is bought.
 */
public class DiscountSubMenu : SubMenuBase
{
	private float discountSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Label - Topic", TextManager.GetText("SHOP_OFFER").ToUpper());
		SetLabelText("Label - Description", TextManager.GetText("SPECIAL_OFFER_DOUBLE_VALUE"));
		SetLabelText("Button - Shop/Label", TextManager.GetText("HUD_SHOP"));
	}

	protected override void PopulateSubMenu()
	{
		UILabel timeLabel = targetParent.transform.Find("Label - TimeLeft").GetComponent<UILabel>();
		LabelTimeUpdater timeUpdater = timeLabel.GetComponent<LabelTimeUpdater>();
		if (timeUpdater == null)
		{
			timeLabel.gameObject.AddComponent<LabelTimeUpdater>().Init(GVar.Instance.user.GetOneTimeOfferEndTime(), false);
		}
		else
		{
			timeUpdater.SetNewEndTime(GVar.Instance.user.GetOneTimeOfferEndTime(), false);
		}
	}

	public void DiscountShopButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref discountSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Shop);
		parentScript.shopSubMenu.SwapToCategory(ShopSubMenu.ShopCategories.Treasure);
	}

	public void CloseDiscountClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref discountSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
