/*
 * Owns the static object pools for five unit kinds. PreLoading fills the pools one after another
 * and writes the shared dead line endPosition.x into each pool's CharacterData and into the player
 * manager, then calls onComplete. The static respawn methods ask a pool for its next object
 * through AwakeNext.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerRespawner : MonoBehaviour {
	public Transform parent_Etc;
	public Transform parent_Hero;
	public Vector3 endPosition;
	public GameObject pf_Dog;
	public GameObject pf_Mummy;
	public GameObject pf_Archer;
	public GameObject pf_Healer;
	public GameObject pf_Franken;

	/// <summary>
	/// Static, so the pools outlive any one PlayerRespawner and the static respawn calls can reach
	/// them without an instance.
	/// </summary>
	static ObjectRecycler rc_Dog = new ObjectRecycler();
	static ObjectRecycler rc_Mummy = new ObjectRecycler();
	static ObjectRecycler rc_Archer = new ObjectRecycler();
	static ObjectRecycler rc_Healer = new ObjectRecycler();
	static ObjectRecycler rc_Franken = new ObjectRecycler();
	
	public IEnumerator PreLoading(System.Action onComplete)
	{
		yield return null;
		yield return null;
		
		// Pool sizes: Franken and Healer get 1 each under parent_Hero; Archer and Dog get 20 and
		// Mummy 5 under parent_Etc. Each build finishes before the next one starts.
		yield return StartCoroutine(rc_Franken.ObjectRecyclerThreading(pf_Franken, 1, parent_Hero));
		rc_Franken.gameObject.GetComponent<CharacterData>().fDeadLine = endPosition.x;
		
		yield return StartCoroutine(rc_Healer.ObjectRecyclerThreading(pf_Healer, 1, parent_Hero));
		rc_Healer.gameObject.GetComponent<CharacterData>().fDeadLine = endPosition.x;
		
		yield return StartCoroutine(rc_Archer.ObjectRecyclerThreading(pf_Archer, 20, parent_Etc));
		rc_Archer.gameObject.GetComponent<CharacterData>().fDeadLine = endPosition.x;
		
		yield return StartCoroutine(rc_Dog.ObjectRecyclerThreading(pf_Dog, 20, parent_Etc));
		rc_Dog.gameObject.GetComponent<CharacterData>().fDeadLine = endPosition.x;
		
		yield return StartCoroutine(rc_Mummy.ObjectRecyclerThreading(pf_Mummy, 5, parent_Etc));
		rc_Mummy.gameObject.GetComponent<CharacterData>().fDeadLine = endPosition.x;
		
		MonoSingleton<GameInterface>.inst.managerPlayer.fDeadLine = endPosition.x;
		
		// onComplete may be null, and then nothing is called.
		if(onComplete != null)onComplete();
	}

	public static void DogRespawn()
	{
		rc_Dog.AwakeNext();
	}
	
	public static void MummyRespawn()
	{
		rc_Mummy.AwakeNext();		
	}

	public static void ArcherRespawn()
	{
		rc_Archer.AwakeNext();
	}

	/// <summary>
	/// Healers, like Frankens below, are requested only when none of that kind is alive; a request
	/// made while one is alive is ignored.
	/// </summary>
	public static void HealerRespawn()
	{
		if(rc_Healer.GetAliveCount() == 0)
			rc_Healer.AwakeNext();
	}
	
	public static void FrankenRespawn()
	{	
		if(rc_Franken.GetAliveCount() == 0)
			rc_Franken.AwakeNext();
	}

	public static int GetHealerCount()
	{
		return rc_Healer.GetAliveCount();
	}
	
	public static int GetFrankenCount()
	{
		return rc_Franken.GetAliveCount();
	}
}
