/*
 * Runs a shop popup with unit, weapon and skill tabs, whose selected tab is stored in
 * GameDataManager.SHOP_TYPE (0 unit, 1 weapon, 2 skill). PopupSkillSetting and PopupWeaponSetting
 * each activate one of two panels. They fill it with current and next-level stats and choose which
 * buy, upgrade or MAX button shows. The click handlers read the price back from the panel's gold
 * label, deduct it, call the stored onComplete callback and rebuild the same panel, so a setting
 * method must run before its buttons are used. Character popups are handed to CharUpgrade, and the
 * GameDataManager flag bWeaponUpgrade (1 to 4) drives dark overlays and a free weapon upgrade. The
 * class also wires scene buttons for game start, PvP and dragon ranking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TapjoyUnity;
/// <summary>
/// Derives from MonoSingleton, so other code can reach the single instance the same way this class
/// reaches GameDataManager through MonoSingleton&lt;...&gt;.inst.
/// </summary>
public class SHOP_MainPopupManager : MonoSingleton<SHOP_MainPopupManager> {
	#region Fields (111) 

	/// <summary>
	/// Root of the skill panel; PopupSkillSetting activates it and deactivates go_Weapon, and
	/// PopupWeaponSetting does the reverse, so only one panel shows at a time.
	/// </summary>
	public GameObject go_SKILL;
	public GameObject go_Weapon;
	
	// Weapon ------------------------------------------------------
	public UILabel Label_title;
	public GameObject tLevel;
	public UILabel Label_CurLevel;
	public UILabel Label_NextLevel;
	public GameObject tDamage;
	public UILabel Label_CurDamage;
	public UILabel Label_NextDamage;
	public GameObject tAtk;
	public UILabel Label_CurAtk;
	public UILabel Label_NextAtk;
	public GameObject tShot;
	public UILabel Label_CurShot;
	public UILabel Label_NextShot;
	public GameObject tHeal;
	public UILabel Label_CurHeal;
	public UILabel Label_NextHeal;
	public GameObject tHP;
	public UILabel Label_CurHP;
	public UILabel Label_NextHP;
	public GameObject tEffTime;
	public UILabel Label_CurEffTime;
	public UILabel Label_NextEffTime;
	public GameObject tHitCount;
	public UILabel Label_CurHitCount;
	public UILabel Label_NextHitCount;
	public GameObject tCooldown;
	public UILabel Label_CurCOOLDOWN;
	public UILabel Label_NextCOOLDOWN;
	public GameObject tTypeInfo;
	public UILabel Label_TypeInfo;
	/// <summary>
	/// Holds the displayed price, and the weapon and character handlers parse it back with
	/// int.Parse, so it must hold digits whenever a paid buy or upgrade button can be clicked.
	/// </summary>
	public UILabel Label_ValueGold;
	public UIGrid Grid_PositionSet;
	public UISprite Icon;
	/// <summary>
	/// Its children are deactivated on exit and on each weapon setup, and the object itself is
	/// hidden by both setting methods.
	/// </summary>
	public GameObject SpineData;
	public GameObject Equit;
	public UILabel Label_Info;
	public UIEventListener Btn_EXIT;
	public UIEventListener Btn_UPGRADE;
	/// <summary>
	/// Optional free-upgrade button, shown only while bWeaponUpgrade is 1 or 2 in
	/// PopupWeaponSetting and hidden in every other path.
	/// </summary>
	public GameObject Btn_Upgrade_Free;
	public UIEventListener Btn_BUY;
	public UIEventListener Btn_MAX;
	
	// Skill -------------------------------------------------------
	public UILabel Label_titleS;
	public GameObject tLevelS;
	public UILabel Label_CurLevelS;
	public UILabel Label_NextLevelS;
	public GameObject tDamageS;
	public UILabel Label_CurDamageS;
	public UILabel Label_NextDamageS;
	public GameObject tAtkS;
	public UILabel Label_CurAtkS;
	public UILabel Label_NextAtkS;
	public GameObject tShotS;
	public UILabel Label_CurShotS;
	public UILabel Label_NextShotS;
	public GameObject tHealS;
	public UILabel Label_CurHealS;
	public UILabel Label_NextHealS;
	public GameObject tHPS;
	public UILabel Label_CurHPS;
	public UILabel Label_NextHPS;
	public GameObject tEffTimeS;
	public UILabel Label_CurEffTimeS;
	public UILabel Label_NextEffTimeS;
	public GameObject tHitCountS;
	public UILabel Label_CurHitCountS;
	public UILabel Label_NextHitCountS;
	public GameObject tCooldownS;
	public UILabel Label_CurCOOLDOWNS;
	public UILabel Label_NextCOOLDOWNS;
	public GameObject tTypeInfoS;
	/// <summary>
	/// Skill counterpart of Label_ValueGold; SkillBuyClicked and SkillUpgradeClicked parse this
	/// text as the price.
	/// </summary>
	public UILabel Label_ValueGoldS;
	public UIGrid Grid_PositionSetS;
	public UISprite IconS;
	public UISprite SkillSInfo;
	public GameObject EquitS;
	public UILabel Label_InfoS;
	public UIEventListener Btn_EXITS;
	public UIEventListener Btn_UPGRADES;
	public UIEventListener Btn_BUYS;
	public UIEventListener Btn_MAXS;
	
	/// <summary>
	/// Character key handed to CharacterStats in CharacterRefreshData and UpgradeClicked.
	/// </summary>
	string sType;
	
	/// <summary>
	/// Stats for the character's current level and the level after it, filled by
	/// CharacterRefreshData.
	/// </summary>
	CharData CurrentData;
	CharData NextData;
	
	SkillDataArr SkillCurrentData;        // 현재 스킬 정보
	SkillDataArr SkillNextData;           // 다음 스킬 정보
	WeaponDataArr WeaponCurrentData;      // 현재 무기 정보
	WeaponDataArr WeaponNextData;         // 다음 무기 정보
	
	/// <summary>
	/// Remembered by the setting methods so the buy and upgrade handlers can rebuild the same
	/// popup; the skill value minus 10 is used as an index into SkillDataStats.MaxLevel and
	/// Cross_SkillInfoManager.SetSkill.
	/// </summary>
	ePopupType eSkillType = ePopupType.SKILL_1;
	ePopupType eWeaponType = ePopupType.GUN_1;
	// ------------------------------------------------------------
	
	// ---------------------------------------
	// 팝업 애니메이티드 오브젝트
	public TweenColor tweenMainObject;
	// ---------------------------------------
	
	// 스킬 강화 구조체
	SkillStats curSkillStats;
	
	/// <summary>
	/// Callback given by the caller of a setting method, invoked after each successful purchase;
	/// WeaponBuyClicked may swap it for the weapon state's Upgraded method.
	/// </summary>
	System.Action onComplete;
	
	/// <summary>
	/// Shared popup opened by the three reset buttons, each passing its own category key to
	/// ShowPopup.
	/// </summary>
	public Cross_InitManager InitPopup;

	public UIEventListener btnSkills_Init;
	public UIEventListener btnUnits_Init;
	public UIEventListener btnWeapons_Init;
	
	public CHAR_MainPopupManager CharUpgrade;
	public UIToggle toggleUnit;
	public UIToggle toggleWeapon;
	public UIToggle toggleSkill;
	
	public GameObject goPVP;
	public GameObject goRank;
	public GameObject goReward;
	public GameObject goNick;
	
	public GameObject goDragonRank;
	public GameObject goDragonReward;
	
	public UIEventListener btn_Dragon;
	
	/// <summary>
	/// Optional dark overlays; Start and CheckToggle show one depending on bWeaponUpgrade, and
	/// opening a character or weapon popup hides it again.
	/// </summary>
	public GameObject BlackBg_Weapon;
	public GameObject BlackBg_Unit;
	public GameObject BlackBg_Zach;
	
	public UIEventListener btn_Pvp;
	
	/// <summary>
	/// Particle effects activated and played after a successful skill or weapon purchase.
	/// </summary>
	public ParticleSystem ps_SkillEffect;
	public ParticleSystem ps_WeaponEffect;
	
	public UIEventListener Btn_Start;

	#endregion Fields 
	public void ToggleUnit()
	{
		// NGUI raises onChange both when a toggle turns on and when it turns off, so only the
		// toggle turning on changes the layout and SHOP_TYPE.
		Debug.Log("ToggleUnitValue : " + toggleUnit.value);
		if(toggleUnit.value){
			Debug.Log("Unit ON1");
			// The click sound is skipped while the loading overlay is active, which covers toggles
			// changed by code during scene setup.
			if(false==MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
				MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			// In the SHOP scene the unit tab sits at 220, the weapon tab at 40 and the skill tab
			// at -60; in any other scene the three are stacked at 220, 120 and 20.
			if(Application.loadedLevelName == "SHOP"){
				toggleUnit.transform.localPosition = new Vector3(0, 220, 0);
				toggleWeapon.transform.localPosition = new Vector3(0, 40, 0);
				toggleSkill.transform.localPosition = new Vector3(0, -60, 0);
			}else{
				toggleUnit.transform.localPosition = new Vector3(0, 220, 0);
				toggleWeapon.transform.localPosition = new Vector3(0, 120, 0);
				toggleSkill.transform.localPosition = new Vector3(0, 20, 0);
			}
			// SHOP_TYPE is what Start and CheckToggle read to reselect this tab later.
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 0;
		}
	}
	
	public void ToggleSkill()
	{
		Debug.Log("toggleSkill.value : " + toggleSkill.value);
		if(toggleSkill.value){
			Debug.Log("Unit ON2");
			if(false==MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
				MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			// Both branches give the same positions, so with the skill tab on the layout is 220,
			// 120, 20 in every scene.
			if(Application.loadedLevelName == "SHOP"){
				toggleUnit.transform.localPosition = new Vector3(0, 220, 0);
				toggleWeapon.transform.localPosition = new Vector3(0, 120, 0);
				toggleSkill.transform.localPosition = new Vector3(0, 20, 0);
			}else{
				toggleUnit.transform.localPosition = new Vector3(0, 220, 0);
				toggleWeapon.transform.localPosition = new Vector3(0, 120, 0);
				toggleSkill.transform.localPosition = new Vector3(0, 20, 0);
			}
			
			// Value 2 selects the skill tab in Start and CheckToggle.
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 2;
		}
	}
	
	public void ToggleWeapon()
	{
		Debug.Log("ToggleWeapon.Value : " + toggleWeapon.value);
		if(toggleWeapon.value){
			Debug.Log("Unit ON3");
			if(false==MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
				MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			// With the weapon tab on in the SHOP scene, the weapon tab moves to 120 while the
			// skill tab stays at -60.
			if(Application.loadedLevelName == "SHOP"){
				toggleUnit.transform.localPosition = new Vector3(0, 220, 0);
				toggleWeapon.transform.localPosition = new Vector3(0, 120, 0);
				toggleSkill.transform.localPosition = new Vector3(0, -60, 0);
			}else{
				toggleUnit.transform.localPosition = new Vector3(0, 220, 0);
				toggleWeapon.transform.localPosition = new Vector3(0, 120, 0);
				toggleSkill.transform.localPosition = new Vector3(0, 20, 0);
			}
			
			// Value 1 selects the weapon tab and is also the tab under which bWeaponUpgrade 1 or 2
			// shows the weapon overlay.
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 1;
		}
	}
	
	void Init()
	{
	}
	private void SkillInit(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		// The popup object is activated before ShowPopup so that it is live when it is configured;
		// UnitInit and WeaponInit follow the same order with the keys "UNITS" and "WEAPONS".
		InitPopup.gameObject.SetActive(true);
		InitPopup.ShowPopup("SKILLS");
	}
	
	private void UnitInit(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		InitPopup.gameObject.SetActive(true);
		InitPopup.ShowPopup("UNITS");
	}

	private void WeaponInit(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		InitPopup.gameObject.SetActive(true);
		InitPopup.ShowPopup("WEAPONS");
	}
	
	// Use this for initialization
	void Start () {
		// Only the SHOP scene reports a scene-start event through Tapjoy; the same component also
		// runs in other scenes, which is why several buttons below are null-checked.
		if(Application.loadedLevelName == "SHOP"){
			Tapjoy.TrackEvent("SCENE", "SHOP", "START");
		}
		// Handlers are assigned with '=' rather than added, so each button has exactly one onClick
		// handler.
		btnSkills_Init.onClick = SkillInit;
		btnUnits_Init.onClick = UnitInit;
		btnWeapons_Init.onClick = WeaponInit;
		
		// Start, PvP and dragon buttons are optional references; unassigned ones are skipped.
		if(Btn_Start != null)
			Btn_Start.onClick = GoGameStart;
		
		if(btn_Pvp != null)
			btn_Pvp.onClick = PvpPopupShow;
		
		if(btn_Dragon != null)
			btn_Dragon.onClick = DragonRankShow;
		
		Btn_EXIT.onClick = ExitButton;
		Btn_EXITS.onClick = ExitButton;
		
		
		// All overlays start hidden; the SHOP_TYPE checks below may show one again.
		if(BlackBg_Weapon != null)
			BlackBg_Weapon.SetActive(false);
		
		if(BlackBg_Unit != null)
			BlackBg_Unit.SetActive(false);
		
		if(BlackBg_Zach != null)
			BlackBg_Zach.SetActive(false);
		
		// The toggle handlers are registered before the values are set below, so any onChange
		// raised by those assignments reaches them and can reposition the tabs.
		EventDelegate.Add(toggleSkill.onChange, ToggleSkill);
		EventDelegate.Add(toggleWeapon.onChange, ToggleWeapon);
		EventDelegate.Add(toggleUnit.onChange, ToggleUnit);
		
		
		// Reselects the tab last stored in SHOP_TYPE; a value other than 0, 1 or 2 leaves the
		// toggles untouched.
		if(MonoSingleton<GameDataManager>.inst.SHOP_TYPE == 0){
			
			toggleWeapon.value = false;
			toggleSkill.value = false;
			toggleUnit.value = true;
			toggleUnit.Set(true);

			// On the unit tab, bWeaponUpgrade 3 shows BlackBg_Unit and 4 shows BlackBg_Zach.
			if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 3)
			{
				if(BlackBg_Unit != null)
					BlackBg_Unit.SetActive(true);
			}
			else if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 4)
			{
				if(BlackBg_Zach != null)
					BlackBg_Zach.SetActive(true);
			}
		}
		else if(MonoSingleton<GameDataManager>.inst.SHOP_TYPE == 1){
			toggleSkill.value = false;
			toggleUnit.value = false;
			toggleWeapon.value = true;
			toggleWeapon.Set(true);
		
			// On the weapon tab, bWeaponUpgrade 1 or 2 shows BlackBg_Weapon; PopupWeaponSetting
			// hides it again when the weapon popup opens.
			if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 1 || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 2)
			{
				if(BlackBg_Weapon != null)
					BlackBg_Weapon.SetActive(true);
			}
		}
		else if(MonoSingleton<GameDataManager>.inst.SHOP_TYPE == 2){
			toggleWeapon.value = false;
			toggleUnit.value=false;
			toggleSkill.value =true;
			toggleSkill.Set(true);
		}
		
		// These positions are applied last and override whatever a toggle handler set. Example:
		// SHOP_TYPE 1 in the SHOP scene makes ToggleWeapon place the weapon tab at 120, then these
		// lines move it to 40.
		if(Application.loadedLevelName == "SHOP"){
			toggleUnit.transform.localPosition = new Vector3(0, 220, 0);
			toggleWeapon.transform.localPosition = new Vector3(0, 40, 0);
			toggleSkill.transform.localPosition = new Vector3(0, -60, 0);
		}else{
			toggleUnit.transform.localPosition = new Vector3(0, 220, 0);
			toggleWeapon.transform.localPosition = new Vector3(0, 120, 0);
			toggleSkill.transform.localPosition = new Vector3(0, 20, 0);
		}
		
		// The free-upgrade button stays hidden until PopupWeaponSetting enters free-upgrade mode.
		if(Btn_Upgrade_Free != null)
			Btn_Upgrade_Free.SetActive(false);
	}
	
	/// <summary>
	/// Repeats the tab and overlay selection from Start without rewiring handlers or repositioning
	/// tabs, for use after SHOP_TYPE or bWeaponUpgrade change while the shop is open.
	/// </summary>
	public void CheckToggle()
	{
		if(MonoSingleton<GameDataManager>.inst.SHOP_TYPE == 0){
			
			toggleWeapon.value = false;
			toggleSkill.value = false;
			toggleUnit.value = true;
			toggleUnit.Set(true);
			
			if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 3)
			{
				if(BlackBg_Unit != null)
					BlackBg_Unit.SetActive(true);
			}
			else if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 4)
			{
				if(BlackBg_Zach != null)
					BlackBg_Zach.SetActive(true);
			}
		}
		else if(MonoSingleton<GameDataManager>.inst.SHOP_TYPE == 1){
			toggleSkill.value = false;
			toggleUnit.value = false;
			toggleWeapon.value = true;
			toggleWeapon.Set(true);
			
			if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 1 || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 2)
			{
				if(BlackBg_Weapon != null)
					BlackBg_Weapon.SetActive(true);
			}
		}
		else if(MonoSingleton<GameDataManager>.inst.SHOP_TYPE == 2){
			toggleWeapon.value = false;
			toggleUnit.value = false;
			toggleSkill.value = true;
			toggleSkill.Set(true);
		}
	}

	void OnDisable(){
		// Skill use info is saved each time this component is disabled.
		MonoSingleton<GameDataManager>.inst.Save_Skill_Use_Info();
	}
	
	public void ExitButton(GameObject go) {
        // Removes the back-button handler that the setting methods registered, so the device back
        // button no longer closes a popup that is already closing.
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackExitButton);

		for(int i=0; i<SpineData.transform.childCount; i++)
			SpineData.transform.GetChild(i).gameObject.SetActive(false); 
		
		// Playing the popup tween in reverse is what closes the popup; PopupSkillSetting and
		// PopupWeaponSetting play it forward to open.
		tweenMainObject.PlayReverse();
		
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
	}
	
	/// <summary>
	/// Same steps as ExitButton but without the GameObject parameter, so it fits the back-button
	/// delegate registered with BackButtonEventAdd and removes itself.
	/// </summary>
	public void BackExitButton() {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackExitButton);

		for(int i=0; i<SpineData.transform.childCount; i++)
			SpineData.transform.GetChild(i).gameObject.SetActive(false); 
		
		tweenMainObject.PlayReverse();
		
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
	}
	
	public void PopupCharacterSetting(ePopupType eType, string sCharacterName, System.Action complete)
	{
		// Hides the unit or Zach overlay that Start or CheckToggle may have shown for
		// bWeaponUpgrade 3 or 4, then hands the whole setup to CharUpgrade.
		if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 3)
		{
			if(BlackBg_Unit != null)
				BlackBg_Unit.SetActive(false);
		}
		else if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 4)
		{
			if(BlackBg_Zach != null)
				BlackBg_Zach.SetActive(false);
		}
		
		CharUpgrade.PopupCharacterSetting(eType, sCharacterName, complete);
	}
	
	private void CharacterRefreshData()
	{
		// All three buttons are hidden first; exactly one of Upgrade or MAX is shown again below.
		Btn_UPGRADE.gameObject.SetActive(false);
		Btn_BUY.gameObject.SetActive(false);
		Btn_MAX.gameObject.SetActive(false);
		
		// The stored level is zero-based: it is used directly as the data index, while the label
		// adds one. Example: stored "2" shows "Lv.3" now and "Lv.4" as next.
		CurrentData = CharacterStats.GetCharacterData(sType, int.Parse( CharacterStats.GetLevel(sType).Descryption() ));

		// The attack value picks the layout: a leading '-' fills only the heal row with the arrow
		// damage minus its first character; "0" shows arrow damage under Damage; any other value
		// fills Damage, Atk and Shot. An empty attack string throws at the [0] index.
		if(CurrentData.dataAttackDamage.Descryption()[0] == '-')
		{
			Label_CurHeal.text = CurrentData.dataArrowDamage.Descryption().Substring(1);
		}
		else if(CurrentData.dataAttackDamage.Descryption() != "0"){
			Label_CurDamage.text = CurrentData.dataAttackDamage.Descryption();
			Label_CurAtk.text = CurrentData.dataAttackDamage.Descryption();
			Label_CurShot.text = CurrentData.dataArrowDamage.Descryption();
		}
		else{
			Label_CurDamage.text = CurrentData.dataArrowDamage.Descryption();
		}
		
		Label_CurHP.text = CurrentData.dataMaxHP.Descryption();
		Label_CurLevel.text = "Lv." + ( int.Parse(CharacterStats.GetLevel(sType).Descryption()) + 1 ).ToString();
		// When another level exists, that level's data fills the Next labels and its price fills
		// Label_ValueGold; otherwise every Next label reads MAX and the price row tTypeInfo is
		// hidden.
		if (CharacterStats.isPossibleLevelUp(sType)) {
			NextData = CharacterStats.GetCharacterData(sType, int.Parse(CharacterStats.GetLevel(sType).Descryption()) + 1);

			Btn_UPGRADE.gameObject.SetActive(true);
			
			if(CurrentData.dataAttackDamage.Descryption()[0] == '-')
			{
				Label_NextHeal.text = NextData.dataArrowDamage.Descryption().Substring(1);
			}
			else if(CurrentData.dataAttackDamage.Descryption() != "0")
			{
				Label_NextDamage.text = NextData.dataAttackDamage.Descryption();
				Label_NextAtk.text  = NextData.dataAttackDamage.Descryption();
				Label_NextShot.text = NextData.dataArrowDamage.Descryption();
			}
			else{
				Label_NextDamage.text = NextData.dataArrowDamage.Descryption();
			}
			
			
			Label_NextHP.text = NextData.dataMaxHP.Descryption();
			Label_NextLevel.text = "Lv." + (int.Parse(CharacterStats.GetLevel(sType).Descryption()) + 2).ToString();
			Label_ValueGold.text = NextData.dataPrice.Descryption();
			tTypeInfo.SetActive(true);
		}
		else {
			Btn_MAX.gameObject.SetActive(true);
			
			if(CurrentData.dataAttackDamage.Descryption()[0] == '-')
			{
				Label_NextHeal.text = Localization.Get("MAX", true);
			}
			else if(CurrentData.dataAttackDamage.Descryption() != "0")
			{
				
				Label_NextDamage.text = Localization.Get("MAX", true);
			}
			else{
				Label_NextDamage.text = Localization.Get("MAX", true);
			}
			
			Label_NextHP.text = Localization.Get("MAX", true);
			Label_NextLevel.text = Localization.Get("MAX", true);
			
			tTypeInfo.SetActive(false);
		}
	}
	
	public void UpgradeClicked(GameObject go)
	{
		// Money and price are both parsed as int, and the price is deducted by passing its negated
		// value to SetValue, e.g. a price of 300 is sent as "-300".
		if (int.Parse(MoneyData.GetValue()) >= int.Parse(Label_ValueGold.text))
			MoneyData.SetValue((int.Parse(Label_ValueGold.text) * -1).ToString());
		else
        {
            // Without enough money the coin purchase UI opens and the method returns before the
            // level or callback is touched.
            MonoSingleton<TopUIManager>.inst.BuyCoin(null);
			return;
        }
		
		// The level is raised before the refresh so CharacterRefreshData reads the new level and
		// the next price.
		CharacterStats.SetLevel(sType);
		CharacterRefreshData();
		
		if(onComplete != null)
			onComplete();
	}
	
	/// 스킬창 세팅을 합니다.
	public void PopupSkillSetting(ePopupType eType, bool isBuy, SkillStats skillStats, System.Action complete)
	{
        // Registers BackExitButton so the back button closes this popup; ExitButton and
        // BackExitButton remove it again.
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackExitButton);
        
		go_Weapon.SetActive(false);
		go_SKILL.SetActive(true);
		
		// Handlers are reassigned on every call so the buttons act on this skill's curSkillStats
		// and eSkillType.
		Btn_BUYS.onClick = SkillBuyClicked;   
		Btn_UPGRADES.onClick	= SkillUpgradeClicked; 

		curSkillStats = skillStats;
		eSkillType = eType;
		
		// Next-level data is loaded only while the next level stays below MaxLevel. Example:
		// MaxLevel 5 with stored level 4 gives 4 + 1 = 5, not below 5, so SkillNextData is not
		// loaded and the MAX layout below is chosen.
		SkillCurrentData	 = SkillDataStats.GetSkillData(skillStats.type, int.Parse( SkillDataStats.GetSkillLevel(skillStats.type).Descryption()));
		if( int.Parse(SkillDataStats.GetSkillLevel(skillStats.type).Descryption()) +1  < SkillDataStats.MaxLevel[(int)eType - 10])
    		SkillNextData		 = SkillDataStats.GetSkillData(skillStats.type, int.Parse( SkillDataStats.GetSkillLevel(skillStats.type).Descryption()) + 1);
        else
		    Btn_MAXS.gameObject.SetActive(true);
		
		// Stored so the buy and upgrade handlers can call it and pass it back into the rebuild.
		onComplete = complete;

		tweenMainObject.enabled = true;
		tweenMainObject.PlayForward();

		// Every stat row is hidden here and only the rows relevant to this skill type are
		// re-enabled in the switch below.
		tDamageS.SetActive(false);
		tAtkS.SetActive(false);
		tShotS.SetActive(false);
		tHealS.SetActive(false);
		tHPS.SetActive(false);
		tEffTimeS.SetActive(false);
		tHitCountS.SetActive(false);
		tCooldownS.SetActive(false);
		tTypeInfoS.SetActive(true);

		Label_titleS.text = Localization.Get(eType.ToString(), true);
		IconS.transform.parent.gameObject.SetActive(true);
		SpineData.SetActive(false);
		
		// These lines also hide the MAX button that may have been shown above; the max-level check
		// below runs after them and shows it again, so this order must be kept.
		if(isBuy)
		{
			Btn_BUYS.gameObject.SetActive(true);
			Btn_UPGRADES.gameObject.SetActive(false);
			Btn_MAXS.gameObject.SetActive(false);
		}
		else{
			Btn_UPGRADES.gameObject.SetActive(true);
			Btn_BUYS.gameObject.SetActive(false);
			Btn_MAXS.gameObject.SetActive(false);
		}
			
		// 아이콘 종류에 따라서...
		switch(eType)
		{
		case ePopupType.SKILL_1 :	IconS.spriteName = "skills_shotgun";	break;
		case ePopupType.SKILL_2 :	IconS.spriteName = "skills_bird";		break;
		case ePopupType.SKILL_3 :	IconS.spriteName = "skills_hurricane";	break;
		case ePopupType.SKILL_4 :	IconS.spriteName = "skills_blood";		break;
		case ePopupType.SKILL_5 :	IconS.spriteName = "skills_wall";		break;
		case ePopupType.SKILL_6 :	IconS.spriteName = "skills_btrab";		break;
		case ePopupType.SKILL_7 :	IconS.spriteName = "skills_immotal";	break;
		case ePopupType.SKILL_8 :	IconS.spriteName = "skills_meteor";		break;
		case ePopupType.SKILL_9 :	IconS.spriteName = "skills_car";		break;
		}
		
		// Three layouts follow: max level, where Next shows MAX and the price row is hidden; buy,
		// where Current shows zeros; and upgrade, where both current and next data are shown.
		if(int.Parse( SkillDataStats.GetSkillLevel(skillStats.type).Descryption()) + 1 == SkillDataStats.MaxLevel[(int)eType - 10])
		{
			Btn_UPGRADES.gameObject.SetActive(false);
			Btn_BUYS.gameObject.SetActive(false);
			Btn_MAXS.gameObject.SetActive(true);
			
			tTypeInfoS.gameObject.SetActive(false);
			tTypeInfoS.gameObject.SetActive(false);
			
			switch(eType)
			{
			case ePopupType.SKILL_1 :
			case ePopupType.SKILL_2 :
			case ePopupType.SKILL_3 :
			case ePopupType.SKILL_4 :
			case ePopupType.SKILL_5 :
			case ePopupType.SKILL_6 :
			case ePopupType.SKILL_7 :
			case ePopupType.SKILL_8 :
			case ePopupType.SKILL_9 :
				tLevelS.SetActive(true);
				tCooldownS.SetActive(true);

				Label_CurLevelS.text	 = SkillCurrentData.level.Descryption();
				Label_NextLevelS.text	 = Localization.Get("MAX", true);
				Label_CurCOOLDOWNS.text   = SkillCurrentData.cooldown.Descryption();
				Label_NextCOOLDOWNS.text  = Localization.Get("MAX", true);
				
				// SKILL_5 shows its damage value in the HP row, SKILL_7 shows its duration in the
				// effect-time row, and SKILL_2, SKILL_4 and SKILL_8 show a hit count.
				if(eType == ePopupType.SKILL_5)
				{
					tHPS.SetActive(true);

					Label_CurHPS.text	 = SkillCurrentData.damage.Descryption();
					Label_NextHPS.text	 = Localization.Get("MAX", true);
				}
				else if(eType == ePopupType.SKILL_7)
				{
					tEffTimeS.SetActive(true);
					Label_CurEffTimeS.text	 =	SkillCurrentData.duringtime.Descryption();
					Label_NextEffTimeS.text	 = Localization.Get("MAX", true);
				}
				else if(eType == ePopupType.SKILL_2 || eType == ePopupType.SKILL_4 || eType == ePopupType.SKILL_8)
				{
					tHitCountS.SetActive(true);
					// The hit count is the duration doubled, e.g. a duration of "3" shows "6".
					Label_CurHitCountS.text = (float.Parse(SkillCurrentData.duringtime.Descryption())*2).ToString();
					Label_NextHitCountS.text = Localization.Get("MAX", true);
				}
				
				// Every type except SKILL_5 and SKILL_7 also shows the Damage row.
				if(eType != ePopupType.SKILL_5 && eType != ePopupType.SKILL_7)
				{
					tDamageS.SetActive(true);
					Label_CurDamageS.text	 = SkillCurrentData.damage.Descryption();
					Label_NextDamageS.text	 = Localization.Get("MAX", true);
				}
				

				break;
			}
		}
		else if(isBuy == true)
		{
			switch(eType)
			{
			case ePopupType.SKILL_1 :
			case ePopupType.SKILL_2 :
			case ePopupType.SKILL_3 :
			case ePopupType.SKILL_4 :
			case ePopupType.SKILL_5 :
			case ePopupType.SKILL_6 :
			case ePopupType.SKILL_7 :
			case ePopupType.SKILL_8 :
			case ePopupType.SKILL_9 :
				tLevelS.SetActive(true);
				tCooldownS.SetActive(true);

				// In buy mode the current values are shown as literal zeros because the skill is
				// not owned yet.
				Label_CurLevelS.text	 = "0";
				
				Label_NextLevelS.text	 = SkillNextData.level.Descryption();

				Label_CurCOOLDOWNS.text   = "0";
				Label_NextCOOLDOWNS.text  = SkillNextData.cooldown.Descryption();
				
				if(eType == ePopupType.SKILL_5)
				{
					tHPS.SetActive(true);
					Label_CurHPS.text	 = "0";
					Label_NextHPS.text	 = SkillNextData.damage.Descryption();
				}
				else if(eType == ePopupType.SKILL_7)
				{
					tEffTimeS.SetActive(true);
					Label_CurEffTimeS.text	 =	"0";
					Label_NextEffTimeS.text	 =  SkillNextData.duringtime.Descryption();
				}
				else if(eType == ePopupType.SKILL_2 || eType == ePopupType.SKILL_4 || eType == ePopupType.SKILL_8)
				{
					tHitCountS.SetActive(true);
					Label_CurHitCountS.text = "0";
					Label_NextHitCountS.text = (float.Parse(SkillNextData.duringtime.Descryption())*2).ToString();
				}
				
				if(eType != ePopupType.SKILL_5 && eType != ePopupType.SKILL_7)
				{
					tDamageS.SetActive(true);
					Label_CurDamageS.text	 = "0";
					Label_NextDamageS.text	 = SkillNextData.damage.Descryption();
				}

				break;
			}
		}
		else{
			switch(eType)
			{
			case ePopupType.SKILL_1 :
			case ePopupType.SKILL_2 :
			case ePopupType.SKILL_3 :
			case ePopupType.SKILL_4 :
			case ePopupType.SKILL_5 :
			case ePopupType.SKILL_6 :
			case ePopupType.SKILL_7 :
			case ePopupType.SKILL_8 :
			case ePopupType.SKILL_9 :
				tLevelS.SetActive(true);
				tCooldownS.SetActive(true);

				Label_CurLevelS.text	 =  SkillCurrentData.level.Descryption();
				
				Label_NextLevelS.text	 =  SkillNextData.level.Descryption();

				Label_CurCOOLDOWNS.text   =  SkillCurrentData.cooldown.Descryption();
				Label_NextCOOLDOWNS.text  =  SkillNextData.cooldown.Descryption();
				
				if(eType == ePopupType.SKILL_5)
				{
					tHPS.SetActive(true);
					Label_CurHPS.text	 =   SkillCurrentData.damage.Descryption();
					Label_NextHPS.text	 =   SkillNextData.damage.Descryption();
				}
				else if(eType == ePopupType.SKILL_7)
				{
					tEffTimeS.SetActive(true);
					Label_CurEffTimeS.text	 =   SkillCurrentData.duringtime.Descryption();
					Label_NextEffTimeS.text	 =  SkillNextData.duringtime.Descryption();
				}
				else if(eType == ePopupType.SKILL_2 || eType == ePopupType.SKILL_4 || eType == ePopupType.SKILL_8)
				{
					tHitCountS.SetActive(true);
					Label_CurHitCountS.text = (float.Parse(SkillCurrentData.duringtime.Descryption())*2).ToString();
					Label_NextHitCountS.text = (float.Parse(SkillNextData.duringtime.Descryption())*2).ToString();
				}
				
				if(eType != ePopupType.SKILL_5 && eType != ePopupType.SKILL_7)
				{
					tDamageS.SetActive(true);
					Label_CurDamageS.text	 =   SkillCurrentData.damage.Descryption();
					Label_NextDamageS.text	 =  SkillNextData.damage.Descryption();
				}

				break;
			}
		}
		
		// The info text and info sprite are looked up by the enum name with fixed suffixes, e.g.
		// SKILL_3 uses "SKILL_3_INFO_SHOP" and "SKILL_3_INFO".
		Label_InfoS.text = Localization.Get(eType.ToString() + "_INFO_SHOP", true);		
		
		SkillSInfo.spriteName = eType.ToString() + "_INFO";
		// The price comes from SkillNextData, which is not loaded at max (the MAX layout), where
		// the price is cleared.
		Label_ValueGoldS.text = Btn_MAXS.gameObject.activeSelf ? string.Empty : SkillNextData.price.Descryption();
		
		// Enabling the NGUI grid lets it lay out the currently active rows on its next update.
		Grid_PositionSetS.enabled = true;
	}

	public void SkillBuyClicked(GameObject go)
	{
		// The price comes from Label_ValueGoldS as filled by PopupSkillSetting; without enough
		// money the coin purchase UI opens and nothing else changes.
		if (int.Parse(MoneyData.GetValue()) >= int.Parse(Label_ValueGoldS.text)) {
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			MoneyData.SetValue((int.Parse(Label_ValueGoldS.text) * -1).ToString());
		}
		else
        {
            MonoSingleton<TopUIManager>.inst.BuyCoin(null);
			return;
        }
		ps_SkillEffect.gameObject.SetActive(true);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
		ps_SkillEffect.Play();
		
		// The level is raised and the stats struct refreshed before the callback, so the callback
		// and the rebuilt popup see the new level.
		SkillDataStats.SetSkillLevel(curSkillStats.type);
		curSkillStats.RefreshStats();
		
		if(onComplete != null)
			onComplete();

		// After the purchase the popup is rebuilt in upgrade mode (isBuy false) with the same
		// callback, then all skills are rechecked.
		MonoSingleton<Cross_SkillInfoManager>.inst.SetSkill((int)eSkillType - 10);
		PopupSkillSetting(eSkillType, false, curSkillStats, onComplete);
		SkillDataStats.AllSkillCheck();
	}
	
	public void SkillUpgradeClicked(GameObject go)
	{
		// Same flow as SkillBuyClicked, except that it does not call AllSkillCheck and it reports
		// achievement 12 after each upgrade.
		if (int.Parse(MoneyData.GetValue()) >= int.Parse(Label_ValueGoldS.text)) {
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			MoneyData.SetValue((int.Parse(Label_ValueGoldS.text) * -1).ToString());
		}
		else
        {
            MonoSingleton<TopUIManager>.inst.BuyCoin(null);
			return;
        }
		ps_SkillEffect.gameObject.SetActive(true);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
		ps_SkillEffect.Play();
		
		SkillDataStats.SetSkillLevel(curSkillStats.type);
		curSkillStats.RefreshStats();

		if(onComplete != null)
			onComplete();
		MonoSingleton<Cross_SkillInfoManager>.inst.SetSkill((int)eSkillType - 10);
		PopupSkillSetting(eSkillType, false, curSkillStats, onComplete);
		
		MonoSingleton<GoogleService>.inst.Achievement_Complete(12);
		
	}

	public void GoStart(GameObject go){
		// Ignored while the loading overlay is active, so repeated taps do not start a second
		// scene change.
		if(MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
			return;
		MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD");
	}
	
	public void GoGameStart(GameObject go){
		if(MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
			return;
		
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		
		// A current stage of 100 goes to the ENDING scene without spending a heart; otherwise one
		// heart is spent to enter "_game", and with no hearts the life popup opens.
		if(int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) == 100)
		{
			MonoSingleton<GameDataManager>.inst.Go_Scene("ENDING");
		}
		else if(HeartData.HeartNum() > 0) {
			
			if(MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
				return;
			
			HeartData.HeartMinus();
			MonoSingleton<GameDataManager>.inst.Go_Scene("_game", true);
		}else{
			MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
		}
	}
	
	public void PvpPopupShow(GameObject go){
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		// PvP needs a current stage of at least 1; below that only a localized message is shown.
		if(int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 1){
			MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_CANWAVE", true));
		}else{
			int beforedaycode = PlayerPrefs.GetInt("userdaycode",0);  // 전 날짜
			
			// When the stored day code differs from today's, the PvP record is reset once for the
			// new day, saved locally and sent to the server before the popup opens.
			if(beforedaycode != BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow)) { //날짜 비교
				PlayerPrefs.SetInt("userdaycode", BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow)); // 날짜 갱신
				// =============> 오늘자 pvp재도전
				Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
				Hashtable userhash = new Hashtable();
				// The four comma-separated counters match nRecord indices 0 to 3, which are saved
				// under the keys Match, Win, Draw and Lose below.
				userhash.Add("record","0,0,0,0");                         // 오늘 pvp 재도전 불가능
				userhash.Add("daycode",BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow).ToString());   // 오늘 날짜 보냄
				
				packet.Add("userdata",userhash);
				
				for(int i=0 ; i<4 ; i++){
					MonoSingleton<GameDataManager>.inst.nRecord[i] = 0;
				}
				MonoSingleton<GameDataManager>.inst.strRecord = string.Format(Localization.Get("PVP_RECORD", true),0,0,0,0);
				// ======> 모두 0으로 
				PlayerPrefs.SetInt("Match", MonoSingleton<GameDataManager>.inst.nRecord[0]);
				PlayerPrefs.SetInt("Win", MonoSingleton<GameDataManager>.inst.nRecord[1]);
				PlayerPrefs.SetInt("Draw", MonoSingleton<GameDataManager>.inst.nRecord[2]);
				PlayerPrefs.SetInt("Lose", MonoSingleton<GameDataManager>.inst.nRecord[3]);
				PlayerPrefs.SetString ("Record", MonoSingleton<GameDataManager>.inst.strRecord);
				PlayerPrefs.Save();
				
				NetworkManager.NetworkProcess np = new NetworkManager.NetworkProcess("galsafen", packet);
				MonoSingleton<NetworkManager>.inst.StartProcess(np);
				// ====> zio에 pvp 0으로 날림
			}
			
			// With no nickname in memory or in PlayerPrefs the nickname input opens instead of
			// PvP; a nickname found only in PlayerPrefs is restored together with the saved record
			// before PvP opens.
			if(MonoSingleton<GameDataManager>.inst.UserNick == string.Empty)
			{
				if(PlayerPrefs.GetString("UserNick",string.Empty) == string.Empty){
					goNick.SetActive(true);
				}else{
					MonoSingleton<GameDataManager>.inst.UserNick = PlayerPrefs.GetString("UserNick",string.Empty);
					MonoSingleton<GameDataManager>.inst.nRecord[0]= PlayerPrefs.GetInt("Match", 0);
					MonoSingleton<GameDataManager>.inst.nRecord[1] = PlayerPrefs.GetInt("Win", 0);
					MonoSingleton<GameDataManager>.inst.nRecord[2] = PlayerPrefs.GetInt("Draw", 0);
					MonoSingleton<GameDataManager>.inst.nRecord[3] = PlayerPrefs.GetInt("Lose", 0);
					MonoSingleton<GameDataManager>.inst.strRecord = PlayerPrefs.GetString("Record", string.Empty);
					goPVP.SetActive(true);
				}
			}else{
					goPVP.SetActive(true);
			}
		}
	}
	
	
	private System.Collections.IEnumerator LoadingGameScene () {
		
		// The async operation is stored in the field before WaitGameScene starts, because that
		// coroutine polls the same field.
		async = Application.LoadLevelAsync ("_game");
		StartCoroutine ("WaitGameScene");
		yield return async;
	}
	
	AsyncOperation async;
	
	private System.Collections.IEnumerator WaitGameScene () {
		// Progress is mirrored to the loading bar each frame, e.g. 0.456 shows "46%" after
		// rounding 45.6; from 0.9 on the bar is shown full at 100%.
		while (!async.isDone) {
			MonoSingleton<LoadingManager>.inst.pb_loading.value = async.progress;
			MonoSingleton<LoadingManager>.inst.Label_loadingPercent.text = Mathf.RoundToInt(async.progress * 100f) + "%";
			if (async.progress >= 0.9f) {		// 완료시
				MonoSingleton<LoadingManager>.inst.pb_loading.value = 1.0f;
				MonoSingleton<LoadingManager>.inst.Label_loadingPercent.text = "100%";
			}
			yield return null;
		}
		
		// After loading finishes it waits one more second before SceneLoadManager starts the game.
		yield return new WaitForSeconds(1f);
		
		MonoSingleton<SceneLoadManager>.inst.gameStart();
	}
	
	/// <summary>
	/// Weapon state given to PopupWeaponSetting, reused by the buy and upgrade handlers for the
	/// rebuild and for the Upgraded callback.
	/// </summary>
	WeaponState eWeaponState;
	/// 무기창 세팅을 합니다.
	public void PopupWeaponSetting(ePopupType eType, bool isBuy, WeaponState weaponState, System.Action complete)
	{	
		go_SKILL.SetActive(false);
		go_Weapon.SetActive(true);
		
		// Handlers are reassigned on every call so the buttons act on the weapon currently shown.
		Btn_BUY.onClick			= WeaponBuyClicked;   
		Btn_UPGRADE.onClick		= WeaponUpgradeClicked; 
		
		eWeaponState = weaponState;
		eWeaponType = eType;
		
		onComplete = complete;

		tweenMainObject.enabled = true;
		
		tweenMainObject.PlayForward();

		tDamage.SetActive(false);
		tAtk.SetActive(false);
		tShot.SetActive(false);
		tHeal.SetActive(false);
		tHP.SetActive(false);
		tEffTime.SetActive(false);
		tHitCount.SetActive(false);
		tCooldown.SetActive(false);
		
		Label_title.text = Localization.Get(eType.ToString(), true);
		Icon.transform.parent.gameObject.SetActive(true);
		tTypeInfo.gameObject.SetActive(true);
		
		
		if(isBuy)
		{
			// Buy mode reads level 0 data; otherwise the level comes from PlayerPrefs under the
			// encrypted item name, with the encrypted "-1" as default when no level is stored.
			WeaponCurrentData = WeaponData.GetWeaponData(weaponState.itemTypeName.Encryption(), 0);
		}
		else
			WeaponCurrentData = WeaponData.GetWeaponData(weaponState.itemTypeName.Encryption(), int.Parse( (PlayerPrefs.GetString(weaponState.itemTypeName.Encryption(), "-1".Encryption())).Descryption()));
		
		// Levels are compared in encrypted form, so level "5" is the maximum. Below it, next data
		// is read at the stored level plus one; with no stored level that is -1 + 1 = 0.
		if(WeaponCurrentData.level == "5".Encryption())
		{
			Btn_MAX.gameObject.SetActive(true);
			tTypeInfo.SetActive(false);
		}
		else
			WeaponNextData = WeaponData.GetWeaponData(weaponState.itemTypeName.Encryption(), int.Parse( (PlayerPrefs.GetString(weaponState.itemTypeName.Encryption(), "-1".Encryption())).Descryption()) + 1);
			
		
		for(int i=0; i<SpineData.transform.childCount; i++)
			SpineData.transform.GetChild(i).gameObject.SetActive(false); 
			
		SpineData.SetActive(false);
		
		// All buttons are reset here, so the MAX button shown above only survives because the
		// check below shows it again.
		Btn_BUY.gameObject.SetActive(false);
		Btn_UPGRADE.gameObject.SetActive(false);
		Btn_MAX.gameObject.SetActive(false);
		
		if(WeaponCurrentData.level == "5".Encryption())
		{
			Btn_MAX.gameObject.SetActive(true);

			switch(eType)
			{
			case ePopupType.GUN_1 :
			case ePopupType.GUN_2 :
			case ePopupType.GUN_3 :
			case ePopupType.GUN_4 :
			case ePopupType.GUN_5 :
				tShot.SetActive(true);
				tLevel.SetActive(true);
				
				Label_CurLevel.text	 = WeaponCurrentData.level.Descryption();
				Label_NextLevel.text = Localization.Get("MAX", true);
				
				Label_CurShot.text	 = WeaponCurrentData.damage.Descryption();
				Label_NextShot.text	 = Localization.Get("MAX", true);
				
				// The icon index is the enum distance from GUN_1 plus one, so GUN_1 gives
				// "weapon_gun_icon_01"; swords use SWORD_1 the same way.
				Icon.spriteName = "weapon_gun_icon_0" + ( (eType - ePopupType.GUN_1 + 1).ToString() );
				break;
				
			case ePopupType.SWORD_1 :
			case ePopupType.SWORD_2 :
			case ePopupType.SWORD_3 :
			case ePopupType.SWORD_4 :
			case ePopupType.SWORD_5 :
				tAtk.SetActive(true);
				tLevel.SetActive(true);
				
				Label_CurLevel.text	 = WeaponCurrentData.level.Descryption();
				Label_NextLevel.text = Localization.Get("MAX", true);
				
				Label_CurAtk.text	 = WeaponCurrentData.damage.Descryption();
				Label_NextAtk.text	 = Localization.Get("MAX", true);
				
				Icon.spriteName = "weapon_sword_icon_0" + ( (eType - ePopupType.SWORD_1 + 1).ToString() );
				break;
			}
		}
		else if(isBuy == false)
		{
			Btn_UPGRADE.gameObject.SetActive(true);

			switch(eType)
			{
			case ePopupType.GUN_1 :
			case ePopupType.GUN_2 :
			case ePopupType.GUN_3 :
			case ePopupType.GUN_4 :
			case ePopupType.GUN_5 :
				tShot.SetActive(true);
				tLevel.SetActive(true);
				
				Label_CurLevel.text	 =  WeaponCurrentData.level.Descryption();
				Label_NextLevel.text =  WeaponNextData.level.Descryption();

				Label_CurShot.text	 = WeaponCurrentData.damage.Descryption();
				Label_NextShot.text	 = WeaponNextData.damage.Descryption();
				
				Icon.spriteName = "weapon_gun_icon_0" + ( (eType - ePopupType.GUN_1 + 1).ToString() );
				break;
				
			case ePopupType.SWORD_1 :
			case ePopupType.SWORD_2 :
			case ePopupType.SWORD_3 :
			case ePopupType.SWORD_4 :
			case ePopupType.SWORD_5 :
				tAtk.SetActive(true);
				tLevel.SetActive(true);
				
				Label_CurLevel.text	 =  WeaponCurrentData.level.Descryption();
				Label_NextLevel.text =  WeaponNextData.level.Descryption();

				Label_CurAtk.text	 = WeaponCurrentData.damage.Descryption();
				Label_NextAtk.text	 = WeaponNextData.damage.Descryption();
				
				Icon.spriteName = "weapon_sword_icon_0" + ( (eType - ePopupType.SWORD_1 + 1).ToString() );
				break;
			}
		}else{
			
			Btn_BUY.gameObject.SetActive(true);

			switch(eType)
			{
			case ePopupType.GUN_1 :
			case ePopupType.GUN_2 :
			case ePopupType.GUN_3 :
			case ePopupType.GUN_4 :
			case ePopupType.GUN_5 :
				tShot.SetActive(true);
				tLevel.SetActive(true);
				
				// In buy mode the current level and damage are shown as literal zeros.
				Label_CurLevel.text	 =  "0";
				Label_NextLevel.text =  WeaponNextData.level.Descryption();

				Label_CurShot.text	 =  "0";
				Label_NextShot.text	 =  WeaponNextData.damage.Descryption();
				
				Icon.spriteName = "weapon_gun_icon_0" + ( (eType - ePopupType.GUN_1 + 1).ToString() );
				break;
				
			case ePopupType.SWORD_1 :
			case ePopupType.SWORD_2 :
			case ePopupType.SWORD_3 :
			case ePopupType.SWORD_4 :
			case ePopupType.SWORD_5 :
				tAtk.SetActive(true);
				tLevel.SetActive(true);
				
				Label_CurLevel.text	 =  "0";
				Label_NextLevel.text =  WeaponNextData.level.Descryption();

				Label_CurAtk.text	 =  "0";
				Label_NextAtk.text	 =  WeaponNextData.damage.Descryption();
				
				Icon.spriteName = "weapon_sword_icon_0" + ( (eType - ePopupType.SWORD_1 + 1).ToString() );
				break;
			}
		}
		
		Label_Info.text = Localization.Get(eType.ToString() + "_INFO", true);
		
		// Free-upgrade mode (bWeaponUpgrade 1 or 2) hides the exit button and overlay, shows the
		// localized FREE text instead of a price, and registers no back-button handler, so the
		// popup can only be left through the upgrade.
		if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 1 || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 2)
		{
			Btn_EXIT.gameObject.SetActive(false);
			
			if(BlackBg_Weapon != null)
				BlackBg_Weapon.SetActive(false);
				
			Label_ValueGold.text = Localization.Get("FREE",true);
			
			if(Btn_Upgrade_Free != null)
				Btn_Upgrade_Free.SetActive(true);
		}
		else{
			Btn_EXIT.gameObject.SetActive(true);

			// WeaponNextData is not loaded at max (the MAX layout), where the price is cleared.
			Label_ValueGold.text = Btn_MAX.gameObject.activeSelf ? string.Empty : WeaponNextData.price.Descryption();
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackExitButton);
			
			if(Btn_Upgrade_Free != null)
				Btn_Upgrade_Free.SetActive(false);
		}
			
		// Enabling the grid lets NGUI lay out the rows that are now active.
		Grid_PositionSet.enabled = true;
	}
	
	public void WeaponBuyClicked(GameObject go)
	{
		// The price is parsed from Label_ValueGold; without enough money the coin purchase UI
		// opens and the method returns.
		if (int.Parse(MoneyData.GetValue()) >= int.Parse(Label_ValueGold.text)) {
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			MoneyData.SetValue((int.Parse(Label_ValueGold.text) * -1).ToString());
		}
		else
        {
            MonoSingleton<TopUIManager>.inst.BuyCoin(null);
			return;
        }
		ps_WeaponEffect.gameObject.SetActive(true);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
		ps_WeaponEffect.Play();
		
		// The given callback runs once for the purchase and is then replaced by the weapon state's
		// Upgraded method, so later upgrades from this popup call that instead; with no callback,
		// nothing is stored.
		if(onComplete != null)
		{
			onComplete();
			onComplete = eWeaponState.Upgraded;
		}
		
		// The popup is rebuilt in upgrade mode, and it reads the level from PlayerPrefs, so it
		// shows whatever level is stored at this point.
		PopupWeaponSetting(eWeaponType, false, eWeaponState, onComplete);
	}
	
	public void WeaponUpgradeClicked(GameObject go)
	{
		// In free-upgrade mode the money check is skipped; the label then holds the FREE text,
		// which int.Parse could not read.
		if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 1 || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 2)
		{
		}
		else{
			if (int.Parse(MoneyData.GetValue()) >= int.Parse(Label_ValueGold.text)) {
				MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
				MoneyData.SetValue((int.Parse(Label_ValueGold.text) * -1).ToString());
			}
			else
        	{
            	MonoSingleton<TopUIManager>.inst.BuyCoin(null);
				return;
        	}
		}
		ps_WeaponEffect.gameObject.SetActive(true);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
		ps_WeaponEffect.Play();
		
		if(onComplete != null)
			onComplete();
		
		// After a free upgrade the free flags are saved and cleared, the exit button returns, and
		// the popup closes through ExitButton instead of being rebuilt.
		if(MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 1 || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 2)
		{
			// The key "freeweapon" is set to 1 and Save_Free_Upgrade receives 0 before
			// bWeaponUpgrade is reset to 0, so later popups leave free-upgrade mode.
			PlayerPrefs.SetInt("freeweapon", 1);
			MonoSingleton<GameDataManager>.inst.Save_Free_Upgrade(0);
			Btn_EXIT.gameObject.SetActive(true);
			MonoSingleton<GameDataManager>.inst.bWeaponUpgrade = 0;
			if(Btn_Upgrade_Free != null)
				Btn_Upgrade_Free.SetActive(false);
			ExitButton(null);
		}
		else
			PopupWeaponSetting(eWeaponType, false, eWeaponState, onComplete);
	}
	
	void OnApplicationPause(bool pause)
	{
		// On resume (pause false), ads are switched on again only when the PlayerPrefs key
		// "admob3" is 1.
		if(!pause)
			if(PlayerPrefs.GetInt("admob3",0) == 1)
				MonoSingleton<AdmobManager>.inst.AdmobOn();
	}
	
	void DragonRankShow(GameObject go)
	{
		// Dragon ranking needs a current stage of at least 4; below that only a localized message
		// is shown.
		int MaxStage = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
		if(MaxStage<4){
			MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("DRAGON_CANWAVE", true));
			return;
		}else{
			// A nickname missing from both memory and PlayerPrefs sets DragonNickInput and opens
			// the nickname input instead; a nickname found only in PlayerPrefs lets the rank show
			// without copying it into memory.
			if(MonoSingleton<GameDataManager>.inst.UserNick == string.Empty){
				if(PlayerPrefs.GetString("UserNick",string.Empty) == string.Empty){
					MonoSingleton<GameDataManager>.inst.DragonNickInput = true;
					goNick.SetActive(true);
					return;
				}
			}
		}
		
		MonoSingleton<GameDataManager>.inst.onDragonRankShow();
	}
	
	public void Go_DragonMode(){
		// Opens the dragon ranking directly, without the stage or nickname checks made by
		// DragonRankShow.
		MonoSingleton<GameDataManager>.inst.onDragonRankShow();
	}
}
