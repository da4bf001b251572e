/*
 * Sets up this skeleton variant after base Start. It picks QueuedPlay or SpineQueuedPlay objects
 * depending on whether SpineBoneAnim exists, and on the non-Spine path it swaps one Sword1
 * texture. It then hides the dust pool and hooks each dust to reattach and hide itself when its
 * animation ends.
 */
using UnityEngine;

public class Skeleton_21 : SkeletonData {

	// Use this for initialization
	public override void Start () {

        base.Start();

        if (SpineBoneAnim == null)
        {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            spearNext = new QueuedPlay("Spear", "Idle", ANIMSTATE.delay);

            boneAnim.SwapBoneTexture("Sword1", "Skel Atlase", "Sword5", "Skel Atlase", "Sword2");
        }
        else
        {
            spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            spineSpearNext = new SpineQueuedPlay("Spear", "Idle", ANIMSTATE.delay);
        }

        for (int i = 0; i < pf_Dust.Length; i++)//거품 재활용
        {
            pf_Dust[i].gameObject.SetActive(false);
        }
        // Indexing element 0 requires pf_Dust to be non-empty. Otherwise Start throws at this
        // point.
        dustPosition = pf_Dust[0].transform.localPosition;
        for (int i = 0; i < pf_Dust.Length; i++)
        {
            Spine.Unity.SkeletonAnimation dust = pf_Dust[i];
            dust.state.Complete += (Spine.TrackEntry trackEntry) =>
            {
                dust.transform.parent = SpineBoneAnim.transform;
                dust.transform.localPosition = dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }

}
