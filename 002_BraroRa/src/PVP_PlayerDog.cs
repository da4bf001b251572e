/*
 * Sets up a melee dog unit. Start picks the Attack-to-Idle clip pair, adding the freeze pair on
 * Spine. It then hides every dust puff and hooks each one's completion to return it under the body
 * at the first puff's saved position.
 */
using UnityEngine;
using SmoothMoves;
using TargetPro;

/// <summary>
/// PVP_플레이어_개초기화
/// </summary>
public class PVP_PlayerDog : PVP_CharacterData
{
    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Start()
    {
        base.Start();

        if (SpineBoneAnim == null)
        {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
        }
        else
        {
            spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            spineFreezeNext = new SpineQueuedPlay("freeze", "Idle", ANIMSTATE.delay);
        }

        // 위에서 변수에 저장해둔 Dust Spine
        for (int i = 0; i < pf_Dust.Length; i++)
        {
            pf_Dust[i].gameObject.SetActive(false);
        }

        // 최초 위치값을 저장해둔다
        dustPosition = pf_Dust[0].transform.localPosition;

        // 미리 분리해둔 스파인들을 돌면서
        foreach (Spine.Unity.SkeletonAnimation dust in pf_Dust)
        {
            // AnimationState 의 EventHandler 이벤트에 함수를 걸어준다 
            dust.state.Complete += delegate(Spine.TrackEntry a)
            {
                // Returning and hiding the puff on Complete is what frees it for the next walk
                // cycle.
                dust.transform.parent = SpineBoneAnim.transform;
                dust.transform.localPosition = dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }
}
