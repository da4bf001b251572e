/*
 * Shows a notice popup with server notice text, the account ID and the app version, and records
 * how it was dismissed. Start fills the labels once. OnEnable registers the back-button handler
 * and hides the link button after the store link was used. Closing sets the popupstate preference
 * to 1, and the daily-check button also stores a next-day date under noticedaily.
 */
using System.Text;
using UnityEngine;

public class NoticePopup : MonoBehaviour
{

    public UIEventListener CloseButton;
    public UIEventListener DailyCheckButton;
    public UIEventListener FightingButton;

    public UILabel Notice_Label;
    public UILabel Account_Label;    
    public UILabel Version;
    // Use this for initialization
    void Start()
    {
        CloseButton.onClick = NoticePopupClose;
        DailyCheckButton.onClick = DailyCheckClose;
        FightingButton.onClick = GoStore;

        string lang = Application.systemLanguage.ToString();
        
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Notice_Label.text = Localization.Get("NOTICE_DEFAULT");
        }
        else if (lang == "Korean")
        {
            // Server text shorter than 20 characters counts as missing, and the localized default
            // is shown. The length test in both language branches uses Notice_Info(), while
            // non-Korean systems display Notice_Info_English().
            if (NoticeManager.sharedInstance.Notice_Info().Length < 20)
            {
                Notice_Label.text = Localization.Get("NOTICE_DEFAULT");
            }
            else
            {
                Notice_Label.text = NoticeManager.sharedInstance.Notice_Info();
            }
        }
        else
        {
            if (NoticeManager.sharedInstance.Notice_Info().Length < 20)
            {
                Notice_Label.text = Localization.Get("NOTICE_DEFAULT");
            }
            else
            {
                Notice_Label.text = NoticeManager.sharedInstance.Notice_Info_English();
            }
        }
        
        if (MonoSingleton<GameDataManager>.inst.AccountID == string.Empty)
        {
            Account_Label.gameObject.SetActive(false);
        }
        else
        {
            Account_Label.text = Localization.Get("GAME_ID") + " : " + MonoSingleton<GameDataManager>.inst.AccountID;
        }

        Version.text = "VERSION : " + Application.version;
    }

    void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackNoticePopupClose);
        // A review value of 1, set by GoStore, removes the link button and moves the PLAYER child
        // to a fixed position.
        if (PlayerPrefs.GetInt("review", 0) == 1)
        {
            transform.Find("LINK_BUTTON").gameObject.SetActive(false);
            transform.Find("PLAYER").gameObject.transform.localPosition = new Vector3(-321.0f, -220.0f, 0.0f);
        }
    }
    
    void NoticePopupClose(GameObject go)
    {
        // The handler is removed here because OnEnable adds it again on every opening.
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackNoticePopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        PlayerPrefs.SetInt("popupstate", 1);
        gameObject.SetActive(false);
    }

    void BackNoticePopupClose()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackNoticePopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        PlayerPrefs.SetInt("popupstate", 1);
        gameObject.SetActive(false);
    }

    void DailyCheckClose(GameObject go)
    {
        // Parses the stored date, or a past default on first use. Only when the current UTC time
        // is later is tomorrow's date written: tapped on day D, it becomes D+1, so another tap on
        // day D leaves it unchanged.
        System.DateTime LooK = System.Convert.ToDateTime(PlayerPrefs.GetString("noticedaily", "2018-01-01"));

        System.DateTime dTime = System.DateTime.UtcNow;
        System.DateTime aTime = dTime;
        aTime = aTime.AddDays(1);

        if (dTime > LooK)
        {
            PlayerPrefs.SetString("noticedaily", aTime.ToShortDateString());
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        NoticePopupClose(null);
    }

    void GoStore(GameObject go)
    {
        // Sets review before opening the store page, so the link button is hidden the next time
        // the popup is enabled.
        PlayerPrefs.SetInt("review", 1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.crossroad");
    }
}
