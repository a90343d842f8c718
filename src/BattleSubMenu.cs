using System;
using UnityEngine;

/*
 * The battle menu shown in an enemy base. When the enemy is loaded it lists the player's unit slots
 * (row "Slots/Slot <n>", n from 1, the alliance reinforcement slot last) with the type and number of
 * units each brought to the battle; choosing a slot makes it the one the next tap on the map deploys
 * (TouchClicker); the developed battle cards (row "Cards/Card <n>") are dragged onto the map
 * (DragDropBattleCard). While the battle runs it shows the time left, the destruction and the loot
 * taken; once the battle has ended it shows the result, and its button takes the player home.
 */
public class BattleSubMenu : SubMenuBase
{
	private byte[] unitAmountsAtBattleStart = new byte[0];
	private BattleController.BattleState shownBattleState = BattleController.BattleState.NotStarted;
	private float battleSubMenuLastClickTime = 0f;

	protected override void LocalizeNeededSubMenuElements()
	{
		SetLabelText("Button - EndBattle/Label", TextManager.GetText("END_BATTLE"));
		SetLabelText("Result/Button - ReturnHome/Label", TextManager.GetText("RETURN_TO_BASE"));
	}

	protected override void PopulateSubMenu()
	{
		targetParent.transform.Find("Result").gameObject.SetActive(false);
		shownBattleState = BattleController.BattleState.NotStarted;
	}

	private static string GetSlotPath(int slot)
	{
		return "Slots/Slot " + slot;
	}

	/// <summary>
	/// Records how many units each slot brings to the battle and fills the slot buttons.
	/// </summary>
	public void OnEnemyLoaded()
	{
		Base playerBase = GVar.Instance.playerBase;
		// The menu's eight slot rows (the battle keeps eight): a row whose slot holds no ready units is hidden.
		unitAmountsAtBattleStart = new byte[8];

		for (int slot = 1; slot <= unitAmountsAtBattleStart.Length; slot++)
		{
			bool isReady = playerBase.GetIsTrainingCompletedOfSlot(slot) && playerBase.UnitAmountInSlot(slot) > 0;
			unitAmountsAtBattleStart[slot - 1] = (byte)(isReady ? playerBase.UnitAmountInSlot(slot) : 0);

			string path = GetSlotPath(slot);
			targetParent.transform.Find(path).gameObject.SetActive(isReady);
			if (isReady)
			{
				UnitBase.UnitType unitType = playerBase.GetUnitTypeInSlot(slot);
				targetParent.transform.Find(path + "/Sprite - Unit").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSmallIconNameWithUnitType(unitType);
				SetLabelText(path + "/Label - Amount", "x" + unitAmountsAtBattleStart[slot - 1]);
				targetParent.transform.Find(path + "/Sprite - Deployed").gameObject.SetActive(false);
				targetParent.transform.Find(path + "/Sprite - Hit").gameObject.SetActive(false);
			}
		}

		// The developed battle cards, each dragged onto the map from its row (DragDropBattleCard).
		for (int card = 1; card <= playerBase.cardSlots.Count; card++)
		{
			Base.CardSlot cardSlot = playerBase.cardSlots[card - 1];
			GameObject cardRow = targetParent.transform.Find("Cards/Card " + card).gameObject;
			cardRow.SetActive(cardSlot.isCardCompleted);
			if (cardSlot.isCardCompleted)
			{
				SetLabelText("Cards/Card " + card + "/Label - Name", TextManager.GetText("CARD_NAME_" + cardSlot.cardType.ToString().ToUpper()));
			}
		}

		SetLabelText("Label - EnemyName", GVar.Instance.enemyUser.name);
		SetLabelText("Label - AvailableLoot", TextManager.GetText("AVAILABLE_LOOT_COLON") + " "
			+ StringHelper.GetSpaceToResourceAmount(GVar.Instance.battleController.GetTotalPossibleCoinsAmount()) + StringHelper.coinsTag + " "
			+ StringHelper.GetSpaceToResourceAmount(GVar.Instance.battleController.GetTotalPossibleSuppliesAmount()) + StringHelper.steelTag);
	}

	/// <summary>
	/// index counts the slots from 0.
	/// </summary>
	public byte GetUnitAmountsAtBattleStart(int index)
	{
		return index >= 0 && index < unitAmountsAtBattleStart.Length ? unitAmountsAtBattleStart[index] : (byte)0;
	}

