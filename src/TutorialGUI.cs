using UnityEngine;

/// <summary>
/// The tutorial's prompt: title, text and a touch hint per side (0 hidden, 1 hold, 2 tap, which
/// blinks on real time). With a gamepad the touch hints stay hidden and Tutorial sets the gamepad
/// pictures.
/// </summary>
public class TutorialGUI : MonoBehaviour
{
	// Here add your elements - buttons/labels etc
    public SpriteText lbl_title;
    public SpriteText lbl_text;
    public SpriteText lbl_hint_left;
    public SpriteText lbl_hint_right;

    public PackedSprite GamePad_All;
    public PackedSprite GamePad_None;
    public PackedSprite GamePad_Left;
    public PackedSprite GamePad_Right;

    int _left;
    int _right;

    public void Init(string title, string text, int left, int right)
    {
        _left = ControlManager.IsControllerConnected ? 0 : left;
        _right = ControlManager.IsControllerConnected ? 0 : right;

        lbl_title.borderColor = Color.black;
        lbl_text.borderColor = Color.black;
        lbl_title.SetText(title.ToUpper());
        lbl_text.SetText(text);
        InitHint(lbl_hint_left, _left);
        InitHint(lbl_hint_right, _right);

        if (!ControlManager.IsControllerConnected)
        {
            GamePad_All.gameObject.SetActive(false);
            GamePad_None.gameObject.SetActive(false);
            GamePad_Left.gameObject.SetActive(false);
            GamePad_Right.gameObject.SetActive(false);
        }
    }

    void InitHint(SpriteText hint, int kind)
    {
        hint.gameObject.SetActive(kind != 0);
        hint.SetText(Localization.Localize(kind == 2 ? "TUTORIAL_hint_tap" : "TUTORIAL_hint_hold"));
    }

    void Update()
    {
        // Tap hints show for half of each 0.5 s of real time.
        bool blinkOn = Time.unscaledTime % 0.5f < 0.25f;
        if (_left == 2)
            lbl_hint_left.gameObject.SetActive(blinkOn);
        if (_right == 2)
            lbl_hint_right.gameObject.SetActive(blinkOn);
    }
}
