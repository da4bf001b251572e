/*
 * Runs a package offer popup. Buy sets LifeData to "30" and closes. Close and the back button only
 * close. The daily check stores a next-day date under dailyPackage before closing.
 */
using System.Text;
using UnityEngine;

public class PackageManager : MonoBehaviour
{
    public UIEventListener BuyButton;
    public UIEventListener CloseButton;
    public UIEventListener DailyCheckButton;

    // Use this for initialization
    void Start()
    {
        BuyButton.onClick = BuyClicked;
        CloseButton.onClick = PackagePopupClose;
        DailyCheckButton.onClick = DailyCheckClose;
    }

    void BuyClicked(GameObject go)
    {
        LifeData.SetValue("30");
        PackagePopupClose(null);
    }

    void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPackagePopupClose);
    }
    
    void PackagePopupClose(GameObject go)
    {
        // Removing the back handler here balances the add in OnEnable, so each opening leaves one
        // registration.
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPackagePopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }

    void BackPackagePopupClose()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPackagePopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }
    void DailyCheckClose(GameObject go)
    {
        // Same next-day rule as the notice popup: only a tap after the stored date moves it to
        // tomorrow, so two taps on one day keep the first value.
        System.DateTime LooK = System.Convert.ToDateTime(PlayerPrefs.GetString("dailyPackage", "2018-01-01"));

        System.DateTime dTime = System.DateTime.UtcNow;
        System.DateTime aTime = dTime;
        aTime = aTime.AddDays(1);

        if (dTime > LooK)
        {
            PlayerPrefs.SetString("dailyPackage", aTime.ToShortDateString());
        }

        PackagePopupClose(null);
    }
}
