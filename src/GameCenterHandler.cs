/// <summary>
/// Holds static sign-in state for the iOS game service; the authenticated flag and identifier are
/// returned as stored, and Init only sets its flag once.
/// </summary>
public static class GameCenterHandler
{
	private static bool playerAuthenticatedBool = false;
	public static bool gameCenterIdSent = false;
	private static string playerIdentifier = string.Empty;

	private static bool initialized = false;

	public static bool IsPlayerAuthenticated()
	{
		return GameCenterHandler.playerAuthenticatedBool;
	}

	public static string GetPlayerIdentifier()
	{
		return GameCenterHandler.playerIdentifier;
	}

	public static void Init()
	{
		if (!initialized)
		{
			initialized = true;
		}
	}
}
