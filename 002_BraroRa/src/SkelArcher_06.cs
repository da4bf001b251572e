/*
 * Hides every dust effect after the base setup, and makes each one go back under SpineBoneAnim at
 * the first dust's position and hide whenever its animation completes.
 */
using UnityEngine;

public class SkelArcher_06 : SkelArcherData
{
	// Use this for initialization
	public override void Start () {
				
		base.Start();
		
		for (int i =0; i<pf_Dust.Length; i++) {
			pf_Dust[i].gameObject.SetActive(false);
		}
		// This index throws if pf_Dust is empty.
		dustPosition = pf_Dust[0].transform.localPosition;
		
		foreach (var dust in pf_Dust) {
			dust.state.Complete += delegate {
				dust.transform.parent = SpineBoneAnim.transform;
				dust.transform.localPosition = dustPosition;
				dust.gameObject.SetActive(false);
			};
		}
	}
}
