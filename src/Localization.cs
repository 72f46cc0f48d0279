using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts from the Localization resource, one KEY=text line each; "\n" in a text is a line break.
/// </summary>
public static class Localization
{
    static Dictionary<string, string> texts;

    /// <summary>
    /// An unknown key comes back as itself.
    /// </summary>
    public static string Localize(string key)
    {
        if (texts == null)
            Load();

        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    static void Load()
    {
        texts = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null)
            return;

        foreach (string line in asset.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
                texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
    }
}
