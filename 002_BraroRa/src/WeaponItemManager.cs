/*
 * Singleton that keeps two toggle groups in step with the equipped gun and sword. On enable it
 * fills each weapon's lock text and required clear level from weaponClearLevel, then selects the
 * toggles that match the equipped items. A toggle change stores the newly selected item as
 * equipped.
 */
using UnityEngine;

public class WeaponItemManager : MonoSingleton<WeaponItemManager>
{

	public tk2dSpriteAnimator[] animWeapon;
	public tk2dUIToggleButtonGroup tgl_GunEquipCheck;
	public tk2dUIToggleButtonGroup tgl_SwordEquipCheck;
 
	public WeaponState[] weapon_Gun;
	public WeaponState[] weapon_Sword;

	public string[] weaponClearLevel = new string[5] {"0", "8", "16", "24", "32"};
	

	public void RefreshCheck()
	{
		// If several entries report as equipped, the last match wins.
		for(int i = 0; i < weapon_Gun.Length; i++)
		{
			if(CharacterItem.CheckGunEquip(weapon_Gun[i].itemTypeName.Encryption()))
			{
				tgl_GunEquipCheck.SelectedIndex = i;		
			}
		}
		
		for(int i = 0; i < weapon_Sword.Length; i++)
		{
			if(CharacterItem.CheckSwordEquip(weapon_Sword[i].itemTypeName.Encryption()))
			{
				tgl_SwordEquipCheck.SelectedIndex = i;		
			}
		}
	
	}
	
	void OnEnable()
	{		
		tgl_GunEquipCheck.OnChange += GunEquipItemChanged;
		tgl_SwordEquipCheck.OnChange += SwordEquipItemChanged;
		
		// Index i serves both guns and swords, so weapon_Sword and weaponClearLevel each need at
		// least as many entries as weapon_Gun.
		for(int i = 0; i < weapon_Gun.Length; i++)
		{
			// Entry 2, for example, reads "Need Clear\n16 Level".
			weapon_Gun[i].txt_WaveLock.text = "Need Clear\n" + weaponClearLevel[i] + " Level";
			weapon_Gun[i].needClearLevel = weaponClearLevel[i];
			
			weapon_Sword[i].txt_WaveLock.text = "Need Clear\n" + weaponClearLevel[i] + " Level";
			weapon_Sword[i].needClearLevel = weaponClearLevel[i];
		}
		
		RefreshCheck();
	}

	private void GunEquipItemChanged(tk2dUIToggleButtonGroup source)
	{
		CharacterItem.SetGunEquip(weapon_Gun[source.SelectedIndex].itemTypeName.Encryption());
	}
	
	
	private void SwordEquipItemChanged(tk2dUIToggleButtonGroup source)
	{		
		CharacterItem.SetSwordEquip(weapon_Sword[source.SelectedIndex].itemTypeName.Encryption());
	}
}
