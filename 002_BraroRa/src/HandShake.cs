/*
 * Pulses the object's scale between 1 and 1.2 for as long as it stays enabled. Bigger and Smaller
 * each lerp by 0.05 per frame, so each half takes about 20 frames, and then each starts the other.
 * OnEnable resets the scale before the first pulse.
 */
using UnityEngine;
using System.Collections;

public class HandShake : MonoBehaviour {
	public HandShake() {
	}

	void OnEnable() {
		this.transform.localScale = Vector3.one;
		this.StartCoroutine("Bigger");
	}
	
	IEnumerator Bigger() {
		float timer = 0f;
		while (this.transform.localScale.x < 1.2f) {
			yield return null;
			timer += 0.05f;
			this.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, timer);
		}

		this.StartCoroutine("Smaller");
		yield break;
	}

	IEnumerator Smaller() {
		float timer = 0f;
		while (this.transform.localScale.x > 1) {
			yield return null;
			timer += 0.05f;
			this.transform.localScale = Vector3.Lerp(Vector3.one * 1.2f, Vector3.one, timer);
		}

		this.StartCoroutine("Bigger");
		yield break;
	}

}
