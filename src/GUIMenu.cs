using UnityEngine;
using Prime31;


/*
 * Top menu Layer GUIs
 * TOP MENU LAYER!!!
 * 
 */

// Menu is not closeable like popup..
public class GUIMenu : GUILayer
{
    /// <summary>
    /// A menu counts as the top layer only while no popup is open.
    /// </summary>
    protected override bool IsTopLayer()
    {
        return (PopupLayer.HasOpenedPopup() == false);
    }
}
