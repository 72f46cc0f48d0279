using UnityEngine;
using System.Collections;

/// <summary>
/// The game's root: sets up storage, the user and the plugins, and changes between the menu, the
/// tutorial and a mission, showing LoadingGUI while it does.
/// </summary>
public class CGame : MonoBehaviour
{
    public enum eApplicationLevel
    {
        menu,
        tutorial,
        game
    }

    public static CGame Instance;
    public static MenuLayer menuLayer;
    public static PopupLayer popupLayer;
    public static GameManager gameManager;

    /// <summary>
    /// The free edition, with ads and the purchases that remove them.
    /// </summary>
    public static bool IsFree = true;

    /// <summary>
    /// The mission the game level plays.
    /// </summary>
    public static Mission mission;

    // Set in the scene
    public MenuLayer sceneMenuLayer;
    public PopupLayer scenePopupLayer;

    //PREFABS
    public GameManager p_GameManager;

    bool changingLevel;
    FMOD.Studio.EventInstance music;

    /// <summary>
    /// Devices with under 1 GB of memory get the light sound set.
    /// </summary>
    public static bool IsSlowDevice()
    {
        return SystemInfo.systemMemorySize < 1024;
    }

    void Awake()
    {
        Instance = this;
        menuLayer = sceneMenuLayer;
        popupLayer = scenePopupLayer;
        GetComponent<Storage>().Awaken();
        User.Load();

        PluginManager.Init();
        if (User.UsesSocial)
            PluginManager.social.Login();
    }

    void Start()
    {
        ChangeApplicationLevel(eApplicationLevel.menu);
    }

    public void ChangeApplicationLevel(eApplicationLevel level)
    {
        ChangeApplicationLevel(level, false);
    }

    /// <summary>
    /// The change happens in the next frame, so the caller finishes first; a change asked for while
    /// one is under way is dropped.
    /// </summary>
    public void ChangeApplicationLevel(eApplicationLevel level, bool showSelectMission)
    {
        if (changingLevel)
            return;

        changingLevel = true;
        popupLayer.ShowLoadingGUI();
        StartCoroutine(ChangeLevel(level, showSelectMission));
    }

    IEnumerator ChangeLevel(eApplicationLevel level, bool showSelectMission)
    {
        yield return null;

        if (gameManager != null)
            Destroy(gameManager.gameObject);
        gameManager = null;
        StopMusic();
        popupLayer.CloseTutorialGUI();
        popupLayer.ClosePauseGUI();
        menuLayer.CloseMainMenuGUI();
        menuLayer.CloseSelectMissionGUI();
        menuLayer.CloseStartGameGUI();

        switch (level)
        {
            case eApplicationLevel.menu:
                if (showSelectMission)
                    menuLayer.ShowSelectMissionGUI();
                else
                    menuLayer.ShowMainMenuGUI();
                PlayMusic(SoundManager.eSoundType.Music_Menu);
                break;
            case eApplicationLevel.tutorial:
                StartGameManager(Mission.GetMission(0));
                gameManager.gameObject.AddComponent<Tutorial>();
                gameManager.hud.gameObject.SetActive(!GameManager.disableHUD);
                gameManager.ChangeState(GameManager.eState.inprogress);
                gameManager.StartGame();
                PlayMusic(SoundManager.eSoundType.Music_Ingame);
                break;
            case eApplicationLevel.game:
                StartGameManager(mission);
                menuLayer.ShowStartGameGUI();
                PlayMusic(SoundManager.eSoundType.Music_Ingame);
                break;
        }

        popupLayer.CloseLoadingGUI();
        changingLevel = false;
    }

    void StartGameManager(Mission m)
    {
        gameManager = Instantiate(p_GameManager) as GameManager;
        gameManager.Init(m);
    }

    public void PlayMusic(SoundManager.eSoundType type)
    {
        music = SoundManager.Instance.GetEvent(type);
        if (music != null)
            music.start();
    }

    public void StopMusic()
    {
        if (music != null)
        {
            music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            music.release();
            music = null;
        }
    }
}
