using UnityEngine;

/// <summary>
/// A dogtag lying at one of the mission's places, waiting to be found.
/// </summary>
public class Dogtag : MonoBehaviour
{
    public int place;
}
