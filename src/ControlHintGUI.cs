/*
 * Shows a controls hint popup with an OK button and a button that cycles the player's control
 * difficulty. Init sets the localized labels, shows the current setting, puts the black background
 * behind and registers both buttons for controller navigation. Each difficulty tap advances
 * User.ControlDifficulty, wraps it to amateur at eControl.max, saves the user data and refreshes
 * the value label. OK plays the tap sound and closes the popup through CGame.popupLayer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ControlHintGUI : GUIPopup {
	public UIButton btn_ok;
	
	public SpriteText lbl_text;
	public SpriteText lbl_title;
	public SpriteText lbl_title_1;

	public SpriteText lbl_control_difficulty;
	public SpriteText lbl_control_difficulty_val;
	public UIButton btn_control_difficulty;
	
	public void Init()
	{	
        InitLabels ();
        InitButtons ();

		RefreshControlDifficultyButtons ();

		BlackGUIBehind ();
		
		List<UIButton> l = new List<UIButton> ();

		l.Add (btn_ok);
		l.Add (btn_control_difficulty);

        InitOkButtons (l, null);
    }
	
	void InitLabels ()
	{
		lbl_title.borderColor = Color.black;
		lbl_title_1.borderColor = Color.black;
		lbl_text.borderColor = Color.black;
		lbl_control_difficulty.borderColor = Color.black;
		lbl_control_difficulty_val.borderColor = Color.black;

		lbl_title.SetText( Localization.Localize ("CONTROLHINT_title") );
		lbl_title_1.SetText( Localization.Localize ("INFOPOPUP_title") );
		lbl_text.SetText( "* " + Localization.Localize ("CONTROLHINT_desc") );

		lbl_control_difficulty.SetText( Localization.Localize ("OPTIONS_control_difficulty_title").ToUpper() + ":" );
	}
		
	/// <summary>
	/// Only amateur and pro have labels; any other value leaves the previous text in place.
	/// </summary>
	void RefreshControlDifficultyButtons()
	{
		switch( User.ControlDifficulty )
		{
		case eControl.amateur:
			lbl_control_difficulty_val.SetText( Localization.Localize("OPTIONS_control_difficulty_amateur") );
			break;
		case eControl.pro:
			lbl_control_difficulty_val.SetText( Localization.Localize("OPTIONS_control_difficulty_pro") );
			break;
		}
	}
	
	void InitButtons()
	{
		btn_ok.SetInputDelegate(OnBtn_Ok_Input);

		btn_control_difficulty.SetInputDelegate(OnBtn_ControlDifficulty_Input);
    }

	void OnBtn_Ok_Input (ref POINTER_INFO ptr)
	{	
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
            {
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
                OnOk();
			}
			break;
		}
	}
	
	void OnOk()
	{
		// Restarts the one-second cooldown that gates back and pause presses on this layer.
		this.exittimeout = 1f;
        SoundManager.Instance.PlayGUITap();

		CGame.popupLayer.CloseControlHintGUI();
	}

	void OnBtn_ControlDifficulty_Input (ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
				return;
			OnControlDifficulty();
			break;
		}
	}

	void OnControlDifficulty()
	{
		SoundManager.Instance.PlayGUITap();

		// Moves to the next enum value; the wrap happens before User.Save, so eControl.max is
		// never stored.
		User.ControlDifficulty = User.ControlDifficulty + 1;
		if (User.ControlDifficulty == eControl.max)
		{
			User.ControlDifficulty = eControl.amateur;
		}
		User.Save();

		RefreshControlDifficultyButtons();
	}
}
