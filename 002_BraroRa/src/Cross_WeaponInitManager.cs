/*
 * Drives the gun and sword selection buttons and the matching weapon models held by the player.
 * Unlock state and the equipped weapon live in PlayerPrefs, with keys and values passed through
 * TextMeshExtension.Encryption, and a stored "-1" marks a locked weapon. InitWeapon resets that
 * state and OnEnable wires the click handlers and lock labels. Every path ends in RefreshCheck,
 * which rebuilds toggles, sprite colors and active models from the stored state. The click
 * handlers ignore locked weapons; otherwise they record the new equip through CharacterItem and
 * then refresh.
 */
using UnityEngine;

public class Cross_WeaponInitManager : MonoSingleton<Cross_WeaponInitManager> {

	public Transform tPlayerSword;
	public Transform tPlayerGun;

	public WeaponState[] weapon_Gun;
	public WeaponState[] weapon_Sword;
	public string[] weaponGunClearLevel = {"0","20","40","60","80"};
	public string[] weaponSwClearLevel = {"0","15","35","55","75"};

	public void InitWeapon(){
		PlayerPrefs.SetString (TextMeshExtension.Encryption("gun"), TextMeshExtension.Encryption("gun01"));
		PlayerPrefs.SetString (TextMeshExtension.Encryption("sword"), TextMeshExtension.Encryption("sw01"));

		// Needs at least five entries in both weapon arrays. Index 0 is stored as "0" and the
		// others as "-1", so only the first gun and the first sword start out unlocked.
		for (int i = 0; i < 5; i++) {
			if (i == 0) {
				PlayerPrefs.SetString (TextMeshExtension.Encryption (weapon_Gun [i].itemTypeName), TextMeshExtension.Encryption ("0"));
				PlayerPrefs.SetString (TextMeshExtension.Encryption (weapon_Sword [i].itemTypeName), TextMeshExtension.Encryption ("0"));
			} else {
				PlayerPrefs.SetString (TextMeshExtension.Encryption (weapon_Gun [i].itemTypeName), TextMeshExtension.Encryption ("-1"));
				PlayerPrefs.SetString (TextMeshExtension.Encryption (weapon_Sword [i].itemTypeName), TextMeshExtension.Encryption ("-1"));
			}

			//需初始化所有武器顏色
			weapon_Gun[i].SetViewSetting();
			weapon_Sword[i].SetViewSetting();
		}

		// Refreshes after writing, so the toggles and models match the reset state.
		RefreshCheck ();
	}
		
	public void RefreshCheck(){
		//關掉人物上所有手持武器
		for (int i = 0; i < 5; i++) {
			// Turns off the first five held models of each kind, so that only the models switched
			// on below stay active.
			tPlayerSword.GetChild (i).gameObject.SetActive (false);
			tPlayerGun.GetChild (i).gameObject.SetActive (false);
		}

		//////////////////////////////////////確認Gun開啟狀態
		for (int i = 0; i < weapon_Gun.Length; i++) {
			if (CharacterItem.CheckGunEquip (TextMeshExtension.Encryption (weapon_Gun [i].itemTypeName))) {
				// An equipped gun at index i turns on the child named "Gun0" + (i + 1); for
				// example, index 2 maps to Gun03.
				weapon_Gun [i].GetComponent<UIToggle> ().value = true;


				//開啟人物上相對槍枝
				tPlayerGun.Find ("Gun0" + (i + 1)).gameObject.SetActive (true);


			} else
				weapon_Gun [i].GetComponent<UIToggle> ().value = false;

			///////////////變色///////
			if (i > 0) {
				//設定加密過的武器狀態
				if (PlayerPrefs.GetString (TextMeshExtension.Encryption (weapon_Gun [i].itemTypeName), TextMeshExtension.Encryption ("-1")) == TextMeshExtension.Encryption ("-1")) {
					// Index 0 is never recolored. A key that was never stored falls back to the
					// encrypted "-1", so that weapon reads as locked and is shown gray.
					weapon_Gun [i].GetComponent<UISprite> ().color = Color.gray;
				} else {
					weapon_Gun [i].GetComponent<UISprite> ().color = Color.white;
				}
			}
			///////////////變色///////
		}


		//////////////////////////////////////確認Sword開啟狀態

		for (int i = 0; i < weapon_Sword.Length; i++) {
			if (CharacterItem.CheckSwordEquip (TextMeshExtension.Encryption (weapon_Sword [i].itemTypeName))) {
				weapon_Sword [i].GetComponent<UIToggle> ().value = true;

				//開啟人物上相對刀劍
				tPlayerSword.Find ("Sword0" + (i + 1)).gameObject.SetActive (true);

			} else
				weapon_Sword [i].GetComponent<UIToggle> ().value = false;

			///////////////變色///////
			if (i > 0) {
				//設定加密過的武器狀態
				if (PlayerPrefs.GetString (TextMeshExtension.Encryption (weapon_Sword [i].itemTypeName), TextMeshExtension.Encryption ("-1")) == TextMeshExtension.Encryption ("-1")) {
					weapon_Sword [i].GetComponent<UISprite> ().color = Color.gray;
				} else {
					weapon_Sword [i].GetComponent<UISprite> ().color = Color.white;
				}
			}
			///////////////變色///////
		}

	}

