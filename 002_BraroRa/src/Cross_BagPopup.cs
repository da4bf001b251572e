/*
 * Runs the popup for buying a heart bag. Buy requests the heart5 product. The exit button, the
 * back button and any HeartData value change all close the popup through PopupClose, which removes
 * the back-button handler that OnEnable added.
 */
using UnityEngine;

public class Cross_BagPopup : MonoBehaviour
{
	public UIEventListener Btn_Buy;
	public UIEventListener Btn_EXIT;

	void OnEnable()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BuyEventClose);
		HeartData.OnValueChangeDelegate += BuyEventClose;
	}
	
	/// <summary>
	/// Only the HeartData subscription is removed here. The back-button handler is removed in
	/// PopupClose.
	/// </summary>
	void OnDisable()
	{
		HeartData.OnValueChangeDelegate -= BuyEventClose;
	}
	void Start ()
	{
		Btn_Buy.onClick = BuyBag;
		Btn_EXIT.onClick = PopupClose;
	}
	void BuyBag(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.nointerstitial = true;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

		Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart5");
	}

	/// <summary>
	/// PopupClose does not use its argument, so null is passed so the no-argument delegates can
	/// share the same close path.
	/// </summary>
	void BuyEventClose()
	{
		PopupClose (null);
	}
	void PopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BuyEventClose);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		gameObject.SetActive(false);
	}
}
