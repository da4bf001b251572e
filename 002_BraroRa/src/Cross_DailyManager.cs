/*
 * Runs a seven-day daily bonus popup. Each time it is enabled, InitDailyCheck reads the
 * claimed-day count and the next-claim date from PlayerPrefs and marks every day slot as claimed,
 * claimable or pending. Update then shows either a countdown to the next UTC midnight or a claim
 * prompt. Claiming pays that day's amount, saves the new count and date, redraws the slots, may
 * schedule an ad and closes the popup. Both close paths store popupstate 2.
 */
using UnityEngine;
using System.Collections;
using System;

public class Cross_DailyManager : MonoBehaviour
{
    public UILabel TimeLeftLabel;
    public Transform[] tDayObject;                        // Gift Day
    public UIEventListener Btn_EXIT;
    /// <summary>
    /// True while today's bonus can be claimed. InitDailyCheck sets it, and Update reads it to pick
    /// the label text.
    /// </summary>
    bool isRewardCheck;
    /// <summary>
    /// Index of the next day to claim. GetButton uses it to index sDailyBonus, so the claimable
    /// branch wraps it back to 0 once it passes 6.
    /// </summary>
    int nDayCount;

    /// <summary>
    /// Holds the named children of one day slot: REWAREDED marks a claimed day, NOGET (kept in Get)
    /// a pending day, GET the claim button and GoldLabel the amount.
    /// </summary>
    private class DayObject
    {
        public GameObject Rewarded;
        public GameObject Get;
        public UIEventListener GetButton;
        public UILabel GoldLabel;

        public void DayObjectSetting(Transform tDayObject)
        {
            this.Rewarded = tDayObject.Find("REWAREDED").gameObject;
            this.Get = tDayObject.Find("NOGET").gameObject;
            this.GetButton = tDayObject.Find("GET").GetComponent<UIEventListener>();
            this.GoldLabel = tDayObject.Find("GoldLabel").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// There are seven slots to match the seven amounts. Awake fills only tDayObject.Length of
    /// them, but InitDailyCheck walks all seven, so tDayObject needs seven entries.
    /// </summary>
    private DayObject[] pDayObject = new DayObject[7];
    private string[] sDailyBonus = new string[]{"1000","3000","7000","10000","14000","18000","20000"};

    void Awake()
    {
        for (int i = 0; i < tDayObject.Length; i++)
        {
            pDayObject[i] = new DayObject();
            pDayObject[i].DayObjectSetting(tDayObject[i]);
            pDayObject[i].GoldLabel.text = int.Parse(sDailyBonus[i]).ToString("###,#");
            tDayObject[i].transform.Find("Day_Label").GetComponent<UILabel>().text = string.Format(Localization.Get("DAY"), i+1);
        }

        Btn_EXIT.onClick = PopupOff;
    }
    /// <summary>
    /// Does the same work as BackPopupOff, but with the signature a button click needs.
    /// </summary>
    void PopupOff(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupOff);

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);

        PlayerPrefs.SetInt("popupstate", 2);

    }

