/*
 * Lists the Google Play product ids sold in game, money packs and blood packs, which the purchase
 * handler matches by exact string.
 */
using UnityEngine;
using Prime31;

public class AndroidInAppManager : MonoBehaviour {
	
	private string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	
	public static string[] products = 
	{"com.zenlalix.money10000_"
	,"com.zenlalix.money25000_"
	,"com.zenlalix.money75000_"
	,"com.zenlalix.money200000_"
	,"com.zenlalix.money750000_"
	,"com.zenlalix.blood5"
	,"com.zenlalix.blood15"
	,"com.zenlalix.blood50"
	};

	// Use this for initialization
	void Start () 
	{
	
	}
}
