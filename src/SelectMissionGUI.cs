using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The missions in a row, the chosen one's name, text and found dogtags, and play. The highest open
/// mission is chosen at first.
/// </summary>
public class SelectMissionGUI : GUIMenu
{
	// Here add your elements - buttons/labels etc
    public UIButton btn_play;
    public UIButton btn_back;
    public UIButton btn_buy;

    public SpriteText lbl_title;
    public SpriteText lbl_mission_name;
    public SpriteText lbl_mission_desc;
    public SpriteText lbl_play;
    public SpriteText lbl_back;
    public SpriteText lbl_buy;

    //PREFABS
    public SelectMissionItemGUI p_SelectMissionItemGUI;
    public DogTagGUI p_DogTagGUI;

    // INSTANCES
    private List<SelectMissionItemGUI> items = new List<SelectMissionItemGUI>();
    private DogTagGUI dogTagGUI;
    private Mission selectedMission;

    public void Init()
    {
        InitLabels();
        InitButtons();
        InitItems();
        PositionThis();
        RefreshBuyButton();

        List<UIButton> buttons = new List<UIButton>();
        foreach (SelectMissionItemGUI item in items)
        {
            buttons.Add(item.btn_mission);
        }
        buttons.Add(btn_play);
        buttons.Add(btn_buy);
        buttons.Add(btn_back);
        InitOkButtons(buttons, OnBack);

        SetSelectedMissionItemGUI(items[Mathf.Min(User.ActLevel, items.Count) - 1]);
    }

    void InitLabels()
    {
        lbl_title.borderColor = Color.black;
        lbl_mission_name.borderColor = Color.black;
        lbl_mission_desc.borderColor = Color.black;
        lbl_play.borderColor = Color.black;
        lbl_back.borderColor = Color.black;
        lbl_buy.borderColor = Color.black;

        lbl_title.SetText(Localization.Localize("SELECTMISSION_title").ToUpper());
        lbl_play.SetText(Localization.Localize("BUTTON_play"));
        lbl_back.SetText(Localization.Localize("BUTTON_back"));
        lbl_buy.SetText(Localization.Localize("STARTGAME_remove_ads"));
    }

    void InitButtons()
    {
        btn_play.SetInputDelegate(OnBtn_Play_Input);
        btn_back.SetInputDelegate(OnBtn_Back_Input);
        btn_buy.SetInputDelegate(OnBtn_Buy_Input);
    }

    /// <summary>
    /// An item per mission, the tutorial left out.
    /// </summary>
    void InitItems()
    {
        foreach (Mission mission in Mission.missions)
        {
            if (mission.AppLevel != CGame.eApplicationLevel.game)
                continue;

            SelectMissionItemGUI item = Instantiate(p_SelectMissionItemGUI) as SelectMissionItemGUI;
            item.transform.parent = transform;
            item.Init(mission);
            items.Add(item);
        }

        dogTagGUI = Instantiate(p_DogTagGUI) as DogTagGUI;
        dogTagGUI.transform.parent = transform;
    }

	// Position This on Screen
    private void PositionThis()
    {
        // Items 200 apart in a row above the centre; play bottom right, buy bottom centre, back top
        // left.
        float width = GfxSettings.Instance().GetScreenWidth() / 2;
        float height = GfxSettings.Instance().GetScreenHeight() / 2;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].transform.localPosition = new Vector3(-400 + 200 * i, 150, -1);
        }
        lbl_title.transform.localPosition = new Vector3(0, height - 60, -1);
        lbl_mission_name.transform.localPosition = new Vector3(0, 20, -1);
        lbl_mission_desc.transform.localPosition = new Vector3(0, -40, -1);
        dogTagGUI.transform.localPosition = new Vector3(width - 170, -40, -10);
        btn_play.transform.localPosition = new Vector3(width - 100, -height + 100, -1);
        btn_buy.transform.localPosition = new Vector3(0, -height + 80, -1);
        btn_back.transform.localPosition = new Vector3(-width + 70, height - 70, -1);
    }

    /// <summary>
    /// The buy button shows while the free edition lacks the Huey purchase, which removes the ads.
    /// </summary>
    public void RefreshBuyButton()
    {
        btn_buy.gameObject.SetActive(CGame.IsFree && !User.HasIAP_Huey);
    }

    public void SetSelectedMissionItemGUI(SelectMissionItemGUI smig)
    {
        selectedMission = smig.mission;
        lbl_mission_name.SetText(selectedMission.Level + ". " + selectedMission.Name.ToUpper());
        lbl_mission_desc.SetText(selectedMission.Desc.ToUpper());
        dogTagGUI.Init(selectedMission, true);
    }

    void OnBtn_Play_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnPlay();
                break;
        }
    }

    void OnPlay()
    {
        SoundManager.Instance.PlayGUIStart();
        CGame.mission = selectedMission;
        CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.game);
    }

    void OnBtn_Back_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnBack();
                break;
        }
    }

    void OnBack()
    {
        SoundManager.Instance.PlayGUIBack();
        CGame.menuLayer.CloseSelectMissionGUI();
        CGame.menuLayer.ShowMainMenuGUI();
    }

    void OnBtn_Buy_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) // The press did not occur over the same ui control that the release occurred over.  Do not process the input.
                {
                    return;
                }
                OnBuy();
                break;
        }
    }

    void OnBuy()
    {
        SoundManager.Instance.PlayGUITap();
        PluginManager.iap.PurchaseProduct(eIAP.Huey);
    }
}
