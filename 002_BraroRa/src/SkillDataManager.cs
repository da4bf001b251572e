// The game's SkillDataManager, missing from the source and written from its caller (Cross_TitleManager), shaped like
// EnemyManager and RespawnManager: the version of the skill table the client holds.
using UnityEngine;
using System;

/// <summary>
/// Lazily created singleton holding the locally stored skill data version.
/// </summary>
public class SkillDataManager : ScriptableObject {
	private static SkillDataManager _instance = null;
	
	public static SkillDataManager inst
	{
		get
		{
			if (_instance == null)
			{
				_instance = CreateInstance<SkillDataManager>();
			}
			
			return _instance;
		}
	}

	public bool _initialized;

	public int Version {get;set;}

	public void Initialize()
	{
		if(_initialized) return;

		// Falls back to 100, the version of the shipped table, when no "skillversion" key is stored.
		Version = PlayerPrefs.GetInt("skillversion", 100);
	}
}
