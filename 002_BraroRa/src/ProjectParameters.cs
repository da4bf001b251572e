/*
 * Exposes the life refill time and life cap through the static main field, and reloads the cap
 * from PlayerPrefs "lifeMax" (default 5) on Awake.
 */
using UnityEngine;

public class ProjectParameters : MonoBehaviour
{
    public static ProjectParameters main;

    public int refilling_time = 30;
    public int lifes_limit = 5;


    void Awake()
    {
        main = this;
        Debug.Log("ProjectParameters ? AWAKE?");

        lifes_limit = PlayerPrefs.GetInt("lifeMax", 5);
    }
}
