using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A closeable layer above the menus. Of the open popups, the one opened last is the top layer.
/// </summary>
public class GUIPopup : GUILayer
{
    /// <summary>
    /// Open popups, oldest first; PopupLayer adds each one it shows and removes it on close.
    /// </summary>
    public static readonly List<GUIPopup> opened = new List<GUIPopup>();

    protected override bool IsTopLayer()
    {
        opened.RemoveAll(p => p == null);
        return opened.Count > 0 && opened[opened.Count - 1] == this;
    }
}
