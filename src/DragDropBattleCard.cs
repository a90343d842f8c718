using UnityEngine;

/*
 * A battle card of the battle menu that the player drags onto the map. Only its shared timing is
 * here: tweenTime, the time a dropped card takes to tween back, and disableDelay, how long the
 * cards stay disabled after a drop, which BuildingController raises so that they stay disabled
 * until a card's effect is over.
 */
public class DragDropBattleCard : MonoBehaviour
{
	public static float tweenTime = 0.3f;
	public static float disableDelay = 1f;
}
