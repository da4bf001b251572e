/*
 * Makes the player immortal for a timed span and shows a countdown label that follows the object
 * on screen. SkillOn uses the skill's duration. Revive uses a fixed 5 seconds and skips both the
 * availability checks and base.SkillOn. TimerOn counts down in 0.1 s steps, writing whole seconds
 * to the main label and tenths to its child label. At the end it clears isImmortal and hides both
 * the label and this object.
 */
using UnityEngine;
using System.Collections;

public class Skill_Immotal : SkillData {
	
	public Player player;
	public UILabel txt_Timer;
	public Camera NguiCamera;
	
	float fTime;
		

	public void Update(){
		// The world position is mapped to the screen through the main camera, then back into the
		// NGUI camera's world space, so the label tracks the object. Its local y is then set to 0
		// through sY.
		var v3 =  Camera.main.WorldToScreenPoint (transform.position);
		txt_Timer.transform.position = v3;
		
		txt_Timer.transform.position = NguiCamera.ScreenToWorldPoint(v3);
		txt_Timer.transform.localPosition = txt_Timer.transform.localPosition.sY (0f);
	}

	public override bool SkillOn () {		
		
		
		if (player.SpineBoneAnim.AnimationName == "Death")
			return false;
		
		
		if (player.isPossibleSkill () == false)
			return false;
		
		gameObject.SetActive (true);
		txt_Timer.gameObject.SetActive (true);
		player.isImmortal = true;		
		player.state = CharacterData.ANIMSTATE.skill;
		base.SkillOn ();
		fTime = float.Parse (mData.duringtime.Descryption ());
		txt_Timer.text = fTime.ToString ();
		StartCoroutine ("TimerOn");
		return true;
	}
	
	public void Revive(){
		gameObject.SetActive (true);
		txt_Timer.gameObject.SetActive (true);
		player.isImmortal = true;		
		player.state = CharacterData.ANIMSTATE.skill;
	
		fTime =5;
		txt_Timer.text = fTime.ToString ();
		StartCoroutine ("TimerOn");
	}
	
	IEnumerator TimerOn (){
		while (fTime > 0) {
			yield return new WaitForSeconds(0.1f);
			fTime -= 0.1f;
			// The main label shows the integer seconds followed by a dot, and the child label
			// shows the tenths digit of fTime × 10, truncated. The % 100 keeps the seconds below
			// 100.
			txt_Timer.text = ((int)(fTime % 100)).ToString()+".";
			int fTimeS = (int)(fTime*10);
			txt_Timer.transform.Find("Label_Immortal_MS").GetComponent<UILabel>().text = ""+ (fTimeS % 10);   
		}
		player.isImmortal = false;
		txt_Timer.gameObject.SetActive (false);
		gameObject.SetActive (false);
	}	
}
