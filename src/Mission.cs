using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A mission: soldiers (or boxes) waiting left of PickupX to be flown back to the base at x 0,
/// within TimeLimit seconds (0: no limit), with dogtags hidden at its DogtagPlaces.
/// </summary>
public class Mission
{
    public enum eMissionMode
    {
        Rescue,
        Convoj,
        Supply
    }

    public int Level;
    public eMissionMode Mode;
    public CGame.eApplicationLevel AppLevel = CGame.eApplicationLevel.game;
    public int Soldiers;
    public float TimeLimit;
    public float PickupX;
    public Vector3[] DogtagPlaces = new Vector3[0];

    public string Name { get { return Localization.Localize("MISSION_name_" + Level); } }
    public string Desc { get { return Localization.Localize("MISSION_desc_" + Level); } }

    /// <summary>
    /// The tutorial first, then the missions by level.
    /// </summary>
    public static readonly List<Mission> missions = new List<Mission>
    {
        new Mission { Level = 0, Mode = eMissionMode.Rescue, AppLevel = CGame.eApplicationLevel.tutorial, Soldiers = 4, PickupX = -50f },
        new Mission { Level = 1, Mode = eMissionMode.Rescue, Soldiers = 4, TimeLimit = 180f, PickupX = -60f,
            DogtagPlaces = new[] { new Vector3(-30f, 15f, 0f), new Vector3(-90f, 30f, 0f) } },
        new Mission { Level = 2, Mode = eMissionMode.Rescue, Soldiers = 6, TimeLimit = 200f, PickupX = -80f,
            DogtagPlaces = new[] { new Vector3(-40f, 25f, 0f), new Vector3(-100f, 10f, 0f), new Vector3(20f, 30f, 0f) } },
        new Mission { Level = 3, Mode = eMissionMode.Convoj, Soldiers = 8, TimeLimit = 240f, PickupX = -100f,
            DogtagPlaces = new[] { new Vector3(-60f, 20f, 0f), new Vector3(-120f, 35f, 0f) } },
        new Mission { Level = 4, Mode = eMissionMode.Supply, Soldiers = 8, TimeLimit = 240f, PickupX = -120f,
            DogtagPlaces = new[] { new Vector3(-70f, 30f, 0f), new Vector3(-140f, 15f, 0f), new Vector3(30f, 20f, 0f) } },
        new Mission { Level = 5, Mode = eMissionMode.Rescue, Soldiers = 12, TimeLimit = 300f, PickupX = -150f,
            DogtagPlaces = new[] { new Vector3(-80f, 40f, 0f), new Vector3(-170f, 25f, 0f), new Vector3(40f, 35f, 0f) } },
    };

    public static Mission GetMission(int level)
    {
        return missions.Find(m => m.Level == level);
    }

    /// <summary>
    /// The highest mission level.
    /// </summary>
    public static int LastLevel
    {
        get { return missions[missions.Count - 1].Level; }
    }
}
