/*
 * Shows a pulsing hand and ignores the Next button for 3 seconds after the step is enabled. After
 * that, a click advances TutorialManager and hides this step. The click handler is removed in
 * OnDisable, so re-enabling the step does not attach it twice.
 */
using UnityEngine;

public class Tutorial_0 : MonoBehaviour {

	public GameObject go_Hand;
	public float delayTime;	
	public tk2dUIItem btn_Next;
	void OnEnable () {
		delayTime = 3f;
		iTween.ScaleTo(go_Hand, iTween.Hash("x", 1.1f,"y", 1.1f , "time", 0.5f,"looptype", iTween.LoopType.pingPong,"easeType", iTween.EaseType.linear));
		btn_Next.OnClick += OnNext;
	}
	
	void OnDisable () {
		btn_Next.OnClick -= OnNext;
	}
	
	void Update(){
		delayTime -= Time.deltaTime;
	}
	
	void OnNext (){
		
		if(delayTime < 0){
			TutorialManager.inst.OnTutorial();
			gameObject.SetActive(false);
		}
	}
	
}
