/*
 * Calls RNBOpenURL and RNBOpenAppPage on the bridge's Java singleton through the Android helper,
 * but only when IsRealNativeAndNotEditor is true.
 */
using System;
using UnityEngine;

public class RumbleNativeBridgeSystemAdditions : MonoBehaviour {
	private const string IMPORT = "__Internal";

	public enum SystemAlertViewResult {
		Cancel,
		Confirm
	}

	public static void OpenURL(string url) {
		if (RumbleNativeBridge.IsRealNativeAndNotEditor) {
			// The URL is passed to Java unchanged.
			RumbleNativeBridgeAndroidDeviceInfoAdditions.CallAndroidMethod(RumbleNativeBridgeAndroidDeviceInfoAdditions.RNBLibaryJavaClass, "RNBOpenURL", url);
		}
	}

	public static void ShowSystemAlertView(string title, string message, string cancelButton, string confirmButton, Action<SystemAlertViewResult> callback) {
	}

	public static void OpenAppPage() {
		if (RumbleNativeBridge.IsRealNativeAndNotEditor) {
			RumbleNativeBridgeAndroidDeviceInfoAdditions.CallAndroidMethod(RumbleNativeBridgeAndroidDeviceInfoAdditions.RNBLibaryJavaClass, "RNBOpenAppPage");
		}
	}
}
