/*
 * Turns this object one degree about the negative z axis on each fixed step.
 */
using UnityEngine;

public class GaugeRotation : MonoBehaviour {
	private Transform myTrans;
    
	// Use this for initialization
	void Start () {
		myTrans = transform;
	}
	
	void FixedUpdate () {
		myTrans.Rotate(Vector3.back);
	}
}
