/*
 * Runs the in-game heads-up display: it shows mode-dependent counters, a life bar, a timer, an
 * info line, a pause or back button, tap buttons and a dog tag panel. Init wires input first, then
 * labels, the dog tag panel and the layout, and finally registers OnPause with the inherited
 * OK/back handling. The helicopter and saved counters are cached in fields, and any setter redraws
 * both labels together. Life and time setters skip the widget update when the value repeats. Pause
 * freezes Time.timeScale and opens the pause popup; Back sets it to 1 again and returns to the
 * menu level.
 */
using System.Collections;
using UnityEngine;

public class HUD : GUIMenu
{
    // Here add your elements - buttons/labels etc
    public UIButton btn_pause;
    public UIButton btn_back;
    public SpriteText lbl_back;
    public UIButton btn_tap_left;
    public UIButton btn_tap_right;
    public UIProgressBar pb_life;
    public PackedSprite ps_time_bgr;
    public PackedSprite ps_save_bgr;
    public PackedSprite ps_heli_bgr;
    public PackedSprite ps_time;
    public PackedSprite ps_save_people;
    public PackedSprite ps_save_box;
    public PackedSprite ps_heli;
	public SpriteText lbl_heli;
	public SpriteText lbl_saved;
    public SpriteText lbl_time;
    public SpriteText lbl_ingame_info;

    //PREFABS
    public DogTagGUI p_DogTagGUI;

    // INSTANCES
    private DogTagGUI dogTagGUI;

    /// <summary>
    /// Each setter changes one of these four parts and then redraws both labels from all of them,
    /// so heli_act 2 with heli_max 5 renders "2/5"; anything not yet set shows as 0.
    /// </summary>
    private int heli_act;
    private int heli_max;
    private int saved_act;
    private int saved_max;
    /// <summary>
    /// Starting at -1 makes the first SetLife or SetTime call with a normal value differ and draw;
    /// a first call with exactly -1 would be skipped.
    /// </summary>
    private float _lastLife = -1;
    private float _lastTime = -1;

    /// <summary>
    /// Lets HideControlButtons hide the tap buttons only once when no controller is connected.
    /// </summary>
    bool controlVisible = true;
    
	/// <summary>
	/// InitButtons and InitDogTagGUI read CGame.gameManager.mission, so the mission must be set
	/// before Init runs.
	/// </summary>
	public void Init()
    {
        InitButtons();
		InitLabels();
        InitDogTagGUI(CGame.gameManager.mission);
		PositionThis();

		// Hands OnPause to the inherited OK/back handling with no button list, and also stores it
		// as _onPause.
		InitOkButtons(null, OnPause);
		_onPause = OnPause;
    }

	void InitLabels()
    {
        lbl_heli.borderColor = Color.black;
        lbl_saved.borderColor = Color.black;
        lbl_time.borderColor = Color.black;
        lbl_ingame_info.borderColor = Color.black;
        lbl_back.borderColor = Color.black;

        lbl_back.SetText(Localization.Localize("BUTTON_back"));
        // The info line stays hidden until SetIngameInfo first shows it.
        lbl_ingame_info.gameObject.SetActive(false);
	}

	void InitButtons()
    {
        btn_pause.SetInputDelegate(OnBtn_Pause_Input);
        btn_back.SetInputDelegate(OnBtn_Back_Input);

        // SHOW/HIDDEN
        bool savePeopleVisible = (CGame.gameManager.mission.Mode == Mission.eMissionMode.Rescue || CGame.gameManager.mission.Mode == Mission.eMissionMode.Convoj);

        // Rescue and Convoj missions show the people icon and every other mode shows the box icon,
        // so exactly one of the two is active.
        ps_save_people.gameObject.SetActive(savePeopleVisible);
        ps_save_box.gameObject.SetActive(!savePeopleVisible);

        // The pause button appears only outside the tutorial and the back button only inside it,
        // so one of them shows.
        btn_pause.gameObject.SetActive(CGame.gameManager.mission.AppLevel != CGame.eApplicationLevel.tutorial);
        btn_back.gameObject.SetActive(CGame.gameManager.mission.AppLevel == CGame.eApplicationLevel.tutorial);

        // A connected controller overrides the choices above and hides every on-screen touch
        // button.
        if(ControlManager.IsControllerConnected)
        {
            btn_tap_left.gameObject.SetActive(false);
            btn_tap_right.gameObject.SetActive(false);
            btn_pause.gameObject.SetActive(false);
            btn_back.gameObject.SetActive(false);
        }
    }

    void InitDogTagGUI(Mission mission)
    {
		// Half the screen size, because positions are offsets from the centre of this layer.
		float width = GfxSettings.Instance().GetScreenWidth() / 2;
		float height = GfxSettings.Instance().GetScreenHeight() / 2;

		// The panel is created once; later calls reuse it and only re-initialise it.
		if (dogTagGUI == null)
        {
			dogTagGUI = Instantiate(p_DogTagGUI) as DogTagGUI;
			dogTagGUI.transform.parent = this.transform;
			dogTagGUI.transform.localScale = new Vector3(1, 1, 1);
			// On a 1280x720 screen, width is 640 and height is 360, giving (470, 230), which
			// places the panel near the top-right corner.
			dogTagGUI.transform.localPosition = new Vector3(width - 170, height - 130, -10);
		}

        dogTagGUI.Init(mission, false);
        // Kept hidden until ShowDogTagGUI displays it.
        dogTagGUI.gameObject.SetActive(false);
	}

