using UnityEngine;

/// <summary>
/// One mission in the selection; disabled while the mission is above User.ActLevel.
/// </summary>
public class SelectMissionItemGUI : MonoBehaviour
{
	// Here add your elements - buttons/labels etc
    public UIButton btn_mission;
    public SpriteText lbl_level;

    public Mission mission;

    /// <summary>
    /// The button is named after the mission's level, btn_mission_3 for level 3.
    /// </summary>
    public void Init(Mission mission)
    {
        this.mission = mission;

        btn_mission.name = "btn_mission_" + mission.Level;
        btn_mission.SetInputDelegate(OnBtn_Mission_Input);
        btn_mission.SetControlState(mission.Level > User.ActLevel ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);

        lbl_level.borderColor = Color.black;
        lbl_level.SetText(mission.Level.ToString());
    }

    void OnBtn_Mission_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnMission();
                break;
        }
    }

    void OnMission()
    {
        SoundManager.Instance.PlayGUITap();
        CGame.menuLayer.SelectMissionGUI_SetSelectedMission(this);
    }
}
