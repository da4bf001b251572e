/*
 * Pauses the game to prompt the skill button, then the unit button. Clicking the skill button
 * restores speed, hides its prompt and, two seconds later, pauses again to show the unit prompt.
 * Clicking the unit button restores speed and ends the tutorial.
 */
using UnityEngine;

public class Tutorial_3 : MonoBehaviour {
	
	public GameObject go_Skill;
	public GameObject go_Unit;
	
	public tk2dUIItem btn_Skill;
	public tk2dUIItem btn_Unit;
	
	public GameObject go_SkillCollider;
	public GameObject go_UnitCollider;
	
	void OnEnable () {
		
		go_Skill.SetActive(true);
		go_Unit.SetActive(false);
		go_SkillCollider.SetActive(false);
		
		btn_Skill.OnClick += OnSkill;
		btn_Unit.OnClick += OnUnit;
		Time.timeScale = 0f;
	}
	
	void OnDisable () {
		btn_Skill.OnClick -= OnSkill;
		btn_Unit.OnClick -= OnUnit;
	}
	
	void OnSkill (){
		
		// The speed comes from the saved nSpeedNum: 1 gives 1, 2 gives 1.3 and 4 gives 1.6. Any
		// other stored value leaves timeScale at 0.
		switch(PlayerPrefs.GetInt("nSpeedNum",1)){
		case 1 : 
			Time.timeScale = 1f;
			break;
		case 2 : 
			Time.timeScale = 1.3f;
			break;
		case 4 : 
			Time.timeScale = 1.6f;
			break;
		}
		go_Skill.SetActive(false);	
		// Invoke counts scaled time, so the 2 seconds pass at the restored speed, and it never
		// fires while timeScale is 0.
		Invoke("UnitTuto",2f);
	}
	
	void UnitTuto(){
		Time.timeScale = 0f;
		go_Unit.SetActive(true);
		go_UnitCollider.SetActive(false);
	}
	
	void OnUnit (){
		
		switch(PlayerPrefs.GetInt("nSpeedNum",1)){
		case 1 : 
			Time.timeScale = 1f;
			break;
		case 2 : 
			Time.timeScale = 1.3f;
			break;
		case 4 : 
			Time.timeScale = 1.6f;
			break;
		}
		TutorialManager.inst.TutorialEnd();
	}	
}
