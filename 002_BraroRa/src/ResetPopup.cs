/*
 * Confirmation popup: the yes button erases all saved PlayerPrefs data and hides the popup, while
 * the no button only hides it.
 */
using UnityEngine;


//=====================
//리셋 데이타 팝업
//=====================
public class ResetPopup : MonoBehaviour {
	
	public tk2dUIItem btn_YES;
	public tk2dUIItem btn_NO;
	
	//-------------------------------
	void OnEnable ()
	{
		btn_YES.OnClick += ResetData;
		btn_NO .OnClick += ClosePopup;
	}
	
	//--------------------
	void ResetData ()
	{
		// Removes every stored PlayerPrefs key and value at once.
		PlayerPrefs.DeleteAll ();
		gameObject.SetActive (false);
	}
	
	//--------------------
	void ClosePopup ()
	{
		gameObject.SetActive (false);
	}
}
