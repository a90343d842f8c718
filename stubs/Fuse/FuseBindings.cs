// Stands in for the Fuse ad binding: no ad service on this machine, so no ad is ever loaded or
// shown, and each request says so in the log. The game is never paused for an ad.
using UnityEngine;

public static class FuseBindings
{
	public static bool disableAndroidPause;

	public static void Start() { Debug.Log("Fuse stand-in: ad session started, no ads available"); }
	public static void CheckAd() { Debug.Log("Fuse stand-in: no ad to show"); }
	public static void PreloadAfterBattleAdIfNeeded() { Debug.Log("Fuse stand-in: no after-battle ad to load"); }
	public static void ShowForcedAdAfterBattleIfAvailable() { Debug.Log("Fuse stand-in: no after-battle ad available"); }
}
