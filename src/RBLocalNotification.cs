/*
 * Holds a local notification's content and fire time, and schedules or cancels it through
 * RumbleNativeBridgeNotificationAdditions, keyed by a NotificationType name. A flag kept in
 * PlayerPrefs gates scheduling and cancelling. Turning the flag off cancels everything pending and
 * raises NotificationsToggled. When scheduling, userInfo is sent as JSON and the fire date as a
 * Unix timestamp.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RBLocalNotification
{
  /// <summary>
  /// Bit values sent to the native side as the repeat interval; each member is a distinct single
  /// bit.
  /// </summary>
  public enum NSCalendarUnit : int
  {
    NSCalendarUnitEra                = 0x000002,
    NSCalendarUnitYear               = 0x000004,
    NSCalendarUnitMonth              = 0x000008,
    NSCalendarUnitDay                = 0x000010,
    NSCalendarUnitHour               = 0x000020,
    NSCalendarUnitMinute             = 0x000040,
    NSCalendarUnitSecond             = 0x000080,
    NSCalendarUnitWeekday            = 0x000200,
    NSCalendarUnitWeekdayOrdinal     = 0x000400,
    NSCalendarUnitQuarter            = 0x000800,
    NSCalendarUnitWeekOfMonth        = 0x001000,
    NSCalendarUnitWeekOfYear         = 0x002000,
    NSCalendarUnitYearForWeekOfYear  = 0x004000,
    NSCalendarUnitNanosecond         = 0x008000,
    NSCalendarUnitCalendar           = 0x100000,
    NSCalendarUnitTimeZone           = 0x200000
  }

  /// <summary>
  /// Same bits as NSCalendarUnit up to YearForWeekOfYear, plus a Week bit at 1 &lt;&lt; 8 that has
  /// no counterpart there.
  /// </summary>
  public enum CFCalendarUnit : int
  {
    kCFCalendarUnitEra          = (1 << 1),
    kCFCalendarUnitYear         = (1 << 2),
    kCFCalendarUnitMonth        = (1 << 3),
    kCFCalendarUnitDay          = (1 << 4),
    kCFCalendarUnitHour         = (1 << 5),
    kCFCalendarUnitMinute       = (1 << 6),
    kCFCalendarUnitSecond       = (1 << 7),
    kCFCalendarUnitWeek         = (1 << 8),
    kCFCalendarUnitWeekday          = (1 << 9),
    kCFCalendarUnitWeekdayOrdinal   = (1 << 10),
    kCFCalendarUnitQuarter          = (1 << 11),
    kCFCalendarUnitWeekOfMonth      = (1 << 12),
    kCFCalendarUnitWeekOfYear       = (1 << 13),
    kCFCalendarUnitYearForWeekOfYear    = (1 << 14),
  }

  /// <summary>
  /// Fixed at construction; constructors with a conversion flag may convert it to UTC before it is
  /// stored.
  /// </summary>
  public readonly DateTime fireDate;
  public TimeZone timeZone;
  /// <summary>
  /// Sent to the native side cast to uint; defaults to 0.
  /// </summary>
  private NSCalendarUnit repeatInterval;
  public string alertBodyID;
  public string alertBody;
  public string alertAction;
  public string alertLaunchImage;
  public string soundName;
  public int applicationIconBadgeNumber;
  /// <summary>
  /// Serialized to JSON when scheduled; if left null, no JSON is sent.
  /// </summary>
  public Dictionary<string, object> userInfo;
  public string category;
  public bool hasAction = true;

  /// <summary>
  /// Static field initializers run before this body, so the stored value overrides the true
  /// initializer. The test is &gt;= 0 because the setter stores 1 or -1: a missing key reads 0 and
  /// counts as enabled, and only a stored -1 disables.
  /// </summary>
  static RBLocalNotification()
  {
    m_notificationsEnabled = PlayerPrefs.GetInt(LOCAL_NOTIFICATIONS_ENABLED_KEY, 0) >= 0;
  }

  public RBLocalNotification (DateTime notificationFireDate)
  {
    fireDate = notificationFireDate;
  }

  /// <summary>
  /// ToUniversalTime treats Local and Unspecified kinds as local time and leaves Utc values
  /// unchanged.
  /// </summary>
  public RBLocalNotification (DateTime notificationFireDate, bool convertFromSystemToUTCTime)
    : this (convertFromSystemToUTCTime ? notificationFireDate.ToUniversalTime () : notificationFireDate)
  {
  }

  /// <summary>
  /// Always converts to UTC, sets a badge of 1, and names the body text by localization key instead
  /// of literal text.
  /// </summary>
  public RBLocalNotification(DateTime notificationFireDate, string bodyLocalizationKey)
    : this(notificationFireDate, true)
  {
    applicationIconBadgeNumber = 1;
    hasAction = true;
    alertAction = null;
    alertBodyID = bodyLocalizationKey;
  }
  //Helper to automatically create daysFromNow date
  public RBLocalNotification(int daysFromNow, string bodyLocalizationKey) : this(DateTime.Now.AddDays(daysFromNow), bodyLocalizationKey) {}

  /// <summary>
  /// Subscriptions are stored by the native bridge class, not here.
  /// </summary>
  public static event Action<string> OnNotificationReceived
  {
    add
    {
      RumbleNativeBridgeNotificationAdditions.OnNotificationReceived += value;
    }
    remove
    {
      RumbleNativeBridgeNotificationAdditions.OnNotificationReceived -= value;
    }
  }

  #region Platform Prep/Post Parameter Methods
  /// <summary>
  /// The fire date is sent as a Unix timestamp cast to ulong. The key identifies the notification
  /// on the native side, and unscheduleExisting is passed through for that side to act on.
  /// </summary>
  protected void Schedule (string key, bool unscheduleExisting)
  {
    string userInfoAsJSON =
      (userInfo==null) ? null : JSONTools.JSONEncode(userInfo);

    RumbleNativeBridgeNotificationAdditions.ScheduleLocalNotification(key,
                                                                                alertAction,
                                                                                alertBodyID,
                                                                                alertBody,
                                                                                alertLaunchImage,
                                                                                    (ulong)fireDate.GetUnixTimeStamp(),
                                                                                applicationIconBadgeNumber,
                                                                                    (uint)repeatInterval,
                                                                                hasAction,
                                                                                soundName,
                                                                                userInfoAsJSON,
                                                                                unscheduleExisting);
  }
  #endregion

  #region Public Body of Methods
  public void SetRandomAlertBodyID(string alertBodyBaseID)
  {
  }

  // Called when notification settings are toggled
  public static event Action<bool> NotificationsToggled;

  private const string LOCAL_NOTIFICATIONS_ENABLED_KEY = "lclNtfEnbld";
  private static bool m_notificationsEnabled = true;

  public static bool NotificationsEnabled
  {
    get
    {
      return m_notificationsEnabled;
    }
    // Order matters: update the cached flag, persist it, cancel every pending notification when
    // disabling, then notify listeners with the new value.
    set
    {
      m_notificationsEnabled = value;

      PlayerPrefs.SetInt(LOCAL_NOTIFICATIONS_ENABLED_KEY, value ? 1 : -1);

      if(!value)
      {
        RumbleNativeBridgeNotificationAdditions.CancelAllLocalNotifications();
      }

      NotificationsToggled.SafeInvoke(value);
    }
  }

  /// <summary>
  /// The key is the enum member's name, so all notifications of one type share a key. When
  /// notifications are disabled the call does nothing.
  /// </summary>
  public static void ScheduleLocalNotificationWithKey(NotificationType type, RBLocalNotification notificationInfo, bool unscheduleExisting = true)
  {
    if(NotificationsEnabled)
    {
      string strKey = type.ToString();
      notificationInfo.Schedule(strKey, unscheduleExisting);
    }
  }

  /// <summary>
  /// Gated on the enabled flag; turning the flag off already cancels all notifications.
  /// </summary>
  public static void UnscheduleLocalNotificationWithKey(NotificationType type)
  {
    if(NotificationsEnabled)
    {
      string strKey = type.ToString();
      RumbleNativeBridgeNotificationAdditions.CancelAllLocalNotificationsWithUID(strKey);
    }
  }

  public static void UnscheduleAllLocalNotifications()
  {
    if(NotificationsEnabled)
    {
      RumbleNativeBridgeNotificationAdditions.CancelAllLocalNotifications();
    }
  }


  /// <summary>
  /// Unlike the scheduling methods, this is not gated on the enabled flag.
  /// </summary>
  public static void ResetIconBadgeNumber()
  {
    RumbleNativeBridgeNotificationAdditions.ResetIconBadgeNumber();
  }

  #endregion
}
