/*
 * Android-side device and app information, plus Firebase messaging setup. Static helpers open the
 * Java bridge class with AndroidJavaClass and call either its static methods or methods on the
 * object returned by its getInstance. The device getters call into that class only when
 * RumbleNativeBridge.IsRealNativeAndNotEditor is true and otherwise return fixed fallbacks, mostly
 * "n/a". Derived values (client platform, full OS type, phone flag) are computed on first read and
 * kept in static fields. When the component starts, it checks Firebase dependencies before
 * subscribing to token and message events, and forwards each token to tokenDelegate.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

using Firebase;
using Firebase.Messaging;

public class RumbleNativeBridgeAndroidDeviceInfoAdditions : MonoBehaviour {
    #region DeviceType

    public const string PLATFORM_STRING_EDITOR = "editor";
    public const string PLATFORM_STRING_DESKTOP = "desktop";
    public const string PLATFORM_STRING_WEB = "web";
    public const string PLATFORM_STRING_PHONE = "phone";
    public const string PLATFORM_STRING_TABLET = "tablet";
    public const string FORCE_PHONE_PLAYER_PREF = "FORCE_PHONE";

    /// <summary>
    /// Three states: 0 means not yet computed, 1 means phone, -1 means not phone; the sign keeps a
    /// computed "not phone" from being recomputed on every read.
    /// </summary>
    private static sbyte m_isPhone = 0;
    public static bool IsPhone {
        get {
            // Worked only once per reset; MarkForcePhoneDirty sets the field back to 0 so that a
            // changed FORCE_PHONE pref is read again.
            if (m_isPhone == 0) {
                // Check Player Prefs for override
                if (PlayerPrefs.GetInt(FORCE_PHONE_PLAYER_PREF, 0) != 0) {
                    m_isPhone = 1;
                }
                // Otherwise Check our device class using heuristics
                else {
                    // On an Android player Application.platform is not one of the listed cases, so
                    // getClientPlatform returns "tablet" and this yields -1; there only the pref
                    // makes IsPhone true.
                    m_isPhone = (sbyte)(getClientPlatform() == PLATFORM_STRING_PHONE ? 1 : -1);
                }
            }

            return m_isPhone > 0;
        }
    }

    /// <summary>
    /// Forces the is phone logic to reset at the next check.
    /// </summary>
    public static void MarkForcePhoneDirty() {
        m_isPhone = 0;
    }

    public static void SetGraphicQualityForCurrentDevice() {
        var deviceClass = GetDeviceClass();

        // The level name is fixed here; the device class read above does not change it.
        string qualityString = "Fantastic";

        Debug.Log("Setting Quality Setting to "+qualityString);
        // A negative index means the quality list has no level with this name, and the level is
        // set only when PowerDebug.Verify returns true for the non-negative check.
        int levelIndex = QualitySettings.names.IndexOf(qualityString);
        if (PowerDebug.Verify(levelIndex >= 0)) {
            // The true argument also applies expensive changes such as anti-aliasing.
            QualitySettings.SetQualityLevel(levelIndex, true);
        }
    }
    #endregion

    /// <summary>
    /// Every device getter below and RumbleNativeBridgeSystemAdditions call into this Java class.
    /// </summary>
    public const string RNBLibaryJavaClass = "com.torvator.rumblenativebridgelibrary.RumbleNativeBridge";
    private const string METHOD_GETINSTANCE = "getInstance";

    public delegate void OnTokenRecieved(string token);
    /// <summary>
    /// Static and set by other code; when null, a received token is only logged.
    /// </summary>
    public static OnTokenRecieved tokenDelegate = null;

    /// <summary>
    /// Stays at UnavailableOther until Start checks the real status.
    /// </summary>
    private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    void Start() {
        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available) {
            // After the repair attempt the status is checked again; if it is still not Available,
            // the error is logged and the messaging handlers are never registered.
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available) {
                    InitializeFirebase();
                } else {
                    Debug.LogError(
                        "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        } else {
            InitializeFirebase();
        }
    }

    void InitializeFirebase() {
        // These are static events; each component instance that reaches this point adds its own
        // handlers, so two instances would log and forward each token twice.
        Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
        Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
        Debug.Log("Firebase Messaging Initialized");
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        Debug.Log("Received Registration Token: " + token.Token);
        if (tokenDelegate != null) {
            tokenDelegate(token.Token);
        }
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
        Debug.Log("Received a new message from: " + e.Message.From);
    }

    /// <summary>
    /// The using block disposes the Java class reference after the single call.
    /// </summary>
    public static void CallAndroidStaticMethod(string javaClassName, string methodName, params object[] args) {
        using (var javaClass = new AndroidJavaClass(javaClassName)) {
            javaClass.CallStatic(methodName, args);
        }
    }

    /// <summary>
    /// Resolves the Java singleton through its static getInstance and calls the method on that
    /// object; both Java references are disposed afterwards.
    /// </summary>
    public static void CallAndroidMethod(string javaClassName, string methodName, params object[] args) {
        using (var javaClass = new AndroidJavaClass(javaClassName)) {
            using (var instance = javaClass.CallStatic<AndroidJavaObject>(METHOD_GETINSTANCE)) {
                instance.Call(methodName, args);
            }
        }
    }

    public static T CallAndroidStaticMethodWithReturnValue<T>(string javaClassName, string methodName, params object[] args) {
        using (var javaClass = new AndroidJavaClass(javaClassName)) {
            // Only an explicit null takes this branch; a call with no extra arguments passes an
            // empty array and goes to the else branch.
            if (args == null) {
                return javaClass.CallStatic<T>(methodName);
            }
            else {
                return javaClass.CallStatic<T>(methodName, args);
            }
        }
    }

    public static T CallAndroidMethodWithReturnValue<T>(string javaClassName, string methodName, params object[] args) {
        using (var javaClass = new AndroidJavaClass(javaClassName)) {
            using (var instance = javaClass.CallStatic<AndroidJavaObject>(METHOD_GETINSTANCE)) {
                if (args == null) {
                    return instance.Call<T>(methodName);
                }
                else {
                    return instance.Call<T>(methodName, args);
                }
            }
        }
    }

    /// <summary>
    /// Both caches live for the whole process; once set, they are never cleared.
    /// </summary>
    private static string m_clientPlatformCache = null;
    private static string m_fullDeviceTypeCache = null;

    /// <summary>
    /// All sentinels share the same text, so comparing a result against any one of them matches
    /// every fallback.
    /// </summary>
    private const string UNKNOWN_OS = "n/a";
    private const string UNKNOWN_SYSTEM_NAME = "n/a";
    private const string UNKNOWN_MODEL = "n/a";
    private const string UNKNOWN_DEVICE = "n/a";
    private const string UNKNOWN_TYPE = "n/a";
    private const string UNKNOWN_VERSION = "n/a";
    private const string UNKNOWN_LANGUAGE = "n/a";

    public const string NOT_APPLICABLE = "n/a";

    /// <summary>
    /// Returns the raw model string from Java, or "n/a" outside a real native build.
    /// </summary>
    public static string GetDeviceClass() {
        return getDeviceModel();
    }

    public static string getClientPlatform() {
        if (m_clientPlatformCache == null) {
            // Example: an iPhone player whose hardware model is "iPad…" lowercases to text
            // containing "ipad" and is reported as "tablet"; any other model is reported as
            // "phone".
            switch (Application.platform) {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    m_clientPlatformCache = PLATFORM_STRING_EDITOR;
                    break;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.LinuxPlayer:
                    m_clientPlatformCache = PLATFORM_STRING_DESKTOP;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    string lowerHWModel = getDeviceHWModel().ToLowerInvariant();
                    bool isTablet = lowerHWModel.Contains("ipad");
                    m_clientPlatformCache = isTablet ? PLATFORM_STRING_TABLET : PLATFORM_STRING_PHONE;
                    break;
                default:
                    // Android and every other unlisted platform end up here.
                    m_clientPlatformCache = PLATFORM_STRING_TABLET; // Default to tablet just because
                    break;
            }
        }

        return m_clientPlatformCache;
    }

    public static string getFullDeviceOSType() {
        if (m_fullDeviceTypeCache == null) {
            string systemName = getSystemName();
            string osVersion = getOSVersion();

            // If either part is the fallback, the whole result becomes "n/a", and that value is
            // cached like a real one.
            if (systemName == UNKNOWN_SYSTEM_NAME || osVersion == UNKNOWN_OS) {
                m_fullDeviceTypeCache = UNKNOWN_OS;
            }
            else {
                // Example: system name "Android" and version "8.1" give "android 8.1".
                m_fullDeviceTypeCache = systemName.ToLowerInvariant() + " " + osVersion.ToLowerInvariant();
            }
        }

        return m_fullDeviceTypeCache;
    }

    /// <summary>
    /// Unlike the OS type, this result is not cached, so each call goes to Java again.
    /// </summary>
    public static string getFullDeviceHWModel() {
        string hw = getDeviceHWModel();

        if (hw == UNKNOWN_TYPE) {
            return UNKNOWN_MODEL;
        }
        else {
            return hw.ToLowerInvariant();
        }
    }

    public static string getSystemName() {
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<string>(RNBLibaryJavaClass, "RNBGetSystemName") : UNKNOWN_SYSTEM_NAME;
    }

    public static string getOSVersion() {
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<string>(RNBLibaryJavaClass, "RNBGetOSVersion") : UNKNOWN_OS;
    }

    public static string getDeviceModel() {
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<string>(RNBLibaryJavaClass, "RNBGetDeviceModel") : UNKNOWN_MODEL;
    }

    public static string getDeviceHWModel() {
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<string>(RNBLibaryJavaClass, "RNBGetDeviceHWModel") : UNKNOWN_TYPE;
    }

    public static string getGameLanguage() {
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<string>(RNBLibaryJavaClass, "RNBGetGameLanguage") : UNKNOWN_LANGUAGE;
    }

    public static string getSystemLanguage() {
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<string>(RNBLibaryJavaClass, "RNBGetSystemLanguage") : UNKNOWN_LANGUAGE;
    }

    /// <summary>
    /// The three Apple identifiers have no Android counterpart and return fixed fallbacks.
    /// </summary>
    public static string getAppleVendorId() {
        return UNKNOWN_LANGUAGE; // N/A for android
    }

    public static string getAppleAdvertisingId() {
        return UNKNOWN_LANGUAGE; // N/A for android
    }

    public static bool getAppleAdvertisingTrackingEnabled() {
        return false; // N/A for android
    }

    public static string GetCurrentLocale() {
        // Outside a native build the locale falls back to "en_US" rather than "n/a".
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<string>(RNBLibaryJavaClass, "RNBGetCurrentLocaleIdentifier") : "en_US";
    }

    public static string getApplicationVersion() {
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<string>(RNBLibaryJavaClass, "RNBApplicationVersion") : UNKNOWN_VERSION;
    }

    public static float getCPUUsage() {
        // The only getter that calls through the getInstance object rather than a static method;
        // outside a native build it returns NaN, which compares unequal to every number.
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidMethodWithReturnValue<float>(RNBLibaryJavaClass, "RNBGetCPUUsage") : float.NaN;
    }

    public static bool getNotificationsEnabled() {
        // Reports false when not running natively, the same value as notifications being off.
        return RumbleNativeBridge.IsRealNativeAndNotEditor ? CallAndroidStaticMethodWithReturnValue<bool>(RNBLibaryJavaClass, "RNBNotificationsEnabled") : false;
    }
}
