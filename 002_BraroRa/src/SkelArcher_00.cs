/*
 * Hides every dust effect on start, then sends each one back under SpineBoneAnim at the first
 * dust's position and hides it whenever its animation completes.
 */
using UnityEngine;

public class SkelArcher_00 : SkelArcherData
{

	// Use this for initialization
	public override void Start () {
				
		base.Start();
		
		for (int i =0; i<pf_Dust.Length; i++) {
			pf_Dust[i].gameObject.SetActive(false);
		}
		// An empty pf_Dust array throws here, so at least one dust entry is required.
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