    void BackPopupOff()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupOff);

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);

        PlayerPrefs.SetInt("popupstate", 2);

    }

    void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPopupOff);

        InitDailyCheck();
    }

    void Update()
    {
        // Shows the time left until the next UTC midnight. At 21:15:30 UTC the span is 2:44:30, so
        // the label gets hours 2, minutes 44 and seconds 30.
        if (isRewardCheck == false)
        {
            TimeLeftLabel.text = string.Format(Localization.Get("DailyBonusTime"),
                    (((DateTime.UtcNow.Date + TimeSpan.FromDays(1))) - DateTime.UtcNow).Hours,
                    (((DateTime.UtcNow.Date + TimeSpan.FromDays(1))) - DateTime.UtcNow).Minutes,
                    (((DateTime.UtcNow.Date + TimeSpan.FromDays(1))) - DateTime.UtcNow).Seconds);   
        }
        else
        {
            TimeLeftLabel.text = Localization.Get("DAILY_GET");
        }
    }

    void InitDailyCheck()
    {
        DateTime Cur = DateTime.UtcNow;
        DateTime newTime = Cur;
        newTime = newTime.AddDays(1);
        // A claim stores tomorrow's date, which parses back to that day's midnight. The default is
        // a past date, so a player with no saved value can claim at once.
        DateTime getTime = Convert.ToDateTime(PlayerPrefs.GetString("DailyTime", "2018-01-01"));

        nDayCount = PlayerPrefs.GetInt("DayCount", 0);

        // The bonus is claimable once the current UTC time passes the stored midnight, and the
        // exit button is hidden in that case. With a count of 3, slots 0–2 show claimed, slot 3
        // gets the GET button and slots 4–6 show pending. A count of 7 left by the seventh claim
        // starts over at 0.
        if (Cur > getTime)
        {
            Btn_EXIT.gameObject.SetActive(false);
            if (nDayCount > 6) nDayCount = 0;

            for (int i = 0; i < pDayObject.Length; i++)
            {
                if (i < nDayCount)
                {
                    pDayObject[i].Rewarded.SetActive(true);
                    pDayObject[i].GetButton.gameObject.SetActive(false);
                    pDayObject[i].Get.SetActive(false);
                }
                else if (i == nDayCount)
                {
                    pDayObject[i].Rewarded.SetActive(false);
                    pDayObject[i].GetButton.gameObject.SetActive(true);
                    pDayObject[i].Get.SetActive(false);
                    pDayObject[i].GetButton.onClick = GetButton;
                }
                else
                {
                    pDayObject[i].Rewarded.SetActive(false);
                    pDayObject[i].GetButton.gameObject.SetActive(false);
                    pDayObject[i].Get.SetActive(true);
                }
            }
            isRewardCheck = true;
        }
        else
        {
            // When the bonus is not claimable, no claim button is wired. After the seventh claim
            // the count is 7, so all seven slots show claimed.
            Btn_EXIT.gameObject.SetActive(true);
            for (int i = 0; i < pDayObject.Length; i++)
            {
                if (i < nDayCount)
                {
                    pDayObject[i].Rewarded.SetActive(true);
                    pDayObject[i].GetButton.gameObject.SetActive(false);
                    pDayObject[i].Get.SetActive(false);
                }
                else
                {
                    pDayObject[i].Rewarded.SetActive(false);
                    pDayObject[i].GetButton.gameObject.SetActive(false);
                    pDayObject[i].Get.SetActive(true);
                }   
            }
            isRewardCheck = false;
        }
    }
    /// <summary>
    /// Passes the current day's amount to MoneyData.SetValue, then saves the incremented count and
    /// tomorrow's date. Claiming at 02:00 UTC stores tomorrow's date, so the next claim opens at
    /// the following UTC midnight.
    /// </summary>
    void GetButton(GameObject go)
    {
        MonoSingleton<Cross_WorldMapManager>.inst.DailyAlarm.SetActive(false);
        DateTime Cur = DateTime.UtcNow;
        DateTime newTime = Cur;
        newTime = DateTime.UtcNow.AddDays(1);

        MoneyData.SetValue(sDailyBonus[nDayCount]);

        PlayerPrefs.SetInt("DayCount", ++nDayCount);
        PlayerPrefs.SetString("DailyTime", newTime.ToShortDateString());
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Daily_Info();

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // Redraws the slots. With the new future date this takes the not-claimable branch, which
        // shows the exit button and switches Update back to the countdown.
        InitDailyCheck();

        // The first claim ever only sets FirstDaily. Later claims schedule AdmobOn one second
        // ahead, but only when admob1 is 1.
        if (PlayerPrefs.GetInt("FirstDaily", 0) != 0)
        {
            if (PlayerPrefs.GetInt("admob1", 0) == 1)
            {
                MonoSingleton<AdmobManager>.inst.Invoke("AdmobOn", 1f);
            }
        }
        else
        {
            PlayerPrefs.SetInt("FirstDaily", 1);
        }

        // Closes after the ad is scheduled on AdmobManager, which stays active (a coroutine on
        // this popup would stop when it closes).
        BackPopupOff();
    }

    IEnumerator DailyWait()
    {
        yield return new WaitForSeconds(1f);
        MonoSingleton<AdmobManager>.inst.AdmobOn();   
    }
}
