/*
 * Checks overlays: loading, pause, the control hint, unlock popups and the final congratulations.
 * Taps and keys that must be taken come after "wait 70", as in the gamepad lockout test.
 * Time.timeScale is read directly to see whether play is frozen or running.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PopupTests
{
    [Fact]
    public void LoadingShowsWhileTheLevelChangesAndGoesAfter()
    {
        using var game = new Game();
        Assert.Contains("label lbl_text \"LOADING...\"", game.Run("tap btn_tutorial"));
        Assert.DoesNotContain("[LoadingGUI]", game.Run("wait 1"));
    }

    [Fact]
    public void PauseStopsTimeOnceResumeAndMenuSetItBack()
    {
        using var game = new Game("TUTORIAL_PLAYED=1");
        game.PlayMission(1);
        Assert.Contains("[PauseGUI]", game.Run("wait 70", "tap btn_pause"));
        Assert.Equal(0f, Time.timeScale);
        // A second pause tap while paused adds no pause event and leaves exactly one active
        // PauseGUI.
        Assert.DoesNotContain("GUI_Event=1", game.Run("wait 70", "tap btn_pause"));
        Assert.Single(Resources.FindObjectsOfTypeAll<PauseGUI>(), p => p.gameObject.activeInHierarchy);

        Assert.DoesNotContain("[PauseGUI]", game.Run("tap btn_resume"));
        Assert.Equal(1f, Time.timeScale);

        // The back key also pauses. Going to the menu from pause restores timeScale 1 and removes
        // the HUD.
        Assert.Contains("[PauseGUI]", game.Run("wait 70", "key JoystickButton1"));
        game.Run("tap btn_menu");
        string menu = game.Run("wait 1");
        Assert.Contains("[MainMenuGUI]", menu);
        Assert.DoesNotContain("[HUD]", menu);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ControlHintShowsOnceOnMissionTwoAndSavesEachPress()
    {
        using var game = new Game("TUTORIAL_PLAYED=1 ACT_LEVEL=2");
        // Mission 2 without CONTROL_HINT_SHOWED shows the hint. Each difficulty press saves at
        // once, 1 for PRO and 0 for AMATEUR, and after OK the hint does not come back.
        Assert.Contains("[ControlHintGUI]", game.OpenLoadout(2));
        Assert.Contains("\"PRO\"", game.Run("tap btn_control_difficulty"));
        Assert.Equal(1, PlayerPrefs.GetInt("CONTROL_DIFFICULTY"));
        Assert.Contains("\"AMATEUR\"", game.Run("tap btn_control_difficulty"));
        Assert.Equal(0, PlayerPrefs.GetInt("CONTROL_DIFFICULTY"));
        Assert.DoesNotContain("[ControlHintGUI]", game.Run("tap btn_ok"));

        game.Run("tap btn_back", "wait 1");
        Assert.DoesNotContain("[ControlHintGUI]", game.OpenLoadout(2));
    }

    [Fact]
    public void UnlockPopupsNameTheItemAndOnlyTheLastOpenedTakesTheGamepad()
    {
        using var game = new Game("TUTORIAL_PLAYED=1 ACT_LEVEL=2 JUST_LEVEL_UP=1 CONTROL_HINT_SHOWED=1");
        string screen = game.OpenLoadout(2);
        Assert.Contains("label lbl_title \"NEW HELICOPTER UNLOCKED\"", screen);
        Assert.Contains("label lbl_name \"HUEY\"", screen);
        Assert.Contains("label lbl_title \"NEW WEAPON UNLOCKED\"", screen);
        Assert.Contains("label lbl_name \"MINIGUN\"", screen);

        // Both popups are open, and the pad's confirm closes only the last opened, leaving the
        // Huey popup. The loadout stays and the state stays ready until the later presses, after
        // which play is in progress.
        game.Run("pad on", "wait 70", "key JoystickButton0");
        Assert.Equal("HUEY", Assert.Single(Resources.FindObjectsOfTypeAll<UnlockPopupGUI>(), p => p.gameObject.activeInHierarchy).lbl_name.text);
        Assert.NotNull(Game.Find<StartGameGUI>());
        Assert.Equal(GameManager.eState.ready, Game.Gm.state);

        game.Run("wait 70", "key JoystickButton0", "wait 70", "key JoystickButton0", "wait 1");
        Assert.Null(Game.Find<UnlockPopupGUI>());
        Assert.Equal(GameManager.eState.inprogress, Game.Gm.state);
    }

    [Fact]
    public void CongratulationsAfterTheLastMissionPlayTheEndMusicUntilOk()
    {
        using var game = new Game("TUTORIAL_PLAYED=1 ACT_LEVEL=5");
        game.PlayMission(5);
        Game.Gm.saved = Game.Gm.mission.Soldiers;
        // Completing mission 5 at ACT_LEVEL 5 shows the congratulations popup and starts the end
        // music, which stops on OK.
        string end = game.Run("wait 200");
        Assert.Contains("[CongratPopupGUI]", end);
        Assert.Contains("FMOD start event:/MidPerformance/Music_End", end);
        Assert.Contains("FMOD stop event:/MidPerformance/Music_End", game.Run("tap btn_ok"));
        Assert.Contains("[MainMenuGUI]", game.Run("wait 1"));
    }
}
