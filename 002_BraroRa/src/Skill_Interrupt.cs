/*
 * Spawns the interrupt prefab at the origin and passes the skill's damage to its Interrupt
 * component. If mData is still null, it first loads it from SkillDataStats at the stored level. It
 * refuses on "Death" or when isPossibleSkill is false.
 */
using UnityEngine;

public class Skill_Interrupt : SkillData
{
	
	public Player player;
	public GameObject pf_In;
	
	public override bool SkillOn ()
	{
		
		
		if (player.SpineBoneAnim.AnimationName == "Death")
			return false;
		
		
		if (player.isPossibleSkill () == false)
			return false;
		
		GameObject clay = UnityEngine.Object.Instantiate (pf_In, Vector3.zero, Quaternion.identity);
		
		clay.SetActive (true);
		
		if(mData == null){
			mData = SkillDataStats.GetSkillData(type, int.Parse(SkillDataStats.GetSkillLevel( type).Descryption()));
		}
		clay.GetComponent<Interrupt>()._damage = mData.damage;
		base.SkillOn ();
		return true;
	}
}
