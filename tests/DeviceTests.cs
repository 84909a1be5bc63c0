using System;
using System.Globalization;
using com.torvator.rumblenativebridgelibrary;
using UnityEngine;
using Xunit;

using JavaBridge = com.torvator.rumblenativebridgelibrary.RumbleNativeBridge;

public class DeviceTests
{
  [Fact]
  public void DeviceQueriesGiveTheDevicesAnswers()
  {
    Assert.Equal(Environment.MachineName, RumbleNativeBridge.GetDeviceType());
    Assert.Equal(Environment.MachineName, RumbleNativeBridge.GetDeviceClass());
    Assert.Equal(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, RumbleNativeBridge.GetGameLanguage());
    // The system language is expected to be the locale identifier with an underscore, for example
    // en-US becomes en_US, not the two-letter language code.
    Assert.Equal(CultureInfo.CurrentCulture.Name.Replace('-', '_'), RumbleNativeBridge.GetSystemLanguage());
    Assert.Equal(Application.version, RumbleNativeBridge.GetBuildNumber());
    // The expected string is the lowercased platform name, a space, then the version: a Unix
    // platform gives "unix " followed by its version.
    string expectedOS = Environment.OSVersion.Platform.ToString().ToLowerInvariant() + " " + Environment.OSVersion.Version;
    Assert.Equal(expectedOS, RumbleNativeBridgeAndroidDeviceInfoAdditions.getFullDeviceOSType());
  }

  [Fact]
  public void IsPhoneFollowsTheForcePhonePref()
  {
    // Starts from an unset force-phone pref, where the bridge is expected to say the device is not
    // a phone.
    Assert.False(RumbleNativeBridge.IsPhone);

    PlayerPrefs.SetInt(RumbleNativeBridgeAndroidDeviceInfoAdditions.FORCE_PHONE_PLAYER_PREF, 1);
    // The test marks the pref dirty after every change so that IsPhone reads it again instead of
    // keeping its earlier answer.
    RumbleNativeBridgeAndroidDeviceInfoAdditions.MarkForcePhoneDirty();
    Assert.True(RumbleNativeBridge.IsPhone);

    // Puts 0 back and marks it dirty, so later tests see a device that is not forced to be a
    // phone.
    PlayerPrefs.SetInt(RumbleNativeBridgeAndroidDeviceInfoAdditions.FORCE_PHONE_PLAYER_PREF, 0);
    RumbleNativeBridgeAndroidDeviceInfoAdditions.MarkForcePhoneDirty();
  }

  [Fact]
  public void SystemCPUUsageIsTheDevicesFigure()
  {
    Assert.InRange(RumbleNativeBridge.GetSystemCPUUsage(), 0f, 100f);
  }

  [Fact]
  public void CopyToClipboardLeavesTheTextInTheClipboard()
  {
    RumbleNativeBridge.CopyToClipboard("invite code 42");

    Assert.Equal("invite code 42", GUIUtility.systemCopyBuffer);
  }

  [Fact]
  public void GraphicQualityIsSetToFantastic()
  {
    RumbleNativeBridge.SetGraphicQualityForCurrentDevice();

    Assert.Equal("Fantastic", QualitySettings.names[QualitySettings.GetQualityLevel()]);
    Assert.False(RumbleNativeBridge.IsLowQualityDevice());
  }

  [Fact]
  public void LocalNotificationsAreScheduledAndUnscheduledByKey()
  {
    var alarms = RNBNotificationManager.getInstance().PendingAlarms;
    RBLocalNotification.ScheduleLocalNotificationWithKey(NotificationType.DailyReminder, new RBLocalNotification(DateTime.Now.AddSeconds(90), "daily_body"));
    RBLocalNotification.ScheduleLocalNotificationWithKey(NotificationType.DailyReminder, new RBLocalNotification(DateTime.Now.AddSeconds(120), "daily_body"));
    RBLocalNotification.ScheduleLocalNotificationWithKey(NotificationType.ComeBackReminder, new RBLocalNotification(1, "come_back_body"));

    // Two alarms, not three: the second DailyReminder took the place of the first.
    Assert.Equal(2, alarms.Count);
    Assert.Equal("daily_body", alarms["DailyReminder"].BodyId);
    // The later 120-second time won; the range allows for the time that passes between building
    // the notification and scheduling it.
    Assert.InRange(alarms["DailyReminder"].Seconds, 119, 120);

    RBLocalNotification.UnscheduleLocalNotificationWithKey(NotificationType.DailyReminder);
    Assert.Equal(new[] { "ComeBackReminder" }, alarms.Keys);
    RBLocalNotification.UnscheduleAllLocalNotifications();
    Assert.Empty(alarms);
  }

  [Fact]
  public void TurningNotificationsOffCancelsAndStopsThem()
  {
    var alarms = RNBNotificationManager.getInstance().PendingAlarms;
    bool? toggled = null;
    Action<bool> onToggle = enabled => toggled = enabled;
    RBLocalNotification.NotificationsToggled += onToggle;
    RBLocalNotification.ScheduleLocalNotificationWithKey(NotificationType.DailyReminder, new RBLocalNotification(1, "daily_body"));
    try
    {
      // Switching notifications off is expected to cancel pending alarms, store the choice and
      // raise NotificationsToggled with false.
      RBLocalNotification.NotificationsEnabled = false;

      Assert.Empty(alarms);
      // The off state is stored as -1 under this pref key.
      Assert.Equal(-1, PlayerPrefs.GetInt("lclNtfEnbld", 0));
      Assert.False(toggled);
      // While notifications are off, scheduling adds nothing.
      RBLocalNotification.ScheduleLocalNotificationWithKey(NotificationType.DailyReminder, new RBLocalNotification(1, "daily_body"));
      Assert.Empty(alarms);
    }
    finally
    {
      RBLocalNotification.NotificationsToggled -= onToggle;
      // Turns notifications back on so that later tests can schedule alarms.
      RBLocalNotification.NotificationsEnabled = true;
    }
  }

  [Fact]
  public void SystemCallsReachTheDevice()
  {
    var opened = JavaBridge.getInstance().OpenedURLs;

    RumbleNativeBridgeSystemAdditions.OpenURL("https://example.com/news");
    Assert.Equal("https://example.com/news", opened[opened.Count - 1]);
    RumbleNativeBridgeSystemAdditions.OpenAppPage();
    Assert.Equal("market://details?id=" + AppDomain.CurrentDomain.FriendlyName, opened[opened.Count - 1]);
  }
}
