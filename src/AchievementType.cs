/*
 * The achievements. The value is the achievement's index in the user's counter and level arrays
 * and in the achievement table, so LevelUp must stay at 14 (User.GiveXp reads index 14).
 */
public enum AchievementType
{
	HighCommand,
	VaultDweller,
	HeavyMetal,
	MoneyGrab,
	StealSteel,
	BunkerBuster,
	CriticalStrike,
	AntiAntiAir,
	TowerToppler,
	Strategist,
	Veteran,
	Defender,
	MyCampaign,
	GreatAlly,
	LevelUp,
	BattleRank,
	Democracy,
	JointOperations,
	TokenRaider,
	TourOfDuty,
	IMetEdison,
	BlueprintHoarder,
	ChickenHIDDEN
}
