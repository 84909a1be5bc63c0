using System;
using Firebase.Messaging;
using UnityEngine;

/// <summary>
/// Does the engine's part: starts the bridge's components, lets one push message arrive, then
/// prints a few of the bridge's answers.
/// </summary>
public static class Program
{
  public static void Main()
  {
    RumbleNativeBridgeAndroidDeviceInfoAdditions.tokenDelegate = token => Console.WriteLine("Push token: " + token);

    GameObject bridge = new GameObject("RumbleNativeBridge");
    bridge.AddComponent<RumbleNativeBridge>();
    bridge.AddComponent<RumbleNativeBridgeAndroidDeviceInfoAdditions>();

    FirebaseMessaging.DeliverMessage(new FirebaseMessage { From = "/topics/news" });

    Console.WriteLine("Device type: " + RumbleNativeBridge.GetDeviceType());
    Console.WriteLine("OS: " + RumbleNativeBridgeAndroidDeviceInfoAdditions.getFullDeviceOSType());
    Console.WriteLine("Locale: " + RumbleNativeBridgeAndroidDeviceInfoAdditions.GetCurrentLocale());
    Console.WriteLine("Build number: " + RumbleNativeBridge.GetBuildNumber());
    Console.WriteLine("Client platform: " + RumbleNativeBridgeAndroidDeviceInfoAdditions.getClientPlatform());
  }
}
