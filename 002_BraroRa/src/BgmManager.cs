/*
 * Plays looping background music on the attached AudioSource, which is registered with
 * VolumeManager as music while the object is enabled. OnBGM fades in a randomly chosen clip.
 * OffBGM fades the current clip out and can destroy the object once the fade ends.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BgmManager : MonoSingleton<BgmManager>
{
    public AudioClip[] clip_BGM;
    int selectClipNumber;

    public void OnEnable()
    {
        VolumeManager.AddVolumeController(GetComponent<AudioSource>(), SOUNDTYPE.MUSIC);
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
    }

    private void OnDisable()
    {
        VolumeManager.RemoveVolumeController(GetComponent<AudioSource>(), SOUNDTYPE.MUSIC);
    }
    
    public void OnBGM()
    {
        if (clip_BGM != null && clip_BGM.Length > 0) {
            // Integer Random.Range excludes the upper bound, so with three clips the index is 0, 1
            // or 2.
            selectClipNumber = Random.Range(0, clip_BGM.Length);
            // Stops any fade still running so that two fades never drive the same source at once.
            StopAllCoroutines();    
            StartCoroutine(SoundPlayManager.fadeIn(GetComponent<AudioSource>(), clip_BGM[selectClipNumber], 0f, null, VolumeManager.volume_MUSIC));
        }
    }

    public void OffBGM(bool isDestroy)
    {    
        if(clip_BGM != null)
        {
            StopAllCoroutines();
            // Fades out the clip at the index kept from the last OnBGM call.
            StartCoroutine(SoundPlayManager.fadeOut(GetComponent<AudioSource>(), clip_BGM[selectClipNumber], 0f, () => {
                if (isDestroy == true)
                    Destroy(gameObject);
            }));        
        }
    }
}
