using UnityEngine;

/*
 * A battle card of the battle menu (object "Cards/Card <n>", n = its card slot from 1) that the
 * player drags onto the map: NGUI presses it, drags it and releases it. Released after a drag, the
 * card's effect lands on the ground under the finger: the replay records it, the buildings and units
 * there take its effect, the battle controller counts it used and its slot is emptied. The card then
 * tweens back to its place in tweenTime, and the cards stay disabled for disableDelay, which
 * BuildingController raises so that they stay disabled until a card's effect is over.
 */
public class DragDropBattleCard : MonoBehaviour
{
	public static float tweenTime = 0.3f;
	public static float disableDelay = 1f;

	private Vector3 startLocalPosition;
	private bool isDragged = false;

	void OnPress(bool isPressed)
	{
		if (!enabled)
		{
			return;
		}
		if (isPressed)
		{
			startLocalPosition = transform.localPosition;
			isDragged = false;
			return;
		}

		TweenPosition.Begin(gameObject, tweenTime, startLocalPosition);
		if (isDragged && GVar.Instance.battleController.currentBattleState != BattleController.BattleState.Ended)
		{
			UseCard(IsometricCameraJalvovik.GetGroundPoint(IsometricCameraJalvovik.GetPointerPosition()));
		}
	}

	void OnDrag(Vector2 delta)
	{
		isDragged = true;
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	private void UseCard(Vector3 hitPoint)
	{
		Base playerBase = GVar.Instance.playerBase;
		Base.CardSlot slot = playerBase.cardSlots[int.Parse(name.Substring("Card ".Length)) - 1];
		BattleCardBase.CardType cardType = slot.cardType;

		ControllerHelper.replay.TakeCommand(ReplayObject.ReplayCommandType.BattleCard, new ReplayObject.ReplayCommandParameters(cardType, hitPoint, hitPoint));
		BuildingController buildingController = ControllerHelper.buildingController;
		switch (cardType)
		{
			case BattleCardBase.CardType.ArtilleryStrike: buildingController.BattleCardArtilleryStrike(hitPoint); break;
			case BattleCardBase.CardType.Assault: buildingController.BattleCardAssault(hitPoint, hitPoint); break;
			case BattleCardBase.CardType.Medic: buildingController.BattleCardMedic(hitPoint, hitPoint); break;
			case BattleCardBase.CardType.EMP: buildingController.BattleCardEMP(hitPoint); break;
			case BattleCardBase.CardType.Armour: buildingController.BattleCardArmour(hitPoint, hitPoint); break;
			case BattleCardBase.CardType.Speed: buildingController.BattleCardSpeed(hitPoint, hitPoint); break;
			case BattleCardBase.CardType.Nuke: buildingController.BattleCardNuke(hitPoint); break;
		}
		GVar.Instance.battleController.MarkCardAsUsed(cardType);
		GVar.Instance.battleController.BattleCardUsed(cardType);

		playerBase.baseBattleCards.Remove(playerBase.baseBattleCards.Find(c => c.cardType == cardType));
		slot.cardType = BattleCardBase.CardType.NONE;
		slot.isCardCompleted = false;

		foreach (DragDropBattleCard card in transform.parent.GetComponentsInChildren<DragDropBattleCard>())
		{
			card.enabled = false;
			card.Invoke("EnableCard", disableDelay);
		}
		Invoke("HideUsedCard", tweenTime);
	}

	private void EnableCard()
	{
		enabled = true;
	}

	private void HideUsedCard()
	{
		gameObject.SetActive(false);
	}
}
