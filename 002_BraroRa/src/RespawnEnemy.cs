// The game's RespawnEnemy, missing from the source and written from its caller (EnemyRespawner): one spawn
// of a wave from RespawnData.
using UnityEngine;

public class RespawnEnemy
{
    /// <summary>
    /// The enemy prefab, Resources "Prefabs/Char/Enemy/<name>".
    /// </summary>
    public GameObject go_Enemy;
    /// <summary>
    /// Seconds to wait before this spawn.
    /// </summary>
    public float respawnTime;
}
