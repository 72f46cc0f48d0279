/*
 * Builds the main menu with localized labels, button handlers, a row of bottom-left buttons plus a
 * start button at the bottom right, a play-games sign-in toggle and an Android exit confirmation.
 * Init subscribes to Prime31 GPGManager and EtceteraAndroidManager events, and OnDestroy removes
 * each of them. The static shouldPopEscape flag is cleared when an exit alert is shown and set
 * again by ExitGame or CancelExit, which keeps a second alert from opening while one is pending.
 * Sign-in state is shown by toggling the achievements button and which of the login and logout
 * labels is active.
 */
using UnityEngine;
using Prime31;
using System;
using System.Collections.Generic;

public class MainMenuGUI : GUIMenu
{
	// Here add your elements - buttons/labels etc
    public UIButton btn_start;
    public UIButton btn_options;
    public UIButton btn_moregames;
    public UIButton btn_tutorial;
    public UIButton btn_quit;
    public UIButton btn_playgames_log;
    public UIButton btn_playgames_ach;
	
    public SpriteText lbl_start;
    public SpriteText lbl_options;
    public SpriteText lbl_moregames;
    public SpriteText lbl_tutorial;
    public SpriteText lbl_slogen;
    public SpriteText lbl_quit;
    public SpriteText lbl_playgames_login;
    public SpriteText lbl_playgames_logout;
    public SpriteText lbl_playgames_ach;

    private static GUILayer.dClick bz;
    /// <summary>
    /// Static, so it carries over between menu instances; true means an exit alert may be shown.
    /// </summary>
    public static bool shouldPopEscape = true;

