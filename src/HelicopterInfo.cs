using System.Collections.Generic;

/// <summary>
/// Stats of each helicopter. An item is unlocked once the mission of its UnlockLevel is done.
/// </summary>
public class HelicopterInfo
{
    public enum eType
    {
        Scout,
        Huey,
        Chinook
    }

    public eType Type;
    public string Name;
    public int Slots;
    public float Handling;
    public float Health;
    public int UnlockLevel;

    static readonly List<HelicopterInfo> infos = new List<HelicopterInfo>
    {
        new HelicopterInfo { Type = eType.Scout, Name = "Scout", Slots = 4, Handling = 3f, Health = 1f, UnlockLevel = 0 },
        new HelicopterInfo { Type = eType.Huey, Name = "Huey", Slots = 6, Handling = 2f, Health = 2f, UnlockLevel = 1 },
        new HelicopterInfo { Type = eType.Chinook, Name = "Chinook", Slots = 10, Handling = 1f, Health = 3f, UnlockLevel = 3 },
    };

    public static HelicopterInfo GetHelicopterInfo(eType type)
    {
        return infos.Find(i => i.Type == type);
    }

    /// <summary>
    /// Null when no helicopter unlocks at that level.
    /// </summary>
    public static HelicopterInfo GetHelicopterInfoByUnlockLevel(int level)
    {
        return infos.Find(i => i.UnlockLevel == level);
    }
}
