/*
 * Moves a straight shot from an offset relative to tParent to 5 units above the target, then
 * reparents it to tParent and hides it. Progress grows by deltaTime × fSpeed × 28 ÷ horizontal gap
 * each frame.
 */
using UnityEngine;

public class PlayerShot : MonoBehaviour {

	public enum STATE {
		none,
		move
	}

	public Transform tParent;
	public float fSpeed;

	public Vector3 shotLocalPosition = new Vector3 (3.7f, 0.75f, 0f);
	STATE state = STATE.move;
	Transform tTarget;
	float fFrame = 1;

	Vector3 vEndPosition;
	Vector3 vStartPosition;
	float fStartTime;

	float fDistance;
	
	void OnEnable () {
		state = STATE.none;
	}

	public void Shot (Transform _tTarget) {
		
		tTarget = _tTarget;
		transform.parent = tParent;
		transform.localPosition = shotLocalPosition;
		transform.parent = null;	
		vStartPosition = transform.position;				
		vEndPosition = tTarget.position + Vector3.up * 5;
		fDistance = 28 / Mathf.Abs (vStartPosition.x - vEndPosition.x);
		fStartTime = 0f;
		state = STATE.move;
	}

	void Update () {
		if (state == STATE.move) {
			
			fStartTime += Time.deltaTime * fSpeed * fDistance;
			// Lerp clamps progress at 1, so the frame that ends the flight places the shot exactly
			// at the end point.
			transform.position = Vector3.Lerp (vStartPosition, vEndPosition, fStartTime);
			
			if (fStartTime >= 1f) {

					transform.parent = tParent;
					gameObject.SetActive (false);
			}
		}
	}
}
