/*
 * Holds prefab lists assigned in the scene and returns the first helicopter or weapon prefab whose
 * Type matches, or null when none does; Instance is set only when something calls Awaken.
 */
using UnityEngine;
using System.Collections.Generic;

public class Storage : MonoBehaviour
{
    public static Storage Instance;       
    public GameObject go_controller_arrow;
    public List<Helicopter> p_helicopters;
    public List<HeliWeapon> p_weapons;
    public Dogtag p_dogtag;

    public void Awaken()
    {
        Instance = this;
    }

    public Helicopter GetHelicopterPrefab(HelicopterInfo.eType type)
    {
        foreach (var h in p_helicopters)
        {
            if (h.Type == type)
                return h;
        }
        return null;
    }

    public HeliWeapon GetWeaponPrefab(WeaponInfo.eType type)
    {
        foreach (var h in p_weapons)
        {
            if (h.Type == type)
                return h;
        }
        return null;
    }
}
