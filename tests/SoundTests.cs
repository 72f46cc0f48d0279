/*
 * Each test builds a `Game` from optional pref settings, drives it with text commands and checks
 * the FMOD log lines in the text that `Run` returns. `SoundManager.Instance` calls made between
 * two `Run` calls appear in the output of the next `Run`, so each call's effect is checked there.
 * The tests cover the event set picked by device memory, the SOUND and VOICE switches, music swaps
 * between scenes, explosion parameters, and the direct radio, alarm, end-music and one-shot calls.
 */
using UnityEngine;
using Xunit;

public class SoundTests
{
    [Fact]
    public void EventsComeFromTheMidSetAndFromTheLightSetOnASlowDevice()
    {
        using var mid = new Game();
        Assert.Contains("FMOD start event:/MidPerformance/Music_Menu\n", mid.Run());
        Assert.Contains("FMOD start event:/MidPerformance/GUI GUI_Event=1", mid.Run("tap btn_moregames"));
        SoundManager.Instance.PlayAlarm();
        Assert.Contains("FMOD start event:/MidPerformance/Alarm", mid.Run());

        // With 512 MB of memory the LowPerformance set is used, and its menu music and GUI events
        // carry a `_low` suffix.
        using var slow = new Game(memoryMB: 512);
        Assert.Contains("FMOD start event:/LowPerformance/Music_Menu_low", slow.Run());
        Assert.Contains("FMOD start event:/LowPerformance/GUI_low GUI_Event=1", slow.Run("tap btn_moregames"));
        SoundManager.Instance.PlayAlarm();
        SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.AMB_JungleDay, Vector3.zero);
        SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.Vehicle_Movement_02, Vector3.zero);
        // On the slow device the alarm, jungle ambience and vehicle movement sounds print no FMOD
        // line at all.
        Assert.DoesNotContain("FMOD", slow.Run());
    }

    [Fact]
    public void SoundOffSilencesTheMusicAndVoiceOffTheRest()
    {
        // With SOUND=0 no music event starts, but the GUI tap event still plays.
        using var noMusic = new Game("SOUND=0");
        string screen = noMusic.Run("tap btn_tutorial", "wait 1");
        Assert.DoesNotContain("Music_", screen);
        Assert.Contains("GUI_Event=1", screen);

        using var noVoice = new Game("VOICE=0");
        screen = noVoice.Run("tap btn_tutorial", "wait 1");
        Assert.Contains("FMOD start event:/MidPerformance/Music_Ingame", screen);
        Assert.DoesNotContain("event:/MidPerformance/GUI", screen);
        // With VOICE=0 the in-game music still plays, but GUI events are silent and `PlayMusicEnd`
        // returns null.
        Assert.Null(SoundManager.Instance.PlayMusicEnd());
    }

    [Fact]
    public void EachLevelStopsTheOldMusicAndStartsItsOwn()
    {
        using var game = new Game();
        string screen = game.Run("tap btn_tutorial", "wait 1");
        // Both scene changes stop the previous music with ALLOWFADEOUT before the next track
        // starts.
        Assert.Contains("FMOD stop event:/MidPerformance/Music_Menu ALLOWFADEOUT", screen);
        Assert.Contains("FMOD start event:/MidPerformance/Music_Ingame", screen);
        screen = game.Run("tap btn_back", "wait 1");
        Assert.Contains("FMOD stop event:/MidPerformance/Music_Ingame ALLOWFADEOUT", screen);
        Assert.Contains("FMOD start event:/MidPerformance/Music_Menu", screen);
    }

    [Fact]
    public void AnExplosionTellsItsKindAndItsDistanceToTheCameraUpToTwenty()
    {
        using var game = new Game("TUTORIAL_PLAYED=1 CONTROL_DIFFICULTY=1");
        game.PlayMission(1);
        Game.Place(0f, 0.2f, 40f);
        // The distance is matched by a regex because only its integer part, 11, is fixed.
        Assert.Matches("FMOD start event:/MidPerformance/Explosions Explosion=1 Distance=11\\.[0-9]+ Reverb=0", game.Run("wait 5"));

        // A new `GameObject` sits at the origin, so 11.18 is the camera's distance from the
        // origin.
        SoundManager.Instance.PlayExplosion(new GameObject("near").transform, 2f);
        Assert.Contains("Explosion=2 Distance=11.18 Reverb=0", game.Run());
        var far = new GameObject("far").transform;
        far.position = new Vector3(-60f, 0f, 0f);
        // The point (-60, 0, 0) is at least 60 - 11.18 ≈ 48.8 from the camera, so the reported
        // distance is capped at 20.
        SoundManager.Instance.PlayExplosion(far, 3f);
        Assert.Contains("Explosion=3 Distance=20 Reverb=0", game.Run());
    }

    [Fact]
    public void RadioAlarmEndMusicAndOneShotsReachTheDevice()
    {
        using var game = new Game();
        game.Run();
        // A null transform is accepted, and the float 4 appears as `RadioEvent=4`.
        SoundManager.Instance.PlayMilitaryRadio(null, 4f);
        SoundManager.Instance.PlayAlarm();
        Assert.NotNull(SoundManager.Instance.PlayMusicEnd());
        SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.BulletHit, new Vector3(1f, 2f, 0f));
        string printed = game.Run();
        Assert.Contains("FMOD start event:/MidPerformance/Military_Radio RadioEvent=4", printed);
        Assert.Contains("FMOD start event:/MidPerformance/Alarm", printed);
        Assert.Contains("FMOD start event:/MidPerformance/Music_End", printed);
        // A one-shot prints as `oneshot` followed by its position, formatted to one decimal place.
        Assert.Contains("FMOD oneshot event:/MidPerformance/Bullet_hit at (1.0, 2.0, 0.0)", printed);
    }
}
