using ProtoBuf;

/// <summary>
/// New CSV tables from the server, one text per table, written to the cache files.
/// </summary>
[ProtoContract]
public class CSVDataUpdateV2 {
	[ProtoMember(1)]
	public string unitsData;
	[ProtoMember(2)]
	public string buildingsData;
	[ProtoMember(3)]
	public string buildingsAmountData;
	[ProtoMember(4)]
	public string generalData;
	[ProtoMember(5)]
	public string battleCardsData;
	[ProtoMember(6)]
	public string campaignsData;
	[ProtoMember(7)]
	public string unitUpdatesData;
	[ProtoMember(8)]
	public string unitPricesData;
	[ProtoMember(9)]
	public string achievementsData;
	[ProtoMember(10)]
	public string destroyablesData;
	[ProtoMember(11)]
	public string unitUpgradeHqData;
	[ProtoMember(12)]
	public string battleCardsUpgradeHqData;
	[ProtoMember(13)]
	public string decorationsData;
	[ProtoMember(14)]
	public string leagueValuesData;
	[ProtoMember(15)]
	public string profanityData;
	[ProtoMember(16)]
	public string reinforcementData;
	[ProtoMember(17)]
	public string dailyMissionsData;
	[ProtoMember(18)]
	public string blueprintsBonusData;
}
