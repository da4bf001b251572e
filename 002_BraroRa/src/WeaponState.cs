/*
 * Drives one shop entry for a gun or sword. It stores the owned level under an encoded PlayerPrefs
 * key built from itemTypeName, where an encoded "-1" means not owned. On Awake it loads weapon
 * data if needed, localizes the name, takes the buy and upgrade listeners from the first two
 * targets, sets up the starter items and draws the view. Buy and upgrade clicks open a shop popup.
 * Its callback either stores level 0 and equips the item, or raises the stored level by one; both
 * paths then redraw.
 */
using UnityEngine;

public class WeaponState : MonoBehaviour
{
	public enum WeaponType	
	{
		GUN,
		SWORD,
	}
	
	public GameObject[] go_Target;
	public UILabel txt_WaveLock;
	public UILabel txt_WeaponLevel;
	
	public string itemName;
	public string itemTypeName;
	
	public WeaponType type;
	
	public UILabel txt_ItemName;
	public UILabel txt_Attack;
	public UILabel txt_Price;
	public Collider EquipButtonCollider;
	
	[HideInInspector] public string needClearLevel;
	
	public int Index
	{
		get
		{
			return _index;
		}
		
		set
		{
			CheckValue(value);
		}
	}

	/// <summary>
	/// Hides all targets, then shows the chosen one with its price and hides the lock button; -1
	/// shows only the wave-lock text.
	/// </summary>
	private void CheckValue(int val)
	{
		for(int i = 0; i < go_Target.Length; i++)
		{
			go_Target[i].SetActive(false);
		}
			
		if(val != -1)
		{
			txt_WaveLock.gameObject.SetActive(false);
			txt_Price.gameObject.SetActive(true);
			
			go_Target[val].SetActive(true);
			// Found by name, so a child called BUTTON_LOCK must exist whenever a non-negative
			// index is set.
			transform.Find("BUTTON_LOCK").gameObject.SetActive(false);
		}
		else
		{
			txt_WaveLock.gameObject.SetActive(true);
			txt_Price.gameObject.SetActive(false);
		}
		
		_index = val;
	}
	
	private int _index;
	
	public ePopupType ePopupType = ePopupType.GUN_1;
	
	private UIEventListener btn_Upgrade;
	private UIEventListener btn_Buy;
	
	private WeaponDataArr data; 
	private WeaponDataArr Nextdata;
	
	
	private void Init()
	{
		// Only the two starter items get stored as level 0 and equipped, and only when no value
		// exists yet.
		if(itemTypeName == "gun01" || itemTypeName == "sw01")
		{	
			if(PlayerPrefs.GetString(itemTypeName.Encryption(), "-1".Encryption()) == "-1".Encryption())
			{
				PlayerPrefs.SetString(itemTypeName.Encryption(), "0".Encryption());

				if(type == WeaponType.GUN)
				{
					CharacterItem.SetGunEquip(itemTypeName.Encryption());	
				}
				else
				{
					CharacterItem.SetSwordEquip(itemTypeName.Encryption());
				}
			}
		}
	}

	void Awake()
	{
		if(!WeaponData.isLoad)
		{
			WeaponData.LoadData(null);
		}
		
		txt_ItemName.text = Localization.Get(ePopupType.ToString(), true);
		
		// Buy comes from go_Target[0] and upgrade from go_Target[1], matching views 0 and 1 in
		// CheckValue.
		if(btn_Buy == null)
		{
			btn_Buy = go_Target[0].GetComponent<UIEventListener>();
		}
		
		if(btn_Upgrade == null)
		{
			btn_Upgrade = go_Target[1].GetComponent<UIEventListener>();
		}

		Init();
		SetViewSetting();
	}

	void OnEnable()
	{
		// Plain assignment replaces any earlier handler, so re-enabling does not stack callbacks.
		btn_Buy.onClick = BuyClicked;
		btn_Upgrade.onClick = UpgradeClicked;
	}

	void BuyClicked(GameObject go)
	{
		GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		SHOP_MainPopupManager.inst.PopupWeaponSetting(ePopupType, true, this, Baught);
	}
	
