/// <summary>
/// Control difficulty; max only marks the end when cycling.
/// </summary>
public enum eControl
{
    amateur,
    pro,
    max
}
