using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shown while play is paused with a time scale of 0; resume and menu both set it back to 1.
/// </summary>
public class PauseGUI : GUIPopup
{
	// Here add your elements - buttons/labels etc
    public UIButton btn_resume;
    public UIButton btn_menu;

    public SpriteText lbl_title;
    public SpriteText lbl_resume;
    public SpriteText lbl_menu;

    public void Init()
    {
        InitLabels();
        InitButtons();
        PositionThis();

        BlackGUIBehind();

        List<UIButton> buttons = new List<UIButton>();
        buttons.Add(btn_resume);
        buttons.Add(btn_menu);
        InitOkButtons(buttons, OnResume);
    }

    void InitLabels()
    {
        lbl_title.borderColor = Color.black;
        lbl_resume.borderColor = Color.black;
        lbl_menu.borderColor = Color.black;

        lbl_title.SetText(Localization.Localize("PAUSE_title").ToUpper());
        lbl_resume.SetText(Localization.Localize("PAUSE_resume"));
        lbl_menu.SetText(Localization.Localize("PAUSE_menu"));
    }

    void InitButtons()
    {
        btn_resume.SetInputDelegate(OnBtn_Resume_Input);
        btn_menu.SetInputDelegate(OnBtn_Menu_Input);
    }

	// Position This on Screen
    private void PositionThis()
    {
        btn_resume.transform.localPosition = new Vector3(0, 60, -1);
        btn_menu.transform.localPosition = new Vector3(0, -60, -1);
    }

    void OnBtn_Resume_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnResume();
                break;
        }
    }

    void OnResume()
    {
        SoundManager.Instance.PlayGUITap();
        Time.timeScale = 1;
        CGame.popupLayer.ClosePauseGUI();
    }

    void OnBtn_Menu_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnMenu();
                break;
        }
    }

    void OnMenu()
    {
        SoundManager.Instance.PlayGUIBack();
        Time.timeScale = 1;
        CGame.popupLayer.ClosePauseGUI();
        CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
    }
}
