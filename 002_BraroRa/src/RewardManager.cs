/*
 * A ScriptableObject singleton created on first access to inst, which holds a reward data version.
 * Initialize reads the version from PlayerPrefs "rewardversion", defaulting to 103.
 */
using UnityEngine;

using static NetworkStringKeys;
using System;

public class RewardManager : ScriptableObject
{
    public bool _initialized = false;

    private static RewardManager _instance = null;
    public static RewardManager inst
    {
        get
        {
            if (_instance == null)
            {
                // Later calls return this same instance.
                _instance = ScriptableObject.CreateInstance<RewardManager>();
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

        Version = PlayerPrefs.GetInt("rewardversion", 103);
    }

}
