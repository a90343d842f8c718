/*
 * The names under which the game keeps its settings and the player's ids in PlayerPrefs.
 */
public static class PlayerPrefsKeys
{
	public const string userId = "userId";
	public const string additionalId = "additionalId";
	public const string userName = "userName";
	public const string googlePlayLogin = "googlePlayLogin";
	public const string language = "language";
	public const string musicVolume = "musicVolume";
	public const string sfxVolume = "sfxVolume";
}