	/// <summary>
	/// Marks the slot's units as deployed; isSelected tells whether the slot stays the chosen one.
	/// </summary>
	public void SetDeployedIcon(int slot, bool isSelected)
	{
		string path = GetSlotPath(slot);
		targetParent.transform.Find(path + "/Sprite - Deployed").gameObject.SetActive(true);
		targetParent.transform.Find(path + "/Sprite - Selected").gameObject.SetActive(isSelected);
	}

	/// <summary>
	/// Flashes the slot of a unit that took a hit.
	/// </summary>
	public void ShowTakingHitEffectInSlot(int slot)
	{
		GameObject hitSprite = targetParent.transform.Find(GetSlotPath(slot) + "/Sprite - Hit").gameObject;
		hitSprite.SetActive(true);
		hitSprite.GetComponent<UISprite>().alpha = 1f;
		TweenAlpha.Begin(hitSprite, 0.5f, 0f);
	}

	private void Update()
	{
		if (!isVisible || GVar.Instance.battleController == null)
		{
			return;
		}

		BattleController battleController = GVar.Instance.battleController;
		TimeSpan timeLeft = battleController.currentBattleState == BattleController.BattleState.Planning
			? battleController.GetPreBattleThinkingTime() - GVar.Instance.timestamp
			: battleController.GetBattleEndTime() - GVar.Instance.timestamp;
		if (timeLeft < TimeSpan.Zero)
		{
			timeLeft = TimeSpan.Zero;
		}
		SetLabelText("Label - TimeLeft", TimerHandler.GetStringWithColonSeparationFromTimeSpan(timeLeft));
		SetLabelText("Label - Destruction", Mathf.RoundToInt(battleController.buildingsDestroyedPercentage * 100f) + "%");
		SetLabelText("Label - LootStolen", TextManager.GetText("LOOT_STOLEN_COLON") + " "
			+ StringHelper.GetSpaceToResourceAmount(Mathf.RoundToInt(battleController.coinsStolen)) + StringHelper.coinsTag + " "
			+ StringHelper.GetSpaceToResourceAmount(Mathf.RoundToInt(battleController.suppliesStolen)) + StringHelper.steelTag);

		bool isEnded = battleController.currentBattleState == BattleController.BattleState.Ended || battleController.currentBattleState == BattleController.BattleState.EndedFromPlanning;
		if (isEnded && shownBattleState != battleController.currentBattleState)
		{
			ShowResult(battleController);
		}
		shownBattleState = battleController.currentBattleState;
	}

	private void ShowResult(BattleController battleController)
	{
		targetParent.transform.Find("Result").gameObject.SetActive(true);
		SetLabelText("Result/Label - Bullets", StringHelper.GetSpaceToResourceAmount(battleController.GetBuildingsDestroyedAsBullets()));
		SetLabelText("Result/Label - RankChange", battleController.attackerRankChange.ToString("+#;-#;0"));
		SetLabelText("Result/Label - Loot",
			StringHelper.GetSpaceToResourceAmount(battleController.coinsGivenToPlayer) + StringHelper.coinsTag + " "
			+ StringHelper.GetSpaceToResourceAmount(battleController.SuppliesGivenToPlayer) + StringHelper.steelTag);
		if (ControllerHelper.soundManager != null)
		{
			if (battleController.GetRankChangeForAttacker() >= 0) ControllerHelper.soundManager.WinBattle();
			else ControllerHelper.soundManager.LoseBattle();
		}
	}

	/// <summary>
	/// A slot button: its units are the ones the next tap on the map deploys.
	/// </summary>
	public void BattleSlotClicked(GameObject caller)
	{
		int slot = int.Parse(caller.name.Substring("Slot ".Length));
		if (GVar.Instance.playerBase.IsUnitSlotDeployed(slot))
		{
			return;
		}
		ControllerHelper.touchClicker.SetCurrentUnitSlotNumber(slot);
		for (int i = 1; i <= unitAmountsAtBattleStart.Length; i++)
		{
			targetParent.transform.Find(GetSlotPath(i) + "/Sprite - Selected").gameObject.SetActive(i == slot);
		}
	}

	public void EndBattleButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref battleSubMenuLastClickTime))
		{
			return;
		}
		GVar.Instance.battleController.EndBattle();
	}

	public void ReturnHomeButtonClicked()
	{
		if (!GUIHelper.IsGoodClickTimeFor(ref battleSubMenuLastClickTime))
		{
			return;
		}
		GVar.Instance.battleController.BackToHome();
	}
}
