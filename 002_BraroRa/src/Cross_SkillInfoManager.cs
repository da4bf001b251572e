/*
 * Tracks which skill buttons fill the two equip slots, left (0) and right (1), and keeps
 * selectedIndex, the slot icons and check marks, and the encrypted values saved through
 * CharacterItem in step. Init greys or unlocks each button by wave, then restores both slots from
 * storage. Clicks go through CheckSkill, which unequips a skill that is already equipped, fills an
 * empty left slot, or hands placement to SetSkill. selectedIndex must be set before SelectSkill
 * reads it, and cleared only after DeSelectSkill has hidden the old check mark.
 */
using UnityEngine;
using System;


public class Cross_SkillInfoManager : MonoSingleton<Cross_SkillInfoManager>
{
	
	public UIEventListener[] btn_Skill;
	public UIEventListener[] btn_Lock;
	public UISprite[] Skill_icon;
	public GameObject[] Skill_Empty;
	public GameObject[] go_Button;
	public GameObject[] CheckMark;
	int _index;
	SkillStats currentSkill;
	/// <summary>
	/// Unlock wave per button index: button i opens when SkillLock[i] &lt;= stage + 1, so at stage
	/// 9 the button needing wave 10 opens but the one needing 18 stays locked.
	/// </summary>
	int[] SkillLock = new int[] { 0, 5, 10, 18, 28, 37, 42, 48, 55 };
	/// <summary>
	/// Button index held by each slot, or -1 when the slot is empty.
	/// </summary>
	int[] selectedIndex = new int[] { -1, -1 };
	public int Index{
		set{
			SetButtonState (value);
		}
		get{
			return _index;
		}
	}

	public void InitButton(){
		for(int i=0;i<selectedIndex.Length;i++){
			selectedIndex[i]=-1;
		}
	}

	void SetButtonState(int val)
	{
	}
	public void Init(){
		for(int i=0;i<CheckMark.Length;i++){
			CheckMark[i].SetActive(false);
		}
		int currentstage =int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
		for(int i=0;i<btn_Skill.Length;i++){
			btn_Skill[i].GetComponent<UISprite>().color=Color.gray;
			btn_Skill[i].transform.Find("BUTTON_LOCK/Label").GetComponent<UILabel>().text = "WAVE " + SkillLock[i];
			if(SkillLock[i] <= currentstage+1){
				// Open buttons stay grey while their skill level decrypts to "-1" and turn white
				// once a level exists.
				if(SkillDataStats.GetSkillLevel(btn_Skill[i].GetComponent<SkillStats>().type).Descryption() == "-1"){
					btn_Skill[i].GetComponent<SkillStats>().isLock = false;
					btn_Skill[i].GetComponent<UISprite>().color=Color.gray;
				}
				else {
					btn_Skill[i].GetComponent<SkillStats>().isLock = false;
					btn_Skill[i].GetComponent<UISprite>().color=Color.white;
				}
			}
			else
				btn_Skill[i].GetComponent<SkillStats>().isLock = true;
			
			btn_Skill[i].GetComponent<SkillStats>().RefreshStats();
		}
		// Saved slots are decrypted button indices, with -1 meaning empty.
		selectedIndex[0] = int.Parse(CharacterItem.GetSkillLeft().Descryption());
		selectedIndex[1]  = int.Parse(CharacterItem.GetSkillRight().Descryption());

		// Before stage 2 the left slot is forced to button 0 and saved, whatever was stored.
		if(currentstage < 2){
			selectedIndex[0] = 0;
			CharacterItem.SetSkillLeftEquip(0.ToString().Encryption());
			SelectSkill(0);
		}
		if(selectedIndex[0] == -1){
			DeSelectSkill(0);
		}
		else{
			SelectSkill(0);
		}
		if(selectedIndex[1] == -1){
			DeSelectSkill(1);
		}
		else{
			SelectSkill(1);
		}
	}

	/// <summary>
	/// Needs selectedIndex[index] to be a valid button index, since it indexes both btn_Skill and
	/// CheckMark.
	/// </summary>
	private void SelectSkill(int index){

		Skill_icon[index].gameObject.SetActive(true);
		Skill_Empty[index].SetActive(false);
		Skill_icon[index].spriteName = btn_Skill[selectedIndex[index]].transform.Find("SkillRound/Sprite").GetComponent<UISprite>().spriteName;
		CheckMark[selectedIndex[index]].SetActive(true);

	}

	private void DeSelectSkill(int index){
		Skill_icon[index].gameObject.SetActive(false);
		Skill_Empty[index].gameObject.SetActive(true);
		if(selectedIndex[index] !=-1){
			CheckMark[selectedIndex[index]].SetActive(false);
		}
	}