	void OnEnable(){
		for (int i = 0; i < weapon_Gun.Length; i++) {
			// Assigning the delegate replaces the old handler, so enabling the object again does
			// not stack handlers. The sword arrays are indexed up to the gun array's length, so
			// they must be at least that long.
			weapon_Gun[i].GetComponent<UIEventListener>().onClick = GunEquipItemChanged;
			weapon_Sword[i].GetComponent<UIEventListener>().onClick = SwordEquipItemChanged;

			//鎖UI的Lable字串替換wave
			weapon_Gun [i].txt_WaveLock.text = string.Format(Localization.Get ("WEAPON_LOCK", true), weaponGunClearLevel[i]);
			weapon_Gun [i].txt_WaveLock.spacingY = 5;
			weapon_Gun [i].needClearLevel = weaponGunClearLevel[i];

			weapon_Sword [i].needClearLevel = weaponSwClearLevel[i];
			weapon_Sword [i].txt_WaveLock.text = string.Format(Localization.Get ("WEAPON_LOCK", true), weaponSwClearLevel[i]);
			weapon_Sword [i].txt_WaveLock.spacingY = 5;

		}

		RefreshCheck ();
	}

	///切換裝備物件///
	void GunEquipItemChanged (GameObject source){
		// For a locked weapon, the code refreshes from stored state, which undoes the toggle
		// change made by the click, and then returns without playing a sound or equipping.
		if (PlayerPrefs.GetString (TextMeshExtension.Encryption (source.GetComponent<WeaponState>().itemTypeName), TextMeshExtension.Encryption ("-1")) == TextMeshExtension.Encryption ("-1")) {
			RefreshCheck ();
			return;
		}
		GameDataManager.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		// Stores the newly equipped gun before the refresh reads it back through
		// CharacterItem.CheckGunEquip.
		CharacterItem.SetGunEquip (TextMeshExtension.Encryption (source.GetComponent<WeaponState>().itemTypeName));
		RefreshCheck ();
	}
		
	void SwordEquipItemChanged (GameObject source){
		// This follows the same locked check as the gun handler, applied to the sword's stored
		// state.
		if (PlayerPrefs.GetString (TextMeshExtension.Encryption (source.GetComponent<WeaponState>().itemTypeName), TextMeshExtension.Encryption ("-1")) == TextMeshExtension.Encryption ("-1")) {
			RefreshCheck ();
			return;
		}
		GameDataManager.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		CharacterItem.SetSwordEquip (TextMeshExtension.Encryption (source.GetComponent<WeaponState>().itemTypeName));
		RefreshCheck ();
	}

	///切換裝備物件///

}
