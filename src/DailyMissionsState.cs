// Where the player's daily missions stand; a new player waits for the server's first missions.
public enum DailyMissionsState
{
	CooldownOn,
	MissionsGenerated,
	MissionsStarted,
	MissionsTimeEndedButClaimable
}
