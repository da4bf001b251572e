/*
 * Pushing hand of a PVP back gate. Its tweens play on enable and reset on disable, so each
 * activation replays them. Opposing characters it touches are knocked back, and End restarts the
 * matching trigger's cooldown.
 */
using UnityEngine;

public class Cross_PVPBackGateHand : MonoBehaviour
{
    public TweenPosition tw_position;
    public TweenScale tw_scale;
    public PVP_CharacterData.PVP_TYPE eType = PVP_CharacterData.PVP_TYPE.none;

    void OnEnable()
    {
        tw_position.PlayForward();
        tw_scale.PlayForward();
    }

    void OnDisable()
    {
        tw_position.ResetToBeginning();
        tw_scale.ResetToBeginning();
    }

    void OnTriggerEnter(Collider other)
    {
        // The check is for the exact type, so only CapsuleCollider hits count. Units on the hand's
        // own side are skipped.
        if (other.GetType() == typeof(CapsuleCollider))
        {
            PVP_CharacterData data = other.GetComponent<PVP_CharacterData>();
            
            if (data != null && eType != data.ePvp_TYPE)
            {
                data.SendMessage("PowerKnockBack", SendMessageOptions.DontRequireReceiver);
                data.PowerHit();
            }
        }
    }

    public void End()
    {
        // EnemyUnit hands reset Cross_PVPBackTriggerIn and all other hands reset
        // Cross_PVPBackTriggerIn2. The parent is hidden afterwards.
        if (eType==PVP_CharacterData.PVP_TYPE.EnemyUnit)
        {
            MonoSingleton<Cross_PVPBackTriggerIn>.inst.fTime = 0;
        }
        else
        {
            MonoSingleton<Cross_PVPBackTriggerIn2>.inst.fTime = 0;
        }
        transform.parent.gameObject.SetActive(false);
    }
}
