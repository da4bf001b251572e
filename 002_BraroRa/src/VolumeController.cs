/*
 * Binds two tk2d scrollbars to the music and sound volumes. On enable it copies the current
 * volumes into the bars, and each scroll writes that bar's value back to VolumeManager.
 */
using UnityEngine;

public class VolumeController : MonoBehaviour
{
    public tk2dUIScrollbar scrMusic;
    public tk2dUIScrollbar scrSound;
    #region Unity Event Method

    void OnEnable()
    {
        scrMusic.Value = VolumeManager.volume_MUSIC;
        scrSound.Value = VolumeManager.volume_SOUND;

        scrMusic.OnScroll += OnScolling;
        scrSound.OnScroll += OnScolling;
    }

    void OnDisable()
    {
        // Removing the handlers mirrors OnEnable, so repeated enable and disable cycles never
        // stack duplicate subscriptions.
        scrMusic.OnScroll -= OnScolling;
        scrSound.OnScroll -= OnScolling;

    }
    #endregion

    void OnScolling(tk2dUIScrollbar obj)
    {
        if (obj == scrMusic)
        {
            VolumeManager.SetVolume(obj.Value, SOUNDTYPE.MUSIC);
        }
        else if (obj == scrSound)
        {
            VolumeManager.SetVolume(obj.Value, SOUNDTYPE.SOUND);
        }
    }

}
