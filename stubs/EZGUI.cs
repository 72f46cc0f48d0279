// Stand-in for the EZ GUI sprite controls, which can't be had here: buttons that run their input
// delegate, text labels and progress bars, with blank art. Only the members the game calls.
using UnityEngine;

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP }

    public INPUT_EVENT evt;
    public object targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class UIButton : MonoBehaviour
{
    public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

    public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;
    public bool IsReleaseEnabled = true;
    public float width = 120f;
    public float height = 60f;
    EZInputDelegate inputDelegate;

    public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
    public void SetControlState(CONTROL_STATE state) { controlState = state; }

    /// <summary>A disabled button takes no input.</summary>
    public void OnInput(POINTER_INFO ptr)
    {
        if (controlState == CONTROL_STATE.DISABLED || inputDelegate == null) return;
        inputDelegate(ref ptr);
    }
}

public class SpriteText : MonoBehaviour
{
    public string text = "";
    public Color borderColor;
    public float borderSize;

    public void SetText(string value) { text = value; }
}

public class UIProgressBar : MonoBehaviour
{
    public float Value;
}

public class PackedSprite : MonoBehaviour { }
