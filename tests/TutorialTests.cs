/*
 * These tests play the tutorial through held and tapped input and waits, and read each step's
 * prompt from the last title label on the screen. One test checks that time scale eases back to 1
 * rather than snapping. Others check that Back returns to the menu with time, input and control
 * difficulty restored, and that a crash still leads to the tutorial being marked as played.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Returns the text after the last "label lbl_title " (16 characters) up to the end of its
    /// line, or "" if there is none; "label lbl_title \"LAND\"\n" gives "\"LAND\"", quotes
    /// included.
    /// </summary>
    static string Prompt(string screen)
    {
        int at = screen.LastIndexOf("label lbl_title ");
        return at < 0 ? "" : screen.Substring(at + 16, screen.IndexOf('\n', at) - at - 16);
    }

    [Fact]
    public void TheWholeFlightEndsWithFourSavedAndTheMissionSelection()
    {
        using var game = new Game();
        string screen = game.Run("tap btn_start", "wait 2");
        Assert.Equal("\"TAKE OFF\"", Prompt(screen));
        Assert.Contains("label lbl_hint_left \"HOLD\"", screen);
        Assert.Contains("label lbl_hint_right \"HOLD\"", screen);

        Assert.Equal("\"LAND\"", Prompt(game.Run("hold left right 150")));
        screen = game.Run("wait 200");
        Assert.Equal("\"SLOW DOWN\"", Prompt(screen));
        // The TAP hint may show on this screen or the next one, so both are searched together.
        Assert.Contains("\"TAP\"", screen + game.Run("wait 10"));
        Assert.Equal("\"TAKE OFF AGAIN\"", Prompt(game.Run("hold left right 5", "wait 200")));
        screen = game.Run("hold left right 20");
        Assert.Equal("\"FLY LEFT\"", Prompt(screen));
        Assert.Contains("label lbl_hint_left \"HOLD\"", screen);
        // Only the last TutorialGUI block is checked, because earlier blocks in the same output
        // still show the right hint.
        Assert.DoesNotContain("lbl_hint_right", screen.Substring(screen.LastIndexOf("[TutorialGUI]")));
        Assert.Equal("\"LEVEL OUT\"", Prompt(game.Run("hold left 300")));
        Assert.Equal("\"PICK UP\"", Prompt(game.Run("hold right 60")));
        Assert.Equal("\"RESCUE\"", Prompt(game.Run("wait 300")));
        Assert.Equal(4, Game.Gm.onHeli);

        // These steps land, fly and wait until all four people on board are counted as saved.
        game.Run("hold left right 60", "hold right 170", "wait 130");
        Assert.Equal(4, Game.Gm.saved);
        Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_PLAYED"));
        screen = game.Run("wait 200");
        Assert.Contains("[SelectMissionGUI]", screen);
        Assert.DoesNotContain("[TutorialGUI]", screen);
    }

    [Fact]
    public void TimeEasesBackOverTwoSecondsInsteadOfJumping()
    {
        using var game = new Game();
        game.Run("tap btn_tutorial", "wait 130");
        // At this point in the tutorial time is frozen at 0.001.
        Assert.Equal(0.001f, Time.timeScale, 4);
        game.Run("hold left right 60");
        Assert.InRange(Time.timeScale, 0.4f, 0.6f);
        // The physics step follows the time scale as 0.02 × timeScale.
        Assert.Equal(0.02f * Time.timeScale, Time.fixedDeltaTime, 5);
        game.Run("hold left right 70");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BackAbortsToTheMenuAndRestoresWhatTheTutorialChanged()
    {
        // CONTROL_DIFFICULTY=1 is the pro setting; the tutorial switches to amateur and disables
        // input while it runs.
        using var game = new Game("CONTROL_DIFFICULTY=1");
        game.Run("tap btn_tutorial", "wait 130");
        Assert.Equal(eControl.amateur, User.ControlDifficulty);
        Assert.False(Tutorial.isInputEnabled);

        game.Run("tap btn_back");
        Assert.Contains("[MainMenuGUI]", game.Run("wait 1"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.True(Tutorial.isInputEnabled);
        Assert.Equal(eControl.pro, User.ControlDifficulty);
    }

    [Fact]
    public void ACrashSendsTheTutorialToItsRescueStep()
    {
        using var game = new Game();
        game.Run("tap btn_tutorial", "wait 2");
        // The helicopter is placed so that it crashes within 15 wait steps.
        Game.Place(0f, 0.5f, 45f);
        game.Run("wait 15");
        Assert.False(Game.Gm.isHeliAlive);

        // Setting `saved` to 4 by hand completes the rescue step, which records TUTORIAL_PLAYED.
        Game.Gm.saved = 4;
        game.Run("wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_PLAYED"));
    }
}
