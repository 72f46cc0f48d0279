/*
 * Maps game sound types to FMOD Studio event paths and plays them through the one scene instance
 * kept in Instance. Awake records whether the device is slow. That flag picks the LowPerformance
 * or MidPerformance event folder with an optional "_low" suffix, and it also silences a set of
 * ambient and effect sounds. GetEvent and PlayOneShot apply those device rules and the user's
 * sound settings before asking FMOD_StudioSystem for the event. The Play helpers set parameters on
 * the returned instance, start it and release it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake; the Play helpers read it rather than this, so a SoundManager must have woken
    /// before they run.
    /// </summary>
    public static SoundManager Instance;

    public enum eSoundType
    {
        None,
        Chopper_01,
        Chopper_02,
        Chopper_03,
        Explosions,

        M60_Shoot,
        Minigun_Shoot,
        Rocket_Shoot,

        AMB_JungleDay,
        AMB_JungleSunset,
        AMB_JungleRain,
        AMB_Warfare,
        BulletHit,

        Vehicle_Movement_01,
        Vehicle_Movement_02,
        Vehicle_Movement_03,

        MilitaryRadio,
        MilitaryRadioBG,
        Alarm,

        GUI,

        Music_Ingame,
        Music_Menu,
        Music_End,

        Enemy_Shot,
        Enemy_Rocket
    }

    /// <summary>
    /// Read once in Awake; until then names resolve to the MidPerformance folder and nothing is
    /// device-silenced.
    /// </summary>
    private bool isLowDevice = false;

    /// <summary>
    /// Builds "event:/" + folder + event name + suffix, so Chopper_01 gives
    /// "event:/LowPerformance/Chopper_01_low" on a slow device and
    /// "event:/MidPerformance/Chopper_01" otherwise. Some event names differ from the enum, such as
    /// Minigun_Shoot to Minigun_Burst and BulletHit to Bullet_hit. None and any unlisted value give
    /// an empty string.
    /// </summary>
    public string GetEventName(eSoundType type)
    {
        string device = isLowDevice ? "LowPerformance/" : "MidPerformance/";
        string low = isLowDevice ? "_low" : string.Empty;

        switch (type)
        {
            case eSoundType.Chopper_01:
                return "event:/" + device + "Chopper_01" + low;
                
            case eSoundType.Chopper_02:
                return "event:/" + device + "Chopper_02" + low;
                
            case eSoundType.Chopper_03:
                return "event:/" + device + "Chopper_03" + low;
                
            case eSoundType.Explosions:
                return "event:/" + device + "Explosions" + low;
                
            case eSoundType.M60_Shoot:
                return "event:/" + device + "M60_Shoot" + low;                

            case eSoundType.Minigun_Shoot:
                return "event:/" + device + "Minigun_Burst" + low;                
                                
            case eSoundType.Rocket_Shoot:
                return "event:/" + device + "Rocket_Launch" + low;                
                
            case eSoundType.AMB_JungleDay:
                return "event:/" + device + "AMB_Jungle_Day" + low;
                
            case eSoundType.AMB_JungleSunset:
                return "event:/" + device + "AMB_Jungle_Sunset" + low;                
                
            case eSoundType.AMB_JungleRain:
                return "event:/" + device + "AMB_Jungle_Rain" + low;
                
            case eSoundType.AMB_Warfare:
                return "event:/" + device + "AMB_Warfare" + low;
                
            case eSoundType.BulletHit:
                return "event:/" + device + "Bullet_hit" + low;
                
            case eSoundType.Vehicle_Movement_01:
                return "event:/" + device + "Vehicle_Movement_01" + low;
                
            case eSoundType.Vehicle_Movement_02:
                return "event:/" + device + "Vehicle_Movement_02" + low;
                
            case eSoundType.Vehicle_Movement_03:
                return "event:/" + device + "Vehicle_Movement_03" + low;
                
            case eSoundType.MilitaryRadio:
                return "event:/" + device + "Military_Radio" + low;
                
            case eSoundType.MilitaryRadioBG:
                return "event:/" + device + "Military_Radio_BG" + low;
                
            case eSoundType.Alarm:
                return "event:/" + device + "Alarm" + low;

            case eSoundType.GUI:
                return "event:/" + device + "GUI" + low;

            case eSoundType.Music_Ingame:
                return "event:/" + device + "Music_Ingame" + low;
                
            case eSoundType.Music_Menu:
                return "event:/" + device + "Music_Menu" + low;                

            case eSoundType.Music_End:
                return "event:/" + device + "Music_End" + low;                

            case eSoundType.Enemy_Shot:
                return "event:/" + device + "Enemy_Shot" + low;                

            case eSoundType.Enemy_Rocket:
                return "event:/" + device + "Enemy_Rocket" + low;

            default:
                return string.Empty;
        }
    }

    void Awake()
    {
        Instance = this;
        // GetEventName and IsSoundDisabled both read this cached flag, so the choice holds for
        // this instance's whole life.
        isLowDevice = CGame.IsSlowDevice();
    }

    /// <summary>
    /// Returns null when the sound is device-silenced or switched off by the user, so callers check
    /// the result before using it.
    /// </summary>
    public FMOD.Studio.EventInstance GetEvent(eSoundType type)
    {
        if (IsSoundDisabled(type))
            return null;

        // Only in-game and menu music follow User.IsSoundEnabled; every other type, Music_End
        // included, follows User.IsVoiceEnabled.
        if (type == eSoundType.Music_Ingame || type == eSoundType.Music_Menu)
        { if (!User.IsSoundEnabled) return null; }
        else
        { if (!User.IsVoiceEnabled) return null; }
        
        return FMOD_StudioSystem.instance.GetEvent(GetEventName(type));        
    }

    /// <summary>
    /// Same gating as GetEvent, but FMOD creates, plays and frees a positioned instance itself, so
    /// no handle comes back.
    /// </summary>
    public void PlayOneShot(eSoundType type, Vector3 position)
    {
        if (IsSoundDisabled(type))
            return;

        if (type == eSoundType.Music_Ingame || type == eSoundType.Music_Menu)
        { if (!User.IsSoundEnabled) return; }
        else
        { if (!User.IsVoiceEnabled) return; }
        
        FMOD_StudioSystem.instance.PlayOneShot(GetEventName(type), position);        
    }

    /// <summary>
    /// Always false on normal devices. On slow ones it mutes the alarm, the jungle and warfare
    /// ambiences, bullet hits, radio background and the three vehicle movement sounds.
    /// </summary>
    bool IsSoundDisabled(eSoundType type)
    {
        if (isLowDevice)
            return
                type == eSoundType.Alarm ||
                type == eSoundType.AMB_JungleDay ||
                type == eSoundType.AMB_JungleRain ||
                type == eSoundType.AMB_JungleSunset ||
                type == eSoundType.AMB_Warfare ||
                type == eSoundType.BulletHit ||
                type == eSoundType.MilitaryRadioBG ||
                type == eSoundType.Vehicle_Movement_01 ||
                type == eSoundType.Vehicle_Movement_02 ||
                type == eSoundType.Vehicle_Movement_03;

        return false;
    }

    /// <summary>
    /// Places the event at the parent's position and drives three parameters. Explosion takes
    /// pExplosion as given, Distance takes the camera distance, and Reverb is 1 inside a cave and 0
    /// elsewhere.
    /// </summary>
    public void PlayExplosion(Transform parent, float pExplosion)
    {
        var eventInstance = Instance.GetEvent(eSoundType.Explosions);
        if (eventInstance != null)
        {
            FMOD.Studio.ATTRIBUTES_3D attri = FMOD.Studio.UnityUtil.to3DAttributes(parent.position);
            eventInstance.set3DAttributes(attri);

            FMOD.Studio.ParameterInstance paramExplosion = null;
            FMOD.Studio.ParameterInstance paramDist = null;
            FMOD.Studio.ParameterInstance paramReverb = null;

            eventInstance.getParameter("Explosion", out paramExplosion);
            eventInstance.getParameter("Distance", out paramDist);
            eventInstance.getParameter("Reverb", out paramReverb);

            paramExplosion.setValue(pExplosion);

            // Clamped to 0..20: an explosion 35 units from the main camera sets Distance to 20,
            // and one 7 units away sets 7.
            float dist = Vector3.Distance(parent.position, Camera.main.transform.position);
            paramDist.setValue(Mathf.Clamp(dist, 0f, 20f));

            // Set only when the event exposes Reverb; a missing game manager counts as not in a
            // cave.
            if (paramReverb != null)
                paramReverb.setValue(CGame.gameManager != null && CGame.gameManager.isInCave ? 1f : 0f);

            eventInstance.start();
            // Releasing right after start lets FMOD free the instance once playback ends, so no
            // handle is kept to stop it.
            eventInstance.release();
        }
    }

    /// <summary>
    /// pParam feeds the RadioEvent parameter; parent is not read, so no 3D position is set here.
    /// </summary>
    public void PlayMilitaryRadio(Transform parent, float pParam)
    {
        var eventInstance = Instance.GetEvent(eSoundType.MilitaryRadio);
        if (eventInstance != null)
        {
            FMOD.Studio.ParameterInstance param = null;
            eventInstance.getParameter("RadioEvent", out param);
            param.setValue(pParam);

            eventInstance.start();
            eventInstance.release();
        }
    }

    /// <summary>
    /// Each helper plays the single GUI event with its own fixed GUI_Event parameter value.
    /// </summary>
    public void PlayGUITap() { PlayGUISound(1f); }
    public void PlayGUIBack() { PlayGUISound(3f); }
    public void PlayGUIStart() { PlayGUISound(5f); }
    public void PlayGUIMissionCompleted() { PlayGUISound(7f); }
    public void PlayGUIMissionFailed() { PlayGUISound(9f); }
    public void PlayGUIDogTag() { PlayGUISound(11f); }
    public void PlayGUISoilderPickUp() { PlayGUISound(17f); }    

    /// <summary>
    /// Gated through GetEvent, so GUI sounds follow User.IsVoiceEnabled.
    /// </summary>
    void PlayGUISound(float pParam)
    {
        var eventInstance = Instance.GetEvent(eSoundType.GUI);
        if (eventInstance != null)
        {
            FMOD.Studio.ParameterInstance param = null;
            eventInstance.getParameter("GUI_Event", out param);
            param.setValue(pParam);

            eventInstance.start();
            eventInstance.release();
        }        
    }    

    public void PlayAlarm()
    {
        var eventInstance = Instance.GetEvent(eSoundType.Alarm);
        if (eventInstance != null)
        {
            eventInstance.start();
            eventInstance.release();
        }
    }

    /// <summary>
    /// Returns the started instance, or null when gated; it has already been released, so FMOD
    /// frees it when playback ends.
    /// </summary>
    public FMOD.Studio.EventInstance PlayMusicEnd()
    {
        var eventInstance = Instance.GetEvent(eSoundType.Music_End);
        if (eventInstance != null)
        {
            eventInstance.start();
            eventInstance.release();
        }

        return eventInstance;
    }
}
