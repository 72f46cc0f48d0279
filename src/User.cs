/*
 * Holds the player's progress, options, chosen craft and purchases as static fields that mirror
 * fixed PlayerPrefs keys. Load overwrites each field from its key and falls back to the field's
 * default. Save writes all of them back and then flushes the prefs file. Unlock checks compare
 * ActLevel with the unlock level in the HelicopterInfo or WeaponInfo tables. Found dogtags are
 * parsed from prefs again on each query rather than cached.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's progress and settings, kept in PlayerPrefs. Load runs once at start; Save writes
/// every value and the prefs file.
/// </summary>
public static class User
{
    /// <summary>
    /// The highest mission open; missions below it are done.
    /// </summary>
    public static int ActLevel = 1;
    public static bool IsJustLevelUp;
    public static eControl ControlDifficulty = eControl.amateur;
    public static bool ControlHintShowed;
    public static bool UsesSocial;
    public static bool IsSoundEnabled = true;
    public static bool IsVoiceEnabled = true;
    public static HelicopterInfo.eType ActHelicopterType = HelicopterInfo.eType.Scout;
    public static WeaponInfo.eType ActWeaponType = WeaponInfo.eType.M60;
    public static bool HasIAP_Huey;
    public static bool HasIAP_Chinook;

    public static void Load()
    {
        // Bools are stored as ints, 1 for true and anything else false. A missing key gives the
        // default, so a fresh install starts at mission 1 with sound and voice on.
        ActLevel = PlayerPrefs.GetInt("ACT_LEVEL", 1);
        IsJustLevelUp = PlayerPrefs.GetInt("JUST_LEVEL_UP", 0) == 1;
        // Enums are stored by their int value, so reordering eControl or the eType enums changes
        // what existing saves load as.
        ControlDifficulty = (eControl)PlayerPrefs.GetInt("CONTROL_DIFFICULTY", (int)eControl.amateur);
        ControlHintShowed = PlayerPrefs.GetInt("CONTROL_HINT_SHOWED", 0) == 1;
        UsesSocial = PlayerPrefs.GetInt("USES_SOCIAL", 0) == 1;
        IsSoundEnabled = PlayerPrefs.GetInt("SOUND", 1) == 1;
        IsVoiceEnabled = PlayerPrefs.GetInt("VOICE", 1) == 1;
        ActHelicopterType = (HelicopterInfo.eType)PlayerPrefs.GetInt("ACT_HELICOPTER", (int)HelicopterInfo.eType.Scout);
        ActWeaponType = (WeaponInfo.eType)PlayerPrefs.GetInt("ACT_WEAPON", (int)WeaponInfo.eType.M60);
        HasIAP_Huey = PlayerPrefs.GetInt("IAP_HUEY", 0) == 1;
        HasIAP_Chinook = PlayerPrefs.GetInt("IAP_CHINOOK", 0) == 1;
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("ACT_LEVEL", ActLevel);
        PlayerPrefs.SetInt("JUST_LEVEL_UP", IsJustLevelUp ? 1 : 0);
        PlayerPrefs.SetInt("CONTROL_DIFFICULTY", (int)ControlDifficulty);
        PlayerPrefs.SetInt("CONTROL_HINT_SHOWED", ControlHintShowed ? 1 : 0);
        PlayerPrefs.SetInt("USES_SOCIAL", UsesSocial ? 1 : 0);
        PlayerPrefs.SetInt("SOUND", IsSoundEnabled ? 1 : 0);
        PlayerPrefs.SetInt("VOICE", IsVoiceEnabled ? 1 : 0);
        PlayerPrefs.SetInt("ACT_HELICOPTER", (int)ActHelicopterType);
        PlayerPrefs.SetInt("ACT_WEAPON", (int)ActWeaponType);
        PlayerPrefs.SetInt("IAP_HUEY", HasIAP_Huey ? 1 : 0);
        PlayerPrefs.SetInt("IAP_CHINOOK", HasIAP_Chinook ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool IsHelicopterUnlocked(HelicopterInfo.eType type)
    {
        // The test is strictly greater: UnlockLevel 0 is open from the start because ActLevel
        // starts at 1, while UnlockLevel 3 needs ActLevel 4, that is, mission 3 done.
        return ActLevel > HelicopterInfo.GetHelicopterInfo(type).UnlockLevel;
    }

    public static bool IsWeaponUnlocked(WeaponInfo.eType type)
    {
        // With the WeaponInfo table, the Minigun (unlock 1) opens at ActLevel 2 and the Rocket
        // (unlock 3) at ActLevel 4.
        return ActLevel > WeaponInfo.GetWeaponInfo(type).UnlockLevel;
    }

    /// <summary>
    /// The dogtags found on a level, kept as DogtagData text under DOGTAGS_level.
    /// </summary>
    static DogtagData GetDogtagData(int level)
    {
        DogtagData data = new DogtagData();
        data.level = level;
        // Places start empty, so a level with no saved key reports zero found.
        data.places = new List<int>();
        string key = "DOGTAGS_" + level;
        if (PlayerPrefs.HasKey(key))
            data.FromString(PlayerPrefs.GetString(key));
        return data;
    }

    public static int GetFoundDogtags(int level)
    {
        return GetDogtagData(level).places.Count;
    }

    public static bool IsDogtagFound(int level, int place)
    {
        return GetDogtagData(level).places.Contains(place);
    }

    public static void AddFoundDogtag(int level, int place)
    {
        DogtagData data = GetDogtagData(level);
        // A place already recorded returns without writing, so duplicates never raise the count.
        if (data.places.Contains(place))
            return;
        data.places.Add(place);
        PlayerPrefs.SetString("DOGTAGS_" + level, data.ToString());
        // Save flushes the new dogtag text to the prefs file, along with every other field's
        // current value.
        Save();
    }
}
