// Stands in for Unity's engine (UnityEngine): the social platform (Google Play sign-in on Android).
// A plain stand-in of a sign-in service: the user is never authenticated and nothing is reported.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly LocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }

		public static void ShowAchievementsUI() { }

		class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
			public bool authenticated { get { return false; } }
			public string id { get { return ""; } }
			public string userName { get { return ""; } }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
	}
}
