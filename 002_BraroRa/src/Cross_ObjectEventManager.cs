/*
 * Turns its object off at start unless the WaveDie preference holds a nonzero value.
 */
using UnityEngine;

public class Cross_ObjectEventManager : MonoBehaviour
{
    public Camera backgroundCamera;

    public Cross_BirdEvent BirdEvent;
    public GameObject[] Bird;

    bool isBirdClick = false;

   

    void Start()
    {
        if (PlayerPrefs.GetInt("WaveDie", 0) == 0)
        {
            gameObject.SetActive(false);
        }
    }

}
