/*
 * Flies an enemy projectile along a circular arc from a fixed local offset to a point 5 units
 * above its target, then sends the target a "Hit" message. OnEnable leaves it idle. Shot must run
 * while the arrow is still parented under its shooter, because it reads the offset as
 * localPosition and only then detaches. Update advances a progress value from 0 to 1. At 1 it
 * reparents the arrow to tParent and deactivates it so it can be fired again.
 */
using UnityEngine;

public class EnemyArrow : MonoBehaviour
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
	
	public Vector3 shotLocalPosition = new Vector3 (-7f, 5f, -1f);
	public bool isDirect;
	Quaternion qStartRotation = new Quaternion (0f, 0f, -0.3f, 1f);
	STATE state = STATE.move;
	float fFrame = 1;
	Transform tTarget;
	
	
	Vector3 vEndPosition;
	Vector3 vStartPosition;
	Vector3 vCenter;
	float fStartTime;
	
	float fDistance;
	
	void Start ()
	{	
		
	}
	
	void OnEnable ()
	{
		state = STATE.none;
	}
	
	public void Shot (Transform _tTarget)
	{
		if (_tTarget == null) {
			gameObject.SetActive (false);
			return;
		}
		
		tTarget = _tTarget;
		transform.rotation = qStartRotation;
		transform.localPosition = shotLocalPosition;
		transform.localScale = Vector3.one;
		transform.parent = null;
		vStartPosition = transform.position;			
		vEndPosition = tTarget.position + Vector3.up * 5;
		// The progress rate is scaled so that the arrow covers a fixed horizontal amount per unit
		// of fSpeed. For example, a 56-unit gap gives 0.5, so progress grows by fSpeed × 0.5 per
		// second. A zero gap gives infinity, and the arrow arrives on its first frame.
		fDistance = 28 / Mathf.Abs (vStartPosition.x - vEndPosition.x);
		fStartTime = 0f;
		state = STATE.move;
	}
	
	void Update ()
	{		
		if (state == STATE.move)
		if(Time.timeScale != 0f)
		{			
			fStartTime += Time.deltaTime * fSpeed * fDistance;
			
			
			vCenter = (vStartPosition + vEndPosition) * 0.5f;
			// A non-direct shot swings around a center 30 units below the midpoint, which gives
			// the arc its curve. A direct shot uses the midpoint itself.
			if (!isDirect)
				vCenter += Vector3.down * 30;
			
			var vTemp1 = vStartPosition - vCenter;
			var vTemp2 = vEndPosition - vCenter;
			// The start and end points are slerped as vectors relative to the center and then
			// shifted back. Slerp clamps t at 1, so any overshoot lands exactly on the end point.
			transform.position = Vector3.Slerp(vTemp1, vTemp2, fStartTime);
			transform.position += vCenter;
			transform.Rotate(Vector3.back * -2 * fDistance * fFrame);
			
			
			
			if (fStartTime >= 1f) {
				
				// The target may have been destroyed during the flight, so it is checked before
				// the message is sent. iDamage is parsed only here, so text that is not a number
				// throws at impact.
				if (tTarget != null)
					tTarget.SendMessage ("Hit", int.Parse (iDamage), SendMessageOptions.DontRequireReceiver);
				transform.parent = tParent;
				gameObject.SetActive (false);
			}
		}
	}
}
