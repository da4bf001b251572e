/*
 * Runs the in-app shop popup, which has four tabs: gold, hearts, packages and skills. Start wires
 * each button array to a handler. The handler finds the clicked button's index and starts a
 * Prime31 GoogleIAB purchase of the product at that position. ShowPopup calls InitPopup and then
 * selects a tab. InitPopup reads purchase counters from PlayerPrefs so it can scroll the gold and
 * package panels past bought offers, show a single gold event offer and hide heart bags already
 * bought. Opening the popup registers a back-button handler, and both close paths remove it.
 */
using UnityEngine;

public class Cross_AllShopManager : MonoSingleton<Cross_AllShopManager>
{
	public UIEventListener Btn_EXIT;
	public UIToggle toggleGold;
	public UIToggle toggleHeart;
	public UIToggle togglePackage;
	public UIToggle toggleSkills;
	public UIPanel t_Gold;
	public UIEventListener[] Btn_Gold;
	public GameObject[] go_Gold_Event;
	public UIEventListener[] Btn_Gold_Event;
	
	public UIEventListener[] Btn_Heart;
	public UIGrid grid_Bag;
	public GameObject[] go_HeartBag;
	public UIEventListener[] Btn_Heart_Bag;
	public UIPanel t_Package;
	public UIEventListener[] Btn_Package;
	/// <summary>
	/// These counters mirror the PlayerPrefs keys of the same names, and InitPopup reloads all of
	/// them each time it runs.
	/// </summary>
	private int nBuyGold;
	private int nBuyGoldPack;
	private int nBuyPackage;
	private int nBuyBag;

	public UIEventListener[] Btn_Skills;

	/// <summary>
	/// ShowPopup has no case for none, so it falls to the default and opens the Gold tab.
	/// </summary>
	public enum ShopType
	{
		none = -1,
		Gold,
		Heart,
		Package,
		Skill
	}

