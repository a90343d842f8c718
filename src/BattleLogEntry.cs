/*
 * Holds one battle's record as public fields: both sides' names, ids, alliances, ranks and levels,
 * loot taken, units and cards used, time, war flags and whether it was seen in the message and
 * battle logs.
 */
using System;

public class BattleLogEntry
{
	public int replayId;

	public bool isCheckedInMessageLog;

	public bool isCheckedInBattleLog;

	public string attackerName;

	public long attackerId;

	public string attackerAllianceName;

	public long attackerAllianceId;

	public int attackerRankAfterAttack;

	public int attackerAllianceRankAfterAttack;

	public short attackerAllianceBanner;

	public short attackerAllianceFrame;

	public int attackerXpLevel;

	public string defenderName;

	public long defenderId;

	public string defenderAllianceName;

	public long defenderAllianceId;

	public int defenderRankAfterAttack;

	public int defenderAllianceRankAfterAttack;

	public short defenderAllianceBanner;

	public short defenderAllianceFrame;

	public int defenderXpLevel;

	public int coinsStolen;

	public int suppliesStolen;

	public int allianceMoneyStolen;

	public UnitBase.UnitType[] usedUnits;

	public byte[] usedUnitsAmounts;

	public BattleCardBase.CardType[] usedCards;

	public byte victoryPercentage;

	public DateTime attackTime;

	public short rankDelta;

	public bool wasWarBattle;

	public bool hasBeenRevenged;

	public bool wasAttackerWarMaster;

	public bool wasDefenderWarMaster;

	public int attackBoostPercentage;

	public BattleLogEntry ShallowCopy()
	{
		// MemberwiseClone copies each field's value, so the copy shares the usedUnits,
		// usedUnitsAmounts and usedCards arrays with the original, and changing an element through
		// either object shows in both.
		return (BattleLogEntry)base.MemberwiseClone();
	}
}
