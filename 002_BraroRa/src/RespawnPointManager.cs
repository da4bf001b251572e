/*
 * Subclasses PointTimer without adding or overriding any of its members.
 */
using UnityEngine;

public class RespawnPointManager : PointTimer {

}
