using UnityEngine;

/// <summary>
/// The weapon fitted to the helicopter; Storage holds a prefab per type.
/// </summary>
public class HeliWeapon : MonoBehaviour
{
    public WeaponInfo.eType Type;

    public WeaponInfo Info
    {
        get { return WeaponInfo.GetWeaponInfo(Type); }
    }
}
