/*
 * Singleton purchase popup: OnPopup shows an item's animation, name and price and stores a
 * completion callback. Buying compares the money value with the shown price. With enough money it
 * runs the callback, plays a sound and passes the negated price to MoneyData. Otherwise it opens
 * the coin purchase UI.
 */
using UnityEngine;
using System;

public class PopupBuy : MonoSingleton<PopupBuy>
{
	public GameObject go_Pop;
	public tk2dSpriteAnimator animItemView;
	public tk2dTextMesh txt_Itemname;
	public tk2dTextMesh txt_Price;
	
	public tk2dUIItem btn_Buy;
	public tk2dUIItem btn_Back;
	
	
	public AudioClip clip_Buy;
	private AudioSource source_Effect;
	
	
	private Action actionBuy;
	
	public void OnPopup(WeaponDataArr currentData, string ItemName, Action onComplete)
	{
		go_Pop.SetActive(true);
		
		actionBuy = onComplete;
		animItemView.Play(currentData.id.Descryption());
		txt_Itemname.SetText(ItemName);
		txt_Price.SetText(currentData.price.Descryption());
	}
	
	void OnEnable()
	{
		if(source_Effect == null)
		{
			source_Effect = gameObject.AddComponent<AudioSource>();
		}
		source_Effect.playOnAwake = false;
		// The effect source is registered with the volume manager only while enabled.
		VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		
		btn_Back.OnClick += OffPopup;
		btn_Buy.OnClick += BuyItem;
	}
	
	void OnDisable()
	{
		VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
		
		btn_Back.OnClick -= OffPopup;
		btn_Buy.OnClick -= BuyItem;
	}
	
	
	private void OffPopup()
	{
		actionBuy = null;
		go_Pop.SetActive(false);
	}

	private void BuyItem()
	{		
		// The price is parsed back from the displayed label, so the label must hold plain digits.
		if(int.Parse(MoneyData.GetValue()) >= int.Parse(txt_Price.text))
		{
			if(actionBuy != null)
				actionBuy();
					
			SoundPlayManager.playClip(source_Effect, clip_Buy);
			MoneyData.SetValue(((int.Parse(txt_Price.text) ) * -1).ToString());
		}
		else
		{
			TopUIManager.inst.BuyCoin(null);
		}
		
		// The popup closes and forgets the callback after both outcomes.
		OffPopup();
	}
}
