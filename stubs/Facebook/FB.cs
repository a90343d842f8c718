// Stands in for the Facebook SDK's FB: no Facebook on this machine, so the player is never signed
// in: Init completes at once, Login and API answer with an error.
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public static class FB
{
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		Debug.Log("Facebook stand-in: initialised, nobody signed in");
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Answer("Login", callback);
	}

	public static void Logout()
	{
		Debug.Log("Facebook stand-in: logout (nobody signed in)");
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		Answer(method + " " + query, callback);
	}

	static void Answer(string request, FacebookDelegate callback)
	{
		Debug.Log("Facebook stand-in: " + request + " refused, not signed in");
		if (callback != null) callback(new FBResult("", "Facebook is not available: not signed in"));
	}
}
