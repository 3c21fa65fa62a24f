// Schedules a local notification on the device (the game's wrapper of the platform plug-in): no device here, so the notification is logged.
using UnityEngine;

public static class LocalNotificationController {
	public static void Send(string title, string message, int delaySeconds) {
		Debug.Log("Local notification in " + delaySeconds + "s: " + title + " / " + message);
	}
}
