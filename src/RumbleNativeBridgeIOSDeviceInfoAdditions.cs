/*
 * iOS device information in which every native getter returns a fixed value ("n/a", "en_US", NaN
 * or false), and the device class is always IPAD_AIR_2. The phone flag, client platform and full
 * OS type use the same caching logic as the Android class, but are fed by these constants. As a
 * result, an iPhone player is reported as "phone" because "n/a" contains no "ipad". The full OS
 * type is always "n/a", and the graphics quality always resolves to "Fantastic".
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class RumbleNativeBridgeIOSDeviceInfoAdditions : MonoBehaviour {
    /// <summary>
    /// Only IPHONE_4 and IPAD_2 change the quality choice; every other value takes the default
    /// branch.
    /// </summary>
    public enum IOSDeviceClass {
        IPAD_2,
        IPAD_3,
        IPAD_4,
        IPAD_AIR,
        IPAD_AIR_2,
        IPAD_PRO,
        IPHONE_4,
        IPHONE_4S,
        IPHONE_5,
        IPHONE_5S,
        IPHONE_6,
        IPHONE_6_PLUS,
        IPOD_5G,
        IPHONE_6S,
        IPHONE_6S_PLUS,
        IPHONE_SE,
        IPHONE_7,
        IPHONE_7_PLUS,
        IPHONE_8,
        IPHONE_8_PLUS,
        IPHONE_X,
    }

    #region DeviceType

    public const string PLATFORM_STRING_EDITOR = "editor";
    public const string PLATFORM_STRING_DESKTOP = "desktop";
    public const string PLATFORM_STRING_WEB = "web";
    public const string PLATFORM_STRING_PHONE = "phone";
    public const string PLATFORM_STRING_TABLET = "tablet";
    public const string FORCE_PHONE_PLAYER_PREF = "FORCE_PHONE";

    /// <summary>
    /// 0 means not yet computed, 1 means phone and -1 means not phone; MarkForcePhoneDirty returns
    /// it to 0.
    /// </summary>
    static sbyte m_isPhone = 0;
    public static bool IsPhone {
        get {
            if (m_isPhone == 0) {
                // Check Player Prefs for override
                if (PlayerPrefs.GetInt(FORCE_PHONE_PLAYER_PREF, 0) != 0) {
                    m_isPhone = 1;
                }
                // Otherwise Check our device class using heuristics
                else {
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

        string qualityString;
        // GetDeviceClass returns IPAD_AIR_2, so the default branch runs and "Fantastic" is chosen.
        switch (deviceClass) {
        case IOSDeviceClass.IPHONE_4:
        case IOSDeviceClass.IPAD_2:
            qualityString = "Fastest";
            break;
        default:
            qualityString = "Fantastic";
            break;
        }

        Debug.Log("Setting Quality Setting to "+qualityString);
        int levelIndex = QualitySettings.names.IndexOf(qualityString);
        // The level is applied only when the name exists in the quality list and PowerDebug.Verify
        // returns true.
        if (PowerDebug.Verify(levelIndex >= 0)) {
            QualitySettings.SetQualityLevel(levelIndex, true);
        }
    }
    #endregion

    private const string UNKNOWN_OS = "n/a";
    private const string UNKNOWN_SYSTEM_NAME = "n/a";
    private const string UNKNOWN_MODEL = "n/a";
    private const string UNKNOWN_DEVICE = "n/a";
    private const string UNKNOWN_TYPE = "n/a";
    private const string UNKNOWN_VERSION = "n/a";
    private const string UNKNOWN_LANGUAGE = "n/a";

    public const string NOT_APPLICABLE = "n/a";

    static string m_clientPlatformCache = null;

    public static IOSDeviceClass GetDeviceClass() {
        return IOSDeviceClass.IPAD_AIR_2;
    }

    public static string getClientPlatform() {
        if (m_clientPlatformCache == null) {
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
                    // getDeviceHWModel returns "n/a", which lacks "ipad", so every iPhone player
                    // is cached as "phone".
                    string lowerHWModel = getDeviceHWModel().ToLowerInvariant();
                    bool isTablet = lowerHWModel.Contains("ipad");
                    m_clientPlatformCache = isTablet ? PLATFORM_STRING_TABLET : PLATFORM_STRING_PHONE;
                    break;
                default:
                    // Unlisted platforms, Android among them, are cached as "tablet".
                    m_clientPlatformCache = PLATFORM_STRING_TABLET; // Default to tablet just because
                    break;
            }
        }

        return m_clientPlatformCache;
    }

    static string m_fullDeviceTypeCache = null;
    public static string getFullDeviceOSType() {
        if (m_fullDeviceTypeCache == null) {
            string systemName = getSystemName();
            string osVersion = getOSVersion();

            // getSystemName returns "n/a", so this branch is the one taken and "n/a" is cached.
            if (systemName == UNKNOWN_SYSTEM_NAME || osVersion == UNKNOWN_OS) {
                m_fullDeviceTypeCache = UNKNOWN_OS;
            }
            else {
                m_fullDeviceTypeCache = systemName.ToLowerInvariant() + " " + osVersion.ToLowerInvariant();
            }
        }

        return m_fullDeviceTypeCache;
    }

    public static string getFullDeviceHWModel() {
        string hw = getDeviceHWModel();

        // Because getDeviceHWModel returns the sentinel, this returns "n/a".
        if (hw == UNKNOWN_TYPE) {
            return UNKNOWN_MODEL;
        }
        else {
            return hw.ToLowerInvariant();
        }
    }

    public static string getSystemName() {
        return UNKNOWN_SYSTEM_NAME;
    }

    public static string getOSVersion() {
        return UNKNOWN_OS;
    }

    public static string getDeviceModel() {
        return UNKNOWN_MODEL;
    }

    public static string getGameLanguage() {
        return UNKNOWN_LANGUAGE;
    }

    public static string getSystemLanguage() {
        return UNKNOWN_LANGUAGE;
    }

    public static string getDeviceHWModel() {
        return UNKNOWN_TYPE;
    }

    public static string getAppleVendorId() {
        return UNKNOWN_LANGUAGE;
    }

    public static string getAppleAdvertisingId() {
       return UNKNOWN_LANGUAGE;
    }

    public static bool getAppleAdvertisingTrackingEnabled() {
        return false;
    }

    public static string GetCurrentLocale() {
        return "en_US";
    }

    /// <summary>
    /// Returns the shared "n/a" text through the OS constant.
    /// </summary>
    public static string getApplicationVersion() {
        return UNKNOWN_OS;
    }

    public static float getIOSCPUUsage() {
        return float.NaN;
    }
}
