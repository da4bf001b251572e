/*
 * Places a damaging particle effect ahead of the player. Every half second for the skill's
 * duration, it damages and slows each target the TargetTracker currently holds and heals the
 * player. SkillOn refuses when the player's animation is "Death" or isPossibleSkill is false.
 * Otherwise it activates the object before starting the coroutine. When the time runs out, slowing
 * is ended on the current targets and the object hides.
 */
using UnityEngine;
using System.Collections;
using TargetPro;

public class Skill_Blood : SkillData {

	public Player player;
	public ParticleSystem paricle;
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

		gameObject.SetActive (true);
		base.SkillOn ();

		// The particle lifetime is the duration minus one second, while the coroutine gets the
		// full duration. For example, duringtime "5" gives a lifetime of 4 and ten half-second
		// ticks.
		var t = float.Parse (mData.duringtime.Descryption ()) - 1f;
		paricle.startLifetime = t;
		vOnPosition = player.tMyTrans.position;
		vOnPosition.x += 20;
		vOnPosition.y += 2;
		vOnPosition.z += 5;
		tMyTrans.position = vOnPosition;
		player.state = CharacterData.ANIMSTATE.skill;

		StartCoroutine ("EnemyHit", t + 1f);
		return true;
	}

	IEnumerator EnemyHit (float _time) {

		var timer = 0f;
		var damage = int.Parse (mData.damage.Descryption ());
		// The heal is 5% of the damage, truncated: damage 30 gives 1, and damage 19 gives 0. It is
		// passed to Hit as a negative amount, once per target on every tick.
		var heal = (int)(damage * 0.05f);
		while (timer < _time) {
			yield return new WaitForSeconds (.5f);
			for (int a = 0; a < tTracker.targets.Count; a++) {
				tTracker.targets [a].transform.SendMessage ("Hit", damage, SendMessageOptions.DontRequireReceiver);
				tTracker.targets [a].transform.SendMessage ("SlowStart", .1f, SendMessageOptions.DontRequireReceiver);
				player.Hit (-heal);
			}
			timer += .5f;
		}

		for (int a = 0; a < tTracker.targets.Count; a++) {
			tTracker.targets [a].transform.SendMessage ("SlowEnd", SendMessageOptions.DontRequireReceiver);
		}
		gameObject.SetActive (false);
	}
}
