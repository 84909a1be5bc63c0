/*
 * Extension helpers: delegate calls that do nothing when no handler is attached, thin string
 * wrappers, Unix-time conversion and a dictionary lookup with a fallback.
 */
using System;
using System.Collections.Generic;
using System.IO;

public static class Extensions
{
  private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

  /// <summary>
  /// When no handler is attached the call does nothing, so callers need no null check on an Action
  /// field or event.
  /// </summary>
  public static void SafeInvoke<T>(this Action<T> action, T arg)
  {
    if (action != null)
      action(arg);
  }

  public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
  {
    if (action != null)
      action(arg1, arg2, arg3);
  }

  public static void SafeInvoke<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
  {
    if (action != null)
      action(arg1, arg2, arg3, arg4);
  }

  public static string FileName(this string path)
  {
    return Path.GetFileName(path);
  }

  public static bool IsNullOrEmpty(this string value)
  {
    return string.IsNullOrEmpty(value);
  }

  /// <summary>
  /// Whole seconds since 1970-01-01 of the date as given; its Kind is not looked at.
  /// </summary>
  public static long GetUnixTimeStamp(this DateTime date)
  {
    // The cast drops the fraction toward zero: 90.7 seconds gives 90, and -0.5 seconds gives 0.
    return (long)(date - UNIX_EPOCH).TotalSeconds;
  }

  public static long GetUnixTimeStampUTCSeconds(this DateTime date)
  {
    // A Local date is shifted by the machine's offset first, and an Unspecified one is treated as
    // local by ToUniversalTime, so both are counted from the UTC epoch.
    return date.ToUniversalTime().GetUnixTimeStamp();
  }

  public static TValue GetWithDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
  {
    TValue value;
    // A missing key gives defaultValue instead of the KeyNotFoundException the indexer would
    // throw.
    return dictionary.TryGetValue(key, out value) ? value : defaultValue;
  }
}
