using UnityEngine;
using Prime31;

/// <summary>
/// Popup that shows only the localized loading title.
/// </summary>
public class LoadingGUI : GUIPopup
{
	// Here add your elements - buttons/labels etc
    public SpriteText lbl_text;

	public void Init()
    {
        lbl_text.borderColor = Color.black;
        lbl_text.SetText(Localization.Localize("LOADING_title"));
    }
}
