/*
 * Checks the gamepad focus arrow on menus. The "pad on" and "pad off" commands connect and
 * disconnect a controller, and each printed screen then marks the focused button with "<-
 * controller" and its (OVER) or (DISABLED) state. Tests move focus with arrow keys and press with
 * joystick buttons, reading only the text each Run call printed since the one before. Back and
 * pause keys are preceded by "wait 70" because a back key sent just after a screen opens is not
 * taken, as the lockout test shows.
 */
using UnityEngine;
using Xunit;

public class GamepadTests
{
    [Fact]
    public void APadShowsTheArrowUnderTheChosenButtonAndLeavingHidesIt()
    {
        using var game = new Game();
        Assert.Contains("button btn_start <- controller", game.Run("pad on"));
        Assert.True(ControlManager.IsControllerConnected);
        Assert.DoesNotContain("<- controller", game.Run("pad off"));

        // After the pad reconnects and options open, focus starts on btn_sound rather than on the
        // menu's btn_start.
        Assert.Contains("button btn_sound (OVER) <- controller", game.Run("pad on", "tap btn_options"));
    }

    [Fact]
    public void TheDpadTakesTheNearestInTheRowOrColumnElseTheFallback()
    {
        using var game = new Game();
        game.Run("pad on");
        // From btn_start, one left reaches btn_tutorial and a second left reaches btn_moregames.
        // Up then goes back to btn_start, and btn_moregames prints with no state mark.
        Assert.Contains("button btn_tutorial (OVER) <- controller", game.Run("key LeftArrow"));
        Assert.Contains("button btn_moregames (OVER) <- controller", game.Run("key LeftArrow"));
        string screen = game.Run("key UpArrow");
        Assert.Contains("button btn_start (OVER) <- controller", screen);
        Assert.Contains("button btn_moregames\n", screen);

        game.Run("tap btn_options");
        Assert.Contains("button btn_voice (OVER) <- controller", game.Run("key DownArrow"));
        // Two more downs from btn_voice reach btn_back. Right then jumps to
        // btn_control_difficulty, and button 0 presses it, switching its label to PRO.
        Assert.Contains("button btn_back (OVER) <- controller", game.Run("key DownArrow", "key DownArrow"));
        Assert.Contains("button btn_control_difficulty (OVER) <- controller", game.Run("key RightArrow"));
        Assert.Contains("\"PRO\"", game.Run("key JoystickButton0"));
    }

    [Fact]
    public void ADisabledButtonKeepsItsLookUnderTheArrow()
    {
        using var game = new Game("TUTORIAL_PLAYED=1");
        Assert.Contains("button btn_mission_1 (OVER) <- controller", game.Run("pad on", "tap btn_start"));
        string screen = game.Run("key RightArrow");
        // The locked mission 2 takes the focus but keeps its DISABLED look, and mission 1 loses
        // OVER.
        Assert.Contains("button btn_mission_2 (DISABLED) <- controller", screen);
        Assert.Contains("button btn_mission_1\n", screen);
        Assert.Contains("button btn_mission_1 (OVER) <- controller", game.Run("key LeftArrow"));
    }

    [Fact]
    public void BackAndPauseAreTakenOnlyAfterTheLockout()
    {
        using var game = new Game();
        game.Run("pad on", "tap btn_options");
        Assert.Contains("[OptionsGUI]", game.Run("key JoystickButton1"));
        Assert.Contains("[MainMenuGUI]", game.Run("wait 70", "key JoystickButton1"));
    }

    [Fact]
    public void WithAPadTheHudHidesTouchZonesAndButtonsAndPauseWorks()
    {
        using var game = new Game("TUTORIAL_PLAYED=1");
        game.Run("pad on");
        string screen = game.PlayMission(1);
        Assert.DoesNotContain("btn_tap_left", screen);
        Assert.DoesNotContain("btn_pause", screen);
        Assert.Equal(-540f, Game.Find<HUD>().ps_time_bgr.transform.localPosition.x);
        Assert.Contains("[PauseGUI]", game.Run("wait 70", "key JoystickButton7"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void WithAPadTheTutorialFliesOnTheButtonsAndBackAbortsIt()
    {
        using var game = new Game();
        game.Run("pad on");
        Assert.Contains("\"Hold LEFT and RIGHT to climb.\"", game.Run("tap btn_tutorial", "wait 2"));
        string screen = game.Run("hold JoystickButton4 JoystickButton5 150");
        Assert.Contains("\"Let go of both buttons to descend.\"", screen);
        Assert.Contains("sprite GamePad_All", screen);
        Assert.DoesNotContain("lbl_hint_left", screen);

        game.Run("wait 70", "key JoystickButton1");
        screen = game.Run("wait 1");
        Assert.Contains("[MainMenuGUI]", screen);
        Assert.DoesNotContain("[PauseGUI]", screen);
        Assert.Equal(1f, Time.timeScale);
    }
}
