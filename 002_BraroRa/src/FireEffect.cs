// The game's FireEffect, missing from the source and written from its caller (Skeleton_Dragon): the
// dragon's fire breath. Skeleton_Dragon sets the damage (plain, from its arrow damage) and shows the
// object; a player-side unit whose body (capsule collider) enters the fire takes that damage.
using UnityEngine;

public class FireEffect : MonoBehaviour
{
    public string damage;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetType() != typeof(CapsuleCollider))
            return;
        CharacterData unit = other.GetComponent<CharacterData>();
        if (unit != null)
        {
            unit.Hit(int.Parse(damage));
        }
    }
}
