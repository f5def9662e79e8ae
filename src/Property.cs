/*
 * Holds global game settings as static fields that any code can read or change at runtime. The
 * static constructor fills in defaults and then calls init(), so the release overrides are applied
 * before the first access to any field.
 */
using UnityEngine;

public static class Property
{
    public static bool release;

    public static int BundleIndex;

    public static int LanguageIndex;

    public static bool AlwaysBuy;

    public static bool Reset;

    public static bool UnAdvertisment;

    public static bool analytics;

    public static bool auto;

    public static float autoTimeScale;

    public static int MaxCoinCount;

    public static string BundleIdentifier;

    public static SystemLanguage[] supportLanguages;

    static Property()
    {
        // The defaults below are set first, and init() then overwrites some of them, so values set
        // here for auto, analytics and Reset are replaced whenever release is true.
        release = true;

        BundleIndex = 0;

        LanguageIndex = 0;

        AlwaysBuy = false;

        Reset = false;

        UnAdvertisment = false;

        analytics = false;

        auto = false;

        autoTimeScale = 1.0F;

        MaxCoinCount = 10;

        BundleIdentifier = "jp.brarovik.cat";

        // Lists the languages in the order Japanese, English, Korean, Chinese.
        supportLanguages = new SystemLanguage[]{
            SystemLanguage.Japanese,
            SystemLanguage.English,
            SystemLanguage.Korean,
            SystemLanguage.Chinese
        };

        init();
    }

    /// <summary>
    /// When release is true, forces auto off, analytics on and Reset off. Calling it again after
    /// changing those fields puts them back to these values.
    /// </summary>
    public static void init()
    {
        if (release)
        {
            auto = false;
            analytics = true;
            Reset = false;
        }
    }
}
