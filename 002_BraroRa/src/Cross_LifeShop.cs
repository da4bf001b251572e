/*
 * Runs the heart shop popup. While it is enabled, it holds a back-button handler in
 * GameDataManager and a HeartData change listener. Each enable chooses between a rewarded-ad
 * button and the bag package offer. A finished ad grants hearts, disables the button and updates
 * counters kept in PlayerPrefs. Purchase buttons send product ids to Google Play billing, and
 * OnGUI keeps the heart cooldown label in step with HeartData.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using ADUtils;

public class Cross_LifeShop : MonoBehaviour {
	public UIEventListener Btn_EXIT;
	public UIEventListener[] Btn_BuyLife;
	public UIEventListener Btn_BuyBag;

	public GameObject MaxLifePopup;
	public UILabel Label_HeartCooldownTime;
    public UIEventListener Btn_HeartAD;
    public UIEventListener Btn_BagPackage;
    public GameObject go_BagPacakge;
    public UILabel Label_HeartCount;
    /// <summary>
    /// Number of hearts the ad reward grants. It is set in OnEnable and raised by one after each
    /// successful reward.
    /// </summary>
    int nDieHeartCount = 0;

    void OnEnable()
	{
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPopupClose);
        // Paired with the removal in OnDisable, so repeated enables never stack copies of the
        // listener.
        HeartData.OnValueChangeDelegate += BuyBagEvent;
        
        if (HeartData.HeartNum() > 0)
        {
            Btn_HeartAD.gameObject.SetActive(false);
            go_BagPacakge.SetActive(true);
            
        }
        else
        {
            // FreeHeart counts the ad rewards claimed so far. At 2 or more, only the bag package
            // is offered, even with zero hearts.
            int nFreeCount = PlayerPrefs.GetInt("FreeHeart",0);
            if (nFreeCount < 2)
            {
                // Resets the white tint, since a past reward may have left the button gray.
                Btn_HeartAD.GetComponent<UISprite>().color = Color.white;
                Btn_HeartAD.transform.Find("CoinShadow").GetComponent<UISprite>().color = Color.white;
                nDieHeartCount = PlayerPrefs.GetInt("nDieHeartCount", 0);
                Debug.Log("nDieHeartCount ? : " + nDieHeartCount);
                nDieHeartCount = 1;
                Btn_HeartAD.onClick = ADShow;
                Label_HeartCount.text = nDieHeartCount.ToString();
                Btn_HeartAD.gameObject.SetActive(true);
                go_BagPacakge.SetActive(false);
            }
            else
            {
                Btn_HeartAD.gameObject.SetActive(false);
                go_BagPacakge.SetActive(true);
            }
        }
    }
    void ADShow(GameObject go)
    {
        // With no ad ready, the popup shows the network error popup and hides the banner instead.
        if (UnityAdsManager.IsReady())
            UnityAdsManager.ShowAd(ADReward);
        else
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
        }
    }
    void ADReward(bool isbool)
    {
        // False when the ad didn't complete. Then nothing is granted and the button stays
        // clickable.
        if (isbool)
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.AD_REWARD);
            HeartData.GetHeartUP(nDieHeartCount);
            Btn_HeartAD.GetComponent<UISprite>().color = Color.gray;
            Btn_HeartAD.transform.Find("CoinShadow").GetComponent<UISprite>().color = Color.gray;
            // Clearing onClick blocks a second claim while the popup stays open. The compound
            // assignment stores the count after it is raised.
            Btn_HeartAD.onClick = null; PlayerPrefs.SetInt("nDieHeartCount", nDieHeartCount += 1);
            int nFreeCount= PlayerPrefs.GetInt("FreeHeart",0);
            nFreeCount++;
            // Example: a stored FreeHeart of 1 becomes 2 here. On the next OnEnable with zero
            // hearts, the ad button is hidden.
            PlayerPrefs.SetInt("FreeHeart",nFreeCount);
			PlayerPrefs.Save();
			TapjoyUnity.Tapjoy.TrackEvent("AD_MOVIE","Heart",nFreeCount);
			MonoSingleton<GameDataManager>.inst.BackButtonCheck();
        }
        else
        {
        }
    }

	void OnDisable()
	{
        HeartData.OnValueChangeDelegate -= BuyBagEvent;
        // The banner that ADShow may hide comes back only in the _game scene.
        if (Application.loadedLevelName == "_game")
        {
            MonoSingleton<AdmobManager>.inst.Banner_Show();
        }
    }
    void BagPackageBuy(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.nointerstitial = true;
        Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.gold8");
    }

	void Start()
	{
		Btn_EXIT.onClick = PopupClose;
        Btn_BagPackage.onClick = BagPackageBuy;
		for(int i = 0 ; i< Btn_BuyLife.Length; i++)
		{
			Btn_BuyLife[i].onClick = BuyLife;
		}

		Btn_BuyBag.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("BUY_L");
		
		Btn_BuyBag.onClick = BagPopupOn;
		
	}
	void BuyBagEvent()
	{
	}
	void PopupClose(GameObject go)
	{
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        
        gameObject.SetActive(false);
	}
    void BackPopupClose()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        
        gameObject.SetActive(false);
    }
	void BagPopupOn(GameObject go)
	{
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        
        MaxLifePopup.SetActive(true);
	}
	void BuyLife(GameObject go)
	{
        MonoSingleton<GameDataManager>.inst.nointerstitial = true;
        //## 인앱 라이프
        switch (int.Parse(go.name.Substring(10)))
		{
		case 5:
            Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart1");
			break;
		case 15:
            Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart2");
			break;
		case 30:
            Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart3");
			break;
		case 50:
            Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.heart4");
			break;
		default:
			break;
		}
	}
    void OnGUI()
    {
        // Below the life limit, the label shows the time until the next life. Only the Minutes and
        // Seconds parts are formatted, so 90 seconds left shows 01:30.
        if (HeartData.local_heart_profile["life"] >= ProjectParameters.main.lifes_limit)
        {

            Label_HeartCooldownTime.gameObject.SetActive(false);
        }
        else
        {
            Label_HeartCooldownTime.gameObject.SetActive(true);
            TimeSpan t = HeartData.local_heart_profile.next_life_time - DateTime.Now;
            Label_HeartCooldownTime.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
        }
    }
}
