/*
 * Singleton upgrade popup showing a weapon's current and next level and damage, with the next
 * level's price, and storing a callback. Pressing upgrade runs the callback, plays a sound and
 * charges the price only when the money value covers it; otherwise it opens the coin purchase UI.
 * Back or any upgrade attempt closes the popup and clears the callback.
 */
using UnityEngine;
using System;

public class PopupUpgrade : MonoSingleton<PopupUpgrade>
{
	public GameObject go_Pop;
	public tk2dUIItem btn_Back;
	public tk2dUIItem btn_Upgrade;
	public tk2dTextMesh txt_Name;
	public tk2dTextMesh txt_CurrentLevel;
	public tk2dTextMesh txt_CurrentDamage;
	public tk2dTextMesh txt_NextLevel;
	public tk2dTextMesh txt_NextDamage;
	public tk2dTextMesh txt_Price;
	
	
	public AudioClip clip_Upgrade;
	private AudioSource source_Effect;
	
	private Action Upgrade;
	
	public void OnPopup(WeaponDataArr currentData, WeaponDataArr nextData, string ItemName , Action onComplete)
	{
		go_Pop.SetActive(true);
		
		Upgrade = onComplete;
		txt_Name.SetText(ItemName);
		txt_CurrentLevel.SetText("Lv " + currentData.level.Descryption());
		txt_CurrentDamage.SetText(currentData.damage.Descryption());
		txt_NextLevel.SetText("Lv " + nextData.level.Descryption());
		txt_NextDamage.SetText(nextData.damage.Descryption());
		// The price shown, and later charged, belongs to nextData, the level being bought.
		txt_Price.SetText(nextData.price.Descryption());
	}

	void OnEnable()
	{
		if(source_Effect == null)
		{
			source_Effect = gameObject.AddComponent<AudioSource>();
		}
		source_Effect.playOnAwake = false;
		VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		
		btn_Back.OnClick += OffPopup;
		btn_Upgrade.OnClick += UpgradeData;
	}
	
	void OnDisable()
	{
		VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
		btn_Back.OnClick -= OffPopup;
		btn_Upgrade.OnClick -= UpgradeData;
	}

	private void OffPopup()
	{
		Upgrade = null;
		go_Pop.SetActive(false);
	}

	private void UpgradeData()
	{		
		// The price is read back from the label text, so it must parse as an integer.
		if(int.Parse(MoneyData.GetValue()) >= int.Parse(txt_Price.text))
		{
			if(Upgrade != null)
				Upgrade();
			
			SoundPlayManager.playClip(source_Effect, clip_Upgrade);
			// The charge is passed as a negative string, so a price of 300 becomes "-300".
			MoneyData.SetValue(((int.Parse(txt_Price.text) ) * -1).ToString());
		}
		else
		{
			TopUIManager.inst.BuyCoin(null);
		}
		
		OffPopup();
	}
}
