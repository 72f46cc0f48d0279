/// <summary>
/// Small text helpers.
/// </summary>
public static class Util
{
    /// <summary>
    /// Whole seconds as minutes and two-digit seconds; 75 gives "1:15".
    /// </summary>
    public static string TimeToStr(float seconds)
    {
        int s = (int)seconds;
        return (s / 60) + ":" + (s % 60).ToString("00");
    }
}
