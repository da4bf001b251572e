/*
 * Places the ice effect 30 units above the player and 10 units lower on z. Every half second for
 * the skill's duration, it sends Hit with the skill damage to each target the TargetTracker holds,
 * then hides.
 */
using UnityEngine;
using System.Collections;
using TargetPro;

public class Skill_Ice : SkillData {
	
	public Player player;
	public TargetTracker tTracker;
	
	Transform tMyTrans;
	Vector3 vOnPosition;
	void OnEnable () {
		if (tMyTrans == null) {
			tMyTrans = transform;
		}
	}
	
	public override bool SkillOn () {
		
		if (player.SpineBoneAnim.AnimationName == "Death")
			return false;
		
		if (player.isPossibleSkill () == false)
			return false;
		
		base.SkillOn ();
		// One second is subtracted here and added back when the coroutine starts, so EnemyHit
		// receives the full duration.
		float t = float.Parse (mData.duringtime.Descryption ()) - 1f;

		vOnPosition = player.tMyTrans.position;
		vOnPosition.y += 30;
		vOnPosition.z -= 10;
		tMyTrans.position = vOnPosition;
		player.state = CharacterData.ANIMSTATE.skill;
		
		StartCoroutine ("EnemyHit", t + 1f);
		return true;
	}

	IEnumerator EnemyHit (float _time) {
		
		var timer = 0f;
		var damage = int.Parse (mData.damage.Descryption ());
		
		// The check runs before each wait. A duration of 3 therefore gives six ticks, at 0.5 s
		// through 3.0 s.
		while (timer < _time) {
			yield return new WaitForSeconds (.5f);
			for (int a = 0; a < tTracker.targets.Count; a++) {
					tTracker.targets [a].transform.SendMessage ("Hit", damage, SendMessageOptions.DontRequireReceiver);
			}
			timer += .5f;
		}
		gameObject.SetActive (false);
	}
}
