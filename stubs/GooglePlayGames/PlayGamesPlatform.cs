// Stands in for the Google Play Games plugin's PlayGamesPlatform: activating it leaves sign-in to
// Unity's Social stand-in, which answers not signed in; signing out is logged.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; }

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null) Instance = new PlayGamesPlatform();
			Debug.Log("Google Play Games stand-in: activated (no sign-in service)");
			return Instance;
		}

		public void SignOut() { Debug.Log("Google Play Games stand-in: signed out"); }
	}
}
