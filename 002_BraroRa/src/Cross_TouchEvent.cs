/*
 * When the left mouse button is pressed, the code takes the recycler's next free touch-effect
 * object, resets its scale to one and moves it to the pointer's world position as seen by the NGUI
 * camera.
 */
using UnityEngine;

public class Cross_TouchEvent : MonoBehaviour {

	///nguiCamera//////可能需在外挂上Ngui相机
	public Camera nguiCamera;

	///touchEvent///
	public GameObject pf_TouchEvent;
	ObjectRecycler rc_TouchEvent = new ObjectRecycler();
	///touchEvent///

	void Awake(){
		StartCoroutine (rc_TouchEvent.ObjectRecyclerThreading (pf_TouchEvent, 20, transform));
	}


	void Update () {

		if(Input.GetMouseButtonDown(0)){

			Transform spawnedParticle=rc_TouchEvent.nextFree.transform;
			spawnedParticle.transform.localScale = Vector3.one;
			spawnedParticle.transform.position = nguiCamera.ScreenToWorldPoint(Input.mousePosition);

		}



	}

}
