/*
 * Starts a fresh game, waits one step and checks that the main menu printed its translated button
 * labels and slogan, with no text still starting with BUTTON_.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void BootShowsTheMainMenuWithLocalizedLabels()
    {
        using var game = new Game();
        string screen = game.Run("wait 1");
        Assert.Contains("[MainMenuGUI]", screen);
        foreach (string text in new[] { "START", "OPTIONS", "MORE GAMES", "TUTORIAL", "QUIT", "SIGN IN" })
            Assert.Contains("\"" + text + "\"", screen);
        Assert.Matches("label lbl_slogen \"[A-Z ,]+\"", screen);
        Assert.DoesNotContain("BUTTON_", screen);
    }
}
