/*
 * The research center boosts. CSVParser.ParseBluePrintCSV hands the blueprint bonus table's rows
 * to these values in this order.
 */
public enum BlueprintBonusType
{
	GoldMineBoost,
	SteelMillBoost,
	AttackBoost,
	DefenceBoost,
	LootBonus,
	AttackTimeIncrease,
	BlueprintFind,
	DoubleBattleRank
}
