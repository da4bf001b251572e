/*
 * Applies the rage skill's hit effect to enemies whose collider is exactly a CapsuleCollider,
 * looking for SkeletonData first and then SkelArcherData. TypeNum, set by Cross_AngrySkillBtn from
 * the stored death count, chooses the effect. Type 1 does nothing on contact, type 2 freezes the
 * target with half the damage, and any other type deals double damage and knocks the target back.
 */
using UnityEngine;

public class Cross_AngrySkill : MonoBehaviour {

	/// <summary>
	/// iDamage holds a number as text. int.Parse throws if it does not hold an integer. For
	/// example, "25" gives 12 for a freeze, because of integer division, and 50 for a hit.
	/// </summary>
	public string iDamage;
	public int TypeNum = 1;

	void OnTriggerEnter(Collider other)
	{
		Debug.Log("other??????????? name  : " + other.name);
		// Comparing the exact type skips Box, Sphere and other collider types, including any
		// subclass of CapsuleCollider.
		if (other.GetType() == typeof(CapsuleCollider)) 
		{
			SkeletonData enemy = other.GetComponent<SkeletonData>();
			if(enemy == null)
			{
				// Any capsule without SkeletonData is treated as an archer; if it has no
				// SkelArcherData either, it is ignored.
				SkelArcherData enemys = other.GetComponent<SkelArcherData>();
				if(enemys == null)
				{
					return;
				}
				if(TypeNum == 1)
				{
				}
				else if(TypeNum == 2)
				{
					enemys.SendMessage("HitFreez" , int.Parse(iDamage) / 2,SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					enemys.Hit (int.Parse(iDamage) * 2);
					enemys.SendMessage("AngryKnockBack" , SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				if(TypeNum == 1)
				{
				}
				else if(TypeNum == 2)
				{
					enemy.SendMessage("HitFreez" , int.Parse(iDamage) / 2,SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					enemy.Hit (int.Parse(iDamage) * 2);
					enemy.SendMessage("AngryKnockBack" , SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
