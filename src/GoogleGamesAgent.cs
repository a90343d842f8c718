/*
 * Signs the player in and out of Google Play Games through Unity's Social API and keeps the result
 * in static fields plus a PlayerPrefs int that decides later auto-login. Achievement reports go
 * through SubmitAchievement. Any report that cannot be sent, because the player is logged off or
 * the report failed, is stored under the prefix plus its index, and every successful login sends
 * all stored ones again. LogIn and LogOut call InitIfNeeded themselves, so the platform is
 * activated before its first use.
 */
using System;
using UnityEngine;

public static class GoogleGamesAgent
{
	public static bool googleIdSent = false;

	public enum GoogleGamesLogInStatus
	{
		Nothing,
		LoggedIn,
		LoggedOff
	}

	private const string achievementPlayerPrefsStoreStart = "AndroidAchievement";

	private static bool isLoggedIn = false;

	private static string playerIdentifier = string.Empty;
	private static string playerUserName = string.Empty;

	private static bool isInited = false;

	private static Action<bool> re;

	public static bool IsPlayerLoggedIn()
	{
		return isLoggedIn;
	}

	public static string GetPlayerIdentifier()
	{
		return playerIdentifier;
	}

	public static string GetPlayerUserName()
	{
		return playerUserName;
	}

	public static void LogIn()
	{
		InitIfNeeded();

		// Stays true until the Authenticate callback runs, on success and on failure alike.
		NetClient.waitingForGameCenterAuthenticate = true;

		Social.localUser.Authenticate((bool success) =>
		{
			if (success)
			{
				Debug.Log("Play Games Login SUCCESS");
				isLoggedIn = true;
				playerIdentifier = Social.localUser.id;
				playerUserName = Social.localUser.userName;

				// Runs after isLoggedIn is set because ResubmitFailedAchievements returns early
				// and SubmitAchievement only reports while logged in.
				ResubmitFailedAchievements();
				StoreGplayLoginStatus(GoogleGamesLogInStatus.LoggedIn);
			}
			else
			{
				Debug.Log("LOGIN FAILED!!!");
				// Failure stores Nothing (0), not LoggedOff: ShouldAutoLogin then returns false,
				// and since the key now exists the login suggestion is no longer shown either.
				StoreGplayLoginStatus(GoogleGamesLogInStatus.Nothing);
			}
			NetClient.waitingForGameCenterAuthenticate = false;
		});
	}

	private static void InitIfNeeded()
	{
		if (!isInited)
		{
			GooglePlayGames.PlayGamesPlatform.Activate();
			isInited = true;
		}
	}

	public static void LogOut()
	{
		InitIfNeeded();
		
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		isLoggedIn = false;
		googleIdSent = false;
		playerIdentifier = string.Empty;
		playerUserName = string.Empty;

		StoreGplayLoginStatus(GoogleGamesLogInStatus.LoggedOff);
	}

	/// <summary>
	/// True only while no status was ever stored; any LogIn result or LogOut writes the key.
	/// </summary>
	public static bool ShouldWeShowLoginSuggestion()
	{
		return !PlayerPrefs.HasKey(PlayerPrefsKeys.googlePlayLogin);
	}

	public static bool ShouldAutoLogin()
	{
		if (!PlayerPrefs.HasKey(PlayerPrefsKeys.googlePlayLogin))
		{
			Debug.Log("Shouldn't autologin because " + PlayerPrefsKeys.googlePlayLogin + " is missing!");
			return false;
		}
		Debug.Log("current loginstatus " + GetCurrentLoginStatus());
		return GetCurrentLoginStatus() == GoogleGamesLogInStatus.LoggedIn;
	}

	public static GoogleGamesLogInStatus GetCurrentLoginStatus()
	{
		// A missing key reads as 0, which casts to Nothing.
		int loginStatus = PlayerPrefs.GetInt(PlayerPrefsKeys.googlePlayLogin);
		return (GoogleGamesLogInStatus) loginStatus;
	}

	private static void StoreGplayLoginStatus(GoogleGamesLogInStatus newStatus)
	{
		PlayerPrefs.SetInt(PlayerPrefsKeys.googlePlayLogin, (int) newStatus);
		PlayerPrefs.Save();
	}

	public static void SubmitAchievement(int achievementIndex, string achievementId)
	{
		if (isLoggedIn)
		{
			// Progress 100 reports the achievement as fully completed.
			Social.ReportProgress(achievementId, 100, (bool success) =>
			{
				if (success)
				{
					// Clears the retry entry so an achievement sent on resubmit is not sent again
					// at the next login.
					if (PlayerPrefs.HasKey(achievementPlayerPrefsStoreStart + achievementIndex))
					{
						PlayerPrefs.DeleteKey(achievementPlayerPrefsStoreStart + achievementIndex);
						PlayerPrefs.Save();
					}
				}
				else
				{
					StoreFailedAchievementSubmit(achievementIndex, achievementId);
				}
			});
		}
		else
		{
			StoreFailedAchievementSubmit(achievementIndex, achievementId);
		}
	}

	private static void StoreFailedAchievementSubmit(int achievementIndex, string achievementId)
	{
		// Only the first failed id per index is kept; a later failure for the same index leaves
		// the stored id unchanged.
		if (!PlayerPrefs.HasKey(achievementPlayerPrefsStoreStart + achievementIndex))
		{
			PlayerPrefs.SetString(achievementPlayerPrefsStoreStart + achievementIndex, achievementId);
			PlayerPrefs.Save();
		}
	}

	private static void ResubmitFailedAchievements()
	{
		if (!isLoggedIn)
			return;

		// Indices checked run from 0 to the count of AchievementType values minus one, e.g. 5
		// values give keys AndroidAchievement0 to AndroidAchievement4.
		AchievementType[] achievements = (AchievementType[]) Enum.GetValues(typeof(AchievementType));
		int achievementsLen = achievements.Length;

		for (int i = 0; i < achievementsLen; i++)
		{
			if (PlayerPrefs.HasKey(achievementPlayerPrefsStoreStart + i))
			{
				// Goes back through SubmitAchievement, so a second failure leaves the key in place
				// for the next login.
				SubmitAchievement(i, PlayerPrefs.GetString(achievementPlayerPrefsStoreStart + i));
			}
		}
	}

	public static void ShowAchievements()
	{
		if (isLoggedIn)
			Social.ShowAchievementsUI();
	}
}
