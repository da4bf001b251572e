/*
 * Prepares this skeleton variant after base Start. Without SpineBoneAnim it queues Attack and
 * Spear plays and swaps the Head, Shield and Sword1 textures on boneAnim; with SpineBoneAnim it
 * builds the Spine versions of those plays. The dust pool is then deactivated, and each dust
 * returns under the skeleton at the first dust's recorded offset when its animation completes.
 */
using UnityEngine;

public class Skeleton_19 : SkeletonData {

	// Use this for initialization
	public override void Start () {

        base.Start();

        if (SpineBoneAnim == null)
        {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            spearNext = new QueuedPlay("Spear", "Idle", ANIMSTATE.delay);

            boneAnim.SwapBoneTexture("Head", "Skel Atlase", "Head6", "Skel Atlase", "Head7");
            boneAnim.SwapBoneTexture("Shield", "Skel Atlase", "Shield2", "Skel Atlase", "none");
            boneAnim.SwapBoneTexture("Sword1", "Skel Atlase", "Sword5", "Skel Atlase", "Sword6");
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
        // This is read before any Complete handler has run, so it takes element 0's offset before
        // a handler moves it.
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
