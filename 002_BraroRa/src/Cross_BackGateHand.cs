/*
 * Controls a hand attack that replays its position and scale tweens each time it is enabled. When
 * the hand touches the player's capsule collider, it plays an attack animation, knocks the player
 * back and applies a power hit. End resets the shared timer on Cross_BackTriggerIn and hides the
 * hand's parent object.
 */
using UnityEngine;

public class Cross_BackGateHand : MonoBehaviour {
	
	public TweenPosition tw_position;
	public TweenScale tw_scale;

	public Spine.Unity.SkeletonAnimation Head;
	void OnEnable()
	{
		tw_position.PlayForward ();
		tw_scale.PlayForward ();
	}
	
	/// <summary>
	/// The tweens are reset when the hand is disabled, so the next OnEnable plays them from the
	/// start.
	/// </summary>
	void OnDisable()
	{
		tw_position.ResetToBeginning ();
		tw_scale.ResetToBeginning ();
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.GetType() != typeof(CapsuleCollider))
			return;
		CharacterData p_data = other.GetComponent<CharacterData>();
		if(p_data != null)
		{
			Head.state.SetAnimation(0, "att-2", false);
			p_data.SendMessage("KnockBack" , SendMessageOptions.DontRequireReceiver);
			p_data.PowerHit();
		}
	}

	public void End()
	{
		// Setting fTime to 0 restarts the cooldown, so Cross_BackTriggerIn waits longer than
		// PunchDelay before it can activate go_ROCK again.
		MonoSingleton<Cross_BackTriggerIn>.inst.fTime = 0;
		transform.parent.gameObject.SetActive (false);
	}
}
