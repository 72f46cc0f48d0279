/// <summary>
/// Hands out the menu slogans in turn, starting again after the last.
/// </summary>
public static class HintSystem
{
    const int SlogenCount = 5;
    static int next;

    public static string GetNextSlogen()
    {
        string slogen = Localization.Localize("SLOGEN_" + (next + 1));
        next = (next + 1) % SlogenCount;
        return slogen;
    }
}
