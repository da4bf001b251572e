// The game's SOUNDTYPE, missing from the source and written from its callers: which VolumeManager list an
// AudioSource belongs to.
public enum SOUNDTYPE
{
    MUSIC,
    SOUND
}
