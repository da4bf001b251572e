/*
 * Uses this gate's x position to set the enemy respawn position and the player end position, with
 * y and z zeroed.
 */
using UnityEngine;

public class BackGate : MonoBehaviour 
{
	public void SetEndPosition()
	{
		Vector3 vTemp = transform.position;
		vTemp.x += 4;
		vTemp.y = 0.0f;
		vTemp.z = 0.0f;
		GameInterface.inst.managerEnemyRespawner.respawnPosition = vTemp.pX(4f);
		// The player end position sits one unit short of the enemy base point: a gate at x 10
		// gives x 13.
		vTemp.x -= 1;
		GameInterface.inst.managerPlayerRespawner.endPosition = vTemp;
	}
}
