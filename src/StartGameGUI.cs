/*
 * Runs the pre-mission screen, where the player picks a helicopter and a weapon, sees their stat
 * bars and the mission text, and can buy the second or third helicopter tier as an in-app
 * purchase. Init subscribes three purchase handlers, styles and fills the labels, wires the
 * buttons, may show unlock and control-hint popups, and ends with Refresh. Refresh recomputes each
 * row's visibility and button state from the User flags and the build type. Each select handler
 * checks the unlock and purchase flags, changes the game manager's helicopter or weapon, saves
 * User, then calls Refresh. Play and Back remove the purchase handlers before closing the screen.
 * A successful purchase refreshes at once and twice more over about one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class StartGameGUI : GUIMenu
{
	public UIButton btn_play;
	public UIButton btn_back;
	public SpriteText lbl_back;
	public SpriteText lbl_copter_name;
	public SpriteText lbl_copter_slots_title;
	public SpriteText lbl_copter_handling_title;
	public SpriteText lbl_copter_health_title;
	
	public SpriteText lbl_weapon_name;
	public SpriteText lbl_weapon_firerate_title;
	public SpriteText lbl_weapon_damage_title;
	public SpriteText lbl_weapon_accuracy_title;
	
	public UIButton btn_heli_1;
	public UIButton btn_heli_2;
	public UIButton btn_heli_3;
	public UIButton btn_heli_1_equip;
	public UIButton btn_heli_2_equip;
	public UIButton btn_heli_3_equip;
	public UIButton btn_heli_2_get_now;
	public UIButton btn_heli_3_get_now;
	public UIButton btn_weapon_1;
	public UIButton btn_weapon_2;
	public UIButton btn_weapon_3;
	public UIButton btn_weapon_1_equip;
	public UIButton btn_weapon_2_equip;
	public UIButton btn_weapon_3_equip;
	public UIButton btn_weapon_2_get_now;
	public UIButton btn_weapon_3_get_now;
	public SpriteText lbl_heli_1_level;
	public SpriteText lbl_heli_2_level;
	public SpriteText lbl_heli_3_level;
	public SpriteText lbl_heli_2_getnow;
	public SpriteText lbl_heli_3_getnow;
	public SpriteText lbl_weapon_1_level;
	public SpriteText lbl_weapon_2_level;
	public SpriteText lbl_weapon_3_level;
	public SpriteText lbl_weapon_2_getnow;
	public SpriteText lbl_weapon_3_getnow;
	public UIProgressBar pb_copter_slots;
	public UIProgressBar pb_copter_handling;
	public UIProgressBar pb_copter_health;
	public UIProgressBar pb_weapon_firerate;
	public UIProgressBar pb_weapon_damage;
	public UIProgressBar pb_weapon_accuracy;
	
	public SpriteText lbl_mission_name;
	public SpriteText lbl_mission_desc;
	
	/// <summary>
	/// Handle of the running RefreshAfterBuy coroutine. It is kept so that a later purchase success
	/// can stop the earlier timer before starting a new one. It stays null until the first success.
	/// </summary>
	private Coroutine refreshAfterBuy;
	
	/// <summary>
	/// Call once when the screen opens. The three handlers are added before anything else, so
	/// purchase results that arrive while the screen is up call Refresh. OnPlay and OnBack remove
	/// the same three handlers. Because these are C# events, an Init that is not followed by one of
	/// them leaves the handlers attached, and a second Init adds them a second time.
	/// </summary>
	public void Init() 
	{ 
		PluginManager.iap.OnPurchaseSuccess += purchaseSuccess;
		PluginManager.iap.OnPurchaseFailed += purchaseFailed;
		PluginManager.iap.OnPurchaseCancelled += purchaseCancel;
		
		InitLabels();
		InitButtons();
		PositionThis();
		
		// Looks up whatever unlocks at the level just finished, ActLevel-1. For example, with
		// ActLevel 5, a helicopter or weapon whose unlock level is 4 gets a popup if the user now
		// has it unlocked. Both popups can be queued in the same call.
		if (User.IsJustLevelUp) 
		{
			HelicopterInfo h_info = HelicopterInfo.GetHelicopterInfoByUnlockLevel(User.ActLevel-1);
			if (h_info!=null)
				if (User.IsHelicopterUnlocked(h_info.Type)) 
				{
					CGame.popupLayer.ShowUnlockPopupGUI(Localization.Localize("UNLOCKPOPUP_heli_title"), h_info, null);
				}
			
			WeaponInfo w_info = WeaponInfo.GetWeaponInfoByUnlockLevel(User.ActLevel-1);
			if (w_info!=null)
				if (User.IsWeaponUnlocked(w_info.Type)) 
				{
					CGame.popupLayer.ShowUnlockPopupGUI(Localization.Localize("UNLOCKPOPUP_weapon_title"), null, w_info);
				}
			
			// Clearing and saving the flag makes the unlock popups appear only once per level-up,
			// even if this screen is opened again.
			User.IsJustLevelUp = false;
			User.Save();
		}
		
		// Collects all eighteen interactive buttons, play and back included, and hands them to the
		// base class's InitOkButtons with a null second argument.
		List<UIButton> ok_buttons = new List<UIButton>();
		ok_buttons.Add(btn_play);
		ok_buttons.Add(btn_heli_1);
		ok_buttons.Add(btn_heli_1_equip);
		ok_buttons.Add(btn_heli_2);
		ok_buttons.Add(btn_heli_2_equip);
		ok_buttons.Add(btn_heli_2_get_now);
		ok_buttons.Add(btn_heli_3);
		ok_buttons.Add(btn_heli_3_equip);
		ok_buttons.Add(btn_heli_3_get_now);
		
		ok_buttons.Add(btn_back);
		ok_buttons.Add(btn_weapon_1);
		ok_buttons.Add(btn_weapon_1_equip);
		ok_buttons.Add(btn_weapon_2);
		ok_buttons.Add(btn_weapon_2_equip);
		ok_buttons.Add(btn_weapon_2_get_now);
		ok_buttons.Add(btn_weapon_3);
		ok_buttons.Add(btn_weapon_3_equip);
		ok_buttons.Add(btn_weapon_3_get_now);
		
		InitOkButtons(ok_buttons, null);
		
		// The control hint shows only on mission level 2 and only once. The flag is set and saved
		// before the popup opens, so a later open of this screen skips it.
		if (CGame.gameManager.mission.Level==2 && !User.ControlHintShowed) 
		{
			User.ControlHintShowed = true;
			User.Save();
			CGame.popupLayer.ShowControlHintGUI();
		}
		
		// Refresh runs last. InitLabels sets only the label text, while Refresh decides which
		// labels and buttons are active and fills the stat bars.
		Refresh();
	}
	
	/// <summary>
	/// Sets outline colours and sizes, then the text. Level and get-now labels get a light green
	/// border, and most of them get width 1. Titles and names get black. For the two paid rows, the
	/// text depends on the build type and the purchase flags, chosen by the four-way chains below.
	/// </summary>
	private void InitLabels() 
	{
		lbl_back.borderColor = Color.black;
		
		lbl_copter_handling_title.borderColor = Color.black;
		lbl_copter_health_title.borderColor = Color.black;
		lbl_copter_name.borderColor = Color.black;
		lbl_copter_slots_title.borderColor = Color.black;
		
		lbl_heli_1_level.borderSize = 1;
		lbl_heli_2_level.borderSize = 1;
		lbl_heli_3_level.borderSize = 1;
		lbl_heli_3_getnow.borderSize = 1;
		lbl_heli_1_level.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_heli_2_level.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_heli_3_level.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_heli_3_getnow.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_heli_2_getnow.borderColor = new Color(0.7f,1.0f,0.7f);
		
		lbl_mission_desc.borderColor = Color.black;
		lbl_mission_name.borderColor = Color.black;
		
		lbl_weapon_1_level.borderSize = 1;
		lbl_weapon_2_level.borderSize = 1;
		lbl_weapon_3_level.borderSize = 1;
		lbl_weapon_3_getnow.borderSize = 1;
		lbl_weapon_1_level.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_weapon_2_level.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_weapon_3_level.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_weapon_3_getnow.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_weapon_2_getnow.borderColor = new Color(0.7f,1.0f,0.7f);
		lbl_weapon_accuracy_title.borderColor = Color.black;
		lbl_weapon_damage_title.borderColor = Color.black;
		lbl_weapon_firerate_title.borderColor = Color.black;
		lbl_weapon_name.borderColor = Color.black;
		
		
		lbl_back.SetText(Localization.Localize("BUTTON_back"));
		lbl_copter_slots_title.SetText(Localization.Localize("STARTGAME_heli_title_1"));
		lbl_copter_handling_title.SetText(Localization.Localize("STARTGAME_heli_title_2"));
		lbl_copter_health_title.SetText(Localization.Localize("STARTGAME_heli_title_3"));
		
		lbl_weapon_firerate_title.SetText(Localization.Localize("STARTGAME_weapon_title_1"));
		lbl_weapon_damage_title.SetText(Localization.Localize("STARTGAME_weapon_title_2"));
		lbl_weapon_accuracy_title.SetText(Localization.Localize("STARTGAME_weapon_title_3"));
		
		lbl_heli_1_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Scout).UnlockLevel));
		lbl_heli_2_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Huey).UnlockLevel));
		lbl_heli_3_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Chinook).UnlockLevel));
		// Four cases for the Huey row's text, and each one overwrites the unlock-level text set
		// just above. Unlocked and bought in the free build leaves both labels empty. The non-free
		// build shows the unlock level. Unlocked but not bought in the free build shows the
		// get-now prompt plus the remove-ads line. Any other case, a locked Huey in the free
		// build, shows the unlock level.
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey) && CGame.IsFree && User.HasIAP_Huey)
		{
			lbl_heli_2_level.SetText(string.Empty);
			lbl_heli_2_getnow.SetText(string.Empty);
		}
		else if (!CGame.IsFree)
		{
			lbl_heli_2_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Huey).UnlockLevel));
			lbl_heli_2_getnow.SetText(string.Empty);
		}
		else if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey) && CGame.IsFree && !User.HasIAP_Huey)
		{
			lbl_heli_2_getnow.SetText(Localization.Localize("STARTGAME_getnow"));
			lbl_heli_2_level.SetText(Localization.Localize("STARTGAME_remove_ads"));
		}
		else 
		{
			lbl_heli_2_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Huey).UnlockLevel));
			lbl_heli_2_getnow.SetText(string.Empty);
		}
		
		// Same four cases for the Chinook row, keyed on HasIAP_Chinook.
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook) && CGame.IsFree && User.HasIAP_Chinook)
		{
			lbl_heli_3_level.SetText(string.Empty);
			lbl_heli_3_getnow.SetText(string.Empty);
		}
		else if (!CGame.IsFree)
		{
			lbl_heli_3_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Chinook).UnlockLevel));
			lbl_heli_3_getnow.SetText(string.Empty);
		}
		else if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook) && CGame.IsFree && !User.HasIAP_Chinook)
		{
			lbl_heli_3_getnow.SetText(Localization.Localize("STARTGAME_getnow"));
			lbl_heli_3_level.SetText(Localization.Localize("STARTGAME_remove_ads"));
		}
		else 
		{
			lbl_heli_3_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), HelicopterInfo.GetHelicopterInfo(HelicopterInfo.eType.Chinook).UnlockLevel));
			lbl_heli_3_getnow.SetText(string.Empty);
		}
		
		lbl_weapon_1_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), WeaponInfo.GetWeaponInfo(WeaponInfo.eType.M60).UnlockLevel));
		lbl_weapon_2_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), WeaponInfo.GetWeaponInfo(WeaponInfo.eType.Minigun).UnlockLevel));
		// The Minigun row checks the Minigun's own unlock together with the Huey purchase flag.
		// Buying the Huey product is therefore what clears this row's prompt.
		if (User.IsWeaponUnlocked(WeaponInfo.eType.Minigun) && CGame.IsFree && User.HasIAP_Huey)
		{
			lbl_weapon_2_level.SetText(string.Empty);
			lbl_weapon_2_getnow.SetText(string.Empty);
		}	
		else if (!CGame.IsFree)
		{
			lbl_weapon_2_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), WeaponInfo.GetWeaponInfo(WeaponInfo.eType.Minigun).UnlockLevel));
			lbl_weapon_2_getnow.SetText(string.Empty);
		}
		else if (User.IsWeaponUnlocked(WeaponInfo.eType.Minigun) && CGame.IsFree && !User.HasIAP_Huey)
		{
			lbl_weapon_2_level.SetText(Localization.Localize("STARTGAME_remove_ads"));
			lbl_weapon_2_getnow.SetText(Localization.Localize("STARTGAME_getnow"));
		}
		else 
		{
			lbl_weapon_2_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), WeaponInfo.GetWeaponInfo(WeaponInfo.eType.Minigun).UnlockLevel));
			lbl_weapon_2_getnow.SetText(string.Empty);
		}
		
		// The Rocket row checks its own unlock together with the Chinook purchase flag.
		if (User.IsWeaponUnlocked(WeaponInfo.eType.Rocket) && CGame.IsFree && User.HasIAP_Chinook)
		{
			lbl_weapon_3_level.SetText(string.Empty);
			lbl_weapon_3_getnow.SetText(string.Empty);
		}
		else if (!CGame.IsFree)
		{
			lbl_weapon_3_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), WeaponInfo.GetWeaponInfo(WeaponInfo.eType.Rocket).UnlockLevel));
			lbl_weapon_3_getnow.SetText(string.Empty);
		}
		else if (User.IsWeaponUnlocked(WeaponInfo.eType.Rocket) && CGame.IsFree && !User.HasIAP_Chinook)
		{
			lbl_weapon_3_level.SetText(Localization.Localize("STARTGAME_remove_ads"));
			lbl_weapon_3_getnow.SetText(Localization.Localize("STARTGAME_getnow"));
		}
		else 
		{
			lbl_weapon_3_level.SetText(string.Format(Localization.Localize("STARTGAME_mission_level"), WeaponInfo.GetWeaponInfo(WeaponInfo.eType.Rocket).UnlockLevel));
			lbl_weapon_3_getnow.SetText(string.Empty);
		}
			
		
		// The title reads as number, dot, space, then the upper-cased mission name; level 3 gives
		// "3. " followed by the name in capitals. The description is upper-cased as well.
		lbl_mission_name.SetText(CGame.gameManager.mission.Level + ". " + CGame.gameManager.mission.Name.ToUpper());
		lbl_mission_desc.SetText(CGame.gameManager.mission.Desc.ToUpper());
	}
	
	/// <summary>
	/// The plain button and the equip button of a row share one handler, so tapping either one
	/// selects that item. Both get-now buttons of a tier share one purchase handler: tier two buys
	/// the Huey product and tier three buys the Chinook product.
	/// </summary>
	private void InitButtons() 
	{
		btn_play.SetInputDelegate(OnBtn_Play_Input);
		btn_back.SetInputDelegate(OnBtn_Back_Input);
		btn_heli_1.SetInputDelegate(OnBtn_Copter1_Input);
		btn_heli_2.SetInputDelegate(OnBtn_Copter2_Input);
		btn_heli_3.SetInputDelegate(OnBtn_Copter3_Input);
		btn_heli_1_equip.SetInputDelegate(OnBtn_Copter1_Input);
		btn_heli_2_equip.SetInputDelegate(OnBtn_Copter2_Input);
		btn_heli_3_equip.SetInputDelegate(OnBtn_Copter3_Input);
		btn_heli_2_get_now.SetInputDelegate(OnBtn_IAP_Input);
		btn_heli_3_get_now.SetInputDelegate(OnBtn_IAP_Input2);
		btn_weapon_1.SetInputDelegate(OnBtn_Weapon1_Input);
		btn_weapon_2.SetInputDelegate(OnBtn_Weapon2_Input);
		btn_weapon_3.SetInputDelegate(OnBtn_Weapon3_Input);
		btn_weapon_1_equip.SetInputDelegate(OnBtn_Weapon1_Input);
		btn_weapon_2_equip.SetInputDelegate(OnBtn_Weapon2_Input);
		btn_weapon_3_equip.SetInputDelegate(OnBtn_Weapon3_Input);
		btn_weapon_2_get_now.SetInputDelegate(OnBtn_IAP_Input);
		btn_weapon_3_get_now.SetInputDelegate(OnBtn_IAP_Input2);
	}
	
	/// <summary>
	/// Rebuilds everything that depends on the current choice and the User flags. It is called from
	/// Init, after each selection, and on every purchase result. Each stat bar divides by a fixed
	/// maximum: fire rate 1.5 gives 1.5/3 = 0.5, damage 125 gives 125/250 = 0.5, and 5 slots give
	/// 5/10 = 0.5. The helicopter is read with no null check, so the game manager must already hold
	/// one when Refresh runs.
	/// </summary>
	public void Refresh() 
	{
		lbl_copter_name.SetText("" + CGame.gameManager.helicopter.Info.Name.ToUpper());
		// With no weapon chosen, the name shows a select prompt and all three weapon bars drop to
		// zero.
		if (CGame.gameManager.weapon!=null)
		{	
			lbl_weapon_name.SetText("" + CGame.gameManager.weapon.Info.Name.ToUpper());
			pb_weapon_firerate.Value = CGame.gameManager.weapon.Info.FireRate/3.0f;
			pb_weapon_damage.Value = CGame.gameManager.weapon.Info.Damage/250.0f;
			pb_weapon_accuracy.Value = CGame.gameManager.weapon.Info.Accuracy/3.0f;
		}
		else 
		{
			lbl_weapon_name.SetText(Localization.Localize("STARTGAME_select_weapon"));
			pb_weapon_firerate.Value = 0.0f;
			pb_weapon_damage.Value = 0.0f;
			pb_weapon_accuracy.Value = 0.0f;
		}
		
		pb_copter_handling.Value = CGame.gameManager.helicopter.Info.Handling/3.0f;
		pb_copter_slots.Value = CGame.gameManager.helicopter.Info.Slots/10.0f;
		pb_copter_health.Value = CGame.gameManager.helicopter.Info.Health/3.0f;
		
		// Each paid row has three states. Owned in the free build: the level label is hidden, and
		// either the select button or the equip button shows, depending on whether this is the
		// active helicopter. Unlocked but not bought in the free build: only the get-now button
		// and its label show. Any other case: the level label shows and the select button stays
		// visible but disabled.
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey) && CGame.IsFree && User.HasIAP_Huey){
			lbl_heli_2_level.gameObject.SetActive(false);
			btn_heli_2.gameObject.SetActive(User.ActHelicopterType != HelicopterInfo.eType.Huey);
			btn_heli_2_equip.gameObject.SetActive(User.ActHelicopterType == HelicopterInfo.eType.Huey);
			btn_heli_2.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn_heli_2_get_now.gameObject.SetActive(false);
			lbl_heli_2_getnow.gameObject.SetActive(false);
		}
		else if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey) && CGame.IsFree && !User.HasIAP_Huey)
		{
			lbl_heli_2_level.gameObject.SetActive(false);
			btn_heli_2.gameObject.SetActive(false);
			btn_heli_2_equip.gameObject.SetActive(false);
			btn_heli_2.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn_heli_2_get_now.gameObject.SetActive(true);
			lbl_heli_2_getnow.gameObject.SetActive(true);
		}
		else 
		{
			lbl_heli_2_level.gameObject.SetActive(true);
			btn_heli_2.gameObject.SetActive(true);
			btn_heli_2_equip.gameObject.SetActive(false);
			btn_heli_2.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			btn_heli_2_get_now.gameObject.SetActive(false);
			lbl_heli_2_getnow.gameObject.SetActive(false);
		}
		
		// Chinook row, with the same three states keyed on HasIAP_Chinook.
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook) && CGame.IsFree && User.HasIAP_Chinook)
		{
			lbl_heli_3_level.gameObject.SetActive(false);
			btn_heli_3.gameObject.SetActive(User.ActHelicopterType != HelicopterInfo.eType.Chinook);
			btn_heli_3_equip.gameObject.SetActive(User.ActHelicopterType == HelicopterInfo.eType.Chinook);
			btn_heli_3.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn_heli_3_get_now.gameObject.SetActive(false);
			lbl_heli_3_getnow.gameObject.SetActive(false);
		}
		else if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook) && CGame.IsFree && !User.HasIAP_Chinook)
		{
			lbl_heli_3_level.gameObject.SetActive(false);
			btn_heli_3.gameObject.SetActive(false);
			btn_heli_3_equip.gameObject.SetActive(false);
			btn_heli_3.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn_heli_3_get_now.gameObject.SetActive(true);
			lbl_heli_3_getnow.gameObject.SetActive(true);
		}
		else 
		{
			lbl_heli_3_level.gameObject.SetActive(true);
			btn_heli_3.gameObject.SetActive(true);
			btn_heli_3_equip.gameObject.SetActive(false);
			btn_heli_3.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			btn_heli_3_get_now.gameObject.SetActive(false);
			lbl_heli_3_getnow.gameObject.SetActive(false);
		}
		
		// The Minigun row's visibility is keyed on the Huey helicopter's unlock and purchase, not
		// on the Minigun's unlock. Only the select/equip swap looks at the active weapon.
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey) && CGame.IsFree && User.HasIAP_Huey){
			lbl_weapon_2_level.gameObject.SetActive(false);
			btn_weapon_2.gameObject.SetActive(User.ActWeaponType != WeaponInfo.eType.Minigun);
			btn_weapon_2_equip.gameObject.SetActive(User.ActWeaponType == WeaponInfo.eType.Minigun);
			btn_weapon_2.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn_weapon_2_get_now.gameObject.SetActive(false);
			lbl_weapon_2_getnow.gameObject.SetActive(false);
		}
		else if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey) && CGame.IsFree && !User.HasIAP_Huey)
		{
			lbl_weapon_2_level.gameObject.SetActive(false);
			btn_weapon_2.gameObject.SetActive(false);
			btn_weapon_2_equip.gameObject.SetActive(false);
			btn_weapon_2.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn_weapon_2_get_now.gameObject.SetActive(true);
			lbl_weapon_2_getnow.gameObject.SetActive(true);
		}
		else 
		{
			lbl_weapon_2_level.gameObject.SetActive(true);
			btn_weapon_2.gameObject.SetActive(true);
			btn_weapon_2_equip.gameObject.SetActive(false);
			btn_weapon_2.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			btn_weapon_2_get_now.gameObject.SetActive(false);
			lbl_weapon_2_getnow.gameObject.SetActive(false);
		}
		
		// The Rocket row is keyed the same way on the Chinook helicopter's unlock and purchase,
		// with the swap on the active weapon.
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook) && CGame.IsFree && User.HasIAP_Chinook)
		{
			lbl_weapon_3_level.gameObject.SetActive(false);
			btn_weapon_3.gameObject.SetActive(User.ActWeaponType != WeaponInfo.eType.Rocket);
			btn_weapon_3_equip.gameObject.SetActive(User.ActWeaponType == WeaponInfo.eType.Rocket);
			btn_weapon_3.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn_weapon_3_get_now.gameObject.SetActive(false);
			lbl_weapon_3_getnow.gameObject.SetActive(false);
		}
		else if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook) && CGame.IsFree && !User.HasIAP_Chinook)
		{
			lbl_weapon_3_level.gameObject.SetActive(false);
			btn_weapon_3.gameObject.SetActive(false);
			btn_weapon_3_equip.gameObject.SetActive(false);
			btn_weapon_3.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn_weapon_3_get_now.gameObject.SetActive(true);
			lbl_weapon_3_getnow.gameObject.SetActive(true);
		}
		else 
		{
			lbl_weapon_3_level.gameObject.SetActive(true);
			btn_weapon_3.gameObject.SetActive(true);
			btn_weapon_3_equip.gameObject.SetActive(false);
			btn_weapon_3.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			btn_weapon_3_get_now.gameObject.SetActive(false);
			lbl_weapon_3_getnow.gameObject.SetActive(false);
		}
		
		//HELIS
		lbl_heli_1_level.gameObject.SetActive(!User.IsHelicopterUnlocked(HelicopterInfo.eType.Scout));
		// The Scout row has no purchase checks. Its level label shows only while the Scout is
		// locked, the select and equip buttons swap on whether it is active, and the select button
		// is disabled while locked.
		btn_heli_1.gameObject.SetActive(User.ActHelicopterType != HelicopterInfo.eType.Scout);
		btn_heli_1_equip.gameObject.SetActive(User.ActHelicopterType == HelicopterInfo.eType.Scout);
		btn_heli_1.SetControlState(User.IsHelicopterUnlocked(HelicopterInfo.eType.Scout)?UIButton.CONTROL_STATE.NORMAL:UIButton.CONTROL_STATE.DISABLED);
		
		//WEAPONS
		lbl_weapon_1_level.gameObject.SetActive(!User.IsWeaponUnlocked(WeaponInfo.eType.M60));
		// The M60 row follows the same rules as the Scout row, based on the active weapon and the
		// M60 unlock.
		btn_weapon_1.gameObject.SetActive(User.ActWeaponType != WeaponInfo.eType.M60);
		btn_weapon_1_equip.gameObject.SetActive(User.ActWeaponType == WeaponInfo.eType.M60);
		btn_weapon_1.SetControlState(User.IsWeaponUnlocked(WeaponInfo.eType.M60)?UIButton.CONTROL_STATE.NORMAL:UIButton.CONTROL_STATE.DISABLED);
		// Logs two True/False values: whether the free build holds the Huey purchase, and whether
		// it holds the Chinook purchase.
		Debug.Log ("Refresh ButtonLayout "+(CGame.IsFree && User.HasIAP_Huey)+" "+(CGame.IsFree && User.HasIAP_Chinook));
	}
	
	private void ChangeCopter()
    {
    }
	
    private void ChangeWeapon()
    {
    }
	
	/// <summary>
	/// Places the back button 70 units in from the top-left corner, measured from the screen
	/// centre. On a 1024x768 screen the halves are 512 and 384, so the button lands at (-442, 314).
	/// </summary>
	private void PositionThis() 
	{
		float half_screen_width = GfxSettings.Instance().GetScreenWidth()/2.0f;
		float half_screen_height = GfxSettings.Instance().GetScreenHeight()/2.0f;
		btn_back.transform.localPosition = new Vector3(-half_screen_width+70, half_screen_height-70, -1);
	}
	
	/// <summary>
	/// RELEASE and TAP both trigger the action. The action runs only when the target button reports
	/// IsReleaseEnabled, and targetObj is cast to UIButton without a check. Every button handler
	/// below follows this same shape.
	/// </summary>
	private void OnBtn_Play_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
                OnPlay();
            break;
		}
	}
	
	/// <summary>
	/// Removing the purchase handlers first means a purchase result that arrives later no longer
	/// calls Refresh on this closed screen. After the start sound, the screen closes, and the HUD
	/// is shown unless GameManager.disableHUD is set. The state is set to in-progress before
	/// StartGame is called.
	/// </summary>
	private void OnPlay() 
	{
		PluginManager.iap.OnPurchaseSuccess -= purchaseSuccess;
		PluginManager.iap.OnPurchaseFailed -= purchaseFailed;
		PluginManager.iap.OnPurchaseCancelled -= purchaseCancel;

		SoundManager.Instance.PlayGUIStart();
		CGame.menuLayer.CloseStartGameGUI();
		CGame.gameManager.hud.gameObject.SetActive(!GameManager.disableHUD);
		CGame.gameManager.ChangeState(GameManager.eState.inprogress);
		CGame.gameManager.StartGame();
	}
	
	private void OnBtn_Back_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
        	    return;
        	OnBack();
			break;
		}
	}
	
	/// <summary>
	/// Removes the same handlers as OnPlay, then closes the screen and switches the application to
	/// the menu level instead of starting play.
	/// </summary>
	private void OnBack() 
	{
		exittimeout = 1;
		
        PluginManager.iap.OnPurchaseSuccess -= purchaseSuccess;
		PluginManager.iap.OnPurchaseFailed -= purchaseFailed;
		PluginManager.iap.OnPurchaseCancelled -= purchaseCancel;

		SoundManager.Instance.PlayGUIBack();
		CGame.menuLayer.CloseStartGameGUI();
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
	}
	
	private void OnBtn_Copter1_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                return;
        	OnCopter1();
			break;
		}
	}
	
	/// <summary>
	/// The Scout needs only its unlock, and a tap on a locked Scout does nothing. On success, the
	/// game manager's helicopter changes, the choice is saved to User, and Refresh swaps the select
	/// and equip buttons.
	/// </summary>
	private void OnCopter1() 
	{
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Scout))
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeHelicopter(HelicopterInfo.eType.Scout);
			User.ActHelicopterType = HelicopterInfo.eType.Scout;
			User.Save();
			Refresh();
			Debug.Log("oncopter1");
		}
	}
	
	private void OnBtn_Copter2_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                return;
        	OnCopter2();
			break;
		}
	}
	
	/// <summary>
	/// The Huey needs both its unlock and the Huey purchase flag, whatever the build type.
	/// Otherwise the tap only writes the log line.
	/// </summary>
	private void OnCopter2() 
	{
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey) && User.HasIAP_Huey)
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeHelicopter(HelicopterInfo.eType.Huey);
			User.ActHelicopterType = HelicopterInfo.eType.Huey;
			User.Save();
			Refresh();
		}
		Debug.Log("oncopter2");
	}
	
	private void OnBtn_Copter3_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                return;
        	OnCopter3();
			break;
		}
	}
	
	/// <summary>
	/// The Chinook needs both its unlock and the Chinook purchase flag. Otherwise the tap only
	/// writes the log line.
	/// </summary>
	private void OnCopter3() 
	{
		if (User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook) && User.HasIAP_Chinook)
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeHelicopter(HelicopterInfo.eType.Chinook);
			User.ActHelicopterType = HelicopterInfo.eType.Chinook;
			User.Save();
			Refresh();
		}
		Debug.Log("oncopter3");
	}
	
	private void OnBtn_Weapon1_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                return;
        	OnWeapon1();
			break;
		}
	}
	
	/// <summary>
	/// The M60 needs only its unlock. It changes the game manager's weapon, saves the choice, and
	/// refreshes.
	/// </summary>
	private void OnWeapon1() 
	{
		if (User.IsWeaponUnlocked(WeaponInfo.eType.M60))
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeWeapon(WeaponInfo.eType.M60);
			User.ActWeaponType = WeaponInfo.eType.M60;
			User.Save();
			Refresh();
		}
		Debug.Log("OnWeapon1");
	}
	
	private void OnBtn_Weapon2_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                return;
        	OnWeapon2();
			break;
		}
	}
	
	/// <summary>
	/// Selecting the Minigun also requires the Huey purchase flag, matching how Refresh shows this
	/// row.
	/// </summary>
	private void OnWeapon2() 
	{
		if (User.IsWeaponUnlocked(WeaponInfo.eType.Minigun) && User.HasIAP_Huey)
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeWeapon(WeaponInfo.eType.Minigun);
			User.ActWeaponType = WeaponInfo.eType.Minigun;
			User.Save();
			Refresh();
		}
		Debug.Log("OnWeapon2");
	}
	
	private void OnBtn_Weapon3_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                return;
        	OnWeapon3();
			break;
		}
	}
	
	/// <summary>
	/// Selecting the Rocket also requires the Chinook purchase flag.
	/// </summary>
	private void OnWeapon3() 
	{
		if (User.IsWeaponUnlocked(WeaponInfo.eType.Rocket) && User.HasIAP_Chinook)
		{
			SoundManager.Instance.PlayGUITap();
			CGame.gameManager.ChangeWeapon(WeaponInfo.eType.Rocket);
			User.ActWeaponType = WeaponInfo.eType.Rocket;
			User.Save();
			Refresh();
		}
		Debug.Log("OnWeapon3");
	}
	
	/// <summary>
	/// Shared by the two tier-two get-now buttons, the Huey one and the Minigun one.
	/// </summary>
	private void OnBtn_IAP_Input(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                return;
        	OnIAP();
			break;
		}
	}
	
	/// <summary>
	/// Shared by the two tier-three get-now buttons, the Chinook one and the Rocket one.
	/// </summary>
	private void OnBtn_IAP_Input2(ref POINTER_INFO ptr) 
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:		
			if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                return;
        	OnIAP2();
			break;
		}
	}
	
	/// <summary>
	/// Starts a purchase of the Huey product. The result arrives later through the events
	/// subscribed in Init, not as a return value, so nothing here changes the User flags or the
	/// layout.
	/// </summary>
	private void OnIAP() 
	{
		PluginManager.iap.PurchaseProduct(eIAP.Huey);
		Debug.Log("OnIAP");
	}
	
	private void OnIAP2() 
	{
		PluginManager.iap.PurchaseProduct(eIAP.Chinook);
		Debug.Log("OnIAP2");
	}
	
	/// <summary>
	/// Refreshes at once, then restarts the delayed refresh. Stopping the earlier coroutine first
	/// means two quick successes leave only one timer running.
	/// </summary>
	public void purchaseSuccess(eIAP p){
		Debug.Log("purchase successful"+p.ToString());
		Refresh();
		if (refreshAfterBuy != null)
			StopCoroutine (refreshAfterBuy);
		refreshAfterBuy = StartCoroutine (RefreshAfterBuy());
	}
	/// <summary>
	/// Failure and cancel each refresh once and start no delayed refresh. The string s carries the
	/// failure text, used only in the log.
	/// </summary>
	public void purchaseFailed(eIAP p, string s){
		Debug.Log("purchase failed: "+p.ToString()+" "+s);
		Refresh();
	}
	public void purchaseCancel(eIAP p){
		Debug.Log("purchase canceled"+p.ToString());	
		Refresh();	
	}
	
	/// <summary>
	/// Counts one second down in unscaled time, so Time.timeScale does not affect it, and refreshes
	/// at the halfway point and again at the end. With 0.3 s frames, i goes 0.7 then 0.4, so the
	/// first Refresh comes after two frames; it then goes 0.1 then -0.2, so the second comes two
	/// frames later.
	/// </summary>
	IEnumerator RefreshAfterBuy()
	{
		float i = 1;
		while (i > 0.5f)
		{
			i -= Time.unscaledDeltaTime;
			yield return null;
		}
		Refresh();
		while (i > 0)
		{
			i -= Time.unscaledDeltaTime;
			yield return null;
		}
		Refresh();
	}
}
