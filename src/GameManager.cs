/*
 * Runs one mission, driven by state. CGame creates it, points CGame.gameManager at it and calls
 * Init, which spawns the helicopter, the weapon, the unfound dogtags and a hidden HUD. Update does
 * nothing until something sets the state to inprogress. From then on, each frame counts time,
 * boards and unloads soldiers, collects dogtags, pushes the counts to the HUD and checks the end
 * conditions. EndMission moves the state out of inprogress, so it runs only once, and AfterEnd
 * then hands the next level change to CGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one mission: the helicopter and weapon, the HUD, soldiers boarding at the pickup zone and
/// saved at the base, dogtags found, and the mission's end.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum eState
    {
        ready,
        inprogress,
        completed,
        failed
    }

    /// <summary>
    /// When set, CGame keeps the HUD hidden in the tutorial.
    /// </summary>
    public static bool disableHUD = false;

    //PREFABS
    public HUD p_HUD;

    public Mission mission;
    public Helicopter helicopter;
    public HeliWeapon weapon;
    public HUD hud;
    public eState state = eState.ready;
    /// <summary>
    /// Boarding needs at least one soldier waiting, so saved plus onHeli never exceeds
    /// mission.Soldiers.
    /// </summary>
    public int onHeli;
    public int saved;
    public bool isHeliAlive = true;
    public bool isInCave = false;

    /// <summary>
    /// Soldiers get on only while the helicopter stands this close to level.
    /// </summary>
    const float UprightTilt = 10f;
    /// <summary>
    /// Seconds of upright standing in the pickup zone per soldier boarded; a Scout with 4 slots
    /// fills up in 2 seconds.
    /// </summary>
    const float BoardDelay = 0.5f;
    /// <summary>
    /// The base reaches this far either side of x 0.
    /// </summary>
    const float BaseHalfWidth = 15f;
    /// <summary>
    /// A dogtag is picked up when the helicopter's position comes within this distance of it.
    /// </summary>
    const float DogtagRadius = 5f;
    const float EndDelay = 3f;

    /// <summary>
    /// Seconds spent in progress; only StartGame resets it.
    /// </summary>
    float time;
    float boardTimer;
    /// <summary>
    /// Set on the first frame above y 0 and never cleared, so the HUD's control buttons are hidden
    /// only once.
    /// </summary>
    bool liftedOff;
    List<Dogtag> dogtags = new List<Dogtag>();

    /// <summary>
    /// CGame.gameManager must already point here, since the HUD reads the mission through it.
    /// </summary>
    public void Init(Mission mission)
    {
        this.mission = mission;
        // A helicopter is always made, but the weapon only when it is unlocked, so weapon can stay
        // null.
        ChangeHelicopter(User.ActHelicopterType);
        if (User.IsWeaponUnlocked(User.ActWeaponType))
            ChangeWeapon(User.ActWeaponType);

        for (int i = 0; i < mission.DogtagPlaces.Length; i++)
        {
            // Found places are skipped, and each spawned tag keeps its index so finding it records
            // the right place.
            if (!User.IsDogtagFound(mission.Level, i))
            {
                Dogtag tag = Instantiate(Storage.Instance.p_dogtag, mission.DogtagPlaces[i], Quaternion.identity) as Dogtag;
                tag.place = i;
                tag.transform.parent = transform;
                dogtags.Add(tag);
            }
        }

        hud = Instantiate(p_HUD) as HUD;
        hud.transform.parent = transform;
        hud.transform.localPosition = Vector3.zero;
        hud.Init();
        // The HUD starts hidden; the tutorial path in CGame turns it on unless disableHUD is set.
        hud.gameObject.SetActive(false);
    }

    public void ChangeState(eState newState)
    {
        state = newState;
    }

    public void StartGame()
    {
        time = 0f;
        boardTimer = 0f;
        onHeli = 0;
        saved = 0;
        hud.SetHeliAct(onHeli);
        // The HUD's capacity comes from the current helicopter's slots.
        hud.SetHeliMax(helicopter.Info.Slots);
        hud.SetSavedAct(saved);
        hud.SetSavedMax(mission.Soldiers);
    }

    /// <summary>
    /// Swaps in Storage's prefab of that type where the old helicopter stood.
    /// </summary>
    public void ChangeHelicopter(HelicopterInfo.eType type)
    {
        // The first helicopter stands at the origin; a replacement takes the old one's position.
        Vector3 position = Vector3.zero;
        if (helicopter != null)
        {
            position = helicopter.transform.position;
            Destroy(helicopter.gameObject);
        }
        helicopter = Instantiate(Storage.Instance.GetHelicopterPrefab(type), position, Quaternion.identity) as Helicopter;
        helicopter.transform.parent = transform;
    }

    public void ChangeWeapon(WeaponInfo.eType type)
    {
        if (weapon != null)
            Destroy(weapon.gameObject);
        weapon = Instantiate(Storage.Instance.GetWeaponPrefab(type)) as HeliWeapon;
        weapon.transform.parent = transform;
    }

    void Update()
    {
        // In ready, completed and failed states nothing moves, counts or ends.
        if (state != eState.inprogress)
            return;

        time += Time.deltaTime;

        if (helicopter != null)
            UpdateHelicopter();

        hud.SetHeliAct(onHeli);
        hud.SetSavedAct(saved);
        // With a limit it counts down and stops at 0 (limit 120, 30 s played shows 90); without
        // one it counts up.
        hud.SetTime(mission.TimeLimit > 0 ? Mathf.Max(0f, mission.TimeLimit - time) : time);
        hud.SetLife(isHeliAlive ? 1f : 0f);

        // Success is checked first, so saving the last soldier wins even in a frame where the
        // helicopter is also gone or time runs out.
        if (saved >= mission.Soldiers)
            EndMission(true, "INGAME_mission_completed");
        else if (!isHeliAlive)
            EndMission(false, "INGAME_heli_destroyed");
        else if (mission.TimeLimit > 0 && time >= mission.TimeLimit)
            EndMission(false, "INGAME_time_out");
    }

    void UpdateHelicopter()
    {
        Vector3 p = helicopter.transform.position;
        if (!liftedOff && p.y > 0f)
        {
            liftedOff = true;
            hud.HideControlButtons();
        }

        bool upright = helicopter.isLanded && Mathf.Abs(helicopter.Tilt) < UprightTilt;
        // For example, 10 soldiers with 8 saved and 0 aboard leaves 2 waiting, so only 2 more
        // board however many slots are free.
        int waiting = mission.Soldiers - saved - onHeli;
        if (upright && p.x < mission.PickupX && onHeli < helicopter.Info.Slots && waiting > 0)
        {
            boardTimer += Time.deltaTime;
            if (boardTimer >= BoardDelay)
            {
                boardTimer = 0f;
                onHeli++;
                SoundManager.Instance.PlayGUISoilderPickUp();
            }
        }
        else
        {
            // Leaving the zone, tilting or filling up resets the timer, so part of a wait never
            // carries over.
            boardTimer = 0f;
        }

        // Landing within 15 units of x 0 unloads everyone aboard at once, with no delay.
        if (helicopter.isLanded && Mathf.Abs(p.x) <= BaseHalfWidth && onHeli > 0)
        {
            saved += onHeli;
            onHeli = 0;
        }

        // Iterates over a copy because found tags are removed from the list inside the loop.
        foreach (Dogtag tag in dogtags.ToArray())
        {
            if (Vector3.Distance(p, tag.transform.position) < DogtagRadius)
            {
                dogtags.Remove(tag);
                User.AddFoundDogtag(mission.Level, tag.place);
                Destroy(tag.gameObject);
                SoundManager.Instance.PlayGUIDogTag();
                // The coroutine runs on the HUD, not on this object.
                hud.StartCoroutine(hud.ShowDogTagGUI());
            }
        }
    }

    /// <summary>
    /// Completing the mission at User.ActLevel opens the next one.
    /// </summary>
    void EndMission(bool completed, string infoKey)
    {
        ChangeState(completed ? eState.completed : eState.failed);
        hud.SetIngameInfo(Localization.Localize(infoKey));
        if (completed)
        {
            SoundManager.Instance.PlayGUIMissionCompleted();
            // Only game missions advance progress, and only when the newest open mission is
            // played; a replay of an older one changes nothing.
            if (mission.AppLevel == CGame.eApplicationLevel.game && mission.Level == User.ActLevel)
            {
                User.ActLevel++;
                User.IsJustLevelUp = true;
                User.Save();
            }
        }
        else
        {
            SoundManager.Instance.PlayGUIMissionFailed();
        }
        StartCoroutine(AfterEnd(completed));
    }

    /// <summary>
    /// A few seconds on: the tutorial's end goes to the menu or the mission selection, the last
    /// mission to the congratulations, any other the next mission's loadout; a failure plays the
    /// same mission again.
    /// </summary>
    IEnumerator AfterEnd(bool completed)
    {
        yield return new WaitForSeconds(EndDelay);

        if (!completed)
        {
            // A failure reloads the same mission at its own application level.
            CGame.mission = mission;
            CGame.Instance.ChangeApplicationLevel(mission.AppLevel);
        }
        else if (mission.AppLevel == CGame.eApplicationLevel.tutorial)
        {
            // The menu opens on mission selection unless the tutorial asked to go back to the
            // menu.
            CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu, !Tutorial.goBackToMenu);
        }
        else if (mission.Level == Mission.LastLevel)
        {
            CGame.popupLayer.ShowCongratPopupGUI(() => CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu));
        }
        else
        {
            // Any other completed mission goes straight on to the next level's mission.
            CGame.mission = Mission.GetMission(mission.Level + 1);
            CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.game);
        }
    }
}
