// Stands in for Prime31's Etcetera plugin: a native alert has no screen here, so it is logged.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("Alert: " + title + " - " + message + " [" + positiveButton + "]");
	}
}
