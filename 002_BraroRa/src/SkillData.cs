/*
 * The base component for skills. Awake makes sure the shared skill table is loaded, adds an
 * AudioSource if there is none, and fetches this type's SkillDataArr for its current decoded
 * level. SkillOn activates the object and starts a coroutine that plays a random effect clip after
 * soundDelay. OnEnable and OnDisable register and unregister the audio source with VolumeManager,
 * and OnDisable also stops any clip still playing.
 */
using System;
using System.Collections;
using UnityEngine;

public class SkillData : MonoBehaviour
{
    public string type;

    public SkillDataArr mData;

    [HideInInspector]
    public AudioSource source_Effect;

    public AudioClip[] clip_Effect;

    public float soundDelay;

    public virtual bool SkillOn()
    {
        base.gameObject.SetActive(true);
        base.StartCoroutine("SkillOnSound");
        return true;
    }

    private void Awake()
    {
        if (!SkillDataStats.isLoad)
        {
            SkillDataStats.LoadData(null);
        }
        if (this.source_Effect == null)
        {
            this.source_Effect = base.gameObject.AddComponent<AudioSource>();
        }
        // mData reflects the level at Awake time, so a later level change is not seen by an object
        // that already exists.
        this.mData = SkillDataStats.GetSkillData(this.type, int.Parse(SkillDataStats.GetSkillLevel(this.type).Descryption()));
    }

    private void OnEnable()
    {
        VolumeManager.AddVolumeController(this.source_Effect, SOUNDTYPE.SOUND);
    }

    private void OnDisable()
    {
        if (this.source_Effect.isPlaying)
        {
            this.source_Effect.Stop();
        }
        VolumeManager.RemoveVolumeController(this.source_Effect, SOUNDTYPE.SOUND);
    }

    public virtual IEnumerator SkillOnSound()
    {
        yield return new WaitForSeconds(this.soundDelay);
        // Playback is skipped when there are no clips or the sound volume is exactly 0.
        // Random.Range with int bounds excludes the upper bound, so the index is always valid.
        if (this.clip_Effect.Length != 0 && VolumeManager.volume_SOUND != 0f)
        {
            SoundPlayManager.playClip(this.source_Effect, this.clip_Effect[UnityEngine.Random.Range(0, this.clip_Effect.Length)]);
        }
        yield break;
    }
}
