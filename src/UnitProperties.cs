using System;

/*
 * One unit type's balance values from the units table. The table gives the type's rows by level;
 * the values read here are the type's base values, so they come from its first row. Growth with
 * the damage, health and speed levels is GVar's (unit update table).
 */
public class UnitProperties
{
	private Base.ObjectClassType classType;
	private Base.DamageType damageType;
	private float baseHealth;
	private float baseDamage;
	private float baseMoveSpeed;
	private float shootingCooldownBetweenShots;
	private int repeatingFireShotsCount;
	private float shootingCooldownBetweenRepeatingFire;
	private float shootingDistance;
	private float areaDamageRadius;
	private int playbackFPSIdle;
	private int playbackFPSMove;
	private int playbackFPSDie;
	private int playbackFPSShoot;
	private int playbackFPSShootWait;
	private float shootingLightDistanceFactorFromCenter;
	private int trainTimeInSeconds;
	private int weightValue;
	private int xpAmountDonate;

	public UnitProperties(CSVArrayElement[] elements)
	{
		CSVArrayElement element = elements[0];

		classType = ParseEnum(element.GetWithId("Class"), Base.ObjectClassType.NONE);
		damageType = ParseEnum(element.GetWithId("Dmg type"), Base.DamageType.NONE);
		baseHealth = StringHelper.GetFloatIfPossibleOtherwise(element.GetWithId("HP"), 0);
		baseDamage = StringHelper.GetFloatIfPossibleOtherwise(element.GetWithId("Dmg value"), 0);
		baseMoveSpeed = StringHelper.GetFloatIfPossibleOtherwise(element.GetWithId("Speed"), 0);
		shootingCooldownBetweenShots = StringHelper.GetFloatIfPossibleOtherwise(element.GetWithId("Shooting cooldown (fire rate)"), 0);
		repeatingFireShotsCount = StringHelper.GetIntIfPossibleOtherwise(element.GetWithId("Repeat fire shot count"), 0);
		shootingCooldownBetweenRepeatingFire = StringHelper.GetFloatIfPossibleOtherwise(element.GetWithId("Shooting cooldown between bursts repeating fire"), 0);
		shootingDistance = StringHelper.GetFloatIfPossibleOtherwise(element.GetWithId("Shooting distance (1 shortest)"), 0);
		areaDamageRadius = StringHelper.GetFloatIfPossibleOtherwise(element.GetWithId("Area dmg radius"), 0);
		playbackFPSIdle = StringHelper.GetIntIfPossibleOtherwise(element.GetWithId("Idle Animation playback FPS"), 10);
		playbackFPSMove = StringHelper.GetIntIfPossibleOtherwise(element.GetWithId("Move Animation playback FPS"), 10);
		playbackFPSDie = StringHelper.GetIntIfPossibleOtherwise(element.GetWithId("Die Animation playback FPS"), 10);
		playbackFPSShoot = StringHelper.GetIntIfPossibleOtherwise(element.GetWithId("Shoot Animation playback FPS"), 10);
		playbackFPSShootWait = StringHelper.GetIntIfPossibleOtherwise(element.GetWithId("Shoot wait Animation playback FPS"), 10);
		shootingLightDistanceFactorFromCenter = StringHelper.GetFloatIfPossibleOtherwise(element.GetWithId("Shooting light distance factor"), 0);
		trainTimeInSeconds = StringHelper.ParseTimeInSecondFrom(element.GetWithId("Train time"));
		weightValue = StringHelper.GetIntIfPossibleOtherwise(element.GetWithId("Weight"), 0);
		xpAmountDonate = StringHelper.GetIntIfPossibleOtherwise(element.GetWithId("XP donate"), 0);
	}

	// The enum value named by the cell, in any case, or the fallback.
	private static T ParseEnum<T>(string cell, T otherwise) where T : struct
	{
		T value;
		return Enum.TryParse(cell.Trim(), true, out value) ? value : otherwise;
	}

	public Base.ObjectClassType GetClassType() { return classType; }
	public Base.DamageType GetDamageType() { return damageType; }
	public float GetBaseHealth() { return baseHealth; }
	public float GetBaseDamage() { return baseDamage; }
	public float GetBaseMoveSpeed() { return baseMoveSpeed; }
	public float GetShootingCooldownBetweenShots() { return shootingCooldownBetweenShots; }
	public int GetRepeatingFireShotsCount() { return repeatingFireShotsCount; }
	public float GetShootingCooldownBetweenRepeatingFire() { return shootingCooldownBetweenRepeatingFire; }
	public float GetShootingDistance() { return shootingDistance; }
	public float GetAreaDamageRadius() { return areaDamageRadius; }
	public int GetPlaybackFPSIdle() { return playbackFPSIdle; }
	public int GetPlaybackFPSMove() { return playbackFPSMove; }
	public int GetPlaybackFPSDie() { return playbackFPSDie; }
	public int GetPlaybackFPSShoot() { return playbackFPSShoot; }
	public int GetPlaybackFPSShootWait() { return playbackFPSShootWait; }
	public float GetShootingLightDistanceFactorFromCenter() { return shootingLightDistanceFactorFromCenter; }
	public int GetTrainTimeInSeconds() { return trainTimeInSeconds; }
	public int GetWeightValue() { return weightValue; }
	public int GetXpAmountDonate() { return xpAmountDonate; }
}
