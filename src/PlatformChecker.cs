using UnityEngine;

/// <summary>
/// Tells a phone or tablet from an Android TV, which reports itself as a console device.
/// </summary>
public static class PlatformChecker
{
    public static PlatformTypes PlatformType
    {
        get { return SystemInfo.deviceType == DeviceType.Console ? PlatformTypes.AndroidTV : PlatformTypes.Android; }
    }
}
