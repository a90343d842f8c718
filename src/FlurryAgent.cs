using Prime31;
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAgent
{
#if !UNITY_EDITOR
	static bool isInited;
	static readonly string AndroidFlurryID = "YOUR_FLURRY_API_KEY";
#endif
	
	public static void Init()
	{
#if !UNITY_EDITOR
		if(isInited) { return; }
		
		FlurryAnalytics.startSession(AndroidFlurryID);
		isInited = true;		
#endif
		
	}

	public static void LogEvent(string eventName)
	{
#if !UNITY_EDITOR
		if (!isInited) { return; }
		
		FlurryAnalytics.logEvent(eventName);		
#endif
		
	}

	public static void LogTimedEvent(string eventName)
	{
#if !UNITY_EDITOR
		if (!isInited) { return; }
		
		FlurryAnalytics.logEvent(eventName, true);		
#endif
		
	}

	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
#if !UNITY_EDITOR
		if (!isInited) { return; }
		
		FlurryAnalytics.logEvent(eventName, parameters);		
#endif
		
	}

	public static void LogTimedEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
#if !UNITY_EDITOR
		if (!isInited) { return; }
		
		FlurryAnalytics.logEvent(eventName, parameters, true);		
#endif
		
	}

	public static void EndTimedEvent(string eventName)
	{
#if !UNITY_EDITOR
		if (!isInited) { return; }
		
		FlurryAnalytics.endTimedEvent(eventName);		
#endif
		
	}

	public static void EndTimedEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
#if !UNITY_EDITOR
		if (!isInited) { return; }
		
		FlurryAnalytics.endTimedEvent(eventName, parameters);		
#endif
		
	}

	/// <summary>
	/// Call from OnDisable() from an object that is present during the whole game. ( Terrain for example. )
	/// </summary>
	public static void CallOnEndSession()
	{
#if !UNITY_EDITOR
		if (!isInited) { return; }
		
		FlurryAnalytics.onEndSession();
#endif
	}

	public static string GetScaleThousands(float value)
	{
		if (value == 0)
		{
			return "0";
		}

		if (value < 1000)
		{
			return "1 - 1000";
		}
		
		if (value < 2000)
		{
			return "1000 - 2000";
		}
		
		if (value < 4000)
		{
			return "2000 - 4000";
		}
		
		if (value < 10000)
		{
			return "4000 - 10 000";
		}
		
		if (value < 50000)
		{
			return "10 000 - 50 000";
		}
		
		if (value < 100000)
		{
			return "50 000 - 100 000";
		}
		
		if (value < 500000)
		{
			return "100 000 - 500 000";
		}
		
		if (value < 1000000)
		{
			return "500 000 - 1 000 000";
		}
		return "> 1 000 000";
	}

	public static string GetScaleMedals(int value)
	{
		if (value == 0)
		{
			return "0";
		}
		
		if (value < 5)
		{
			return "1 - 5";
		}
		
		if (value < 10)
		{
			return "5 - 10";
		}
		
		if (value < 50)
		{
			return "10 - 50";
		}
		
		if (value < 100)
		{
			return "50 - 100";
		}

		if (value < 200)
		{
			return "100 - 200";
		}
		
		if (value < 500)
		{
			return "200 - 500";
		}
		
		if (value < 1000)
		{
			return "500 - 1000";
		}
		
		if (value < 2000)
		{
			return "1000 - 2000";
		}
		
		if (value < 5000)
		{
			return "2000 - 5000";
		}
		
		if (value < 10000)
		{
			return "5000 - 10 000";
		}
		
		if (value < 50000)
		{
			return "10 000 - 50 000";
		}
		return "> 50 000";
	}

	public static string GetScalePercentage(float value)
	{
		if (value == 0)
		{
			return "0%";
		}
		
		if (value < 0.1f)
		{
			return "1 - 10%";
		}
		
		if (value < 0.2f)
		{
			return "10 - 20%";
		}
		
		if (value < 0.3f)
		{
			return "20 - 30%";
		}
		
		if (value < 0.4f)
		{
			return "30 - 40%";
		}
		
		if (value < 0.5f)
		{
			return "40 - 50%";
		}

		if (value < 0.6f)
		{
			return "50 - 60%";
		}
		
		if (value < 0.7f)
		{
			return "60 - 70%";
		}
		
		if (value < 0.8f)
		{
			return "70 - 80%";
		}
		
		if (value < 0.9f)
		{
			return "80 - 90%";
		}
		
		return "90 - 100%";
	}
}
