/*
 * Waits two seconds after being enabled, then advances the tutorial through TutorialManager and
 * hides itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial_2 : MonoBehaviour {
	
	void OnEnable () {
		StartCoroutine ("NextTuto");
	}
	
	IEnumerator NextTuto (){
		
		yield return new WaitForSeconds(2f);
		TutorialManager.inst.OnTutorial ();
		gameObject.SetActive(false);
	}
	
}
