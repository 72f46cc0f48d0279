/// <summary>
/// Device kinds: AndroidTV when the device reports itself as a console, otherwise Android.
/// </summary>
public enum PlatformTypes
{
    Android,
    AndroidTV
}
