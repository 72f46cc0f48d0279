using UnityEngine;
using System;

/// <summary>
/// Holds the popups, at most one of each but the unlock popups, which may stack. Each Show destroys
/// the previous instance before creating a new one. The tutorial panel is a child of this layer,
/// only shown and hidden.
/// </summary>
public class PopupLayer : MonoBehaviour
{
    public LoadingGUI p_LoadingGUI;
    public OptionsGUI p_OptionsGUI;
    public PauseGUI p_PauseGUI;
    public UnlockPopupGUI p_UnlockPopupGUI;
    public ControlHintGUI p_ControlHintGUI;
    public CongratPopupGUI p_CongratPopupGUI;

    public TutorialGUI tutorialGUI;

    /* prefabs */
    LoadingGUI loadingGUI;
    OptionsGUI optionsGUI;
    PauseGUI pauseGUI;
    ControlHintGUI controlHintGUI;
    CongratPopupGUI congratPopupGUI;

    #region public methods
    /// <summary>
    /// True while any popup is open.
    /// </summary>
    public static bool HasOpenedPopup()
    {
        GUIPopup.opened.RemoveAll(p => p == null);
        return GUIPopup.opened.Count > 0;
    }

    public void ShowLoadingGUI()
    {
        CloseLoadingGUI();
        loadingGUI = Open(p_LoadingGUI);
        loadingGUI.Init();
    }

    public void CloseLoadingGUI()
    {
        Close(loadingGUI);
        loadingGUI = null;
    }

    public void ShowOptionsGUI()
    {
        CloseOptionsGUI();
        optionsGUI = Open(p_OptionsGUI);
        optionsGUI.Init();
    }

    public void CloseOptionsGUI()
    {
        Close(optionsGUI);
        optionsGUI = null;
    }

    public bool HasPauseGUI()
    {
        return pauseGUI != null;
    }

    public void ShowPauseGUI()
    {
        ClosePauseGUI();
        pauseGUI = Open(p_PauseGUI);
        pauseGUI.Init();
    }

    public void ClosePauseGUI()
    {
        Close(pauseGUI);
        pauseGUI = null;
    }

    /// <summary>
    /// Names the helicopter, or the weapon when heliInfo is null.
    /// </summary>
    public void ShowUnlockPopupGUI(string title, HelicopterInfo heliInfo, WeaponInfo weaponInfo)
    {
        UnlockPopupGUI unlockPopupGUI = Open(p_UnlockPopupGUI);
        unlockPopupGUI.Init(title, heliInfo, weaponInfo);
    }

    public void CloseUnlockPopupGUI(UnlockPopupGUI unlockPopupGUI)
    {
        Close(unlockPopupGUI);
    }

    public void ShowControlHintGUI()
    {
        CloseControlHintGUI();
        controlHintGUI = Open(p_ControlHintGUI);
        controlHintGUI.Init();
    }

    public void CloseControlHintGUI()
    {
        Close(controlHintGUI);
        controlHintGUI = null;
    }

    public void ShowCongratPopupGUI(Action onOk)
    {
        CloseCongratPopupGUI();
        congratPopupGUI = Open(p_CongratPopupGUI);
        congratPopupGUI.Init(onOk);
    }

    public void CloseCongratPopupGUI()
    {
        Close(congratPopupGUI);
        congratPopupGUI = null;
    }

    /// <summary>
    /// left and right tell each side's touch hint: 0 hidden, 1 hold, 2 tap.
    /// </summary>
    public void ShowTutorialGUI(string title, string text, int left, int right)
    {
        tutorialGUI.gameObject.SetActive(true);
        tutorialGUI.Init(title, text, left, right);
    }

    public void CloseTutorialGUI()
    {
        tutorialGUI.gameObject.SetActive(false);
    }

    public bool IsTutorialOpen()
    {
        return tutorialGUI.gameObject.activeSelf;
    }
    #endregion

    /// <summary>
    /// Parent and position are set before Init, because Init places elements in local coordinates.
    /// </summary>
    T Open<T>(T prefab) where T : GUIPopup
    {
        T popup = Instantiate(prefab) as T;
        popup.transform.parent = transform;
        popup.transform.localPosition = new Vector3(0, 0, 0);
        GUIPopup.opened.Add(popup);
        return popup;
    }

    /// <summary>
    /// The popup stops being open at once; its object goes at the end of the frame.
    /// </summary>
    void Close(GUIPopup popup)
    {
        if (popup != null)
        {
            GUIPopup.opened.Remove(popup);
            Destroy(popup.gameObject);
        }
    }
}