	void UpgradeClicked(GameObject go)
	{
		GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		SHOP_MainPopupManager.inst.PopupWeaponSetting(ePopupType, false, this, Upgraded);
	}
	
	public void Upgraded()
	{
		// Decodes the stored level, adds one and re-encodes it, so a stored 1 becomes 2.
		PlayerPrefs.SetString(itemTypeName.Encryption(),
		                      (int.Parse(PlayerPrefs.GetString(itemTypeName.Encryption(), "-1".Encryption()).Descryption()) + 1).ToString().Encryption());
		
		SetViewSetting();
	}
	
	void Baught()
	{
		PlayerPrefs.SetString(itemTypeName.Encryption(), "0".Encryption());
		
		if(type == WeaponType.GUN)
		{
			CharacterItem.SetGunEquip(itemTypeName.Encryption());	
		}
		else
		{
			CharacterItem.SetSwordEquip(itemTypeName.Encryption());
		}
		
		Cross_WeaponInitManager.inst.RefreshCheck();
		SetViewSetting();

		GoogleService.inst.Achievement_Complete(14);

		// Achievement 14 is granted on every purchase, and achievement 15 is granted as well for
		// gun05 and sw05.
		if(itemTypeName == "gun05" || itemTypeName == "sw05")
			GoogleService.inst.Achievement_Complete(15);
		
	}
	
	public void SetViewSetting()
	{
		// Not owned: shows the level-0 damage and price, and unlocks the buy view once the current
		// stage reaches needClearLevel.
		if(PlayerPrefs.GetString(itemTypeName.Encryption(), "-1".Encryption()) == "-1".Encryption())
		{
			data = WeaponData.GetWeaponData(itemTypeName.Encryption(), 0);
			
			if(Application.loadedLevelName != "SHOP")
			{
				// Outside the SHOP scene with the win panel showing, the threshold drops by one,
				// so with needClearLevel 8 stage 7 already unlocks.
				if(GameInterface.inst.managerEnemyRespawner.go_Win.activeSelf)
				{
					if(int.Parse(GameDataManager.inst.GetCurrentStage().Descryption()) >= int.Parse(needClearLevel) - 1)
					{
						Index = 0;
					}
					else
					{
						Index = -1;	
					}
				}
				else
				{
					if(int.Parse(GameDataManager.inst.GetCurrentStage().Descryption()) >= int.Parse(needClearLevel))
					{
						Index = 0;
					}
					else
					{
						Index = -1;	
					}
				}
			}
			else
			{
				if(int.Parse(GameDataManager.inst.GetCurrentStage().Descryption()) >= int.Parse(needClearLevel))
				{
					Index = 0;
				}
				else
				{
					Index = -1;	
				}
			}
			
			txt_Attack.text = data.damage.Descryption();
			txt_Price.text = data.price.Descryption();
		}
		else if(PlayerPrefs.GetString(itemTypeName.Encryption(), "-1".Encryption()) == "4".Encryption())
		{
			data = WeaponData.GetWeaponData(itemTypeName.Encryption(), 4);
			Index = 2;	
			txt_Price.text = string.Empty;
			txt_Attack.text = data.damage.Descryption();
		}
		else
		{
			// Otherwise shows the current damage and the next level's price: a stored 2 reads the
			// data for level 2 and prices level 3.
			data = WeaponData.GetWeaponData(itemTypeName.Encryption(), 
			                                int.Parse(PlayerPrefs.GetString(itemTypeName.Encryption(), "-1".Encryption()).Descryption()));
			Nextdata = WeaponData.GetWeaponData(itemTypeName.Encryption(), 
			                                int.Parse(PlayerPrefs.GetString(itemTypeName.Encryption(), "-1".Encryption()).Descryption()) + 1);
			Index = 1;
			txt_Attack.text = data.damage.Descryption();
			txt_Price.text = Nextdata.price.Descryption();
		}
		
		txt_WeaponLevel.text = "LV." + data.level.Descryption();
	
		// Weapon info is saved after every redraw, including the one at Awake.
		GameDataManager.inst.Save_Weapon_Info();
	}
}
