/*
 * Sets up a mummy unit that lowers its dead line by 10 after base setup and queues an "Attack"
 * then "Idle" play, through Spine when a Spine skeleton is present. Its dust effects start hidden
 * and return under the skeleton, hidden, whenever their animation completes.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerMummy : CharacterData
{
    public override void OnEnable()
    {
        base.OnEnable();
        fDeadLine -= 10f;
    }

    public override void Start()
    {
        base.Start();
        if (SpineBoneAnim == null)
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
        else
            spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);

        for (int i = 0; i < pf_Dust.Length; i++)
            pf_Dust[i].gameObject.SetActive(false);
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
}
