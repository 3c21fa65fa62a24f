// Stands in for the device's local notifications (the LocalNotificationController plug-in the game calls): nothing is shown here; the notification is logged.
using UnityEngine;

public static class LocalNotificationController {
	public static void Send(string title, string message, int delaySeconds) {
		Debug.Log("Local notification in " + delaySeconds + "s: " + title + " / " + message);
	}
}
