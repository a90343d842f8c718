// Stands in for the Nanigans SDK: each posted event is accepted and logged.
using UnityEngine;

public static class Nanigans
{
	public static void PostData(string type, string name, string value)
	{
		Debug.Log("Nanigans stand-in: " + type + "/" + name + (string.IsNullOrEmpty(value) ? "" : " = " + value));
	}
}
