/*
 * Hides its bar a set time after the last OnView call. Each call restarts the countdown, ShowView
 * shows the bar and cancels it, and -1 keeps the bar shown.
 */
using UnityEngine;
using System.Collections;

public class HpViewer : MonoBehaviour {

	public float EnergeBarViewTime = 2f;

	public void OnView()
	{
		StopCoroutine("OffView");
		StartCoroutine("OffView");
	}

    public void ShowView()
    {
        StopCoroutine("OffView");
        gameObject.SetActive(true);
    }
	
	IEnumerator OffView()
	{
		
		if(EnergeBarViewTime == -1f)
		{
			yield break;
		}
			
		yield return new WaitForSeconds(EnergeBarViewTime);
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		StopCoroutine("OffView");
	}
}
