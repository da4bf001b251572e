/*
 * Flies the player's arrow along an arc from an offset relative to tParent to 5 units above the
 * target, spinning as it goes. Shot sets up the flight and shows or hides the optional fire effect
 * according to isFire. Update moves the arrow, and when progress reaches 1 it sends either a
 * freeze hit or an optional knockback followed by a hit. It then returns the arrow to tParent and
 * deactivates it.
 */
using UnityEngine;

public class PlayerArrow : MonoBehaviour
{
	
	public enum STATE
	{
		none,
		move
	}
	
	public tk2dSprite sprite;
	public string iDamage;
	public Transform tParent;
	public float fSpeed;
	
	public Vector3 shotLocalPosition = new Vector3 (7f, 5f, -1f);
	public bool isKnockback;
	public bool isFire;
	public bool isFreeze;
	public GameObject pfFire;
	
	Quaternion qStartRotation = new Quaternion (0f, 0f, 0.3f, 1f);
	STATE state = STATE.move;
	float fFrame = 1;
	Transform tTarget;
	

	Vector3 vEndPosition;
	Vector3 vStartPosition;
	Vector3 vCenter;
	float fStartTime;
	
	float fDistance;
	
	void OnEnable ()
	{
		state = STATE.none;
	}
	
	public void Shot (Transform _tTarget)
	{
		tTarget = _tTarget;
		// The arrow is parented to tParent first so that shotLocalPosition is measured from it. It
		// is then detached, so its flight does not follow tParent's later movement.
		transform.parent = tParent;
		transform.rotation = qStartRotation;
		transform.localPosition = shotLocalPosition;
		transform.parent = null;
		vStartPosition = transform.position;			
		vEndPosition = tTarget.position + Vector3.up * 5;
		
		// Same scaling as the enemy arrow: 28 divided by the horizontal gap. A 14-unit gap doubles
		// the progress rate, so every shot takes a similar time per unit of horizontal distance.
		fDistance = 28 / Mathf.Abs (vStartPosition.x - vEndPosition.x);
		
		fStartTime = 0f;
		state = STATE.move;		
		if (pfFire != null) {
			
			if (isFire)
				pfFire.SetActive (true);
			else
				pfFire.SetActive (false);	
		}
				
	}
	
	void Update ()
	{
		if (state == STATE.move)
		if(Time.timeScale != 0f)
		{
			
			fStartTime += Time.deltaTime * fSpeed * fDistance;
			
			
			vCenter = (vStartPosition + vEndPosition) * 0.5f;	
			// The arc center always sits 30 units below the midpoint, so every player arrow
			// curves.
			vCenter += Vector3.down * 30;
			var vTemp1 = vStartPosition - vCenter;
			var vTemp2 = vEndPosition - vCenter;
			transform.position = Vector3.Slerp(vTemp1, vTemp2, fStartTime);
			transform.position += vCenter;	
			
			
			transform.Rotate(Vector3.back * 2 * fDistance * fFrame );
			
			
			if (fStartTime >= 1f) {
				// Freeze replaces the normal hit entirely. When knockback applies, it is sent
				// before Hit.
				if(isFreeze)
					tTarget.SendMessage ("HitFreez", int.Parse (iDamage), SendMessageOptions.DontRequireReceiver);
				else
				{
				
					if(isKnockback)
						tTarget.SendMessage ("KnockBack" , SendMessageOptions.DontRequireReceiver);
							
					tTarget.SendMessage ("Hit", int.Parse (iDamage), SendMessageOptions.DontRequireReceiver);
				}
				transform.parent = tParent;
				gameObject.SetActive (false);
			}
		}
	}
}
