/*
 * Shows a button for buying a heart bag, but only while the stored "lifeMax" is 5, which is also
 * its default. The button opens the shared bag popup. Any HeartData value change, and also the
 * back button once the popup is open, hides this icon.
 */
using UnityEngine;

public class Cross_BagIcon : MonoBehaviour
{
	public UIEventListener BuyBag;

	void OnEnable()
	{
		// The subscription lasts only while the icon is enabled, and OnDisable removes it.
		HeartData.OnValueChangeDelegate += BuyBagEvent;
	}

	void OnDisable()
	{
		HeartData.OnValueChangeDelegate -= BuyBagEvent;
	}
	void Start()
	{
		if( PlayerPrefs.GetInt ("lifeMax", 5) != 5)
			this.gameObject.SetActive (false);
		else
			BuyBag.onClick = BuyBagPopupShow;
	}

	void BuyBagPopupShow(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BuyBagEvent);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		MonoSingleton<GameDataManager>.inst.BagPopup.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// This handler is used both for the back button and for HeartData changes, and it removes the
	/// back-button registration before hiding the icon.
	/// </summary>
	void BuyBagEvent()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BuyBagEvent);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		this.gameObject.SetActive (false);
	}
}