	/// <summary>
	/// Coroutine that shows the panel, refreshed with the current mission, for three seconds.
	/// WaitForSeconds uses scaled time, so the wait does not advance while OnPause has
	/// Time.timeScale at 0.
	/// </summary>
	public IEnumerator ShowDogTagGUI()
    {
        if (dogTagGUI != null)
        {
            dogTagGUI.gameObject.SetActive(true);
            dogTagGUI.Init(CGame.gameManager.mission, false);

            yield return new WaitForSeconds(3);
            // Checked again because the panel can be destroyed during the three-second wait.
            if (dogTagGUI != null)
            {
                dogTagGUI.gameObject.SetActive(false);
            }
        }
	}

    public void SetHeliAct(int value)
    {
        heli_act = value;
        RefreshLabels();
    }

    public void SetHeliMax(int value)
    {
        heli_max = value;
        RefreshLabels();
    }

    public void SetSavedAct(int value)
    {
        saved_act = value;
        RefreshLabels();
    }

    public void SetSavedMax(int value)
    {
        saved_max = value;
        RefreshLabels();
    }

    void RefreshLabels()
    {
        lbl_heli.SetText(""+ heli_act + "/" + heli_max);
        lbl_saved.SetText(""+ saved_act + "/" + saved_max);
    }

    /// <summary>
    /// Writes the progress bar only when the value changes between calls.
    /// </summary>
    public void SetLife(float value)
    {
        if (_lastLife != value)
        {
            _lastLife = value;
            pb_life.Value = value;
        }
    }

    /// <summary>
    /// Reformats the timer text through Util.TimeToStr only when the value changes.
    /// </summary>
    public void SetTime(float value)
    {
        if (_lastTime != value)
        {
            _lastTime = value;
            lbl_time.SetText(Util.TimeToStr(value));
        }
    }

    /// <summary>
    /// Shows and uppercases the text; a null text throws on ToUpper. Nothing in this class hides
    /// the label again.
    /// </summary>
    public void SetIngameInfo(string text)
    {
        lbl_ingame_info.gameObject.SetActive(true);
        lbl_ingame_info.SetText(text.ToUpper());
    }

    /// <summary>
    /// With a controller, both tap buttons are hidden on every call and controlVisible is left
    /// unchanged; otherwise they are hidden once and the flag blocks later calls.
    /// </summary>
    public void HideControlButtons()
    {
        if(ControlManager.IsControllerConnected)
        {
            btn_tap_left.gameObject.SetActive(false);
            btn_tap_right.gameObject.SetActive(false);
            return;
        }

        if (controlVisible)
        {
            btn_tap_left.gameObject.SetActive(false);
            btn_tap_right.gameObject.SetActive(false);
            controlVisible = false;
        }
    }	

	// Position This on Screen
	private void PositionThis()
    {  
        // With width 640 and height 360, the pause button lands at (-590, 310) in the top-left and
        // the life bar at (0, -310) at the bottom centre.
        float width = GfxSettings.Instance().GetScreenWidth() / 2;
		float height = GfxSettings.Instance().GetScreenHeight() / 2;
        // POSITION ELEMENTS
        btn_pause.transform.localPosition = new Vector3(-width + 50, height-50, -1);
        btn_back.transform.localPosition = new Vector3(-width + 55, height - 55, -1);
        pb_life.transform.localPosition = new Vector3(0, -height + 50, -1);

        // The pause button is hidden when a controller is connected, so the time background moves
        // left to 100 instead of 180.
        if (ControlManager.IsControllerConnected)
        {
            ps_time_bgr.transform.localPosition = new Vector3(-width + 100, height - 50, -1);
        }
        else
            ps_time_bgr.transform.localPosition = new Vector3(-width+180, height-50, -1);

        ps_save_bgr.transform.localPosition = new Vector3(width - 100, height - 50, -1);
        ps_heli_bgr.transform.localPosition = new Vector3(width - 250, height - 50, -1);
        btn_tap_left.transform.localPosition = new Vector3(-width + 100, 0, -1);
        btn_tap_right.transform.localPosition = new Vector3(width - 100, 0, -1);
        lbl_ingame_info.transform.localPosition = new Vector3(0, height - 50, -1);
    }

    /// <summary>
    /// Release and tap events both trigger a pause; every other pointer event is ignored.
    /// </summary>
    void OnBtn_Pause_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnPause();
                break;
        }
    }

    /// <summary>
    /// Returns early while the inherited canexit is false, and sets exittimeout to 1 before the
    /// pause check. The pause popup opens only if it is not already shown, so repeated presses do
    /// not stack popups.
    /// </summary>
    public void OnPause()
    {
        if (!canexit)
        {
            return;
        }

        exittimeout = 1.0f;

        if (CGame.popupLayer.HasPauseGUI() == false)
        {
            SoundManager.Instance.PlayGUITap();

            // Freezes scaled time before the pause popup opens.
            Time.timeScale = 0;
            CGame.popupLayer.ShowPauseGUI();
        }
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

    /// <summary>
    /// Sets timeScale back to 1 before leaving for the menu level, because an earlier pause may
    /// have left it at 0.
    /// </summary>
    public void OnBack()
    {
        SoundManager.Instance.PlayGUIBack();
        Time.timeScale = 1;
        CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
    }
}
