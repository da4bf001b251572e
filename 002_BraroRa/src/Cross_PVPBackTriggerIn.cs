/*
 * Back-gate trigger that turns on go_ROCK when an opposing character is inside it. It fires only
 * when fTime has passed PunchDelay and the rock is inactive. Cross_PVPBackGateHand.End sets fTime
 * back to 0 for EnemyUnit hands, which restarts the wait.
 */
using UnityEngine;

public class Cross_PVPBackTriggerIn : MonoSingleton<Cross_PVPBackTriggerIn>
{
    public GameObject go_ROCK;
    /// <summary>
    /// Public so the gate hand can reset it. It grows with scaled game time, so it stays put while
    /// timeScale is 0.
    /// </summary>
    public float fTime = 0;
    public PVP_CharacterData.PVP_TYPE eType = PVP_CharacterData.PVP_TYPE.none;
    float PunchDelay = 3;
    void OnTriggerEnter(Collider other)
    {
        if (other.GetType() == typeof(CapsuleCollider))
        {
            PVP_CharacterData data = other.GetComponent<PVP_CharacterData>();
            if (data != null)
                Debug.Log("data.ePvp_Type ? : " + data.ePvp_TYPE);
            if (data != null && eType != data.ePvp_TYPE && fTime>PunchDelay && !go_ROCK.activeSelf)
            {
                if (VolumeManager.volume_SOUND > 0)
                {
                    GetComponent<AudioSource>().Play();
                }

                go_ROCK.SetActive(true);
            }
        }
    }

    void OnDisable()
    {
        Debug.Log("WHAT???? " + transform.parent.name);
    }

    void Update()
    {
        fTime += Time.deltaTime * Time.timeScale;
    }

    /// <summary>
    /// Repeats the enter check each physics step. A unit already inside therefore fires the rock
    /// once the 3-second delay passes.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.GetType() == typeof(CapsuleCollider))
        {
            PVP_CharacterData data = other.GetComponent<PVP_CharacterData>();
            if (data != null && eType != data.ePvp_TYPE && fTime > PunchDelay && !go_ROCK.activeSelf)
            {
                if (VolumeManager.volume_SOUND > 0)
                {
                    GetComponent<AudioSource>().Play();
                }
                go_ROCK.SetActive(true);
            }
        }
    }
}
