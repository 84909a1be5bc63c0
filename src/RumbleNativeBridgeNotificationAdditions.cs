/*
 * Schedules and cancels Android local notifications through the getInstance object of the
 * notification manager Java class, and only when IsRealNativeAndNotEditor is true. It turns
 * absolute UTC fire times into a delay in seconds before passing them on.
 */
using System;
using UnityEngine;

public class RumbleNativeBridgeNotificationAdditions : MonoBehaviour {

	private const string CLASS_NOTIFICATIONS = "com.torvator.rumblenativebridgelibrary.RNBNotificationManager";

	public static void RegisterForLocalNotifications() {

	}

	/// <summary>
	/// Example: a fire time 90 seconds after now gives a 90-second TimeSpan; a time already in the
	/// past is clamped to zero.
	/// </summary>
	static TimeSpan GetTimespanForUnixTimeStampUTC(UInt64 fireUnixTimeStampUTC) {
        var now = DateTime.UtcNow;
        long unixTimeStampSeconds = now.GetUnixTimeStampUTCSeconds();
        long nativeSeconds = (long)fireUnixTimeStampUTC;
        long relativeUnixTimeStamp = nativeSeconds - unixTimeStampSeconds;

        return new TimeSpan(0,0,Math.Max(0, (int)relativeUnixTimeStamp));
	}

	public static void ScheduleLocalNotification(
			string notificationId,
			string alertAction,
			string alertBodyID,
			string alertBody,
			string alertLaunchImage,
			UInt64 fireUnixTimeStampUTC,
			int applicationIconBadgeNumber,
			UInt32 repeatInterval,
			bool hasAction,
			string soundName,
			string jsonInfoString,
			bool unscheduleExisting) {
		if (RumbleNativeBridge.IsRealNativeAndNotEditor) {
			var delay = GetTimespanForUnixTimeStampUTC(fireUnixTimeStampUTC);
			// Only the ID, body, body ID and the delay as a decimal string reach Java.
			RumbleNativeBridgeAndroidDeviceInfoAdditions.CallAndroidMethod(CLASS_NOTIFICATIONS, "ScheduleNotification", notificationId, alertBody, alertBodyID, delay.TotalSeconds.ToString());
		}
	}

	public static void CancelAllLocalNotificationsWithUID(string notificationId) {
		if (RumbleNativeBridge.IsRealNativeAndNotEditor) {
			RumbleNativeBridgeAndroidDeviceInfoAdditions.CallAndroidMethod(CLASS_NOTIFICATIONS, "CancelAlarm", notificationId);
		}
	}

	public static void CancelAllLocalNotifications() {
		if (RumbleNativeBridge.IsRealNativeAndNotEditor) {
			// Each NotificationType name is used as a notification ID to cancel.
			foreach (var identifier in Enum.GetValues(typeof(NotificationType))) {
				CancelAllLocalNotificationsWithUID(identifier.ToString());
			}
		}
	}

	public static void ResetIconBadgeNumber() {
	}

	public static event Action<string> OnNotificationReceived {
		add {
		}
		remove {
		}
	}
}
