/*
 * Deals repeated hits to every target held by a TargetPro TargetTracker. Every 0.5 seconds, each
 * target is sent Hit with 1 and then KnockBackBird. BirdOn activates and places the effect from a
 * screen position, while AngryBirdOn expects its caller to have activated it already. After the
 * run, the particles are cleared and the object is hidden.
 */
using UnityEngine;
using System.Collections;
using TargetPro;

public class Cross_BirdEvent : MonoBehaviour {
	public TargetTracker tTracker;

	public void BirdOn(Vector3 vPosition)
	{
		gameObject.SetActive (true);
		float f_time = 4f;

		transform.position = Camera.main.ScreenToWorldPoint (vPosition);
		// The local z is forced to 80 after the screen-to-world conversion.
		transform.localPosition = transform.localPosition.sZ (80);
		StartCoroutine ("EnemyHit", f_time + 1);
	}
	/// <summary>
	/// StartCoroutine needs an active GameObject. Cross_AngrySkillBtn activates this object before
	/// it calls AngryBirdOn.
	/// </summary>
	public void AngryBirdOn()
	{
		float f_time = 4f;
		StartCoroutine ("EnemyHit", f_time + 1);
	}
	/// <summary>
	/// _time is 4 + 1 = 5 in both callers, so the loop runs 10 ticks of 0.5 seconds and each target
	/// takes a hit of 1 on every tick.
	/// </summary>
	IEnumerator EnemyHit(float _time)
	{
		float f_Timer = 0;

		while(f_Timer < _time)
		{
			yield return new WaitForSeconds(0.5f);

			for(int i = 0; i < tTracker.targets.Count ; i++)
			{
				tTracker.targets[i].transform.SendMessage("Hit",1,SendMessageOptions.DontRequireReceiver);
				tTracker.targets[i].transform.SendMessage("KnockBackBird",SendMessageOptions.DontRequireReceiver);
			}
			f_Timer += 0.5f;
		}
		GetComponent<ParticleSystem>().Clear ();
		gameObject.SetActive (false);
	}
}
