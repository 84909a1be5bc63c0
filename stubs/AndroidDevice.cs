// Stand-in for the Android device and the project's Java plugin: the two Java classes that the
// sources reach through AndroidJavaClass, with only the methods they call. The device's answers
// come from the machine this program runs on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine;

namespace com.torvator.rumblenativebridgelibrary
{
  public class RumbleNativeBridge
  {
    private static readonly RumbleNativeBridge m_instance = new RumbleNativeBridge();

    // Whether the user allows notifications: true until a test turns it off.
    public static bool NotificationsAllowed = true;

    // Every URL opened, in order.
    public readonly List<string> OpenedURLs = new List<string>();

    public static RumbleNativeBridge getInstance()
    {
      return m_instance;
    }

    public static string RNBGetSystemName()
    {
      return Environment.OSVersion.Platform.ToString();
    }

    public static string RNBGetOSVersion()
    {
      return Environment.OSVersion.Version.ToString();
    }

    public static string RNBGetDeviceModel()
    {
      return Environment.MachineName;
    }

    public static string RNBGetDeviceHWModel()
    {
      return RuntimeInformation.ProcessArchitecture.ToString();
    }

    public static string RNBGetGameLanguage()
    {
      return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }

    public static string RNBGetSystemLanguage()
    {
      return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
    }

    public static string RNBGetCurrentLocaleIdentifier()
    {
      return CultureInfo.CurrentCulture.Name.Replace('-', '_');
    }

    public static string RNBApplicationVersion()
    {
      return Application.version;
    }

    public static bool RNBNotificationsEnabled()
    {
      return NotificationsAllowed;
    }

    // This process's processor time over its run time, as a percentage of all cores.
    public float RNBGetCPUUsage()
    {
      Process process = Process.GetCurrentProcess();
      double runMilliseconds = (DateTime.Now - process.StartTime).TotalMilliseconds;
      return (float)(100.0 * process.TotalProcessorTime.TotalMilliseconds / runMilliseconds / Environment.ProcessorCount);
    }

    public void RNBOpenURL(string url)
    {
      OpenedURLs.Add(url);
      Console.WriteLine("Opening " + url);
    }

    public void RNBOpenAppPage()
    {
      RNBOpenURL("market://details?id=" + AppDomain.CurrentDomain.FriendlyName);
    }
  }

  public class RNBNotificationManager
  {
    public class Alarm
    {
      public string Body;
      public string BodyId;
      public double Seconds;
    }

    private static readonly RNBNotificationManager m_instance = new RNBNotificationManager();

    // One pending alarm per id.
    public readonly Dictionary<string, Alarm> PendingAlarms = new Dictionary<string, Alarm>();

    public static RNBNotificationManager getInstance()
    {
      return m_instance;
    }

    public void ScheduleNotification(string id, string body, string bodyId, string seconds)
    {
      PendingAlarms[id] = new Alarm { Body = body, BodyId = bodyId, Seconds = double.Parse(seconds, CultureInfo.CurrentCulture) };
    }

    public void CancelAlarm(string id)
    {
      PendingAlarms.Remove(id);
    }
  }
}
