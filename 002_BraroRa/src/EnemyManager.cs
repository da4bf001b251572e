/*
 * Holds a lazily created ScriptableObject singleton whose Initialize reads the stored enemy
 * version, falling back to 115 when none is saved.
 */
using UnityEngine;
using System;

public class EnemyManager : ScriptableObject {
	private static EnemyManager _instance = null;
	
	public static EnemyManager inst
	{
		get
		{
			if (_instance == null)
			{
				_instance = CreateInstance<EnemyManager>();
			}
			
			return _instance;
		}
	}

	public bool _initialized;

	public int Version {get;set;}

	public void Initialize()
	{
		if(_initialized) return;

		Version = PlayerPrefs.GetInt("enemyversion", 115);

	}
}
