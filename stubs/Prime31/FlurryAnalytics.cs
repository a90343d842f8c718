// Stands in for Prime31's Flurry plugin: sessions and events are accepted and logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void startSession(string apiKey) { Debug.Log("Flurry stand-in: session started"); }

		public static void onEndSession() { Debug.Log("Flurry stand-in: session ended"); }

		public static void logEvent(string eventName, bool isTimed = false) { logEvent(eventName, null, isTimed); }

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
		{
			Debug.Log("Flurry stand-in: " + (isTimed ? "timed event " : "event ") + eventName + Describe(parameters));
		}

		public static void endTimedEvent(string eventName, Dictionary<string, string> parameters = null)
		{
			Debug.Log("Flurry stand-in: end of timed event " + eventName + Describe(parameters));
		}

		static string Describe(Dictionary<string, string> parameters)
		{
			return parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
		}
	}
}
