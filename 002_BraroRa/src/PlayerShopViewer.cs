/*
 * Shows a character type's stats, displayed level and upgrade price, switching between an upgrade
 * button set and a maxed button set. On enable it waits for CharacterStats to finish loading
 * before filling the texts. The upgrade button opens a popup with the current and next data. The
 * popup's callback raises the stored level and refreshes the display.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerShopViewer : MonoBehaviour 
{
	public GameObject[] go_Button;

	public SysFontText txt_Attack;
	public SysFontText txt_Arrow;
	public SysFontText txt_Hp;

	public tk2dTextMesh txt_Lv;
	public tk2dTextMesh txt_Price;

	public tk2dUIItem btn_Upgrade;


	public string type;
	public int  Index
	{
		get
		{
			return _index;
		}
		
		// Deactivates every button object, then activates only the one at value, so value must be
		// a valid go_Button index.
		set
		{
			for(int i = 0; i < go_Button.Length; i++)
			{
				go_Button[i].SetActive(false);
			}
			
			go_Button[value].SetActive(true);
			_index = value;
		}
	}

	private int _index;

	public PlayerShopUpgradePopup pop;


	private CharData currentData;
	private CharData nextData;


	void OnEnable()
	{
		btn_Upgrade.OnClick += UpgradeClick;

		StartCoroutine("WaitingLoading");
	}

	IEnumerator WaitingLoading()
	{
		while(!CharacterStats.isLoad)
		{
			yield return null;
		}

		RefreshData();
	}

	void OnDisable()
	{
		btn_Upgrade.OnClick -= UpgradeClick;
	}

	private void UpgradeClick()
	{
		pop.OnPopup(currentData, nextData, Upgraded);
	}

	void Upgraded()
	{
		CharacterStats.SetLevel(type);
		RefreshData();
	}



	void RefreshData()
	{
		// The stored level is decoded and parsed: level 2 fetches the data for 2, and also for 3
		// when another level exists.
		currentData = CharacterStats.GetCharacterData(type, int.Parse(CharacterStats.GetLevel(type).Descryption()));



		if(CharacterStats.isPossibleLevelUp(type))
		{
			nextData = CharacterStats.GetCharacterData(type, int.Parse(CharacterStats.GetLevel(type).Descryption()) + 1);
			Index = 0;
			// An attack damage text starting with '-' makes the attack label show the arrow damage
			// with dashes replaced by spaces.
			if(currentData.dataAttackDamage.Descryption()[0] == '-')
			{
				txt_Attack.Text = currentData.dataArrowDamage.Descryption().Replace('-', ' ');
			}
			else
			{
				txt_Attack.Text = currentData.dataAttackDamage.Descryption();
			}
			txt_Arrow.Text = currentData.dataArrowDamage.Descryption();
			txt_Hp.Text = currentData.dataMaxHP.Descryption();
			
			
			// The displayed level is the stored level plus one, so a stored 0 shows as Lv 1.
			txt_Lv.SetText("Lv " + (int.Parse(CharacterStats.GetLevel(type).Descryption()) + 1).ToString());
			txt_Price.SetText(nextData.dataPrice.Descryption());
		}
		else
		{
			// Index 1 is the view with no further upgrade: no price is set and nextData keeps its
			// earlier value.
			Index = 1;
			if(currentData.dataAttackDamage.Descryption()[0] == '-')
			{
				txt_Attack.Text = currentData.dataArrowDamage.Descryption().Replace('-', ' ');
			}
			else
			{
				txt_Attack.Text = currentData.dataAttackDamage.Descryption();
			}
			txt_Arrow.Text = currentData.dataArrowDamage.Descryption();
			txt_Hp.Text = currentData.dataMaxHP.Descryption();
			
			txt_Lv.SetText("Lv " + (int.Parse(CharacterStats.GetLevel(type).Descryption()) + 1).ToString());
		}
	}
}
