/*
 * Plays a randomly chosen looping clip on the attached AudioSource and registers that source with
 * VolumeManager, so the shared music volume applies to it. OnBGM must run before OffBGM, because
 * OffBGM fades out the clip at the currentIndex that OnBGM picked. OnDisable unregisters the
 * source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class StageBGMManager : MonoSingleton<StageBGMManager>
{
    public AudioClip[] clip_BGM;
    private int currentIndex;
    public StageBGMManager()
    {
    }

    private void OnEnable()
    {
    }

    public void OnBGM()
    {
        VolumeManager.AddVolumeController(base.GetComponent<AudioSource>(), SOUNDTYPE.MUSIC);
        base.GetComponent<AudioSource>().loop = true;
        base.GetComponent<AudioSource>().playOnAwake = false;
        // The int overload of Random.Range excludes the upper bound, so 3 clips give an index from
        // 0 to 2. At least one clip must be assigned for the lookup below to succeed.
        this.currentIndex = Random.Range(0, clip_BGM.Length);
        base.StartCoroutine(SoundPlayManager.fadeIn(base.GetComponent<AudioSource>(), this.clip_BGM[this.currentIndex], 0f, null, VolumeManager.volume_MUSIC));
    }

    public void OffBGM(System.Action onComplete = null)
    {
        base.StartCoroutine(SoundPlayManager.fadeOut(base.GetComponent<AudioSource>(), this.clip_BGM[this.currentIndex], 0f, onComplete));
    }

    private void OnDisable()
    {
        VolumeManager.RemoveVolumeController(base.GetComponent<AudioSource>(), SOUNDTYPE.MUSIC);
    }
}