	/// <summary>
	/// OnEnable runs every time the popup is shown, so the back-button handler is added once per
	/// opening and removed again in PopupClose or BackPopupClose.
	/// </summary>
	void OnEnable()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPopupClose);
	}

	/// <summary>
	/// UIToggle onChange fires both for the tab being turned on and for the one being turned off.
	/// Checking value means only the newly selected tab plays the click, so each tab switch gives
	/// one sound.
	/// </summary>
	void ClickSoundA()
	{
		if(toggleGold.value == true)
		{
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		}
	}
	
	void ClickSoundB()
	{
		if(toggleHeart.value == true)
		{
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		}
	}
	
	void ClickSoundC()
	{
		if(togglePackage.value == true)
		{
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		}
	}
	
	void ClickSoundD()
	{
		if(toggleSkills.value == true)
		{
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		}
	}


	void Start () 
	{
		EventDelegate.Add(toggleGold.onChange, ClickSoundA);
		EventDelegate.Add(toggleHeart.onChange, ClickSoundB);
		EventDelegate.Add(togglePackage.onChange, ClickSoundC);
		EventDelegate.Add(toggleSkills.onChange, ClickSoundD);

		// Each button in an array shares one handler, and the handler works out which button was
		// pressed by comparing the passed GameObject against the array.
		Btn_EXIT.onClick = PopupClose;

		for(int i = 0 ; i < Btn_Gold.Length ; i++)
		{
			Btn_Gold[i].onClick = GetGold;
		}
		for(int i = 0 ; i < Btn_Heart.Length ; i++)
		{
			Btn_Heart[i].onClick = GetHeart;
		}
		for(int i = 0 ; i < Btn_Heart_Bag.Length ; i++)
		{
			Btn_Heart_Bag[i].onClick = GetBag;
		}
		for(int i = 0 ; i < Btn_Gold_Event.Length ; i++)
		{
			Btn_Gold_Event[i].onClick = GetGoldEventPackage;
		}
		for(int i = 0 ; i < Btn_Package.Length ; i++)
		{
			Btn_Package[i].onClick = GetPackage;
		}
		for(int i = 0 ; i < Btn_Skills.Length ; i++)
		{
			Btn_Skills[i].onClick = GetSkiils;
		}
	}
	/// <summary>
	/// Button index i buys product goldN, where N is i + 1. Buttons past index 4 match no branch
	/// and buy nothing.
	/// </summary>
	void GetGold(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.nointerstitial = true;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

		// There is no break, so the loop scans the whole array, but only the matching index starts
		// a purchase.
		for(int i = 0 ; i < Btn_Gold.Length ; i++)
		{
			if(Btn_Gold[i].gameObject == go)
			{
				if(i == 0)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold1");
				}
				else if(i == 1)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold2");
				}
				else if(i == 2)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold3");
				}
				else if(i == 3)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold4");
				}
				else if(i == 4)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold5");
				}
			}
		}

		// This writes back the value InitPopup last loaded, then refreshes the panels from
		// PlayerPrefs.
		PlayerPrefs.SetInt ("nBuyGold",nBuyGold);
		PlayerPrefs.Save ();
		InitPopup ();
	}

	/// <summary>
	/// Index 0 maps to gold7, index 1 to gold8 and index 2 to gold9. The break stops the scan once
	/// the match is found.
	/// </summary>
	void GetGoldEventPackage(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.nointerstitial = true;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		
		for(int i = 0 ; i < Btn_Gold_Event.Length ; i++)
		{
			if(Btn_Gold_Event[i].gameObject == go)
			{
				if(i == 0)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold7");
					break;
				}
				else if(i == 1)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold8");
					break;
				}
				else if(i == 2)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold9");
					break;
				}				
			}
		}
	}

	/// <summary>
	/// The checks are separate ifs rather than else-ifs, but each tests a different index, so at
	/// most one purchase starts.
	/// </summary>
	void GetHeart(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.nointerstitial = true;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

		for (int i = 0; i < Btn_Heart.Length; i++) 
		{
			if(Btn_Heart[i].gameObject == go)
			{
				if(i == 0 )
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart1");
				}
				if(i == 1 )
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart2");
				}
				if(i == 2)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart3");
				}
			}
		}
	}
	/// <summary>
	/// Bag button index 0 maps to heart5, and the indexes run up to 3, which maps to heart8. Bag
	/// buttons that were bought are hidden by InitPopup through go_HeartBag.
	/// </summary>
	void GetBag(GameObject go )
	{
		MonoSingleton<GameDataManager>.inst.nointerstitial = true;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		
		for (int i = 0; i < Btn_Heart_Bag.Length; i++) 
		{
			if(Btn_Heart_Bag[i].gameObject == go)
			{
				if(i == 0)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart5");
				}										
				else if(i == 1)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart6");
				}	
				else if(i == 2)
				{
		
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart7");
				}	
				else if(i == 3)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart8");
				}			
			}
		}
	}

	/// <summary>
	/// The panels are refreshed before the tab is chosen, so the selected tab already shows the
	/// current purchase state.
	/// </summary>
	public void ShowPopup(ShopType type)
	{
		InitPopup ();
		switch(type)
		{
		case ShopType.Gold:
			toggleGold.value = true;
			break;
		case ShopType.Heart:
			toggleHeart.value = true;
			break;
		case ShopType.Package:
			togglePackage.value = true;
			break;
		case ShopType.Skill:
			toggleSkills.value = true;
			break;
		default:
			toggleGold.value = true;
			break;
		}
	}
	
	/// <summary>
	/// Package index i buys packageN, where N is i + 1, for indexes 0 to 3.
	/// </summary>
	void GetPackage(GameObject go )
	{
		MonoSingleton<GameDataManager>.inst.nointerstitial = true;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		
		for (int i = 0; i < Btn_Package.Length; i++) 
		{
			if(Btn_Package[i].gameObject == go)
			{
				if(i == 0)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.package1");
					break;
				}
				else if(i == 1)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.package2");
					break;
				}
				else if(i == 2)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.package3");
					break;
				}
				else if(i == 3)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.package4");
					break;
				}				
			}
		}
		// The stored nBuyGoldPack value is saved unchanged, and InitPopup then reads it to choose
		// which gold event offer to show.
		PlayerPrefs.SetInt ("nBuyGoldPack",nBuyGoldPack);
		PlayerPrefs.Save ();
		InitPopup ();
	}
	/// <summary>
	/// This method needs go_Gold_Event to have an entry at the clamped counter index, and
	/// go_HeartBag to have at least nBuyBag entries.
	/// </summary>
	public void InitPopup()
	{
		nBuyGold = PlayerPrefs.GetInt ("nBuyGold", 0);
		// The panel moves left by 256 for each gold purchase while the clip offset moves right by
		// the same amount, so the clip window stays fixed and the content shifts. For example,
		// with nBuyGold = 1, x = -40 - 256 = -296 and the offset is (256, 0).
		t_Gold.transform.localPosition = t_Gold.transform.localPosition.sX (-40 - (256 * nBuyGold));
		t_Gold.clipOffset = new Vector2 ((256 * nBuyGold), 0);
		BagCheck ();

		nBuyPackage = PlayerPrefs.GetInt ("nBuyPackage", 0);
		// The package panel works the same way with 390-unit slots. For example, with nBuyPackage
		// = 2, x = -430 - 780 = -1210 and the offset is (780, 0).
		t_Package.transform.localPosition = t_Package.transform.localPosition.sX (-430 - (390 * nBuyPackage));
		t_Package.clipOffset = new Vector2 ((390 * nBuyPackage), 0);

		nBuyGoldPack = PlayerPrefs.GetInt ("nBuyGoldPack", 0);
		// Every event offer is hidden first, so exactly one is shown after the index is clamped.
		for(int i = 0 ; i < go_Gold_Event.Length ; i++)
		{
			go_Gold_Event[i].gameObject.SetActive(false);
		}
		// Counts above 2 are capped, so the third offer stays on screen after further purchases.
		if(nBuyGoldPack > 2)
		{
			nBuyGoldPack = 2;
		}
		go_Gold_Event [nBuyGoldPack].gameObject.SetActive (true);


		// The first nBuyBag heart bags are hidden, and enabling the UIGrid lets it lay out the
		// bags that are still active.
		nBuyBag = PlayerPrefs.GetInt ("nBuyBag", 0);
		for(int i = 0 ; i < nBuyBag ; i++)
		{
			go_HeartBag [i].SetActive (false);
		}
		grid_Bag.enabled = true;
	}

	public void BagCheck()
	{
		// The default of -1 means that when the key is missing, no bags are hidden and the grid is
		// not re-enabled here.
		int boughtBags = PlayerPrefs.GetInt ("nBuyBag", -1);

		if( boughtBags > 0)
		{
			for (int i = 0; i < boughtBags; i++) {
				go_HeartBag [i].SetActive (false);
			}
			grid_Bag.enabled = true;
		}
	}
	/// <summary>
	/// This close path is for the exit button. BackPopupClose does the same thing for the back
	/// button.
	/// </summary>
	public void PopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupClose);		
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

		gameObject.SetActive(false);
	}
	public  void BackPopupClose()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupClose);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Skill button index i buys skillN, where N is i + 1, for indexes 0 to 9, and the break stops
	/// the scan once the match is found.
	/// </summary>
	void GetSkiils(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.nointerstitial = true;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		
		for (int i = 0; i < Btn_Skills.Length; i++) 
		{
			if(Btn_Skills[i].gameObject == go)
			{
				if(i == 0)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill1");
					break;
				}
				else if(i == 1)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill2");
					break;
				}
				else if(i == 2)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill3");
					break;
				}
				else if(i == 3)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill4");
					break;
				}
				else if(i == 4)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill5");
					break;
				}
				else if(i == 5)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill6");
					break;
				}
				else if(i == 6)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill7");
					break;
				}
				else if(i == 7)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill8");
					break;
				}
				else if(i == 8)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill9");
					break;
				}
				else if(i == 9)
				{
					Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill10");
					break;
				}	
			}
		}
		// The panels are refreshed after the purchase request.
		InitPopup();
	}
}
