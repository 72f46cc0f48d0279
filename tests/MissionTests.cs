/*
 * Walks the mission selection and loadout screens with seeded settings. Played marks the tutorial
 * and the control hint as seen, so neither interrupts. ACT_LEVEL decides which missions are open,
 * and IAP_HUEY marks Huey as owned. Billing.SetPaidForTest makes a later purchase of that item
 * succeed, and JUST_LEVEL_UP brings up the unlock popups. Assertions read the printed screen,
 * PlayerPrefs, and the game manager's chosen helicopter and weapon.
 */
using Prime31;
using UnityEngine;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// The trailing space lets further pairs be appended; Game splits on spaces and drops empty
    /// entries.
    /// </summary>
    const string Played = "TUTORIAL_PLAYED=1 CONTROL_HINT_SHOWED=1 ";

    [Fact]
    public void SelectionOpensMissionsUpToActLevelAndShowsTheChosenOnesDogtags()
    {
        // With DOGTAGS_1=1,0, mission 1 shows tag_1 and not tag_2. With ACT_LEVEL 2 the selection
        // opens on mission 2 and mission 3 stays disabled.
        using var game = new Game(Played + "ACT_LEVEL=2 DOGTAGS_1=1,0");
        string screen = game.Run("tap btn_start");
        Assert.Contains("button btn_mission_2\n", screen);
        Assert.Contains("button btn_mission_3 (DISABLED)", screen);
        Assert.Contains("label lbl_mission_name \"2. DEEP JUNGLE\"", screen);

        screen = game.Run("tap btn_mission_1", "wait 2");
        Assert.Contains("label lbl_mission_name \"1. FIRST RESCUE\"", screen);
        Assert.Contains("dogtag tag_1 ShowTagMenu", screen);
        Assert.DoesNotContain("dogtag tag_2", screen);
        // Tapping the locked mission 3 leaves mission 1 chosen, and play then loads level 1.
        Assert.Contains("\"1. FIRST RESCUE\"", game.Run("tap btn_mission_3"));

        Assert.Contains("[StartGameGUI]", game.Run("tap btn_play", "wait 1"));
        Assert.Equal(1, Game.Gm.mission.Level);
    }

    [Fact]
    public void BackFromSelectionAndLoadoutShowsTheMainMenu()
    {
        using var game = new Game(Played);
        Assert.Contains("[MainMenuGUI]", game.Run("tap btn_start", "tap btn_back"));
        game.Run("tap btn_start", "tap btn_play", "wait 1", "tap btn_back");
        Assert.Contains("[MainMenuGUI]", game.Run("wait 1"));
        Assert.Null(Game.Gm);
    }

    [Fact]
    public void LoadoutEquipsUnlockedItemsAndKeepsLockedOnesDisabled()
    {
        using var game = new Game(Played + "ACT_LEVEL=2 IAP_HUEY=1");
        string screen = game.OpenLoadout(1);
        Assert.Contains("label lbl_copter_name \"SCOUT\"", screen);
        Assert.Contains("button btn_heli_3 (DISABLED)", screen);
        Assert.Contains("label lbl_heli_3_level \"MISSION 3\"", screen);

        // Each tap equips at once: the game manager's helicopter and weapon change, and
        // ACT_HELICOPTER and ACT_WEAPON are saved before play starts.
        screen = game.Run("tap btn_heli_2", "tap btn_weapon_2");
        Assert.Contains("label lbl_copter_name \"HUEY\"", screen);
        Assert.Contains("bar pb_copter_slots 0.6", screen);
        Assert.Contains("button btn_heli_2_equip", screen);
        Assert.Contains("label lbl_weapon_name \"MINIGUN\"", screen);
        Assert.Equal(HelicopterInfo.eType.Huey, Game.Heli.Type);
        Assert.Equal(WeaponInfo.eType.Minigun, Game.Gm.weapon.Type);
        Assert.Equal(1, PlayerPrefs.GetInt("ACT_HELICOPTER"));
        Assert.Equal(1, PlayerPrefs.GetInt("ACT_WEAPON"));

        // Tapping the disabled btn_heli_3 leaves Huey equipped.
        game.Run("tap btn_heli_3");
        Assert.Equal(HelicopterInfo.eType.Huey, Game.Heli.Type);
    }

    /// <summary>
    /// Below ACT_LEVEL 2 Huey is locked, at 2 it is for sale, and once bought it is a plain button.
    /// A "\n" in a pattern ends the line, so it only matches a button printed with no state mark.
    /// </summary>
    [Theory]
    [InlineData("ACT_LEVEL=1", "button btn_heli_2 (DISABLED)", "btn_heli_2_get_now")]
    [InlineData("ACT_LEVEL=2", "button btn_heli_2_get_now", "button btn_heli_2\n")]
    [InlineData("ACT_LEVEL=2 IAP_HUEY=1", "button btn_heli_2\n", "btn_heli_2_get_now")]
    public void HueyIsLockedOrForSaleOrSelectable(string settings, string shown, string hidden)
    {
        using var game = new Game(Played + settings);
        string screen = game.OpenLoadout(1);
        Assert.Contains(shown, screen);
        Assert.DoesNotContain(hidden, screen);
    }

    [Fact]
    public void AnUnpaidPurchaseFailsAndUnlocksNothing()
    {
        using var game = new Game(Played + "ACT_LEVEL=2");
        game.OpenLoadout(1);
        // With no paid purchase set, the billing request is printed but Huey stays unbought, both
        // in User and in settings.
        string screen = game.Run("tap btn_heli_2_get_now");
        Assert.Contains("BILLING purchase huey", screen);
        Assert.Contains("button btn_heli_2_get_now", screen);
        Assert.False(User.HasIAP_Huey);
        Assert.Equal(0, PlayerPrefs.GetInt("IAP_HUEY"));
    }

    [Fact]
    public void APaidPurchaseIsSavedAndMakesHueyAndMinigunSelectable()
    {
        using var game = new Game(Played + "ACT_LEVEL=2");
        Billing.SetPaidForTest("huey");
        game.OpenLoadout(1);
        // Buying through the weapon's get-now button unlocks Huey too. No get_now button remains,
        // and IAP_HUEY is saved as 1.
        string screen = game.Run("tap btn_weapon_2_get_now");
        Assert.Contains("button btn_heli_2\n", screen);
        Assert.Contains("button btn_weapon_2\n", screen);
        Assert.DoesNotContain("get_now", screen);
        Assert.Equal(1, PlayerPrefs.GetInt("IAP_HUEY"));
    }

    [Fact]
    public void TheSelectionsBuyButtonGoesOnceHueyIsBought()
    {
        using var game = new Game(Played);
        Assert.Contains("button btn_buy", game.Run("tap btn_start", "tap btn_buy"));
        Billing.SetPaidForTest("huey");
        Assert.DoesNotContain("btn_buy", game.Run("tap btn_buy"));
    }

    [Fact]
    public void AfterALevelUpTheLoadoutShowsWhatWasEarnedOnce()
    {
        using var game = new Game(Played + "ACT_LEVEL=2 JUST_LEVEL_UP=1");
        Assert.Contains("[UnlockPopupGUI]", game.Run("tap btn_start", "tap btn_play", "wait 1"));
        // The popup clears JUST_LEVEL_UP as soon as it shows, so a later visit to the loadout
        // shows no popup.
        Assert.Equal(0, PlayerPrefs.GetInt("JUST_LEVEL_UP"));
        game.Run("tap btn_ok", "tap btn_ok", "tap btn_back", "wait 1");
        Assert.DoesNotContain("[UnlockPopupGUI]", game.Run("tap btn_start", "tap btn_play", "wait 1"));
    }

    [Fact]
    public void PlayHidesTheLoadoutShowsTheHudAndStartsPlay()
    {
        using var game = new Game(Played);
        string screen = game.PlayMission(1);
        Assert.Contains("[HUD]", screen);
        // Only the text after the last GUI_Event=5 is searched, because PlayMission's output also
        // holds the loadout printed earlier.
        Assert.DoesNotContain("[StartGameGUI]", screen.Substring(screen.LastIndexOf("GUI_Event=5")));
        Assert.Equal(GameManager.eState.inprogress, Game.Gm.state);
        Assert.Contains("label lbl_time \"2:59\"", screen);
    }
}
