/*
 * Runs the flight tutorial as a state machine: SetState picks the per-frame method that Update
 * calls. Each method polls input, updates the gamepad hints in the tutorial popup, and moves to
 * the next state when the helicopter reaches a height, position, roll or passenger count. Time
 * slows almost to a stop while a popup waits for the right input and ramps back once the player
 * gives it, with fixedDeltaTime scaled alongside. The static isInputEnabled flag is toggled to
 * match. Start and OnDestroy save and restore the control difficulty and fixedDeltaTime around the
 * whole run.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
    public static Tutorial instance;
    public eTutorialState currentState;
    /// <summary>
    /// Holds the current state's handler; Update calls it every frame, so Start sets the first
    /// state before any Update runs.
    /// </summary>
    private delegate void UpdateDelegate();
    private UpdateDelegate UpdateMethod;

    public enum eTutorialState
    {
        TakeOff1,
        Land1,
        Land2,
        TakeOff2,
        Tilt,
        GoLeft,
        Restore,
        Land3,
        PickUp,
        Rescue
    }

    /// <summary>
    /// Static, so its value outlives this component; OnDestroy sets it back to true.
    /// </summary>
    public static bool isInputEnabled = true;
    public static bool goBackToMenu = false;
    
    /// <summary>
    /// Physics step saved in Start; every time-scale ramp multiplies it, and OnDestroy restores it.
    /// </summary>
    private float fixedDeltaTime;
    /// <summary>
    /// The player's own control difficulty, held while the tutorial forces amateur.
    /// </summary>
    private eControl contDiff;

    public bool leftInputHeld, rightInputHeld;
    /// <summary>
    /// Makes Land2 start the speed-up ramp only on the first frame both sides are held.
    /// </summary>
    private bool isLand2Tapped = false;
    /// <summary>
    /// Unscaled seconds cycling through 0..0.4 to blink the Land2 gamepad hint.
    /// </summary>
    private float land2timer;

    /// <summary>
    /// Helicopter world height recorded when Tilt hands over to GoLeft.
    /// </summary>
    private float travelAltitude;
    /// <summary>
    /// Ensures RescueMethod writes the tutorial-played flag only once.
    /// </summary>
    private bool saved;

    /// <summary>
    /// Only swaps the handler; the caller sets popups, input flags and time ramps. TakeOff1 also
    /// resets timeScale to 1 and locks the helicopter's X position, which stays locked until the
    /// Land2 landing.
    /// </summary>
    private void SetState(eTutorialState state)
    {
        switch (state)
        {
            case eTutorialState.TakeOff1:
                UpdateMethod = TakeOffMethod;
                Time.timeScale = 1f;
                CGame.gameManager.helicopter.rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
                break;
            case eTutorialState.Land1:
                UpdateMethod = Land1Method;
                break;
            case eTutorialState.Land2:
                UpdateMethod = Land2Method;
                break;
            case eTutorialState.TakeOff2:
                UpdateMethod = TakeOff2Method;
                break;
            case eTutorialState.Tilt:
                UpdateMethod = TiltMethod;
                break;
            case eTutorialState.GoLeft:
                UpdateMethod = GoLeftMethod;
                break;
            case eTutorialState.Restore:
                UpdateMethod = RestoreMethod;
                break;
            case eTutorialState.PickUp:
                UpdateMethod = PickUpMethod;
                break;
            case eTutorialState.Rescue:
                UpdateMethod = RescueMethod;
                break;
        }
    }

    private void Start()
    {
        // The saved difficulty is put back in OnDestroy.
        contDiff = User.ControlDifficulty;
        User.ControlDifficulty = eControl.amateur;
        fixedDeltaTime = Time.fixedDeltaTime;

        SetState(eTutorialState.TakeOff1);
    }

    void OnDestroy()
    {
        User.ControlDifficulty = contDiff;
        Time.fixedDeltaTime = fixedDeltaTime;
        isInputEnabled = true;
    }

    void Update()
    {
        // Losing the helicopter jumps straight to Rescue, and this repeats every frame while it
        // stays lost.
        if (!CGame.gameManager.isHeliAlive)
            SetState(eTutorialState.Rescue);
        UpdateMethod();
    }

    /// <summary>
    /// Sets leftInputHeld and rightInputHeld for this frame. With a controller, LEFT or FIRE1
    /// counts as left and RIGHT or FIRE2 as right, and PAUSE, BACK or BACK2 calls the HUD's OnBack.
    /// Without one, each touch counts for the screen half it is on.
    /// </summary>
    void UpdateInputHold()
    {
        if (ControlManager.IsControllerConnected)
        {
            if (ControlManager.GetButton(ControlManager.eControlButton.PAUSE, true) ||
                ControlManager.GetButton(ControlManager.eControlButton.BACK, true) ||
                ControlManager.GetButton(ControlManager.eControlButton.BACK2, true))
            {
                Debug.Log("Aborting tutorial");
                CGame.gameManager.hud.OnBack();                
            }

            leftInputHeld = ControlManager.GetButton(ControlManager.eControlButton.LEFT, true) ||
                ControlManager.GetButton(ControlManager.eControlButton.FIRE1, true);
            rightInputHeld = ControlManager.GetButton(ControlManager.eControlButton.RIGHT, true) ||
                ControlManager.GetButton(ControlManager.eControlButton.FIRE2, true);
        }
        else
        {
            if (Input.touchCount >= 1)
            {
                // Screen.width / 2 is integer division, so on a 1080-pixel-wide screen any x below
                // 540 is left.
                if (Input.touches[0].position.x < Screen.width / 2)
                {
                    leftInputHeld = true;
                    // The first touch releases the other side; a second touch can add it again.
                    rightInputHeld = false;
                }
                else
                {
                    rightInputHeld = true;
                    leftInputHeld = false;
                }
                // Only exactly two touches add a second side; with three or more, only the first
                // touch counts.
                if (Input.touchCount == 2)
                {
                    if (Input.touches[1].position.x < Screen.width / 2)
                    {
                        leftInputHeld = true;
                    }
                    else
                    {
                        rightInputHeld = true;
                    }
                }
            }
            else
            {
                leftInputHeld = false;
                rightInputHeld = false;
            }
        }
    }

    /// <summary>
    /// Eases timeScale from its current value to the target over about duration real seconds. It
    /// keeps fixedDeltaTime proportional so physics steps stay matched to the slowed clock.
    /// </summary>
    IEnumerator LerpTimescale(float to, float duration)
    {
        float t = 0f;
        float from = Time.timeScale;
        while (t < duration)
        {
            Time.timeScale = Mathf.Lerp(from, to, t / duration);
            Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
            yield return 0;
            // Dividing scaled deltaTime by timeScale recovers real time: at timeScale 0.5, a
            // scaled 0.01 s frame advances t by 0.02.
            t += Time.deltaTime * (1 / Time.timeScale);
        }

        // Sets the exact target, since the loop stops before t/duration reaches 1.
        Time.timeScale = to;
        Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
    }

    /// <summary>
    /// Waits for both sides held. Without both, the popup opens, input is disabled and time slows
    /// to 0.001 over 2 s. Holding both closes the popup and ramps time back to 1 over 2 s.
    /// StopAllCoroutines before each ramp keeps two ramps from fighting over timeScale.
    /// </summary>
    private void TakeOffMethod()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        if (leftInputHeld && rightInputHeld)
        {
            if (CGame.popupLayer.IsTutorialOpen())
            {
                CGame.popupLayer.CloseTutorialGUI();
                isInputEnabled = true;
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 2f));
            }
        }
        else if (!CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_1"), Localization.Localize("TUTORIAL_desc_1" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 1, 1);
            isInputEnabled = false;
            StopAllCoroutines();
            StartCoroutine(LerpTimescale(0.001f, 2f));
        }

        // If player is already flying, go to next state
        if (CGame.gameManager.helicopter.transform.localPosition.y > 20)
        {
            // Above 20 units of local height this moves to Land1 and shows its popup, with input
            // left enabled.
            SetState(eTutorialState.Land1);
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_2"), Localization.Localize("TUTORIAL_desc_2" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 0, 0);
            isInputEnabled = true;
        }
    }

    /// <summary>
    /// Holding exactly one side (XOR) disables input, and holding none or both re-enables it with a
    /// 2 s ramp back to normal speed. Dropping below 10 units of height moves to Land2 and slows
    /// time to 0.001 over 0.75 s.
    /// </summary>
    private void Land1Method()
    {
        UpdateInputHold();

        // Takes the first TutorialGUI Unity knows of, inactive ones included, on every frame; an
        // empty result throws on the index.
        CGame.popupLayer.tutorialGUI = Resources.FindObjectsOfTypeAll<TutorialGUI>()[0];

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        if (leftInputHeld ^ rightInputHeld)
        {
            if (isInputEnabled)
            {
                isInputEnabled = false;
            }
        }
        else if (!isInputEnabled)
        {
            isInputEnabled = true;
            StopAllCoroutines();
            StartCoroutine(LerpTimescale(1f, 2f));
        }

        if (CGame.gameManager.helicopter.transform.localPosition.y < 10)
        {
            SetState(eTutorialState.Land2);
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_3"), Localization.Localize("TUTORIAL_desc_3" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 2, 2);
            StopAllCoroutines();
            StartCoroutine(LerpTimescale(0.001f, 0.75f));
            isInputEnabled = true;
        }
    }

    private void Land2Method()
    {
        UpdateInputHold();

        // Counts in unscaled time so the blink keeps its pace while timeScale is near zero; the
        // timer wraps every 0.4 s and the hint switches every 0.2 s.
        land2timer += Time.unscaledDeltaTime;
        if (land2timer > 0.4f)
            land2timer = 0;

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(land2timer > 0.2f);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(land2timer <= 0.2f);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        // Input counts only while both sides are held; the first such frame also starts the return
        // to normal speed.
        if (leftInputHeld && rightInputHeld)
        {
            isInputEnabled = true;
            if (!isLand2Tapped)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 2f));
            }
            isLand2Tapped = true;
        }
        else
        {
            isInputEnabled = false;
        }

        if (CGame.gameManager.helicopter.isLanded)
        {
            // Landing unlocks the X position locked in TakeOff1.
            SetState(eTutorialState.TakeOff2);
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_4"), " ", 1, 1);
            isInputEnabled = true;
            CGame.gameManager.helicopter.rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
        }
    }

    /// <summary>
    /// Input is enabled only while both sides are held. Climbing above 2.5 units moves to GoLeft,
    /// ramping time toward 0 over 0.3 s.
    /// </summary>
    private void TakeOff2Method()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        if (leftInputHeld && rightInputHeld)
        {
            isInputEnabled = true;
        }
        else
        {
            isInputEnabled = false;
        }

        // If player is already flying, go to next state
        if (CGame.gameManager.helicopter.transform.localPosition.y > 2.5f)
        {
            SetState(eTutorialState.GoLeft);
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_6"), Localization.Localize("TUTORIAL_desc_6" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 1, 0);
            StopAllCoroutines();
            StartCoroutine(LerpTimescale(0f, 0.3f));
            isInputEnabled = false;
        }
    }

    /// <summary>
    /// Holding only left ramps time to 1 over 0.75 s, and anything else slows it to 0.001 over 0.3
    /// s. Ramps start only when isInputEnabled flips, so holding steady does not restart them.
    /// </summary>
    private void TiltMethod()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        if (leftInputHeld && !rightInputHeld)
        {
            if (!isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 0.75f));
            }

            isInputEnabled = true;
            
        }
        else
        {
            if (isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(0.001f, 0.3f));
            }

            isInputEnabled = false;            
        }

        // localEulerAngles.z runs from 0 to 360, so this window catches a roll of more than 30
        // degrees and less than 200 in that direction.
        if (CGame.gameManager.helicopter.transform.localEulerAngles.z > 30 &&
     CGame.gameManager.helicopter.transform.localEulerAngles.z < 200)
        {
            // Locks height for the sideways leg.
            CGame.gameManager.helicopter.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;

            SetState(eTutorialState.GoLeft);
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_6"), Localization.Localize("TUTORIAL_desc_6" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 1, 1);
            StopAllCoroutines();
            StartCoroutine(LerpTimescale(0f, 0.3f));
            isInputEnabled = false;

            travelAltitude = CGame.gameManager.helicopter.transform.position.y;
        }
    }

    /// <summary>
    /// Works like Tilt, but resumes over 1.3 s and slows toward 0. Passing x = -50 moves to Restore
    /// with time slowed to 0.0001.
    /// </summary>
    private void GoLeftMethod()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        if (leftInputHeld && !rightInputHeld)
        {
            if (!isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 1.3f));
            }
            isInputEnabled = true;
            
        }
        else
        {
            if (isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(0f, 0.3f));
            }

            isInputEnabled = false;
        }

        if (CGame.gameManager.helicopter.transform.localPosition.x < -50)
        {
            SetState(eTutorialState.Restore);
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_7"), Localization.Localize("TUTORIAL_desc_7" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 0, 1);
            isInputEnabled = false;
            StopAllCoroutines();
            StartCoroutine(LerpTimescale(0.0001f, 0.3f));
        }
    }

    /// <summary>
    /// Mirror of GoLeft: only the right side held lets time run.
    /// </summary>
    private void RestoreMethod()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(true);
        }

        if (!leftInputHeld && rightInputHeld)
        {
            if (!isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 0.75f));
            }
            isInputEnabled = true;
        }
        else
        {
            if (isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(0.001f, 0.3f));
            }
            isInputEnabled = false;
        }


        // Counts as level when z is under 10 or above 260, so a roll of -5 degrees reads as 355
        // and passes.
        if (CGame.gameManager.helicopter.transform.localEulerAngles.z < 10 || 
            CGame.gameManager.helicopter.transform.localEulerAngles.z > 260)
        {
            SetState(eTutorialState.PickUp);
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_8"), Localization.Localize("TUTORIAL_desc_8"), 0, 0);
            StopAllCoroutines();
            // Stops the running ramp first so it cannot overwrite the timing this sequence sets.
            StartCoroutine(WaitBeforePickupMethod());
            isInputEnabled = false;
        }
    }

    /// <summary>
    /// Slows time to 0.001 over 0.65 s, then waits 0.002 scaled seconds, about 2 real seconds at
    /// that scale. Then it enables input and eases time back to 1 over 1 s with the same real-time
    /// stepping as LerpTimescale.
    /// </summary>
    IEnumerator WaitBeforePickupMethod()
    {
        yield return StartCoroutine(LerpTimescale(0.001f, 0.65f));
        yield return new WaitForSeconds(0.002f);
        isInputEnabled = true;
        float duration = 1f;
        float t = 0f;
        float from = Time.timeScale;
        float to = 1;
        while (t < duration)
        {
            Time.timeScale = Mathf.Lerp(from, to, t / duration);
            Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
            yield return 0;
            t += Time.deltaTime * (1 / Time.timeScale);
        }
        Time.timeScale = to;
        Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
        
    }

    /// <summary>
    /// Hides every gamepad hint and, once onHeli reaches 4, shows the last popup and moves to
    /// Rescue.
    /// </summary>
    void PickUpMethod()
    {
        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        UpdateInputHold();

        CGame.popupLayer.tutorialGUI = Resources.FindObjectsOfTypeAll<TutorialGUI>()[0];

        if(CGame.gameManager.onHeli == 4)
        {
            SetState(eTutorialState.Rescue);
            CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_9"), Localization.Localize("TUTORIAL_desc_9"), 0, 0);
        }
    }

    /// <summary>
    /// Final state, also forced by Update when the helicopter is lost. When saved reaches 4 it
    /// stores TUTORIAL_PLAYED = 1 in PlayerPrefs, and the saved field keeps that write to once.
    /// </summary>
    private void RescueMethod()
    {
        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        if (CGame.gameManager.saved == 4)
        {
            if (!saved)
            {
                PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
            }
            saved = true;
        }
    }
}
