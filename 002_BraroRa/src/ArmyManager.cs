/*
 * Lazily created singleton asset; Initialize reads the army version from PlayerPrefs key
 * armyversion, using 112 when nothing is stored.
 */
using UnityEngine;

public class ArmyManager : ScriptableObject 
{
    public int Version { get; set; }
    public bool _initialized = false;

    static ArmyManager _instance = null;

    public static ArmyManager inst
    {
        get
        {
            if (_instance == null)
                _instance = ScriptableObject.CreateInstance<ArmyManager>();
            return _instance;
        }
    }

    public void Initialize()
    {
        if (_initialized) return;
        Version = PlayerPrefs.GetInt("armyversion", 112);
    }
}
