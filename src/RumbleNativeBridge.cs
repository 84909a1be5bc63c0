using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug=UnityEngine.Debug;

public struct MemoryUsageStatistics
{
  public MemoryUsageStatistics(float used, float avail)
  {
    usedMegs = used;
    availableMegs = avail;
  }

  /// <summary>
  /// Plain float comparison. Because NaN never equals itself, ERROR == ERROR is false; detect ERROR
  /// with float.IsNaN on a field.
  /// </summary>
  public static bool operator ==(MemoryUsageStatistics lhs, MemoryUsageStatistics rhs)
  {
    return lhs.usedMegs == rhs.usedMegs && lhs.availableMegs == rhs.availableMegs;
  }

  public static bool operator !=(MemoryUsageStatistics lhs, MemoryUsageStatistics rhs)
  {
    return !(lhs == rhs);
  }

  public override int GetHashCode()
  {
    // The fraction is truncated before the shift, so values that differ only below 1 MB share a
    // hash. Example: used 3.7, available 100 gives (3 << 17) ^ 100 = 393216 ^ 100 = 393316.
    return ((int)usedMegs << 17 ) ^ (int)availableMegs;
  }

  public override bool Equals(System.Object otherObj)
  {
    return otherObj is MemoryUsageStatistics && this.Equals((MemoryUsageStatistics)otherObj);
  }

  public bool Equals(MemoryUsageStatistics memUsage)
  {
    return this == memUsage;
  }

  public readonly float usedMegs;
  public readonly float availableMegs;

  public static readonly MemoryUsageStatistics ERROR = new MemoryUsageStatistics(float.NaN,float.NaN);
}


public class RumbleNativeBridge : MonoBehaviour
{
  #region Declarations
  /// <summary>
  /// "__Internal" is the DllImport library name Unity uses for natively linked plugin functions.
  /// </summary>
  internal const string IMPORT = "__Internal";

  static RumbleNativeBridge()
  {
    OnMemoryWarning = null;
    // True only in an Android player. The editor reports its own platform, even when the build
    // target is Android.
    IsRealNativeAndNotEditor = Application.platform == RuntimePlatform.Android;
  }

  /// <summary>
  /// Memoized, so the first answer is reused for the rest of the session.
  /// </summary>
  public static string BundleIdentifier { get {return MemoizeMessage<string>("valueForKey:", "bundleID"); } }

  public const string CHANNEL_ID_IOS = "ios";
  public const string CHANNEL_ID_AOS = "aos";

  public static readonly bool IsRealNativeAndNotEditor;

  // Necessary for some unknowable reason to get the method
  // to return properly
  void Start()
  {
  }

  public static bool IsPhone
  {
    get
    {
      return RumbleNativeBridgeAndroidDeviceInfoAdditions.IsPhone;
    }
  }

  public static MemoryUsageStatistics GetSystemMemoryUsage()
  {
    return MemoryUsageStatistics.ERROR;
  }

  public static float GetSystemCPUUsage()
  {
    return RumbleNativeBridgeAndroidDeviceInfoAdditions.getCPUUsage();
  }
  #endregion

#region Generic Queries
  public static string GetUniqueDeviceId()
  {
    return "n/a";
  }

  public static string GetChannelId()
  {
    return CHANNEL_ID_AOS;
  }

  public static string GetDeviceType()
  {
    return RumbleNativeBridgeAndroidDeviceInfoAdditions.getDeviceModel();
  }

  public static string GetDeviceClass()
  {
    return RumbleNativeBridgeAndroidDeviceInfoAdditions.GetDeviceClass();
  }

  public static string GetGameLanguage()
  {
    return RumbleNativeBridgeAndroidDeviceInfoAdditions.getGameLanguage();
  }

  public static string GetSystemLanguage()
  {
    return RumbleNativeBridgeAndroidDeviceInfoAdditions.GetCurrentLocale();
  }

  public static string GetBuildNumber()
  {
    return Application.version;
  }

  public static void CopyToClipboard(string copy)
  {
    CopyTextToSystemClipboard(copy);
  }

  public static bool IsLowQualityDevice ()
  {
    bool value = false;

    // I guess we can just assume (/shrug) that if you're
    // at Low Quality Settings that you're a low quality device
    if (QualitySettings.GetQualityLevel() == 0)
      value = true;

    return value;
  }

