/*
 * Runs the base setup, hides the dust effects, and makes each return under SpineBoneAnim and hide
 * when its animation completes. It then calls SwapBoneTexture on Head with Head6 and Head4.
 */
using UnityEngine;

public class SkelArcher_05 : SkelArcherData
{
	// Use this for initialization
	public override void Start () {
				
		base.Start();
		
		for (int i =0; i<pf_Dust.Length; i++) {
			pf_Dust[i].gameObject.SetActive(false);
		}
		// Every dust resets to the first entry's position, so an empty array throws here.
		dustPosition = pf_Dust[0].transform.localPosition;
		
		foreach (var dust in pf_Dust) {
			dust.state.Complete += delegate {
				dust.transform.parent = SpineBoneAnim.transform;
				dust.transform.localPosition = dustPosition;
				dust.gameObject.SetActive(false);
			};
		}

		boneAnim.SwapBoneTexture ("Head", "Skel Atlase", "Head6", "Skel Atlase", "Head4");
	}
}
