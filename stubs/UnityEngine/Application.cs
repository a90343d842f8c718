// Stands in for Unity's engine (UnityEngine): the running application on an Android device. Its data
// folder is the setting UNITY_PERSISTENT_DATA_PATH (default: the folder "persistent" under the working
// directory); levels load what the host registered (StandInEngine.RegisterScene).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath;

		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
			internal set { dataPath = value; }
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isLoadingLevel { get { return StandInEngine.IsLoadingLevel; } }
		public static int loadedLevel { get { return StandInEngine.LoadedLevel; } }
		public static string loadedLevelName { get { return StandInEngine.LoadedLevelName; } }

		public static void LoadLevel(string name) { StandInEngine.RequestLoad(name, false, false); }
		public static void LoadLevel(int index) { StandInEngine.RequestLoad(index, false, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return StandInEngine.RequestLoad(name, false, true); }
		public static AsyncOperation LoadLevelAsync(int index) { return StandInEngine.RequestLoad(index, false, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return StandInEngine.RequestLoad(name, true, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return StandInEngine.RequestLoad(index, true, true); }

		// Recorded for the host; no browser is opened.
		public static void OpenURL(string url) { StandInEngine.OpenedUrls.Add(url); }

		public static void Quit() { StandInEngine.Quit(); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}
}