    public void Init()
    { 
        // Each handler added here has a matching removal in OnDestroy.
        Prime31.GPGManager.authenticationSucceededEvent += ResfreshGPGSButtonsin;
        Prime31.GPGManager.authenticationFailedEvent += ResfreshGPGSButtonsout;
        Prime31.GPGManager.userSignedOutEvent += LoggedOut;

        // Init Buttons && Labels
        InitLabels();
        InitButtons();
		PositionThis();
        // The alert's button and cancel events feed ExitGame and CancelExit, which re-arm
        // shouldPopEscape.
        EtceteraAndroidManager.alertButtonClickedEvent += ExitGame;
        EtceteraAndroidManager.alertCancelledEvent += CancelExit;

		// List of buttons that are active when this popup is open.  
		List<UIButton> buttons = new List<UIButton>();
		buttons.Add(btn_start);
        buttons.Add(btn_options);
        buttons.Add(btn_moregames);
        buttons.Add(btn_tutorial);
        buttons.Add(btn_quit);
		buttons.Add (btn_playgames_ach);
		buttons.Add (btn_playgames_log);
        
		// Back/escape handler: it sets exittimeout to 1. Only when shouldPopEscape is true and
		// canexit allows, it opens the Yes/No alert and clears the flag, so further presses do
		// nothing until the alert is answered.
		InitOkButtons(buttons, () => 
        { 
                exittimeout = 1;
				if(shouldPopEscape)
				{
					if (!canexit)
                	{
                    	return;
                	}
               	 	exittimeout = 1;
               	 	EtceteraAndroid.showAlert ("Exit Game", "Do you really want to exit?", "Yes", "No");
					shouldPopEscape = false;
				}
        });

        // On Android TV with no controller, the alert lists each joystick name on its own line;
        // two pads named A and B produce "- 'A' " and "- 'B' ".
        if (!ControlManager.IsControllerConnected)
        {
            if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV)
            {
                string controllers = string.Empty;
                foreach (string joystickName in Input.GetJoystickNames())
                {
                    controllers = controllers + "- '" + joystickName + "' \n";
                }
                EtceteraAndroid.showAlert("Gamepad Not Connected", "This game requires a Gamepad. Please connect your gamepad. \nDEBUG ConnectedControllers: \n" + controllers, "Ok");
            }
        }
	}

    /// <summary>
    /// Calls the base cleanup, then detaches every event handler that Init attached, so the static
    /// events stop calling into the destroyed menu.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EtceteraAndroidManager.alertButtonClickedEvent -= ExitGame;
        EtceteraAndroidManager.alertCancelledEvent -= CancelExit;
        Prime31.GPGManager.authenticationSucceededEvent -= ResfreshGPGSButtonsin;
        Prime31.GPGManager.authenticationFailedEvent -= ResfreshGPGSButtonsout;
        Prime31.GPGManager.userSignedOutEvent -= LoggedOut;
    }
    
	void InitLabels()
    {
        lbl_start.borderColor = Color.black;
        lbl_slogen.borderColor = Color.black;
        lbl_options.borderColor = Color.black;
        lbl_moregames.borderColor = Color.black;
        lbl_tutorial.borderColor = Color.black;
        lbl_quit.borderColor = Color.black;
        lbl_playgames_ach.borderColor = Color.black;
        lbl_playgames_login.borderColor = Color.black;
        lbl_playgames_logout.borderColor = Color.black;

        // Uppercases the next slogan from HintSystem; the other labels use localized keys.
        lbl_slogen.SetText(HintSystem.GetNextSlogen().ToUpper());
		lbl_start.SetText(Localization.Localize("BUTTON_start"));
		lbl_options.SetText(Localization.Localize("BUTTON_options"));
        lbl_moregames.SetText(Localization.Localize("BUTTON_moregames"));
        lbl_tutorial.SetText(Localization.Localize("BUTTON_tutorial"));
        lbl_quit.SetText(Localization.Localize("BUTTON_quit"));
        lbl_playgames_ach.SetText(Localization.Localize("BUTTON_playgames_ach"));
        lbl_playgames_login.SetText(Localization.Localize("BUTTON_playgames_login"));
        lbl_playgames_logout.SetText(Localization.Localize("BUTTON_playgames_logout"));
    }

    /// <summary>
    /// Authentication succeeded: this shows achievements and switches the log button's label to
    /// logout.
    /// </summary>
    public void ResfreshGPGSButtonsin(string str)
    {
        btn_playgames_ach.gameObject.SetActive(true);
        lbl_playgames_logout.gameObject.SetActive(true);
        lbl_playgames_login.gameObject.SetActive(false);
    }

    /// <summary>
    /// Authentication failed: this hides achievements and shows the login label.
    /// </summary>
    public void ResfreshGPGSButtonsout(string str)
    {
        btn_playgames_ach.gameObject.SetActive(false);
        lbl_playgames_logout.gameObject.SetActive(false);
        lbl_playgames_login.gameObject.SetActive(true);
    }

    /// <summary>
    /// Applies the same signed-out state as a failed authentication, in response to the sign-out
    /// event.
    /// </summary>
    public void LoggedOut()
    {
        btn_playgames_ach.gameObject.SetActive(false);
        lbl_playgames_logout.gameObject.SetActive(false);
        lbl_playgames_login.gameObject.SetActive(true);
    }
	
	void InitButtons() 
	{ 
		btn_start.SetInputDelegate( OnBtn_Start_Input );
		btn_options.SetInputDelegate( OnBtn_Options_Input );
        btn_moregames.SetInputDelegate( OnBtn_MoreGames_Input );
        btn_tutorial.SetInputDelegate( OnBtn_Tutorial_Input );
        btn_quit.SetInputDelegate(OnBtn_Quit_Input);
        btn_playgames_ach.SetInputDelegate(OnBtn_playgamesach_Input);
        btn_playgames_log.SetInputDelegate(OnBtn_playgameslog_Input);
        btn_playgames_log.gameObject.SetActive(true);
        // The initial state comes from IsLoggedIn: achievements and the logout label when signed
        // in, the login label otherwise. The log button itself always shows.
        btn_playgames_ach.gameObject.SetActive(PluginManager.social.IsLoggedIn());
        lbl_playgames_login.gameObject.SetActive(!PluginManager.social.IsLoggedIn());
        lbl_playgames_logout.gameObject.SetActive(PluginManager.social.IsLoggedIn());
    }

    /// <summary>
    /// Receives the title of the pressed alert button; only "Yes" quits. Any answer sets
    /// shouldPopEscape back to true so a later escape can ask again.
    /// </summary>
    void ExitGame(string s)
    {
        shouldPopEscape = true;
        if(s == "Yes")
        {
            Application.Quit();
        }
        exittimeout = 1;
    }

    void CancelExit()
    {
        shouldPopEscape = true;
        exittimeout = 1;
    }

	// Position This on Screen
	private void PositionThis() 
	{ 
		// With width 640 and height 360, quit sits at x -550 and each following button is 150
		// further right (-400, -250, -100, 50, 200), all at y -280; start goes to (540, -260).
		float width = GfxSettings.Instance().GetScreenWidth() / 2;
		float height = GfxSettings.Instance().GetScreenHeight() / 2;
        // POSITION ELEMENTS
        btn_start.transform.localPosition = new Vector3(width-100, -height + 100, -1);
        btn_quit.transform.localPosition = new Vector3(-width + 90, -height + 80, -1);
        btn_playgames_ach.transform.localPosition = new Vector3(-width + 90 + 150, -height + 80, -1);
        btn_playgames_log.transform.localPosition = new Vector3(-width + 90 + 150 + 150, -height + 80, -1);
        btn_options.transform.localPosition = new Vector3(-width + 90 + 150 + 150 + 150, -height + 80, -1);
        btn_moregames.transform.localPosition = new Vector3(-width + 90 + 150 + 150 + 150 + 150, -height + 80, -1);
        btn_tutorial.transform.localPosition = new Vector3(-width + 90 + 150 + 150 + 150 + 150 + 150, -height + 80, -1);
    }

	void OnBtn_Start_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt)
		{
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnStart();
                break;
			}
		}	
	
    /// <summary>
    /// Closes the menu first. A missing TUTORIAL_PLAYED key reads as 0, so first-time players go to
    /// the tutorial with goBackToMenu false; otherwise the mission select opens.
    /// </summary>
    void OnStart()
    {
        SoundManager.Instance.PlayGUITap();
        // hide menu
        CGame.menuLayer.CloseMainMenuGUI();

        if (PlayerPrefs.GetInt("TUTORIAL_PLAYED", 0) == 0)
        {
            Tutorial.goBackToMenu = false;
            // play tutorial
            CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.tutorial);
        }
        else
        {
            // show select mission
            CGame.menuLayer.ShowSelectMissionGUI();
        }
    }

	void OnBtn_Options_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt)
		{
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnOptions();
                break;
			}
		}

    /// <summary>
    /// Closes the menu before opening the options popup.
    /// </summary>
    void OnOptions()
    {
        SoundManager.Instance.PlayGUITap();
        // hide menu
        CGame.menuLayer.CloseMainMenuGUI();
        // show options
        CGame.popupLayer.ShowOptionsGUI();
    }

    void OnBtn_MoreGames_Input(ref POINTER_INFO ptr) 
	{
        switch (ptr.evt)
		{
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnMoreGames();
                break;
		    }
	    }

    void OnMoreGames()
    {
        SoundManager.Instance.PlayGUITap();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    void OnBtn_playgamesach_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnAchievements();
                break;
        }
    }

    void OnBtn_playgameslog_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnLogInOut();
                break;
        }
    }

    /// <summary>
    /// The buttons switch as soon as Login or Logout is requested. If authenticationFailedEvent
    /// later fires, ResfreshGPGSButtonsout puts them back. When social is null nothing toggles, but
    /// User.Save still runs.
    /// </summary>
    void OnLogInOut()
    {
        if (PluginManager.social != null)
        {
            if (PluginManager.social.IsLoggedIn())
            {
                PluginManager.social.Logout();
                User.UsesSocial = false;
                Debug.Log("Logging out");
                btn_playgames_ach.gameObject.SetActive(false);
                lbl_playgames_logout.gameObject.SetActive(false);
                lbl_playgames_login.gameObject.SetActive(true);
            }
            else
            {
                PluginManager.social.Login();
                User.UsesSocial = true;
                Debug.Log("Logging in");
                btn_playgames_ach.gameObject.SetActive(true);
                lbl_playgames_logout.gameObject.SetActive(true);
                lbl_playgames_login.gameObject.SetActive(false);
            }
        }
        User.Save();
    }

    /// <summary>
    /// Does nothing unless a social plugin exists and is signed in.
    /// </summary>
    void OnAchievements()
    {
        if (PluginManager.social != null && PluginManager.social.IsLoggedIn())
        {
            PluginManager.social.ShowAchievements();

        }
    }

	void OnBtn_Tutorial_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt)
		{
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnTutorial();
                break;
			}
		}

    void OnBtn_Quit_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnQuit();
                break;
        }
    }

	/// <summary>
	/// Sets goBackToMenu to true, unlike the first-run path in OnStart, before switching to the
	/// tutorial level.
	/// </summary>
	void OnTutorial()
    {
        SoundManager.Instance.PlayGUITap();
        Tutorial.goBackToMenu = true;
        CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.tutorial);
    }

	/// <summary>
	/// Uses the same canexit gate as back/escape. If _onBack is null, it is filled with an
	/// alert-showing delegate that respects shouldPopEscape, and the stored delegate is invoked on
	/// every press.
	/// </summary>
	void OnQuit()
    {
        if (!canexit)
        {
            return;
        }


        SoundManager.Instance.PlayGUITap();
        if(_onBack == null)
            _onBack = delegate { if (shouldPopEscape) { EtceteraAndroid.showAlert("Exit Game", "Do you really want to exit?", "Yes", "No"); shouldPopEscape = false; } };            
        _onBack();
    }
}
