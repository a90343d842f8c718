using System;
using UnityEngine;

/*
 * The technology center's menu: the battle cards (row "Cards/Card - <type>") with their price and
 * development time; the cards the center's level can't develop yet are locked. Developing a card
 * takes a free card slot and queues it behind the cards in development (Base.DevelopBattleCard).
 */
public class TechCenterSubMenu : SubMenuBase
{
	private float techCenterSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		foreach (BattleCardBase.CardType cardType in Enum.GetValues(typeof(BattleCardBase.CardType)))
		{
			if (cardType != BattleCardBase.CardType.NONE)
			{
				SetLabelText(GetRowPath(cardType) + "/Label - Name", TextManager.GetText("CARD_NAME_" + cardType.ToString().ToUpper()));
				SetLabelText(GetRowPath(cardType) + "/Button - Develop/Label", TextManager.GetText("CONTEXT_DEVELOP"));
			}
		}
	}

	private static string GetRowPath(BattleCardBase.CardType cardType)
	{
		return "Cards/Card - " + cardType.ToString();
	}

	protected override void PopulateSubMenu()
	{
		Base playerBase = GVar.Instance.playerBase;
		BuildingBase technologyCenter = playerBase.GetTechnologyCenter();
		BattleCardBase.CardType[] buildableCards = GVar.Instance.techCenterBuildableItems[technologyCenter.level];

		SetLabelText("Label - Topic", (LocalizationHelper.GetLocalizedBuildingType(technologyCenter.buildingType) + " " + TextManager.GetText("LEVEL") + " " + technologyCenter.level).ToUpper());

		foreach (BattleCardBase.CardType cardType in Enum.GetValues(typeof(BattleCardBase.CardType)))
		{
			if (cardType == BattleCardBase.CardType.NONE)
			{
				continue;
			}

			// A card that the battle card table holds no row for can't be developed: its row is left out.
			string row = GetRowPath(cardType);
			bool hasTableRow = GVar.Instance.battleCardProperties.ContainsKey(cardType);
			targetParent.transform.Find(row).gameObject.SetActive(hasTableRow);
			if (!hasTableRow)
			{
				continue;
			}
			bool isUnlocked = Array.IndexOf(buildableCards, cardType) >= 0;
			GameResource price = GVar.Instance.GetBattleCardPrice(cardType, playerBase.GetBattleCardLevel(cardType));

			SetLabelText(row + "/Label - Price", StringHelper.GetSpaceToResourceAmount(price.amount) + price.GetTypeNguiIcon());
			SetLabelText(row + "/Label - Time", TimerHandler.GetStringFromSecondsInt(GVar.Instance.GetBattleCardDevelopmentTimeInSeconds(cardType), 2));
			SetLabelText(row + "/Label - Locked", isUnlocked ? string.Empty : TextManager.GetText("CARD_LOCKED"));
			targetParent.transform.Find(row + "/Button - Develop").GetComponent<UIButton>().isEnabled = isUnlocked;
		}

		UpdateSlotInfo();
	}

	// The development queue's time counts down while the menu is open.
	private void Update()
	{
		if (isVisible)
		{
			UpdateSlotInfo();
		}
	}

	private void UpdateSlotInfo()
	{
		Base playerBase = GVar.Instance.playerBase;
		int freeSlots = playerBase.cardSlots.FindAll(s => s.cardType == BattleCardBase.CardType.NONE).Count;
		SetLabelText("Label - FreeSlots", TextManager.GetText("FREE_CARD_SLOTS_COLON") + " " + freeSlots + "/" + playerBase.cardSlots.Count);

		TimeSpan queueLeft = playerBase.FindHighestDevelopmentTime() - GVar.Instance.timestamp;
		SetLabelText("Label - Queue", queueLeft > TimeSpan.Zero ? TextManager.GetText("DEVELOPMENT_READY_IN_COLON") + " " + TimerHandler.GetStringFromTimeSpan(queueLeft, 2) : string.Empty);
	}

	/// <summary>
	/// The develop button of a card row.
	/// </summary>
	public void DevelopCardButtonClicked(GameObject caller)
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref techCenterSubMenuLastClickTime))
		{
			return;
		}

		BattleCardBase.CardType cardType = (BattleCardBase.CardType)Enum.Parse(typeof(BattleCardBase.CardType), caller.transform.parent.name.Substring("Card - ".Length));
		ActionResult result = GVar.Instance.playerBase.DevelopBattleCard(cardType);
		if (result == ActionResult.Ok)
		{
			UpdateSlotInfo();
		}
		else
		{
			parentScript.ShowRedNotificationText(result);
		}
	}

	public void TechCenterCloseButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref techCenterSubMenuLastClickTime))
		{
			return;
		}
		parentScript.ChangeStateTo(InGameGUIController.InGameGUIState.Basic);
	}
}
