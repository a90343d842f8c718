/*
 * Where an enemy's defending units stand. Their levels come from the enemy base's unit levels, so
 * the slot they are asked for is an ordinary unit slot (1), never the player's reinforcement slot.
 */
public static class EnemyBase
{
	public static class EnemyMapType
	{
		public const int DEATHOFALLY = 1;
	}
}
