// The game's WeaponManager, missing from the source and written from its caller (Cross_TitleManager), shaped like
// EnemyManager and RespawnManager: the version of the weapon table the client holds.
using UnityEngine;
using System;

/// <summary>
/// Lazily created singleton holding the locally stored weapon data version.
/// </summary>
public class WeaponManager : ScriptableObject {
	private static WeaponManager _instance = null;
	
	public static WeaponManager inst
	{
		get
		{
			if (_instance == null)
			{
				_instance = CreateInstance<WeaponManager>();
			}
			
			return _instance;
		}
	}

	public bool _initialized;

	public int Version {get;set;}

	public void Initialize()
	{
		if(_initialized) return;

		// Falls back to 100, the version of the shipped table, when no "weaponversion" key is stored.
		Version = PlayerPrefs.GetInt("weaponversion", 100);
	}
}
