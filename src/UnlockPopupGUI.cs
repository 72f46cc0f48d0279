using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tells what was just unlocked: the title given and the helicopter's or weapon's name.
/// </summary>
public class UnlockPopupGUI : GUIPopup
{
	// Here add your elements - buttons/labels etc
    public UIButton btn_ok;

    public SpriteText lbl_title;
    public SpriteText lbl_name;

    public void Init(string title, HelicopterInfo heliInfo, WeaponInfo weaponInfo)
    {
        InitLabels(title, heliInfo != null ? heliInfo.Name : weaponInfo.Name);
        InitButtons();

        BlackGUIBehind();

        List<UIButton> buttons = new List<UIButton>();
        buttons.Add(btn_ok);
        InitOkButtons(buttons, null);
    }

    void InitLabels(string title, string itemName)
    {
        lbl_title.borderColor = Color.black;
        lbl_name.borderColor = Color.black;

        lbl_title.SetText(title.ToUpper());
        lbl_name.SetText(itemName.ToUpper());
    }

    void InitButtons()
    {
        btn_ok.SetInputDelegate(OnBtn_Ok_Input);
    }

    void OnBtn_Ok_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnOk();
                break;
        }
    }

    void OnOk()
    {
        this.exittimeout = 1f;
        SoundManager.Instance.PlayGUITap();
        CGame.popupLayer.CloseUnlockPopupGUI(this);
    }
}
