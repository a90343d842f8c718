/*
 * The device's local notifications (reminders scheduled on the phone). The game raises the flag
 * once a base is on screen and lowers it on the loading screen; this machine has no notification
 * service, so nothing is scheduled.
 */
public static class LocalNotificationHandler
{
	public static bool areWeReadyForLocalNotifications = false;
}
