/*
 * Plays missions by holding touch sides and waiting, and checks the helicopter's height, tilt and
 * landing, soldier boarding, mission end and dogtags. Game.Place sets position and tilt directly
 * and marks the helicopter landed when y is zero or less, so a test can start at a spot without
 * flying there. Assertions read the live helicopter and game manager through Game.Heli and
 * Game.Gm.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
    const string Played = "TUTORIAL_PLAYED=1 CONTROL_HINT_SHOWED=1 ";

    [Fact]
    public void BothSidesClimbOneSideTiltsAndCarriesNoneDescendsAndLevels()
    {
        using var game = new Game(Played);
        game.PlayMission(1);
        // Holding both sides lifts straight up to about 10 with no drift in x. Holding left alone
        // then tilts to 45 and carries the helicopter left at that height.
        game.Run("hold left right 60");
        Assert.InRange(Game.Heli.transform.position.y, 9f, 11f);
        Assert.Equal(0f, Game.Heli.transform.position.x);

        game.Run("hold left 60");
        Assert.Equal(45f, Game.Heli.Tilt);
        Assert.True(Game.Heli.transform.position.x < -5f);
        Assert.InRange(Game.Heli.transform.position.y, 9f, 11f);

        // A right-only hold swings the tilt below zero. Letting go levels the tilt to 0 and the
        // helicopter sinks, resting landed at y 0 after a further wait.
        game.Run("hold right 40");
        Assert.True(Game.Heli.Tilt < 0f);

        game.Run("wait 60");
        Assert.Equal(0f, Game.Heli.Tilt);
        Assert.True(Game.Heli.transform.position.y < 7f);

        game.Run("wait 120");
        Assert.Equal(0f, Game.Heli.transform.position.y);
        Assert.True(Game.Heli.isLanded);
    }

    [Fact]
    public void ProControlKeepsItsTilt()
    {
        // CONTROL_DIFFICULTY=1 is PRO: once the left hold stops, the tilt stays near 30 through
        // the wait instead of levelling.
        using var game = new Game(Played + "CONTROL_DIFFICULTY=1");
        game.PlayMission(1);
        game.Run("hold left right 60", "hold left 20", "wait 20");
        Assert.Equal(30f, Game.Heli.Tilt, 1);
    }

    [Fact]
    public void ATouchdownTiltedPastThirtyDestroysItAndFailsTheMission()
    {
        using var game = new Game(Played + "CONTROL_DIFFICULTY=1");
        game.PlayMission(1);
        // Placed at height 0.5 with tilt 35, the helicopter touches down during the wait and is
        // destroyed. Assert.False on it relies on Unity's bool conversion of a destroyed object.
        // Wait 190 then reopens the loadout on mission 1.
        Game.Place(-20f, 0.5f, 35f);
        string screen = game.Run("wait 10");
        Assert.False(Game.Gm.isHeliAlive);
        Assert.False(Game.Heli);
        Assert.Contains("Explosion=1", screen);
        Assert.Contains("bar pb_life 0", screen);
        Assert.Contains("label lbl_ingame_info \"HELICOPTER DESTROYED\"", screen);
        Assert.Contains("GUI_Event=9", screen);
        Assert.Contains("[StartGameGUI]", game.Run("wait 190"));
        Assert.Equal(1, Game.Gm.mission.Level);
    }

    [Theory]
    [InlineData(-90f, 0f, 0f, 0, 1)]
    [InlineData(-90f, 5f, 0f, 0, 0)]
    [InlineData(-90f, 0f, 20f, 0, 0)]
    [InlineData(-70f, 0f, 0f, 0, 0)]
    [InlineData(-90f, 0f, 0f, 4, 4)]
    public void SoldiersBoardOnlyLandedUprightInTheZoneWithAFreeSlot(float x, float y, float tilt, int onBoard, int expected)
    {
        using var game = new Game(Played + "ACT_LEVEL=2 CONTROL_DIFFICULTY=1");
        game.PlayMission(2);
        Game.Place(x, y, tilt);
        Game.Gm.onHeli = onBoard;
        game.Run("wait 31");
        Assert.Equal(expected, Game.Gm.onHeli);
    }

    [Fact]
    public void SoldiersBoardOneByOneAndAreSavedAtTheBase()
    {
        using var game = new Game(Played);
        string screen = game.PlayMission(1);
        Assert.Contains("sprite ps_save_people", screen);
        Assert.Contains("label lbl_heli \"0/4\"", screen);
        // At x -70 on mission 1, one soldier boards in wait 31 and four have boarded after wait
        // 90. Landing at x 5 then saves all four and completes the mission.
        Game.Place(-70f, 0f);
        screen = game.Run("wait 31");
        Assert.Contains("GUI_Event=17", screen);
        Assert.Contains("label lbl_heli \"1/4\"", screen);
        game.Run("wait 90");
        Assert.Equal(4, Game.Gm.onHeli);

        Game.Place(5f, 0f);
        screen = game.Run("wait 1");
        Assert.Contains("label lbl_saved \"4/4\"", screen);
        Assert.Contains("label lbl_ingame_info \"MISSION COMPLETED\"", screen);
        Assert.Contains("GUI_Event=7", screen);
    }

    [Fact]
    public void BoxMissionsShowTheBoxIcon()
    {
        using var game = new Game(Played + "ACT_LEVEL=4");
        string screen = game.PlayMission(4);
        Assert.Contains("sprite ps_save_box", screen);
        Assert.DoesNotContain("ps_save_people", screen);
    }

    [Theory]
    [InlineData(1, 1, 2, 1)]
    [InlineData(2, 1, 2, 0)]
    public void CompletingTheMissionAtActLevelOpensTheNext(int actLevel, int mission, int expectedActLevel, int justLevelUp)
    {
        using var game = new Game(Played + "ACT_LEVEL=" + actLevel);
        game.PlayMission(mission);
        Game.Gm.saved = Game.Gm.mission.Soldiers;
        game.Run("wait 1");
        Assert.Equal(expectedActLevel, PlayerPrefs.GetInt("ACT_LEVEL"));
        Assert.Equal(justLevelUp, PlayerPrefs.GetInt("JUST_LEVEL_UP"));
        Assert.Contains("\"2. DEEP JUNGLE\"", game.Run("wait 190"));
    }

    [Fact]
    public void RunningOutOfTimeFailsAndReplaysTheMission()
    {
        using var game = new Game(Played);
        game.PlayMission(1);
        // A long enough wait ends the mission with TIME IS UP, and the loadout then reopens on
        // mission 1.
        Assert.Contains("label lbl_ingame_info \"TIME IS UP\"", game.Run("wait 10800"));
        Assert.Contains("\"1. FIRST RESCUE\"", game.Run("wait 190"));
    }

    [Fact]
    public void FlyingToADogtagFindsAndShowsItForThreeSeconds()
    {
        using var game = new Game(Played);
        game.PlayMission(1);
        // Being at (-30, 15) finds tag 1, saves DOGTAGS_1 as "1,0" and shows the tag, which is
        // gone after wait 181. The selection screen still shows it later.
        Game.Place(-30f, 15f);
        string screen = game.Run("wait 1");
        Assert.Contains("GUI_Event=11", screen);
        Assert.Contains("dogtag tag_1 ShowTag", screen);
        Assert.Equal("1,0", PlayerPrefs.GetString("DOGTAGS_1"));
        Assert.DoesNotContain("dogtag", game.Run("wait 181"));

        game.Run("wait 70", "tap btn_pause", "tap btn_menu", "wait 1", "tap btn_start");
        Assert.Contains("dogtag tag_1 ShowTagMenu", game.Run("wait 2"));
    }

    [Fact]
    public void TouchZonesHideAfterTheFirstLiftOff()
    {
        using var game = new Game(Played);
        Assert.Contains("button btn_tap_left", game.PlayMission(1));
        string screen = game.Run("hold left right 10", "wait 60");
        Assert.DoesNotContain("btn_tap_left", screen);
        Assert.DoesNotContain("btn_tap_right", screen);
    }
}
