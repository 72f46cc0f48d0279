using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sound, voice and control difficulty; each press switches the value and saves it at once. Back
/// closes the popup and shows the main menu again.
/// </summary>
public class OptionsGUI : GUIPopup
{
	// Here add your elements - buttons/labels etc
    public UIButton btn_sound;
    public UIButton btn_voice;
    public UIButton btn_control_difficulty;
    public UIButton btn_back;

    public SpriteText lbl_title;
    public SpriteText lbl_sound;
    public SpriteText lbl_sound_val;
    public SpriteText lbl_voice;
    public SpriteText lbl_voice_val;
    public SpriteText lbl_control_difficulty;
    public SpriteText lbl_control_difficulty_val;
    public SpriteText lbl_back;

    public void Init()
    {
        InitLabels();
        InitButtons();
        PositionThis();
        RefreshValues();

        BlackGUIBehind();

        List<UIButton> buttons = new List<UIButton>();
        buttons.Add(btn_sound);
        buttons.Add(btn_voice);
        buttons.Add(btn_control_difficulty);
        buttons.Add(btn_back);
        InitOkButtons(buttons, OnBack);
    }

    void InitLabels()
    {
        lbl_title.borderColor = Color.black;
        lbl_sound.borderColor = Color.black;
        lbl_voice.borderColor = Color.black;
        lbl_control_difficulty.borderColor = Color.black;
        lbl_back.borderColor = Color.black;

        lbl_title.SetText(Localization.Localize("OPTIONS_title").ToUpper());
        lbl_sound.SetText(Localization.Localize("OPTIONS_sound"));
        lbl_voice.SetText(Localization.Localize("OPTIONS_voice"));
        lbl_control_difficulty.SetText(Localization.Localize("OPTIONS_control_difficulty_title"));
        lbl_back.SetText(Localization.Localize("BUTTON_back"));
    }

    void RefreshValues()
    {
        lbl_sound_val.SetText(Localization.Localize(User.IsSoundEnabled ? "OPTIONS_on" : "OPTIONS_off"));
        lbl_voice_val.SetText(Localization.Localize(User.IsVoiceEnabled ? "OPTIONS_on" : "OPTIONS_off"));
        lbl_control_difficulty_val.SetText(Localization.Localize(User.ControlDifficulty == eControl.pro ? "OPTIONS_control_difficulty_pro" : "OPTIONS_control_difficulty_amateur"));
    }

    void InitButtons()
    {
        btn_sound.SetInputDelegate(OnBtn_Sound_Input);
        btn_voice.SetInputDelegate(OnBtn_Voice_Input);
        btn_control_difficulty.SetInputDelegate(OnBtn_ControlDifficulty_Input);
        btn_back.SetInputDelegate(OnBtn_Back_Input);
    }

	// Position This on Screen
    private void PositionThis()
    {
        // One row a setting, 120 apart from the top, back in the bottom-left corner.
        float width = GfxSettings.Instance().GetScreenWidth() / 2;
        float height = GfxSettings.Instance().GetScreenHeight() / 2;
        lbl_title.transform.localPosition = new Vector3(0, height - 80, -1);
        btn_sound.transform.localPosition = new Vector3(0, 120, -1);
        btn_voice.transform.localPosition = new Vector3(0, 0, -1);
        btn_control_difficulty.transform.localPosition = new Vector3(0, -120, -1);
        btn_back.transform.localPosition = new Vector3(-width + 70, -height + 70, -1);
    }

    void OnBtn_Sound_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnSound();
                break;
        }
    }

    void OnSound()
    {
        SoundManager.Instance.PlayGUITap();
        User.IsSoundEnabled = !User.IsSoundEnabled;
        User.Save();
        if (User.IsSoundEnabled)
            CGame.Instance.PlayMusic(SoundManager.eSoundType.Music_Menu);
        else
            CGame.Instance.StopMusic();
        RefreshValues();
    }

    void OnBtn_Voice_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnVoice();
                break;
        }
    }

    void OnVoice()
    {
        SoundManager.Instance.PlayGUITap();
        User.IsVoiceEnabled = !User.IsVoiceEnabled;
        User.Save();
        RefreshValues();
    }

    void OnBtn_ControlDifficulty_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnControlDifficulty();
                break;
        }
    }

    /// <summary>
    /// Cycles amateur and pro; max is never stored.
    /// </summary>
    void OnControlDifficulty()
    {
        SoundManager.Instance.PlayGUITap();
        User.ControlDifficulty = User.ControlDifficulty + 1;
        if (User.ControlDifficulty == eControl.max)
        {
            User.ControlDifficulty = eControl.amateur;
        }
        User.Save();
        RefreshValues();
    }

    void OnBtn_Back_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnBack();
                break;
        }
    }

    void OnBack()
    {
        SoundManager.Instance.PlayGUIBack();
        CGame.popupLayer.CloseOptionsGUI();
        CGame.menuLayer.ShowMainMenuGUI();
    }
}
