/*
 * Sets up a Franken unit. It gets the same queued Attack and freeze clips and dust pool as the
 * dog, plus a respawn placement each time the object is enabled.
 */
using UnityEngine;
using SmoothMoves;
using TargetPro;

/// <summary>
/// PVP_플레이어_프랑켄초기화
/// </summary>
public class PVP_PlayerFranken : PVP_CharacterData
{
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
                dust.transform.parent = SpineBoneAnim.transform;
                dust.transform.localPosition = dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Each enable reads the start x and the deadline for this unit's side from
        // PVP_GameInterface. It then fixes y at -9.25 and derives z from y: 1 + 0.1 × -9.25 =
        // 0.075. The unit is moved there at once.
        if (ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
        {
            respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosMyUnit;
            fDeadLine = MonoSingleton<PVP_GameInterface>.inst.fEndPosMyUnit;
        }
        else
        {
            respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosEnemyUnit;
            fDeadLine = MonoSingleton<PVP_GameInterface>.inst.fEndPosEnemyUnit;
        }

        respawnPosition.y = -9.25f;
        respawnPosition.z = 1 + 0.1f * respawnPosition.y;
        tMyTrans.position = respawnPosition;
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }
}
