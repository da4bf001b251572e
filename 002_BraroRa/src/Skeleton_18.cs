/*
 * Sets up this skeleton variant after the shared base Start. When SpineBoneAnim is null it builds
 * QueuedPlay objects and swaps the Sword1 texture. Otherwise it builds SpineQueuedPlay objects.
 * All dust effects are then hidden and each is wired to reset itself when its animation completes.
 */
using UnityEngine;

public class Skeleton_18 : SkeletonData {

	// Use this for initialization
	public override void Start () {

        base.Start();

        if (SpineBoneAnim == null)
        {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            spearNext = new QueuedPlay("Spear", "Idle", ANIMSTATE.delay);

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
        dustPosition = pf_Dust[0].transform.localPosition;
        for (int i = 0; i < pf_Dust.Length; i++)
        {
            // A new local on each pass gives every Complete handler its own dust object. pf_Dust
            // must hold at least one entry, because element 0 supplies the shared rest position.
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
