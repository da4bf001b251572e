/*
 * Scrolls clouds left by fSpeed times the shared move speed times timeScale, so a timeScale of 0
 * stops them.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour 
{
	public Transform[] cloud;
	public float fSpeed;
	Vector3 vStartPosition = new Vector3 (558.3334f, 0, 0);

	void FixedUpdate()
	{
		for (int i = 0; i < cloud.Length; i++) 
		{
			cloud [i].Translate (Vector3.left * fSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);

			// Wrap step: a cloud whose world x falls below -200, for example -201, jumps right by
			// 558.3334 to about 357.3.
			if(cloud[i].position.x < -200f)
			{
				cloud[i].position += vStartPosition;
			}
		}
	}
}
