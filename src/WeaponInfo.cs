using System.Collections.Generic;

/// <summary>
/// Stats of each weapon; each unlocks with the helicopter whose purchase it shares.
/// </summary>
public class WeaponInfo
{
    public enum eType
    {
        M60,
        Minigun,
        Rocket
    }

    public eType Type;
    public string Name;
    public float FireRate;
    public float Damage;
    public float Accuracy;
    public int UnlockLevel;

    static readonly List<WeaponInfo> infos = new List<WeaponInfo>
    {
        new WeaponInfo { Type = eType.M60, Name = "M60", FireRate = 2f, Damage = 50f, Accuracy = 2f, UnlockLevel = 0 },
        new WeaponInfo { Type = eType.Minigun, Name = "Minigun", FireRate = 3f, Damage = 30f, Accuracy = 1f, UnlockLevel = 1 },
        new WeaponInfo { Type = eType.Rocket, Name = "Rocket", FireRate = 0.5f, Damage = 250f, Accuracy = 3f, UnlockLevel = 3 },
    };

    public static WeaponInfo GetWeaponInfo(eType type)
    {
        return infos.Find(i => i.Type == type);
    }

    /// <summary>
    /// Null when no weapon unlocks at that level.
    /// </summary>
    public static WeaponInfo GetWeaponInfoByUnlockLevel(int level)
    {
        return infos.Find(i => i.UnlockLevel == level);
    }
}
