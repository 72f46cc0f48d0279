using UnityEngine;

/// <summary>
/// GUI units: always 720 high, the width follows the screen's aspect, so 1280 x 720 at 16:9.
/// </summary>
public class GfxSettings
{
    static GfxSettings instance;

    public static GfxSettings Instance()
    {
        if (instance == null)
            instance = new GfxSettings();
        return instance;
    }

    public float GetScreenHeight()
    {
        return 720f;
    }

    public float GetScreenWidth()
    {
        return GetScreenHeight() * Screen.width / Screen.height;
    }
}
