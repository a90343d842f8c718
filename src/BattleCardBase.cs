using System;

/*
 * A developed battle card, ready to be played in a battle. Its effect, duration, area and prices
 * come from the battle card table by its type (GVar.battleCardProperties).
 */
[Serializable]
public class BattleCardBase
{
	public enum CardType
	{
		NONE,
		ArtilleryStrike,
		Assault,
		Medic,
		EMP,
		Armour,
		Speed,
		Nuke,
		ScanJam
	}

	public CardType cardType;

	public BattleCardBase()
	{
	}

	public BattleCardBase(CardType cardType)
	{
		this.cardType = cardType;
	}

	public BattleCardBase(BattleCardBase previous)
	{
		cardType = previous.cardType;
	}
}
