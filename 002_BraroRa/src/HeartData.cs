/*
 * Keeps the player's heart count and unlimited-hearts period in a static UserHeartProfile shared
 * by the static methods and the active component. HeartDataLoad must run first: it reads the
 * profile from the device and sets isStart. Until then, the coroutine waits and OnGUI draws
 * nothing. While enabled, LifeSystemRoutine adds one heart per cooldown up to
 * ProjectParameters.main.lifes_limit, and OnGUI redraws the count and timers and switches
 * unlimited mode on or off. Every change goes through HeartDataSave, which writes the device copy
 * and mirrors the count into GameDataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TapjoyUnity;

public class HeartData : MonoBehaviour
{
    public UILabel HeartCountText;
    public UILabel HeartCoolTimeText;
    public GameObject HeartUnlimitedImg;
    public GameObject HeartCoolTimeBoard;
    public GameObject HeartMax;

    public DateTime next_life_time = new DateTime();

    /// <summary>
    /// Null until HeartDataLoad runs, and most static methods index it without a check.
    /// </summary>
    public static UserHeartProfile local_heart_profile = null;
    static bool isStart = false;
    /// <summary>
    /// Set and cleared only in OnGUI from the stored end time. HeartNum and the HeartMinus and
    /// HeartUP guards therefore follow the last GUI pass, not the clock directly.
    /// </summary>
    static bool bUnlimited = false;
    public delegate void OnValueChange();

    public static OnValueChange OnValueChangeDelegate;

    public static HeartData instance;

    void Awake()
    {
        // The static field keeps the most recently awakened instance.
        instance = this;
        HeartMax.SetActive(false);
    }
    #region 기존하트시스템 로직
    /// <summary>
    /// In unlimited mode a count below 3 is reported as 3, so 1 stored heart reads as 3 while
    /// unlimited and as 1 otherwise.
    /// </summary>
    public static int HeartNum()
    {
        if(bUnlimited)
        {
            if(local_heart_profile["life"] < 3)
            {
                return 3;
            }
        }
        return local_heart_profile["life"];
    }

    void OnEnable()
    {
        StartCoroutine(LifeSystemRoutine());
    }

    void OnDisable()
    {
        StopCoroutine(LifeSystemRoutine());
    }

    public static void HeartDataLoad()
    {
        isStart = true;
        local_heart_profile = UserProfileUtils.ReadHeartProfileFromDevice();

        GameDataManager.inst.life = local_heart_profile["life"];
    }

    public static void Refilling_Time()
    {
        // Uses a fixed 30 minutes, while LifeSystemRoutine steps by
        // GameDataManager.inst.HeartCoolTime minutes.
        TimeSpan refilling_time = new TimeSpan(0, 30, 0);
        local_heart_profile.next_life_time = DateTime.Now + refilling_time;
        HeartDataSave();
    }

    IEnumerator LifeSystemRoutine()
    {
        // Waits a frame at a time until HeartDataLoad has loaded the profile, then until
        // ProjectParameters.main exists, because the loop reads lifes_limit from it.
        while (local_heart_profile == null)
        {
            yield return 0;
        }
        while (ProjectParameters.main == null)
        {
            Debug.Log("NULL");
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("ProjectParameters.main.refilling_time, : " + GameDataManager.inst.HeartCoolTime);
        // The cooldown is read once when the routine starts, so a later change to HeartCoolTime
        // takes effect only after the component is re-enabled.
        TimeSpan refilling_time = new TimeSpan(0, GameDataManager.inst.HeartCoolTime, 0);
        while (true)
        {
            // 충전시간과 현재시간 비교, 하트 총날개숫 최대치보다 가지고있느 하트갯수가 적으면 충전
            while (local_heart_profile["life"] < ProjectParameters.main.lifes_limit && local_heart_profile.next_life_time <= DateTime.Now)
            {
                // Catches up on time spent away. With a 20-minute cooldown, 1 of 5 hearts and
                // next_life_time 45 minutes ago, three passes leave 4 hearts and a next time 15
                // minutes ahead.
                local_heart_profile["life"]++;
                local_heart_profile.next_life_time += refilling_time;
                // Each refill sets the FreeHeart key to 0.
                PlayerPrefs.SetInt("FreeHeart", 0);
            }

            if (local_heart_profile["life"] >= ProjectParameters.main.lifes_limit)
            {
                // At or above the cap, the next refill keeps sliding to one cooldown from now, so
                // the countdown starts fresh when a heart is spent.
                local_heart_profile.next_life_time = DateTime.Now + refilling_time;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    public static void HeartMinus()
    {
        if(!bUnlimited)
        {
            // In unlimited mode this is skipped entirely, including the save and the tracking
            // event.
            local_heart_profile["life"]--;
            HeartDataSave();
            Tapjoy.TrackEvent("Heart_Use", "Total", 1);
        }
    }

    public static void HeartMinus(int value)
    {
        if (!bUnlimited)
        {
            local_heart_profile["life"] -= value;
            HeartDataSave();
            Tapjoy.TrackEvent("Heart_Use", "Total", value);
        }
        else
        {
            // Unlimited mode records the use under a separate event name without changing the
            // count.
            Tapjoy.TrackEvent("Heart_Use_Unlimited", "Total", value);
        }
    }

    public static bool HeartLimitedCheck()
    {
        return bUnlimited;
    }

    public static void HeartUP()
    {
        if(!bUnlimited)
        {
            local_heart_profile["life"]++;
            HeartDataSave();
            Tapjoy.TrackEvent("Heart_Get", "Total", 1);
        }        
    }

    public static void GetHeartUP(int _num)
    {
        // Adds hearts without the unlimited check and without capping at lifes_limit, so the count
        // can exceed the cap.
        local_heart_profile["life"] += _num;
        HeartDataSave();
        // 이벤트 하트,줄때 카운트 없앰
        if (_num >= 5)
            PlayerPrefs.SetInt("FreeHeart", 0);

        Tapjoy.TrackEvent("Heart_Get", "Total", _num);
    }
    //하트 보정해주기
    public static void SetHeart(int _num)
    {
        // Overwrites the count directly and saves it.
        local_heart_profile["life"] = _num;
        HeartDataSave();
    }
    
    public static DateTime GetUnlimitedHeart()
    {
        return local_heart_profile.unlimited_heart;
    }

    public static void SetUnlimitedHeart()
    {
        if (bUnlimited)
        {
            // While already unlimited, the existing end time is extended by UnLimitedHeart
            // minutes; otherwise a new period starts at UtcNow. Unlimited times are UTC, whereas
            // refill times use local DateTime.Now.
            DateTime nowTime = local_heart_profile.unlimited_heart.AddMinutes(GameDataManager.inst.UnLimitedHeart);
            local_heart_profile.unlimited_heart = nowTime;
        }
        else
        {
            DateTime nowTime = DateTime.UtcNow;
            DateTime endTime = nowTime.AddMinutes(GameDataManager.inst.UnLimitedHeart);
            local_heart_profile.unlimited_heart = endTime;
        }
        HeartDataSave();
    }

    public static void HeartDataSave()
    {
        Debug.Log("local_heart_profile[life] : " + local_heart_profile["life"]);
        Debug.Log("local_heart_profile.unlimited_heart.ToBinary().ToString() ? : " + local_heart_profile.unlimited_heart.ToBinary().ToString());
        // Writes the device copy first, then mirrors the count into GameDataManager and has it
        // save.
        UserProfileUtils.WriteHeartOnDevice(local_heart_profile);
        GameDataManager.inst.life = local_heart_profile["life"];
        GameDataManager.inst.Save_Heart_Info();
    }
    void OnGUI()
    {
        // Nothing is drawn until HeartDataLoad has set isStart.
        if (isStart == true)
        {
            if (local_heart_profile.unlimited_heart > DateTime.UtcNow)
            {
                HeartUnlimitedImg.SetActive(true);
                HeartCountText.text = string.Empty;
                
                TimeSpan tSpan = local_heart_profile.unlimited_heart - DateTime.UtcNow;
                // Days are folded into hours, so 1 day, 2 hours, 5 minutes and 9 seconds shows as
                // 26:05:09.
                int TotalHours = tSpan.Hours + (tSpan.Days * 24);
                HeartCoolTimeText.text = string.Format("{0:00}:{1:00}:{2:00}",
                TotalHours, tSpan.Minutes, tSpan.Seconds);	
                bUnlimited = true;
                HeartCoolTimeBoard.SetActive(true);
            }
            else if (local_heart_profile["life"] >= ProjectParameters.main.lifes_limit)
            {
                // At or above the cap, the count is shown without a countdown board.
                HeartUnlimitedImg.SetActive(false);
                HeartCountText.text = local_heart_profile["life"].ToString();
                HeartCoolTimeBoard.SetActive(false);
            }
            else
            {
                HeartCoolTimeBoard.SetActive(true);
                TimeSpan timeTillNextHeart = local_heart_profile.next_life_time - DateTime.Now;
                HeartUnlimitedImg.SetActive(false);
                
                // A refill time that has already passed shows 00:00 until LifeSystemRoutine adds
                // the heart on its next one-second tick. Otherwise, 125 seconds shows as 02:05.
                if (timeTillNextHeart.TotalSeconds <= 0)
                {
                    HeartCountText.text = local_heart_profile["life"].ToString();
                    HeartCoolTimeText.text = "00:00";
                }
                else
                {
                    HeartCountText.text = local_heart_profile["life"].ToString();
                    HeartCoolTimeText.text = string.Format("{0:00}:{1:00}", timeTillNextHeart.Minutes,
                                                                timeTillNextHeart.Seconds);
                }
            }

            // Ends unlimited mode once its UTC end time has passed; while that time lies ahead,
            // the first branch above keeps the mode on.
            if (local_heart_profile.unlimited_heart < DateTime.UtcNow && bUnlimited == true)
            {
                HeartUnlimitedImg.SetActive(false);
                bUnlimited = false;
            }

            // 무제한 하트 업글을 위해 lifes_limit를 5이상으로 올렸는데, 무제한 하트 넣어 달라고 해서 그냥 넣어줌
            if (ProjectParameters.main.lifes_limit > 5)
            {
                // A cap above 5 switches this object's UISprite to another sprite name and size.
                GetComponent<UISprite>().spriteName = "h_icon_bag";
                GetComponent<UISprite>().width = 50;
                GetComponent<UISprite>().height = 45;
            }
        }
    }
    #endregion

    #region 하트 파라미터

    //해당 하트 벌 수 있는 최대 시간
    public static int maxTime()
    {
        // Returns 0 in the scene named Title and before the profile is loaded.
        if(Application.loadedLevelName != "Title")
        {
            if(local_heart_profile != null)
            {
                //하트 수 
                int heartCount = local_heart_profile["life"];
                //최대 하트 수 - 하트갯수
                int needHeart = ProjectParameters.main.lifes_limit - heartCount;
                //남은 시간
                TimeSpan timeTillNextHeart = local_heart_profile.next_life_time - DateTime.Now;

                // Seconds until full: with a cap of 5, 2 hearts, a HeartCoolTime of 20 and 600 s to
                // the next, (3-1)*1200+600 = 3000. A full or over-full bag gives a negative result.
                return ( (needHeart - 1) * (GameDataManager.inst.HeartCoolTime * 60) ) + (int)timeTillNextHeart.TotalSeconds;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
    }

    // 하트 제한량 업그레이드
    public static void BuyBagMaxLife(int num)
    {
        // Adds the hearts first through GetHeartUP, so buying 5 or more also resets FreeHeart. The
        // cap then rises by the same amount, so 3 of 5 hearts with num 2 become 5 of 7.
        GetHeartUP(num);

        ProjectParameters.main.lifes_limit += num;
        // 하트 총량 데이터 저장
        PlayerPrefs.SetInt("lifeMax", ProjectParameters.main.lifes_limit);
        // The new cap is saved to disk under lifeMax and passed to GameDataManager before
        // listeners are notified.
        PlayerPrefs.Save();
        GameDataManager.inst.Save_MaxHeart_Info();

        if (OnValueChangeDelegate != null)
            OnValueChangeDelegate();
    }

    public static void SetBagMaxLife(int num)
    {
        // Only stores lifeMax; ProjectParameters.main.lifes_limit is left unchanged.
        PlayerPrefs.SetInt("lifeMax", num);
        PlayerPrefs.Save();
    }
    #endregion
}
