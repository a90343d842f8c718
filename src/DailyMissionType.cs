/*
 * The daily mission kinds. CSVParser.ParseDailyMissionsCSV hands the mission table's rows to these
 * values in this order.
 */
public enum DailyMissionType
{
	StealCoins,
	StealSteel,
	DestroyCollectors,
	DestroyStorageBuildings,
	DestroyDefenciveBuildings,
	DestroyHQs,
	GainBullets,
	TapChickens
}
