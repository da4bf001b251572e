/*
 * Queues Attack and Spear back to Idle for Spine or bone animation, swapping Head and Sword1
 * textures in the latter case, then hides the dust effects.
 */
using UnityEngine;

public class Skeleton_08 : SkeletonData {

	// Use this for initialization
	public override void Start(){
		base.Start();
		
		if(SpineBoneAnim==null){
			attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
			spearNext = new QueuedPlay("Spear", "Idle", ANIMSTATE.delay);
		
			boneAnim.SwapBoneTexture("Head","Skel Atlase","Head2","Skel Atlase","Head3");
			boneAnim.SwapBoneTexture("Sword1","Skel Atlase","Sword1","Skel Atlase","Sword2");
		}else{
			spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
			spineSpearNext = new SpineQueuedPlay("Spear", "Idle", ANIMSTATE.delay);
		}

		foreach(var dust in pf_Dust){
			dust.gameObject.SetActive(false);
		}
		// An empty pf_Dust makes this index throw.
		dustPosition = pf_Dust[0].transform.localPosition;
		foreach(var dust in pf_Dust){
		  	// Completion restores each dust's parent and offset and hides it.
		  	dust.state.Complete += delegate {
				dust.transform.parent = SpineBoneAnim.transform;
				dust.transform.localPosition = dustPosition;
				dust.gameObject.SetActive(false);
			};
		}
	}
}
