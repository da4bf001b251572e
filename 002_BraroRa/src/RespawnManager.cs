/*
 * A ScriptableObject singleton created on first access to inst, which holds a respawn data
 * version. Initialize reads the version from PlayerPrefs "respawnversion", defaulting to 130.
 */
using UnityEngine;

using static NetworkStringKeys;
using System;

public class RespawnManager : ScriptableObject
{
    public bool _initialized = false;

    private static RespawnManager _instance = null;
    public static RespawnManager inst
    {
        get
        {
            if (_instance == null)
            {
                // Later calls return this same instance.
                _instance = ScriptableObject.CreateInstance<RespawnManager>();
            }

            return _instance;
        }
    }

    public int Version
    {
        get;
        set;
    }
    public void Initialize()
    {
        if (_initialized)
            return;

        Version = PlayerPrefs.GetInt("respawnversion", 130);
    }
}
