/*
 * A PVP attacking unit whose only added behaviour is setup. Start queues an Attack-then-Idle
 * animation for the legacy rig, or Attack and freeze animations for the Spine rig, then hides its
 * dust effects. Each dust effect is hooked to snap back under the Spine bone at the first effect's
 * offset and hide when its animation completes. OnEnable defers entirely to the base class.
 */
using UnityEngine;

public class PVP_PlayerMummy : PVP_CharacterData
{
    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Start()
    {
        base.Start();
        if (this.SpineBoneAnim == null)
        {
            this.attackNext = new PVP_CharacterData.QueuedPlay("Attack", "Idle", PVP_CharacterData.ANIMSTATE.delay);
        }
        else
        {
            this.spineAttackNext = new PVP_CharacterData.SpineQueuedPlay("Attack", "Idle", PVP_CharacterData.ANIMSTATE.delay);
            this.spineFreezeNext = new PVP_CharacterData.SpineQueuedPlay("freeze", "Idle", PVP_CharacterData.ANIMSTATE.delay);
        }
        for (int i = 0; i < this.pf_Dust.Length; i++)
        {
            this.pf_Dust[i].gameObject.SetActive(false);
        }
        this.dustPosition = this.pf_Dust[0].transform.localPosition;
        Spine.Unity.SkeletonAnimation[] array = this.pf_Dust;
        for (int j = 0; j < array.Length; j++)
        {
            Spine.Unity.SkeletonAnimation dust = array[j];
            // dust is a fresh local on each iteration, so each handler resets the effect it was
            // attached to.
            dust.state.Complete += delegate(Spine.TrackEntry state)
            {
                dust.transform.parent = this.SpineBoneAnim.transform;
                dust.transform.localPosition = this.dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }
}
