/*
 * AudioSource extension helpers: play a clip, play it and call back when it ends, and fade out or
 * in over a duration driven by Time.deltaTime.
 */
using UnityEngine;
using System.Collections;

public static class SoundPlayManager {
	
	// BackGroundSound(loop)
	public static void playClip(this AudioSource audioSource, AudioClip audioClip)
	{
		audioSource.clip = audioClip;
		audioSource.Play();
	}
	
	public static IEnumerator playClip(this AudioSource audioSource, AudioClip audioClip, System.Action onComplete)
	{
		if (audioSource == null) {
			Debug.LogError ("playClip - audioSource is null");
			yield break;
		}
		
		// Play the sound.
		audioSource.playClip(audioClip);
		// There is no wait when nothing is to be called or the source loops, since a looping
		// source keeps isPlaying true.
		if( onComplete == null || audioSource.loop) yield break;

		while (audioSource.isPlaying)
		    yield return null;
		
		onComplete();
	}

	public static IEnumerator fadeOut (this AudioSource audioSource, AudioClip audioClip, float duration, System.Action onComplete = null)
	{
	    if (!audioSource.isPlaying) {
	        audioSource.playClip(audioClip);
	    }

		// Volume falls linearly from its starting level; for example, 0.8 over 2 s drops 0.4 per
		// second. deltaTime is scaled, so a time scale of 0 stalls the fade.
		float startingVolume = audioSource.volume;
		
		while (audioSource.volume > 0) {
			audioSource.volume -= Time.deltaTime * startingVolume / duration;
			yield return null;
		}
		
		// The starting level is restored after the stop, so the next play isn't silent.
		audioSource.volume = startingVolume;
		audioSource.Stop();
		
		if(onComplete != null)onComplete();
	}

	public static IEnumerator fadeIn (this AudioSource audioSource, AudioClip audioClip, float duration, System.Action onComplete = null, float targetVolume = 1.0f)
	{	
		// An already playing source is left untouched, and onComplete is not called.
		if (audioSource.isPlaying) yield break;
		audioSource.playClip(audioClip);
		
		audioSource.volume = 0;

		// Each step stops at targetVolume (a zero duration reaches it in one step).
		while (audioSource.volume < targetVolume) {
			audioSource.volume = System.Math.Min(audioSource.volume + Time.deltaTime * targetVolume / duration, targetVolume);
			yield return null;
		}
		
		if(onComplete != null)onComplete();
	}
}
