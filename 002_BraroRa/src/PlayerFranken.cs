/*
 * Sets up a Franken unit with a queued "Attack" then "Idle" play and self-hiding dust effects. It
 * spawns the unit at a fixed height and lowers its dead line by 5.
 * GameInterface.inst.isPossibleFranken is false while the unit is enabled and is set back to true
 * on disable.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerFranken : CharacterData {
    public override void Start()
    {
        base.Start();
        if (SpineBoneAnim == null)
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
        else
            spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);

        for (int i = 0; i < pf_Dust.Length; i++)
            pf_Dust[i].gameObject.SetActive(false);
        // pf_Dust must hold at least one entry for this read.
        dustPosition = pf_Dust[0].transform.localPosition;

        foreach (SkeletonAnimation dust in pf_Dust)
        {
            dust.state.Complete += delegate (TrackEntry trackEntry) {
                dust.transform.parent = SpineBoneAnim.transform;
                dust.transform.localPosition = dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }

    public override void OnEnable() {
        base.OnEnable();
        respawnPosition.y = -9.25f;
        // Depth follows height: y = -9.25 gives z = 1 - 0.925 = 0.075.
        respawnPosition.z = 1f + 0.1f * respawnPosition.y;
        tMyTrans.position = respawnPosition;
        GameInterface.inst.isPossibleFranken = false;
        fDeadLine -= 5f;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameInterface.inst.isPossibleFranken = true;
    }
}
