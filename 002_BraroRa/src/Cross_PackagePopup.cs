/*
 * Package offer popup. Its ePackageType, set per instance, picks the billing product the Buy
 * button requests and the preference key used by the don't-show-today button. Opening it adds a
 * back-button handler in GameDataManager. Exit, back and don't-today all close through paths that
 * remove that handler.
 */
using UnityEngine;
using System;

public class Cross_PackagePopup : MonoBehaviour
{
    public enum ePackagePopup
    {
        /// <summary>
        /// none buys nothing. The other values, 0 to 7, also form the suffix of the daily
        /// preference key.
        /// </summary>
        none = -1,
        GOLDPACKAGE,
        ADREMOVEPACKAGE,
        BAGPACKAGE,
        BIKINGPACKAGE,
        DIRECTPACKAGE,
        DIRECTPACKAGEA,
        DIRECTPACKAGEB,
        DIRECTPACKAGEC,
    }

    public ePackagePopup ePackageType = ePackagePopup.none;
    public UIEventListener Btn_Buy, Btn_Exit,Btn_DontToday;
    void Awake()
    {
        Btn_Exit.onClick = PopupOff;
        Btn_Buy.onClick = BuyInapp;
        Btn_DontToday.onClick = DailyCheckClose;
    }

    void PopupOff(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupOff);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        gameObject.SetActive(false);
    }

    void BackPopupOff()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupOff);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        gameObject.SetActive(false);
    }
    public void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPopupOff);
    }


    void BuyInapp(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.nointerstitial = true;
        Debug.Log("ePackageType : " + ePackageType +"    go? : " + go.name);
        // Each type maps to exactly one product id. none has no case, so a popup left at none
        // sends no purchase.
        switch (ePackageType)
        {
            case ePackagePopup.GOLDPACKAGE:
                Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.package1");
                break;
            case ePackagePopup.ADREMOVEPACKAGE:
                Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.package2");
                break;
            case ePackagePopup.BAGPACKAGE:
                Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.package3");
                break;
            case ePackagePopup.BIKINGPACKAGE:
                Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.package4");
                break;
            case ePackagePopup.DIRECTPACKAGE:
                Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill10");
                break;
            case ePackagePopup.DIRECTPACKAGEA:
                Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill11");
                break;
            case ePackagePopup.DIRECTPACKAGEB:
                Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill12");
                break;
            case ePackagePopup.DIRECTPACKAGEC:
                Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.skill13");
                break;
        }
    }

    void DailyCheckClose(GameObject go)
    {
        // The key is daily plus the enum number, for example daily2 for BAGPACKAGE. With no stored
        // value, the fallback string is parsed.
        DateTime date = Convert.ToDateTime(PlayerPrefs.GetString(("daily" + (int)ePackageType), "2018-01-01"));
        DateTime todaydate = System.DateTime.UtcNow;

        DateTime chanet = todaydate;
        chanet = chanet.AddDays(1);
        // When the current UTC time is later than the stored date, tomorrow's date is saved. Both
        // the write and the read use the current culture's short date format.
        if (todaydate > date)
        {
            PlayerPrefs.SetString(("daily" + (int)ePackageType), chanet.ToShortDateString());
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // Closes with a null sender, which also removes the back-button handler.
        PopupOff(null);
    }


}
