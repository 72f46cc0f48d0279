using UnityEngine;
using System;

/// <summary>
/// Reads the gamepad and keys each frame: tells when a pad joins or leaves, and raises each button
/// newly pressed, with ControlManagerUpdateInput set so the first layer that takes it can consume it.
/// </summary>
public class ControlManager : MonoBehaviour
{
    public enum eControlButton
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
        OK,
        BACK,
        BACK2,
        PAUSE,
        FIRE1,
        FIRE2
    }

    public static event Action<eControlButton> OnButtonPressed;
    public static event Action<bool> OnControllerConnected;

    public static bool IsControllerConnected;

    /// <summary>
    /// True while the press being raised has not been consumed by a layer.
    /// </summary>
    public static bool ControlManagerUpdateInput;

    /// <summary>
    /// D-pad on the arrow keys, A OK, B back, Start pause, the shoulders fire; BACK2 is the
    /// Android back key.
    /// </summary>
    static readonly KeyCode[] keys =
    {
        KeyCode.LeftArrow,
        KeyCode.RightArrow,
        KeyCode.UpArrow,
        KeyCode.DownArrow,
        KeyCode.JoystickButton0,
        KeyCode.JoystickButton1,
        KeyCode.Escape,
        KeyCode.JoystickButton7,
        KeyCode.JoystickButton4,
        KeyCode.JoystickButton5
    };

    void Awake()
    {
        IsControllerConnected = HasController();
    }

    /// <summary>
    /// A joystick with a name is a pad.
    /// </summary>
    static bool HasController()
    {
        foreach (string joystickName in Input.GetJoystickNames())
        {
            if (!string.IsNullOrEmpty(joystickName))
                return true;
        }
        return false;
    }

    void Update()
    {
        bool connected = HasController();
        if (connected != IsControllerConnected)
        {
            IsControllerConnected = connected;
            if (OnControllerConnected != null)
                OnControllerConnected(connected);
        }

        foreach (eControlButton button in Enum.GetValues(typeof(eControlButton)))
        {
            if (GetButton(button, false))
            {
                ControlManagerUpdateInput = true;
                if (OnButtonPressed != null)
                    OnButtonPressed(button);
            }
        }
    }

    /// <summary>
    /// held: whether the button is down now; otherwise whether it was pressed this frame.
    /// </summary>
    public static bool GetButton(eControlButton button, bool held)
    {
        KeyCode key = keys[(int)button];
        return held ? Input.GetKey(key) : Input.GetKeyDown(key);
    }
}
