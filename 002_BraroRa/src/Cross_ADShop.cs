using UnityEngine;
using System.Collections;
using TapjoyUnity;

public class Cross_ADShop : MonoSingleton<Cross_ADShop>
{
    public UIEventListener Btn_EXIT;
    public UIEventListener Btn_BATTLE;
    public UIEventListener Btn_ADSHOW;
    public UILabel Label_Point;
    public UILabel Label_UpPoint;
    public UIProgressBar Pg_Point;
    public UILabel Label_Point2;
    public GameObject[] Point_Img;

    int nWaveDie = 0;
    bool bAdShow;

    void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPopupClose);

        Btn_EXIT.onClick = PopupClose;
        Btn_BATTLE.onClick = GameStartClose;
        Btn_ADSHOW.onClick = BuyLife;

        nWaveDie = PlayerPrefs.GetInt("WaveDie", 0);
        Pg_Point.value = 0;
        Label_Point.text = 0.ToString();
        bAdShow = false;

        switch (nWaveDie)
        {
            case 0:
                Label_UpPoint.text = ("+50").ToString();
                Label_Point2.text = ("50").ToString();
                Point_Img[1].SetActive(true);
                break;
            case 1:
                Label_UpPoint.text = ("+75").ToString();
                Label_Point2.text = ("75").ToString();
                Point_Img[2].SetActive(true);
                break;
            default:
                Label_UpPoint.text = ("+125").ToString();
                Label_Point2.text = ("125").ToString();
                Point_Img[3].SetActive(true);
                break;
        }
              
        //불러온 닉네임 체크
        if (MonoSingleton<GameDataManager>.inst.DragonNickInput)
        {
            transform.Find("newPanel").gameObject.transform.localPosition = new Vector3(0f, -80f, 0f);
            transform.Find("newPanel").transform.Find("BLACK").gameObject.transform.localPosition = new Vector3(0f, 80f, 0f);
            MonoSingleton<GameDataManager>.inst.DragonNickInput = false;
        }
        else if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            transform.Find("newPanel").gameObject.transform.localPosition = new Vector3(320f, -80f, 0f);
            transform.Find("newPanel").transform.Find("BLACK").gameObject.transform.localPosition = new Vector3(-320f, 80f, 0f);
            MonoSingleton<AdmobManager>.inst.Banner_Show();
        }
        else
        {
            transform.Find("newPanel").gameObject.transform.localPosition = new Vector3(0f, -80f, 0f);
            transform.Find("newPanel").transform.Find("BLACK").gameObject.transform.localPosition = new Vector3(0f, 80f, 0f);
        }
    }

    void GameStartClose(GameObject go)
    {
        if(go != null)
        {

            #if UNITY_ANDROID
            if (bAdShow) return;
            #endif 
            MonoSingleton<GameDataManager>.inst.nSetPoint = 0;
            MonoSingleton<GameDataManager>.inst.MaxPoint = 125;
        }
        Time.timeScale = 1f;
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupClose);
        #if UNITY_ANDROID
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        #endif
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }

    void BackPopupClose()
    {
        #if UNITY_ANDROID
        if (bAdShow) return;
        #endif
        if(!HeartData.HeartLimitedCheck())
        {
            HeartData.HeartUP();
        }
        
        MonoSingleton<GameDataManager>.inst.StopGameScene();
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupClose);
        MonoSingleton<GameDataManager>.inst.nSetPoint = 0;
        MonoSingleton<GameDataManager>.inst.MaxPoint = 125;
        if (Application.loadedLevelName == "WORLD" || Application.loadedLevelName == "SHOP" || Application.loadedLevelName == "DRAGON")
        {
        #if UNITY_ANDROID
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
        #endif
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }

    void PopupClose(GameObject go)
    {
        #if UNITY_ANDROID
        if (bAdShow) return;
        #endif
        HeartData.HeartUP();
        MonoSingleton<GameDataManager>.inst.StopGameScene();
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupClose);
        MonoSingleton<GameDataManager>.inst.nSetPoint = 0;
        MonoSingleton<GameDataManager>.inst.MaxPoint = 125;
        if (Application.loadedLevelName == "WORLD" || Application.loadedLevelName == "SHOP" || Application.loadedLevelName == "DRAGON")
        {
        #if UNITY_ANDROID
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
        #endif
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }

    void BuyLife(GameObject go)
    {
        #if UNITY_ANDROID
        if (bAdShow) return;
        #endif


        Time.timeScale = 1f;


        if (ADUtils.UnityAdsManager.IsReady())
        {
            ADUtils.UnityAdsManager.ShowAd(Reward);
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);

            #if UNITY_ANDROID
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
            #endif
        }

    }

    public void Reward(bool _success)
    {
        if (_success)
        {
            switch (nWaveDie)
            {
                case 0:
                    MonoSingleton<GameDataManager>.inst.nSetPoint = 50;
                    break;
                case 1:
                    MonoSingleton<GameDataManager>.inst.nSetPoint = 75;
                    break;
                default:
                    MonoSingleton<GameDataManager>.inst.nSetPoint = 125;
                    break;
            }

            Tapjoy.TrackEvent("AD_MOVIE", "POINT", Mathf.RoundToInt(MonoSingleton<GameDataManager>.inst.nSetPoint));

            bAdShow = true;

            StartCoroutine("GaugeUpdate");
        }
        else
        {
            Debug.Log("ADS ERROR");
        }
 
    }

    IEnumerator GaugeUpdate()
    {
        int nUpdateGauge = 0;
        int nValue = (int)MonoSingleton<GameDataManager>.inst.nSetPoint;
        int nUpValue = 1;

        if (nValue > 50) nUpValue = 2;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.AD_POINT_UP);

        while (nValue > nUpValue)
        {
            yield return new WaitForSeconds(0.01f);
            nValue -= nUpValue;
            nUpdateGauge += nUpValue;

            Label_Point.text = nUpdateGauge.ToString();
            Pg_Point.value = nUpdateGauge / 125.0f;
        }
        Label_Point.text = MonoSingleton<GameDataManager>.inst.nSetPoint.ToString();
        Pg_Point.value = MonoSingleton<GameDataManager>.inst.nSetPoint / 125.0f;

        yield return new WaitForSeconds(1.5f);

        
        #if UNITY_ANDROID
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        #endif

        GameStartClose(null);
        
    }

    void OnDisable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupClose);
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            #if UNITY_ANDROID
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
            #endif
        }
        else
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                transform.Find("newPanel").gameObject.transform.localPosition = new Vector3(320f, -80f, 0f);
                transform.Find("newPanel").transform.Find("BLACK").gameObject.transform.localPosition = new Vector3(-320f, 80f, 0f);
                #if UNITY_ANDROID
                MonoSingleton<AdmobManager>.inst.Banner_Show();
                #endif
            }
            else
            {
                transform.Find("newPanel").gameObject.transform.localPosition = new Vector3(0f, -80f, 0f);
                transform.Find("newPanel").transform.Find("BLACK").gameObject.transform.localPosition = new Vector3(0f, 80f, 0f);
            }
        }
        
    }
}
