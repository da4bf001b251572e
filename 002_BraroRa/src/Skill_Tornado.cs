/*
 * Sends a tornado from just below the player to 50 units to the right, damaging the
 * capsule-collider units it touches. SkillOn restarts both Spine animations, places the object and
 * starts Moving. When Moving finishes, SkillOff fires the static onComplete callback. It then
 * moves every child except this transform and "wind" under tEnemy, and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class Skill_Tornado : SkillData {

	public Player player;	
	public static System.Action onComplete;
	public Transform tEnemy;
		
	public float fSpeed = -0.33f;
	public SkeletonAnimation animation;


	Vector3 vStartPosition;
	Vector3 vEndPosition;
	Transform tMyTrans;
	
	
	public override bool SkillOn () {

		if (player.SpineBoneAnim.AnimationName == "Death")
			return false;

		if (player.isPossibleSkill () == false)
			return false;

		gameObject.SetActive (true);
		
		if (tMyTrans == null) {
			tMyTrans = transform;
		}
		base.SkillOn ();
		animation.state.SetAnimation (0, "animation", false);
		transform.Find ("wind").GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "animation", false);
		
		player.state = CharacterData.ANIMSTATE.skill;
		// The tornado starts 3.5 units below the player at a fixed z of -5 and travels only along
		// x.
		vStartPosition = player.tMyTrans.position + new Vector3(0,-3.5f,0);
		vStartPosition.z = -5f;
		vEndPosition = vStartPosition;
		vEndPosition.x += 50;
		tMyTrans.position = vStartPosition;
		StartCoroutine ("Moving");
		return true;
	}
	
	IEnumerator Moving () {
		
		float timer = 0;
		while (timer < 1) {
			// Progress rises by deltaTime × fSpeed each frame. With fSpeed 0.5, for example, the
			// trip takes 2 s.
			timer += (Time.deltaTime * fSpeed);
			tMyTrans.position  = Vector3.Lerp (vStartPosition, vEndPosition, timer);
			
			yield return null;
			
		}
		SkillOff ();
		
	}	
	
	void SkillOff(){	
		if (onComplete != null)
			onComplete ();
		
		Transform[] tTemp = gameObject.GetComponentsInChildren<Transform> ();
		for (int a = 0; a < tTemp.Length; a++) {
			// GetComponentsInChildren includes the object's own transform, so that entry is
			// skipped, as is the "wind" child.
			if (tTemp [a] == transform)
				continue;
			
			if(tTemp[a].name == "wind")
				continue;
			
			Debug.Log ("clear");
			tTemp [a].parent = tEnemy;
		}
		gameObject.SetActive (false);
	}
	
	void OnTriggerEnter (Collider other) {
		
		if (other.GetComponent<Collider> ().GetType () == typeof(CapsuleCollider)) {	
						other.SendMessage ("TornadoOn", tMyTrans, SendMessageOptions.DontRequireReceiver);			
						// Hit is sent without DontRequireReceiver, so a touched capsule object
						// with no Hit method logs a SendMessage error.
						other.SendMessage ("Hit", int.Parse (mData.damage.Descryption ()));
		}
	}
}
