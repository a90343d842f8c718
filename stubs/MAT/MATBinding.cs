// Stands in for the MobileAppTracking SDK's MATBinding: calls are accepted and logged.
using UnityEngine;

namespace MATSDK
{
	public static class MATBinding
	{
		public static void Init(string advertiserId, string conversionKey) { Debug.Log("MAT stand-in: initialised for advertiser " + advertiserId); }
		public static void MeasureSession() { Debug.Log("MAT stand-in: session measured"); }
	}
}
