/*
 * Spawns the claymore prefab at the origin and gives its Claymore component the skill's damage. If
 * mData has not been loaded yet, it is fetched from SkillDataStats for this skill type at the
 * stored level before the damage is copied and base.SkillOn runs.
 */
using UnityEngine;

public class Skill_Claymore : SkillData {
	
	public Player player;
	public GameObject pf_Clay;
	
	public override bool SkillOn () {
		
		
		Debug.Log("player.SpineBoneAnim.AnimationName : "+ player.SpineBoneAnim.AnimationName);
		if (player.SpineBoneAnim.AnimationName == "Death")
			return false;
		
		
		if (player.isPossibleSkill () == false)
			return false;
		GameObject clay = UnityEngine.Object.Instantiate (pf_Clay, Vector3.zero, Quaternion.identity);
		
		
		clay.SetActive (true);
		
	
		if(mData == null){
			mData = SkillDataStats.GetSkillData(type, int.Parse(SkillDataStats.GetSkillLevel( type).Descryption()));
		}
		clay.GetComponent<Claymore>()._damage = mData.damage;
		base.SkillOn ();
		return true;
	}

	void SkillOff () {
		
	}
}