	/// <summary>
	/// Places a button index in the slots, or with -1 closes the gap left by an emptied left slot.
	/// An index that is already equipped is ignored. With both slots full, the right skill shifts
	/// left and the new one takes the right, so slots {3,5} plus 7 become {5,7}.
	/// </summary>
	public void SetSkill(int index){
		for(int i=0;i<selectedIndex.Length;i++){
			if(selectedIndex[i] == index && index!=-1){
				return;
			}
		}
			
		if(selectedIndex[0] == -1){
			if(selectedIndex[1]!=-1){
				if(index == -1){
					DeSelectSkill(0);
					DeSelectSkill(1);
					
					selectedIndex[0] = selectedIndex[1];
					selectedIndex[1] = -1;
					CharacterItem.SetSkillLeftEquip(CharacterItem.GetSkillRight());
					CharacterItem.SetSkillRightEquip(index.ToString().Encryption());
					SelectSkill(0);
				}
				else{
					DeSelectSkill(0);
					
					selectedIndex[0] = selectedIndex[1];
					selectedIndex[1] = index;
					
					
					CharacterItem.SetSkillLeftEquip(CharacterItem.GetSkillRight());
					CharacterItem.SetSkillRightEquip(index.ToString().Encryption());
					SelectSkill(0);
					SelectSkill(1);
				}
			}
			else{
				CharacterItem.SetSkillLeftEquip(index.ToString().Encryption());
				selectedIndex[0] = index;
				SelectSkill(0);
			}
			
		}
		else if(selectedIndex[1] == -1){
			
			CharacterItem.SetSkillRightEquip(index.ToString().Encryption());
			selectedIndex[1] = index;
			SelectSkill(1);
		}
		else{
			DeSelectSkill(0); 
			DeSelectSkill(1);
			
			// The old right skill is read back from storage rather than from selectedIndex[1], so
			// the two must agree.
			selectedIndex[0] = int.Parse(CharacterItem.GetSkillRight().Descryption());
			selectedIndex[1] = index;
			
			CharacterItem.SetSkillLeftEquip(CharacterItem.GetSkillRight());
			CharacterItem.SetSkillRightEquip(index.ToString().Encryption());
			SelectSkill(0);
			SelectSkill(1);
		}
	}

	void OnEnable(){
		for (int i = 0; i < btn_Skill.Length; i++) {
			btn_Skill [i].onClick = CheckSkill;
		}
		Init ();
	}

	void OnDisable(){
	}

	void CheckSkill(GameObject source)
	{
		currentSkill = source.GetComponent<SkillStats>();
		if(currentSkill.ButtonType[0].activeSelf||currentSkill.ButtonType[1].activeSelf)
		{
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.LOCK_CLICK);
			return;
		}
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		// The parse needs each button GameObject to be named by its index.
		int index = int.Parse(source.name);
		if(!CheckAnotherSkill(index))
			return;
		// The loop always ends on its first pass: an empty left slot is filled here, otherwise
		// SetSkill picks the slot.
		for(int i=0;i<selectedIndex.Length;i++){
			if(selectedIndex[i] == -1){
				selectedIndex[i] = index;
				SelectSkill(i);
				if(i==0)
				CharacterItem.SetSkillLeftEquip(index.ToString().Encryption());
				else
				CharacterItem.SetSkillRightEquip(index.ToString().Encryption());
				
				break;
			}
			else{
				SetSkill(index);
				break;
			}
		}

	}
	bool CheckAnotherSkill(int index)
	{
		for(int i=0;i<selectedIndex.Length;i++){
			if(

				selectedIndex[i] == index)
			{
				// btn_Skill[i] is passed so that RemoveSkill can parse the slot number i from its
				// name; returning false makes the click only unequip.
				RemoveSkill(btn_Skill[i].gameObject);
				return false;
			}
		}
		return true;
	}
	void LockSkill(GameObject source)
	{
	}

	/// <summary>
	/// After the level rises, the skill is clicked again through CheckSkill so the slots reflect
	/// it.
	/// </summary>
	void BaughtSkill()
	{
		SkillDataStats.SetSkillLevel(currentSkill.type);
		currentSkill.RefreshStats();
		CheckSkill(btn_Skill[int.Parse(currentSkill.name)].gameObject);
	}

	void UpgradeSkill(GameObject go)
	{
	}
	
	void UpgradedSkill()
	{
		SkillDataStats.SetSkillLevel(currentSkill.type);
		currentSkill.RefreshStats();
		CheckSkill(btn_Skill[int.Parse(currentSkill.name)].gameObject);
	}

	/// <summary>
	/// The source's name is read as a slot number. Emptying the left slot while the right is filled
	/// moves the right skill over through SetSkill(-1).
	/// </summary>
	void RemoveSkill(GameObject source)
	{
		int index = int.Parse (source.name);
		if(selectedIndex[index] == -1)return;
		DeSelectSkill (index);
		selectedIndex [index] = -1;
		if (index == 0) {
			if(selectedIndex[1]==-1)
				CharacterItem.SetSkillLeftEquip ("-1".Encryption());
			else
				SetSkill(-1);
		}
		else{
			CharacterItem.SetSkillRightEquip ("-1".Encryption());
		}
	}
}
