/*
 * Shows a congratulation popup with localized, upper-cased title and text labels and one OK
 * button, and plays the end music event while it is open. Init must run first: it wires the
 * button, puts the black background behind the popup and registers the button for controller
 * focus. Pressing OK, by touch or by the controller's OK key, stops and releases the music, asks
 * CGame.popupLayer to close this popup and then runs the caller's callback. OnDisable also
 * releases the music if the popup goes away another way.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CongratPopupGUI : GUIPopup {
	
	public UIButton btn_ok;
	
	public SpriteText lbl_title;
	public SpriteText lbl_text;
	public SpriteText lbl_text2;
	
	public SpriteText lbl_text_coming_soon;
	
    FMOD.Studio.EventInstance audio_music_end;

	Action _onOk;
	
    public void Init(Action onOk)
	{
		_onOk = onOk;
				
        InitLabels ();
        InitButtons ();


		
		BlackGUIBehind ();

        List<UIButton> l = new List<UIButton> ();
        l.Add (btn_ok);
        // No back handler is passed, so only the OK button closes this popup from the controller.
        InitOkButtons (l, null);
        audio_music_end = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Music_End);
        if(audio_music_end != null)
        {
            audio_music_end.start();
        }
	}

    void InitLabels()
    {
        lbl_title.borderColor = Color.black;
        lbl_text.borderColor = Color.black;
        lbl_text2.borderColor = Color.black;

        lbl_text_coming_soon.borderColor = Color.black;

        lbl_title.SetText (Localization.Localize ("CONGRATPOPUP_title").ToUpper ());
        lbl_text.SetText (Localization.Localize ("CONGRATPOPUP_text").ToUpper ());
        lbl_text2.SetText (Localization.Localize ("CONGRATPOPUP_text2").ToUpper ());

        lbl_text_coming_soon.SetText(Localization.Localize("CONGRATPOPUP_comingsoon").ToUpper());
    }

    void InitButtons()
    {
        btn_ok.SetInputDelegate (OnBtn_Ok_Input);
    }

	
	void DestroyAudioMusicEnd()
    {
        if(audio_music_end != null)
        {
            audio_music_end.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            audio_music_end.release();
            // Clearing the field makes later calls, such as OnDisable after OnOk, skip the stop
            // and release.
            audio_music_end = null;
        }
    }
	
	void OnDisable()
	{
		DestroyAudioMusicEnd ();
	}
    void OnBtn_Ok_Input (ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    // Controller OK presses set IsReleaseEnabled before sending RELEASE, so they
                    // pass this check too.
                    if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                        return;

                    OnOk();
                }
                break;
        }
    }

    void OnOk()
    {
        this.exittimeout = 1f;
        SoundManager.Instance.PlayGUITap ();
        DestroyAudioMusicEnd ();

        // The popup is closed before the callback runs, so the callback sees it already closed.
        CGame.popupLayer.CloseCongratPopupGUI();

        if (_onOk != null)
        {
            _onOk.Invoke();
        }
    }
}
