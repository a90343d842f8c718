/*
 * The balance tables the game reads as CSV text. The order is that of the server's checksum
 * (CSVCheckAndUpdateFiles.CalculateCheckSums), which adds the cached tables up in this order.
 */
public enum CSVType
{
	Units,
	Buildings,
	BuildingsAmount,
	GeneralData,
	BattleCards,
	Campaigns,
	UnitUpdates,
	UnitPrices,
	Achievements,
	Destroyables,
	UnitUpgradeHq,
	BattleCardsUpgradeHq,
	Decorations,
	LeagueValues,
	Reinforcement,
	Profanity,
	DailyMissions,
	BlueprintBonus
}
