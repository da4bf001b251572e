/*
 * Holds one shared volume per category and the sources registered under each one, so a single
 * SetVolume call updates every live source of that category. Sources join through
 * AddVolumeController, which applies the current volume at once, and leave through
 * RemoveVolumeController. Any type other than MUSIC is treated as SOUND.
 */
using UnityEngine;
using System.Collections.Generic;

public static class VolumeManager
{
    public static List<AudioSource> listMUSIC = new List<AudioSource>();
    public static List<AudioSource> listSOUND = new List<AudioSource>();
    public static float volume_MUSIC = 1f;
    public static float volume_SOUND = 1f;

    public static void AddVolumeController(this AudioSource source, SOUNDTYPE type)
    {
        if (type == SOUNDTYPE.MUSIC)
        {
            source.volume = volume_MUSIC;
            // List.Add does not check for duplicates, so a source registered twice stays listed
            // after a single Remove.
            listMUSIC.Add(source);
            source.volume = volume_MUSIC;
        }
        else
        {
            source.volume = volume_SOUND;
            listSOUND.Add(source);
            source.volume = volume_SOUND;
        }
    }

    public static void RemoveVolumeController(this AudioSource source, SOUNDTYPE type)
    {
        if (type == SOUNDTYPE.MUSIC)
        {
            listMUSIC.Remove(source);
        }
        else
        {
            listSOUND.Remove(source);
        }
    }

    public static void SetVolume(float volume, SOUNDTYPE type)
    {
        if (type == SOUNDTYPE.MUSIC)
        {
            volume_MUSIC = volume;

            for (int i = 0; i < listMUSIC.Count; i++)
            {

                // Null checks skip sources that Unity has destroyed but that were never removed
                // from the list.
                if (listMUSIC[i] != null)
                {
                    listMUSIC[i].volume = VolumeManager.volume_MUSIC;
                }

            }
        }
        else
        {
            volume_SOUND = volume;

            for (int i = 0; i < listSOUND.Count; i++)
            {

                if (listSOUND[i] != null)
                {
                    listSOUND[i].volume = VolumeManager.volume_SOUND;
                }

            }

        }

    }
}
