/*
 * Keeps at most one live instance each of the main menu, mission select and start-game screens,
 * each cloned from a prefab field and parented at this layer's local origin. Every Show method
 * closes the existing instance before creating and initialising a new one, so repeat calls replace
 * instead of stacking. Close methods destroy the instance and clear the reference. The forwarding
 * methods check for null, so they do nothing when that screen is not open.
 */
using UnityEngine;

public class MenuLayer : MonoBehaviour
{
    /// <summary>
    /// Prefabs that the Show methods clone.
    /// </summary>
    public MainMenuGUI p_MainMenuGUI;
    public SelectMissionGUI p_SelectMissionGUI;
    public StartGameGUI p_StartGameGUI;

    /* prefabs */
    MainMenuGUI mainMenuGUI;
    /// <summary>
    /// Live instances, null while their screen is closed.
    /// </summary>
    SelectMissionGUI selectMissionGUI;
    StartGameGUI startGameGUI;

    #region public methods
    public void ShowMainMenuGUI()
    {
        CloseMainMenuGUI();
        mainMenuGUI = Instantiate(p_MainMenuGUI) as MainMenuGUI;
        mainMenuGUI.transform.parent = transform;
        mainMenuGUI.transform.localPosition = new Vector3(0, 0, 0);
        mainMenuGUI.Init();
    }

    /// <summary>
    /// Toggles visibility without destroying the menu, so its event subscriptions stay in place.
    /// </summary>
    public void EnableMainMenu(bool enable)
    {
        if(mainMenuGUI != null)
        {
            mainMenuGUI.gameObject.SetActive(enable);
        }
    }
    
    public void CloseMainMenuGUI()
    {
        if (mainMenuGUI != null)
            Destroy(mainMenuGUI.gameObject);
        // Unity destroys at the end of the frame, so clearing the field right away makes the menu
        // count as closed at once.
        mainMenuGUI = null;
    }

    public void ShowSelectMissionGUI()
    {
        CloseSelectMissionGUI();
        selectMissionGUI = Instantiate(p_SelectMissionGUI) as SelectMissionGUI;
        selectMissionGUI.transform.parent = transform;
        selectMissionGUI.transform.localPosition = new Vector3(0, 0, 0);
        selectMissionGUI.Init();
    }

    public void SelectMissionGUI_RefreshBuyButton()
    {
        if (selectMissionGUI != null)
        {
            selectMissionGUI.RefreshBuyButton();
        }
    }

    /// <summary>
    /// Forwards the chosen item to an open mission select; does nothing when none is open.
    /// </summary>
    public void SelectMissionGUI_SetSelectedMission(SelectMissionItemGUI smig)
    {
        if(selectMissionGUI != null)
        {
            selectMissionGUI.SetSelectedMissionItemGUI(smig);
        }
    }

    public void CloseSelectMissionGUI()
    {
        if (selectMissionGUI != null)
            Destroy(selectMissionGUI.gameObject);
        selectMissionGUI = null;
    }

    public void ShowStartGameGUI()
    {
        CloseStartGameGUI();
        startGameGUI = Instantiate(p_StartGameGUI) as StartGameGUI;
        startGameGUI.transform.parent = transform;
        startGameGUI.transform.localPosition = new Vector3(0, 0, 0);
        startGameGUI.Init();
    }

    public void StartGameGUI_Refresh()
    {
        if(startGameGUI != null)
        {
            startGameGUI.Refresh();
        }
    }

    public void CloseStartGameGUI()
    {
        if (startGameGUI != null)
            Destroy(startGameGUI.gameObject);
        startGameGUI = null;
    }
    #endregion
}
