/*
 * Counts up a timer and activates go_ROCK when the player's capsule collider is inside this
 * trigger, once the timer passes PunchDelay and go_ROCK is not already active.
 * Cross_BackGateHand.End resets fTime to restart the wait.
 */
using UnityEngine;

public class Cross_BackTriggerIn : MonoSingleton<Cross_BackTriggerIn>
{
	public GameObject go_ROCK;
	public float fTime;
	private float PunchDelay = 5;
	
	void Update()
	{
		// deltaTime is multiplied by timeScale. At timeScale 1 the timer grows by one per second,
		// and at timeScale 0.5 it grows by a quarter per real second.
		fTime += Time.deltaTime * Time.timeScale;
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.GetType() != typeof(CapsuleCollider))
			return;
		CharacterData p_data = other.GetComponent<CharacterData>();
		if (p_data != null) 
		{
			if(fTime > PunchDelay && !go_ROCK.activeSelf)
			{
				if(VolumeManager.volume_SOUND > 0 )
				{
					GetComponent<AudioSource>().Play();
				}
				go_ROCK.SetActive(true);
			}
		}
	}
	/// <summary>
	/// OnTriggerStay repeats the enter check, so a player who is already inside the trigger when
	/// the cooldown ends still sets off the rock.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if (other.GetType() != typeof(CapsuleCollider))
			return;
		CharacterData p_data = other.GetComponent<CharacterData>();
		if(p_data != null)
		{
			if(fTime > PunchDelay && !go_ROCK.activeSelf)
			{
				if(VolumeManager.volume_SOUND > 0 )
				{
					GetComponent<AudioSource>().Play();
				}
				go_ROCK.SetActive(true);
			}
		}
	}
}
