/*
 * Purchase popup whose handlers are attached on enable and detached on disable, so reopening it
 * never stacks duplicate subscriptions.
 */
using UnityEngine;

public class BloodShop : MonoBehaviour 
{
	public tk2dUIItem[] btn_Blood;
	public tk2dUIItem btn_Back;

	void OnEnable()
	{
		for (int i = 0; i < btn_Blood.Length; i++) 
		{
			btn_Blood[i].OnClickUIItem += BuyBlood;
		}
		btn_Back.OnClick += OffPopup;
	}

	void OnDisable()
	{
		for (int i = 0; i < btn_Blood.Length; i++) 
		{
			btn_Blood[i].OnClickUIItem -= BuyBlood;
		}
		btn_Back.OnClick -= OffPopup;
	}

	void BuyBlood(tk2dUIItem source)
	{
		MonoSingleton<GameDataManager>.inst.OnCashLoading ();

		// The clicked button's GameObject name is used as the product ID, so each button must be
		// named after its store product.
		Prime31.GoogleIAB.purchaseProduct(source.name);
		this.gameObject.SetActive (false);
	}

	void OffPopup()
	{
		MonoSingleton<GameDataManager>.inst.OffCashLoading ();

		this.gameObject.SetActive (false);
	}
}
