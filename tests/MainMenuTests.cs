/*
 * Drives the main menu through Game, seeding saved settings as "KEY=value" pairs. Each Run returns
 * only what that step printed. Tests cover the tutorial on first start, the option toggles kept
 * across Game.Restart and the exit alert. They also cover sign-in kept across a restart and the
 * gamepad alert on a TV start.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void StartOpensTheTutorialTheFirstTimeThenTheMissionSelection()
    {
        using var game = new Game();
        game.Run("tap btn_start", "wait 2");
        Assert.NotNull(Game.Find<Tutorial>());
        // Without TUTORIAL_PLAYED, start opens the tutorial with goBackToMenu false. A second Game
        // with the flag goes straight to mission selection and builds no game manager.
        Assert.False(Tutorial.goBackToMenu);

        using var played = new Game("TUTORIAL_PLAYED=1");
        Assert.Contains("[SelectMissionGUI]", played.Run("tap btn_start"));
        Assert.Null(Game.Gm);
    }

    [Fact]
    public void OptionsSwitchAndSaveEachValueAndBackShowsTheMenu()
    {
        using var game = new Game();
        game.Run("tap btn_options");
        string screen = game.Run("tap btn_sound", "tap btn_voice", "tap btn_control_difficulty");
        Assert.Contains("label lbl_sound_val \"OFF\"", screen);
        Assert.Contains("FMOD stop event:/MidPerformance/Music_Menu ALLOWFADEOUT", screen);
        Assert.Contains("label lbl_voice_val \"OFF\"", screen);
        Assert.Contains("label lbl_control_difficulty_val \"PRO\"", screen);
        Assert.Contains("[MainMenuGUI]", game.Run("tap btn_back", "wait 1"));

        // Restart saves PlayerPrefs and builds a new Host on the same settings file, so sound and
        // voice must come back off and control must come back pro.
        game.Restart();
        Assert.False(User.IsSoundEnabled);
        Assert.False(User.IsVoiceEnabled);
        Assert.Equal(eControl.pro, User.ControlDifficulty);
        game.Run("tap btn_options");
        Assert.Contains("label lbl_control_difficulty_val \"AMATEUR\"", game.Run("tap btn_control_difficulty"));
        Assert.Contains("FMOD start event:/MidPerformance/Music_Menu", game.Run("tap btn_sound"));
    }

    [Fact]
    public void MoreGamesOpensTheStore()
    {
        using var game = new Game();
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer", game.Run("tap btn_moregames"));
    }

    [Fact]
    public void TutorialButtonOpensTheTutorialThatReturnsToTheMenu()
    {
        using var game = new Game("TUTORIAL_PLAYED=1");
        game.Run("tap btn_tutorial", "wait 2");
        Assert.NotNull(Game.Find<Tutorial>());
        Assert.True(Tutorial.goBackToMenu);
    }

    [Fact]
    public void QuitAndBackKeyAskBeforeEndingTheGame()
    {
        using var game = new Game();
        // A quit tap right after boot raises no alert, and the alert only appears after wait 70.
        // Neither No nor cancel requests a quit. Escape and joystick button 1 raise the same
        // alert, and Host.Run returns false once Yes is chosen.
        Assert.DoesNotContain("ALERT", game.Run("tap btn_quit"));
        Assert.Contains("ALERT Exit Game", game.Run("wait 70", "tap btn_quit"));
        game.Run("alert No");
        Assert.False(Application.quitRequested);
        Assert.Contains("ALERT Exit Game", game.Run("wait 70", "key Escape"));
        game.Run("alert cancel");
        Assert.Contains("ALERT Exit Game", game.Run("wait 70", "key JoystickButton1"));
        Assert.False(game.Host.Run("alert Yes"));
    }

    [Fact]
    public void ASecondQuitWhileTheExitAlertIsOpenAsksNothing()
    {
        using var game = new Game();
        Assert.Contains("ALERT Exit Game", game.Run("wait 70", "tap btn_quit"));
        // While the first exit alert is still open, a further tap and Escape print no new alert,
        // and shouldPopEscape stays false.
        Assert.DoesNotContain("ALERT", game.Run("wait 70", "tap btn_quit", "wait 70", "key Escape"));
        Assert.False(MainMenuGUI.shouldPopEscape);
    }

    [Fact]
    public void PlayGamesSignsInAndOutAndSignsInAgainOnRestart()
    {
        using var game = new Game();
        string signedIn = game.Run("tap btn_playgames_log");
        Assert.Contains("PLAY GAMES signed in", signedIn);
        Assert.Contains("label lbl_playgames_logout \"SIGN OUT\"", signedIn);
        Assert.Contains("PLAY GAMES would show the achievements", game.Run("tap btn_playgames_ach"));

        game.Restart();
        // After the restart the achievements button shows without a new sign-in tap. Signing out
        // hides it and stores USES_SOCIAL as 0.
        Assert.Contains("button btn_playgames_ach", game.Run("wait 1"));
        string signedOut = game.Run("tap btn_playgames_log");
        Assert.Contains("PLAY GAMES signed out", signedOut);
        Assert.Contains("label lbl_playgames_login \"SIGN IN\"", signedOut);
        Assert.DoesNotContain("btn_playgames_ach", signedOut);
        Assert.Equal(0, PlayerPrefs.GetInt("USES_SOCIAL"));
    }

    [Fact]
    public void AnAndroidTvWithoutGamepadWarns()
    {
        using var tv = new Game(tv: true);
        Assert.Contains("ALERT Gamepad Not Connected", tv.Run());

        using var phone = new Game();
        Assert.DoesNotContain("ALERT", phone.Run());
    }
}