  // When we load our draw calls we'll reset these settings based on platform consts
  public static void SetGraphicQualityForCurrentDevice ()
  {
    if (IsRealNativeAndNotEditor)
      RumbleNativeBridgeAndroidDeviceInfoAdditions.SetGraphicQualityForCurrentDevice();
  }

  public static bool IsApplicationQuittable()
  {
    return true;
  }

  public static void QuitApplication()
  {
    Application.Quit();
  }

  public static string GetClientType()
  {
    return "android";
  }
#endregion

#region Common Body Boilerplate Code
  // Note: These are here if we decide to go on a native journey
  // This all works fine on Android so far
  private static void CopyTextToSystemClipboard(string copy)
  {
    // TextEditor.Copy copies only the selection to the system clipboard, so all the text is
    // selected first.
    TextEditor te = new TextEditor();

    te.text = copy;
    te.SelectAll();
    te.Copy();
  }
#endregion

#region Public Queries (That take advantage of native memoization)
  private static readonly Dictionary<string, Dictionary<string, object>> m_memoizationMemory =
    new Dictionary<string, Dictionary<string, object>>();

  /// <summary>
  /// Caches one result per message name and parameter. A null parameter is keyed as the empty
  /// string, so null and "" share one entry. A default result is cached too, so a failed dispatch
  /// is not retried.
  /// </summary>
  public static T MemoizeMessage<T> (string messageName, string parameter = null) // The same message with one parameter or none so string constructors are ok
  {
    Dictionary<string, object> replyForSingleParameter =
      m_memoizationMemory.GetWithDefault(messageName, null);

    if (replyForSingleParameter == null)
    {
      replyForSingleParameter =
        new Dictionary<string, object>(parameter != null ? 4 : 1);
      m_memoizationMemory.Add(messageName, replyForSingleParameter);
    }

    string memoKey = parameter ?? string.Empty;
    object output;
    T result = default(T);

    if(replyForSingleParameter.TryGetValue(memoKey, out output))
    {
      result = (T)output;
    }
    else
    {
      result = DispatchMessage<T>(messageName, parameter);
      replyForSingleParameter.Add(memoKey, result);
    }

    return result;
  } // Public for infinite reasons...

  private static bool __VerifyDispatchType<T>(string messageName, string checkResult) // Called during promiscous queries only
  {
    return PowerDebug.Verify(
      checkResult is T,
      paramName => "Unexpected type for returned value from " + paramName,
      messageName);
  }

  public static T DispatchMessage<T>(string messageName, string firstParameter = null, string secondParameter = null) // Public for infinite reasons
  {
    string dispatchResult = DispatchMessage(messageName, firstParameter, secondParameter);
    T result; // unity truncates string ref param, could be LitArray/Data/String/Bool

    // Only a T the string itself can be cast to, such as string or object, passes. Any other T
    // logs a verification failure and yields default(T).
    if (dispatchResult != null && __VerifyDispatchType<T>(messageName, dispatchResult))
    {
      result = (T)Convert.ChangeType(dispatchResult,typeof(T));
    }
    else
    {
      result = default(T);
    }

    return result;
  }

  public static string DispatchMessage(string messageName, string firstParameter = null, string secondParameter = null)
  {
    return null;
  }
#endregion


#region Native Hooks
  // This is called from the native plugin in-case of some
  // ephemeral memory warning fires, but we still
  // need to access the native plugin so we need
  // some sort reference
  public static void AttachManagedHook (GameObject owner)
  {
  }

  public static event Action OnMemoryWarning;

  public static bool SuppressMemoryWarnings { get { return true; } set {} }

  public static void FakeMemoryWarning()
  {
    // Needs at least one subscriber. With none, the event is null and this call throws
    // NullReferenceException.
    OnMemoryWarning(); // c# level test modifier, should exercise all routines regarding memory warnings
  }
  #endregion

#region Other Stuff
  public static string CrashTest()
  {
    object o = null;

    // Dereferences null on purpose to raise a NullReferenceException.
    return o.ToString(); // Should hopefully crash, used like a wand/staff for early modification of build
  }
  #endregion
}
