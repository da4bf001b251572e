/*
 * Drives a car skill rightward from x = -30 until it either passes a dead line just before the
 * enemy respawn point or runs out of hp from collisions. It then plays a destroy animation and
 * fades out. SkillOn checks the player, activates the object, sets the dead line and calls Init.
 * hp starts at the skill's damage value. Each capsule-collider unit the car touches subtracts its
 * own iHP from the car's hp and takes the skill's damage, or a third of it for a unit tagged
 * "boss".
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class Skill_Car : SkillData
{
	
	public enum state
	{
		run,
		destroy
	}
	
	public AudioClip clip_Destroy;		
	public Player player;
	public float fDeadLine = 260.0f;
	public float fSpeed = 0.2f;
	
	state _state;
	int hp;
	
	public SkeletonAnimation spineData;
	
	public override bool SkillOn ()
	{
		
		if (player.SpineBoneAnim.AnimationName == "Death")
			return false;
		
		if (player.isPossibleSkill () == false)
			return false;
		
		gameObject.SetActive (true);
		
		player.state = CharacterData.ANIMSTATE.skill;
		
	   // The inspector value is always replaced by the respawn x minus 5.
	   fDeadLine = GameInterface.inst.managerEnemyRespawner.respawnPosition.x - 5;
		
		base.SkillOn ();
		source_Effect.loop = true;
		
		Init ();
		
		return true;
	}	
	
	void Update ()
	{
		
		if (Time.timeScale == 0f)
			return;
		
		if (_state == state.run) {
			// The car moves a fixed amount per frame, scaled by timeScale rather than by
			// deltaTime.
			transform.Translate (Vector3.right * fSpeed * GameDataManager.inst.Fps.moveSpeed * Time.timeScale);
			
			if (transform.position.x > fDeadLine) {
				
				transform.GetComponent<Collider> ().enabled = true;
				StartCoroutine ("DestroyObject");
				_state = state.destroy;
			}
		}
	}
	
	IEnumerator DestroyObject ()
	{
		// StartCoroutine runs this body synchronously up to its first yield, before the caller
		// sets the destroy state. The first call therefore passes this guard, and any later start
		// exits at once.
		if (_state == state.destroy)
			yield break;
		
		yield return null;
		
		source_Effect.Stop ();
		SoundPlayManager.playClip (source_Effect, clip_Destroy);
		source_Effect.loop = false;
		spineData.state.SetAnimation (0, "animation2", false);
		
		yield return new WaitForSeconds (1.5f);		
		
		iTween.Stop (gameObject, true);
		
		float timer = 0;
		// The timer grows by 5 × deltaTime, so alpha reaches 0 in about 0.2 s. Lerp clamps at 0,
		// which lets this exact comparison end the loop.
		while (spineData.skeleton.a != 0f) {
			timer += (Time.deltaTime * 5);
			spineData.skeleton.a = Mathf.Lerp (1f, 0f, timer);
			yield return null;
		}
		
		
		
		gameObject.SetActive (false);
		
	}
	
	void Init ()
	{
		
		_state = state.run;

		spineData.skeleton.a = 1f;
		
		transform.position = new Vector3 (-30, -3, Random.Range (-0.5f, 0.5f));
		
		hp = int.Parse (mData.damage.Descryption ());
		transform.GetComponent<Collider> ().enabled = true;
		spineData.state.SetAnimation (0, "animation", true);
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.GetType () == typeof(CapsuleCollider)) {
			SkeletonData player = other.GetComponent<SkeletonData> ();

			if (player == null) {
				var archer = other.GetComponent<SkelArcherData>();
				hp -= int.Parse(archer.iHP);
				archer.Hit(int.Parse(mData.damage.Descryption()));
			}
			else
			{
				hp -= int.Parse(player.iHP);
				
				if(other.tag == "boss")
					player.Hit(Mathf.RoundToInt(float.Parse(mData.damage.Descryption ())/3f));
				else
				{
					Debug.Log("  mData.damage.Descryption ()  : "+mData.damage.Descryption ());
					player.Hit(int.Parse(mData.damage.Descryption ()));
				}
			}	
			
			// The check is strict, so hp of exactly 0 keeps the car running. For example, 50 hp
			// against units with iHP 30 and 20 leaves 0, and the car continues until the next hit.
			if (hp < 0) {
				transform.GetComponent<Collider> ().enabled = false;
				StartCoroutine ("DestroyObject");
				_state = state.destroy;
			}
		}
	}
}
