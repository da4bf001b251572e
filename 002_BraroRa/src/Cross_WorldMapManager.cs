/*
 * Runs the world-map lobby scene. Start seeds a few stored values, wires every button listener,
 * reads the cleared stage from GameDataManager to fill labels and unlock modes, then runs the
 * notice, daily, review and network checks in a set order. Update polls shared GameDataManager
 * flags and the PlayerPrefs key "popupstate" to show speech bubbles and popups, and redraws the
 * countdown labels each frame. Buttons either play a scale tween or open popups; the public
 * on*Show methods send ranking requests whose callbacks fill GameDataManager lists. The
 * isSceneChange flag is shared by the scene-changing handlers so that a second tap cannot start
 * another transition.
 */
using UnityEngine;
using System.Collections;
using System;

public class Cross_WorldMapManager : MonoSingleton<Cross_WorldMapManager> {
    /// <summary>
    /// Values count up from BGM = 0 to STORY = 8, with none = -1. OptionButtonEvent does not use
    /// this enum; it matches on the clicked GameObject's name.
    /// </summary>
    public enum OptionBtn {
        none = -1,
        BGM, SFX, NOTI, ACHIEVEMENT, LEADERBOARD, QA, INIT, EXIT, STORY,        
    }
    
    /// <summary>
    /// Allocating the array creates 10 null slots; each slot must get a WaveInfo and a Setting call
    /// before its fields can be read.
    /// </summary>
    private WaveInfo[] infos = new WaveInfo[10];
    public UILabel Label_WM_Wave;
    public UILabel Label_PlayerLevel;

    /// <summary>
    /// Indexed by position: Start assigns 0 to the daily popup, 1 to the shop scene tween and 2 to
    /// the shop popup tween, so the inspector order must match. btn_Tween uses the same indices.
    /// </summary>
    public UIEventListener[] btn_Listener;
    public TweenScale[] btn_Tween;
    /// <summary>
    /// Order is 0 dragon game, 1 stage game, 2 PVP, as assigned in Start.
    /// </summary>
    public UIEventListener[] btn_GameListener;
    public UIEventListener[] btn_RankListener;
    public TweenScale dragonRankTween;
    public TweenScale pvpRankTween;
    public UIEventListener btn_DragonMode;

    /// <summary>
    /// Holds the decrypted stage number from GameDataManager. It gates PVP at 1 or more and dragon
    /// mode at 4 or more, and the value 100 switches the wave label to "COMING SOON".
    /// </summary>
    int nClearStage;
    /// <summary>
    /// Always one more than nClearStage; it is shown as the next wave to play.
    /// </summary>
    int nCurrentStage;

    bool bThemeChange;

    public GameObject packagePopup;
    public GameObject DailyPopup;
    public GameObject NoticePopup;
	public GameObject GDPRPopup;
    public GameObject ReviewPopup;
    public GameObject Init_Popup;
    public GameObject Updete_Popup;

    //Pvp
    public GameObject Nick_Popup;
    public GameObject Pvp_Popup;
    public GameObject PvpRank_Popup;
    public GameObject Reward_Popup;
    //dragon
    public GameObject DragonRank_Popup;
    public GameObject DragonReward_Popup;
    //말풍선
    public GameObject Pvp_Talk;
    public GameObject Dragon_Talk;
    //새로열림
    public GameObject Pvp_Open;
    public GameObject Dragon_Open;

    public GameObject Upgrade_Popup;

    public TweenScale dragonTweenScale;
    public TweenScale monsterTweenScale;
    public TweenScale heroTweenScale;
    //die count
    public UILabel Label_DieCount;

    //Story
    public GameObject go_Story;
    public Transform t_StoryBG;
    /// <summary>
    /// Both story positions stay at zero until Start picks them from the camera aspect ratio, so
    /// StoryEnd and IntroStart depend on Start having run.
    /// </summary>
    private Vector3 StartPos = Vector3.zero;
    private Vector3 EndPos = Vector3.zero;
    public TweenPosition tp_StoryLabel;
    public UIEventListener Btn_Skip;

    //option
    public UIEventListener Btn_Option;
    public UIEventListener Btn_OptionBack;
    /// <summary>
    /// Index 0 must be the music button and index 1 the sound button, because the sprite refresh
    /// code and OptionButtonEvent read those two slots directly.
    /// </summary>
    public UIEventListener[] Btn_Option_Listener;

    /// <summary>
    /// Counts how many times the option panel has been opened; its parity chooses which more-apps
    /// panel is shown.
    /// </summary>
    private int nMoreApps;
    public GameObject go_MoreApps;
    public UIEventListener Btn_MoreApps_Nutjob;
    public GameObject go_MoreApps_ddung;
    public UIEventListener Btn_MoreApps_DDUNG;
    public TweenPosition[] tw_OPTION;

    public GameObject DragonRewardAlarm;
    public GameObject PvpRewardAlarm;

    public UILabel DragonTime;
    public UILabel DragonSecond;
    public UILabel PVPTime;
    public UILabel PVPSecond;

    /// <summary>
    /// True while the option panel tweens are in their forward (open) state; OptionEvent and
    /// BackOptionEvent both flip it.
    /// </summary>
    private bool isOptionOn;
    /// <summary>
    /// Set once a scene change has begun. Go_Game, Go_DragonGame, onShopGo and the rank handlers
    /// check it and return early, so repeated taps cannot stack transitions. Nothing here resets
    /// it.
    /// </summary>
    public bool isSceneChange;
    private AsyncOperation async;
    public GameObject DailyAlarm;

    /// <summary>
    /// Toggles the option panel. It first refreshes the music and sound icons from the current
    /// GameDataManager settings, so the icons are right whichever way the panel moves.
    /// </summary>
    void OptionEvent(GameObject go) {
        if (!MonoSingleton<GameDataManager>.inst.BGMCheck()) {
            Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_music";
        } else {
            Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_music_n";
        }
        if (!MonoSingleton<GameDataManager>.inst.SoundEffectCheck()) {
            Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_sound";
        } else {
            Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_sound_n";
        }        
        // Opening registers BackOptionEvent with the back-button handler, and closing removes it.
        // Each open must be matched by a close, or a stale handler stays registered.
        if (!isOptionOn)
        {
            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackOptionEvent);
            isOptionOn = true;
            for (int i = 0; i < tw_OPTION.Length; i++)
            {
                tw_OPTION[i].PlayForward();
            }
            Btn_OptionBack.gameObject.SetActive(true);

            // Alternates the two more-apps panels on every open. The first open (count 0) shows
            // go_MoreApps, the second (count 1) shows go_MoreApps_ddung, the third shows
            // go_MoreApps again, and so on.
            if (nMoreApps % 2 == 0)
            {
                go_MoreApps.SetActive(true);
            }
            else
            {
                go_MoreApps_ddung.SetActive(true);
            }

            nMoreApps++;
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOptionEvent);
            isOptionOn = false;
            for (int i = 0; i < tw_OPTION.Length; i++)
            {
                tw_OPTION[i].PlayReverse();
            }
            Btn_OptionBack.gameObject.SetActive(false);

            go_MoreApps.SetActive(false);
            go_MoreApps_ddung.SetActive(false);
        }

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }
    /// <summary>
    /// Back-button path for the option panel. It unregisters itself first, then refreshes the icons
    /// and flips the panel state the same way OptionEvent does. In the open branch it does not
    /// re-register itself or turn on the back overlay and more-apps panels.
    /// </summary>
    public void BackOptionEvent()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOptionEvent);
        if (!MonoSingleton<GameDataManager>.inst.BGMCheck())
        {
            Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_music";
        }
        else
        {
            Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_music_n";
        }
        if (!MonoSingleton<GameDataManager>.inst.SoundEffectCheck())
        {
            Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_sound";
        }
        else
        {
            Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menu_box_sound_n";
        }
        
        if (!isOptionOn)
        {
            isOptionOn = true;
            for (int i = 0; i < tw_OPTION.Length; i++)
            {
                tw_OPTION[i].PlayForward();
            }
        }
        else
        {
           isOptionOn = false;
            for (int i = 0; i < tw_OPTION.Length; i++)
            {
                tw_OPTION[i].PlayReverse();
            }
            Btn_OptionBack.gameObject.SetActive(false);

            go_MoreApps.SetActive(false);
            go_MoreApps_ddung.SetActive(false);
        }

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }
    /// <summary>
    /// Dispatches on the clicked object's name, so each option button's GameObject must be named
    /// exactly like a case label. A name that matches no case still plays the click sound.
    /// </summary>
    public void OptionButtonEvent(GameObject go) {
        switch (go.name) {
            case "BGM":
                Debug.Log("BGM ONOFF");
                // Passes the music button's sprite so GameDataManager can toggle the setting and
                // update the icon itself.
                MonoSingleton<GameDataManager>.inst.ChangeBGM(Btn_Option_Listener[0].transform.Find("Sprite").GetComponent<UISprite>());
                break;
            case "SFX":
                Debug.Log("SFX ONOFF");
                MonoSingleton<GameDataManager>.inst.ChangeSFX(Btn_Option_Listener[1].transform.Find("Sprite").GetComponent<UISprite>());
                break;
            case "NOTI":
                Debug.Log("NOTICE");
                ShowNotice();
                break;
            case "ACHIVEMENT":
                Debug.Log("ACHIVEMENT");
                MonoSingleton<GoogleService>.inst.ShowAchievementView();
                break;
            case "LEADERBOARD":
                Debug.Log("LEADERBOARD");
                MonoSingleton<GoogleService>.inst.ShowLeaderboardView();
                break;
            case "QA":
                Debug.Log("QA");
                break;
            case "INIT":
                Debug.Log("INIT");
                Send_Init();
                break;
            case "EXIT":
                MonoSingleton<GameDataManager>.inst.EXIT_Popup_Show();
                break;
            case "STORY":
                StoryON();
                break;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }

    /// <summary>
    /// Scene entry point. The order matters: story positions and listeners are set before any popup
    /// can open, and nClearStage is parsed before the unlock checks and the checks that read it.
    /// </summary>
    void Start()
    {
        // Seeds the two encrypted keys with the encrypted "0" only when they still hold the
        // encrypted default "-1", so an existing value is never overwritten.
        if (PlayerPrefs.GetString(TextMeshExtension.Encryption("gun01"), TextMeshExtension.Encryption("-1")) == TextMeshExtension.Encryption("-1"))
        {
            PlayerPrefs.SetString(TextMeshExtension.Encryption("gun01"), TextMeshExtension.Encryption("0"));
        }

        if (PlayerPrefs.GetString(TextMeshExtension.Encryption("sw01"), TextMeshExtension.Encryption("-1")) == TextMeshExtension.Encryption("-1"))
        {
            PlayerPrefs.SetString(TextMeshExtension.Encryption("sw01"), TextMeshExtension.Encryption("0"));
        }

        // Chooses how far the story background scrolls from the aspect ratio. At 2.0 or wider it
        // runs from -900 to 700; from 1.7 it runs from -850 to 750; narrower screens run from -700
        // to 700, because EndPos is StartPos negated.
        if (Camera.main.aspect >= 2f)
        {
            StartPos = new Vector3(0, -900, 0);
            EndPos = new Vector3(0, 700, 0);
        }
        else if (Camera.main.aspect >= 1.7f)
        {
            StartPos = new Vector3(0, -850, 0);
            EndPos = new Vector3(0, 750, 0);
        }
        else
        {
            StartPos = new Vector3(0, -700, 0);
            EndPos = StartPos * -1;
        }

        // The current stage is stored encrypted, so it is decrypted and parsed to an int before
        // being sent as the user level. A value that does not parse throws here.
        TapjoyUnity.Tapjoy.SetUserLevel(int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())));
		//트래킹
		TapjoyUnity.Tapjoy.TrackEvent("SCENE", "WORLDMAP", "START", null, 0);

        if (PlayerPrefs.GetString(TextMeshExtension.Encryption("gun01"), TextMeshExtension.Encryption("-1")) == TextMeshExtension.Encryption("-1"))
        {
            PlayerPrefs.SetString(TextMeshExtension.Encryption("gun01"), TextMeshExtension.Encryption("0"));
        }

        if (PlayerPrefs.GetString(TextMeshExtension.Encryption("sw01"), TextMeshExtension.Encryption("-1")) == TextMeshExtension.Encryption("-1"))
        {
            PlayerPrefs.SetString(TextMeshExtension.Encryption("sw01"), TextMeshExtension.Encryption("0"));
        }

        string[] ItemList = new string[] {
        "com.zenlalix.crossroad.gold1", "com.zenlalix.crossroad.gold2", "com.zenlalix.crossroad.gold3", "com.zenlalix.crossroad.gold4", "com.zenlalix.crossroad.gold5", "com.zenlalix.crossroad.gold7"
        , "com.zenlalix.crossroad.gold8" , "com.zenlalix.crossroad.gold9", "com.zenlalix.crossroad.heart1", "com.zenlalix.crossroad.heart2", "com.zenlalix.crossroad.heart3", "com.zenlalix.crossroad.heart4", "com.zenlalix.crossroad.heart5", "com.zenlalix.crossroad.heart6"
        , "com.zenlalix.crossroad.heart7", "com.zenlalix.crossroad.heart8", "com.zenlalix.crossroad.reset1", "com.zenlalix.crossroad.reset2", "com.zenlalix.crossroad.reset3", "com.zenlalix.crossroad.reset4", "com.zenlalix.crossroad.package1", "com.zenlalix.crossroad.package2"
        , "com.zenlalix.crossroad.package3", "com.zenlalix.crossroad.package4" , "com.zenlalix.crossroad.skill1", "com.zenlalix.crossroad.skill2", "com.zenlalix.crossroad.skill3", "com.zenlalix.crossroad.skill4", "com.zenlalix.crossroad.skill5", "com.zenlalix.crossroad.skill6"
        , "com.zenlalix.crossroad.skill7", "com.zenlalix.crossroad.skill8", "com.zenlalix.crossroad.skill9", "com.zenlalix.crossroad.skill10", "com.zenlalix.crossroad.skill11", "com.zenlalix.crossroad.skill12", "com.zenlalix.crossroad.skill13"
        };

        // Calls consumeProduct on every listed store product id each time the world map loads.
        for (int i = 0; i < ItemList.Length; i++) {
            Prime31.GoogleIAB.consumeProduct(ItemList[i]);
        }

        // Clears per-run counters so values left from an earlier game session do not carry into
        // this visit.
        PlayerPrefs.SetInt("nDieHeartCount", 0);
        PlayerPrefs.SetInt("PopupWaveDie", 0);
        PlayerPrefs.Save();

        // The back overlay and the option button share OptionEvent, so tapping the overlay closes
        // the panel just as the button does.
        Btn_OptionBack.onClick = OptionEvent;
        Btn_Option.onClick = OptionEvent;
        Btn_MoreApps_Nutjob.onClick = NutjobMoreApps;
        Btn_MoreApps_DDUNG.onClick = DDUNGMoreApps;
        for (int i = 0; i < Btn_Option_Listener.Length; i++) {
            Btn_Option_Listener[i].onClick = OptionButtonEvent;
        }

        //bottom
        bool bClear = MonoSingleton<GameDataManager>.inst.StageClear;
        btn_Listener[0].onClick = DailyPopupShow;
        btn_Listener[1].onClick = Go_Shop;      
        btn_Listener[2].onClick = On_Shop;

        //middle right
      	btn_GameListener[0].onClick = Go_DragonGame;
        btn_GameListener[1].onClick = Go_Game;
        btn_GameListener[2].onClick = Go_PVP;       

        //middle left
        btn_RankListener[0].onClick = Go_DragonRank;
        btn_RankListener[1].onClick = Go_PvpRank;

        //story
        Btn_Skip.onClick = StoryEndBtn;

        PlayerPrefs.SetInt("ContinueFail", 0);

        // Stored stage 3, for example, gives nClearStage 3 and nCurrentStage 4, so the label reads
        // "WAVE.4".
        nClearStage = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()));
        nCurrentStage = (int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()))) + 1;

        // The level is stored zero-based and encrypted, so a decrypted 0 is shown as "Lv.1".
        Label_PlayerLevel.text = "Lv." + (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel("8(?Uuj"))) + 1);
        Label_DieCount.text = "Die : " + PlayerPrefs.GetInt("nMaxDieCount",  0);

        // Stage 100 is treated as the last one; the same value sends Go_Game to the ending scene.
        if (nClearStage != 100)
        {
            Label_WM_Wave.text = "WAVE."+ nCurrentStage.ToString();
        }
        else
        {
            Label_WM_Wave.text = "COMING SOON";
        }

        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
        {
            MonoSingleton<GameDataManager>.inst.pf_Loading.SetActive(false);
        }


        // Hides the "newly opened" badge for each mode once it is unlocked: PVP after stage 1,
        // dragon after stage 4.
        if (nClearStage >= 1)
        {
            Pvp_Open.SetActive(false);
        }
        if (nClearStage >= 4)
        {
            Dragon_Open.SetActive(false);
        }

        // Notice_Check runs before DailyCheck, so it reads the popupstate saved from the earlier
        // session before DailyCheck overwrites it with 1 or 2.
        Achievement_Check();
        Notice_Check();
        DailyCheck();

        Review_Check();
        NoticeReCheck();

        //보상
        if (MonoSingleton<GameDataManager>.inst.nMyRankReward > 0)
        {
            PvpRewardAlarm.SetActive(true);
        }
        else
        {
            PvpRewardAlarm.SetActive(false);
        }
        if (MonoSingleton<GameDataManager>.inst.nDragonMyRankReward > 0)
        {
            DragonRewardAlarm.SetActive(true);
        }
        else
        {
            DragonRewardAlarm.SetActive(false);
        }


        MonoSingleton<GameDataManager>.inst.bRevenge = false;

        MonoSingleton<BgmManager>.inst.OnBGM();

        // Resets the three flag tweens so FlagTween replays them from the start on every scene
        // load.
        dragonTweenScale.ResetToBeginning();
        monsterTweenScale.ResetToBeginning();
        heroTweenScale.ResetToBeginning();
        StartCoroutine("FlagTween");
    }
    /// <summary>
    /// Plays the three flag tweens one after another, 0.3 seconds apart.
    /// </summary>
    IEnumerator FlagTween() {
        dragonTweenScale.PlayForward();
        yield return new WaitForSeconds(0.3f);
        monsterTweenScale.PlayForward();
        yield return new WaitForSeconds(0.3f);
        heroTweenScale.PlayForward();

    }
    /// <summary>
    /// A stored "review" of 1 stops the popup for good. Otherwise it shows once each time bReview
    /// is set, because the flag is cleared right after.
    /// </summary>
    private void Review_Check()
    {
        if (PlayerPrefs.GetInt("review", 0) == 1)
        {
            return;
        }

        if (MonoSingleton<GameDataManager>.inst.bReview)
        {
            ReviewPopup.SetActive(true);
            MonoSingleton<GameDataManager>.inst.bReview = false;
        }
    }
    /// <summary>
    /// Runs only while popupstate is 0. If the saved notice date (the default when missing) is
    /// earlier than the current UTC time, the notice opens; otherwise popupstate becomes 1. A
    /// stored string that cannot be parsed makes Convert.ToDateTime throw.
    /// </summary>
    private void Notice_Check()
    {
        if (PlayerPrefs.GetInt("popupstate",0) != 0)
        {
            return;
        }

        DateTime noticeday = Convert.ToDateTime(PlayerPrefs.GetString("noticedaily", "2018-01-01"));
        DateTime noticeNow = DateTime.UtcNow;

        if (noticeday < noticeNow)
        {
            ShowNotice();
        }
        else
        {
            PlayerPrefs.SetInt("popupstate", 1);
        }


    }
    /// <summary>
    /// Reads the keys "achievement1" through "achievement20". For each one stored as 1, it reports
    /// the matching number to GoogleService; for example i = 0 reads "achievement1" and completes
    /// 1.
    /// </summary>
    private void Achievement_Check()
    {
        for (int i = 0; i < 20; i++)
        {
            string achievementkey = "achievement" + (i + 1);
            int keyvalue = PlayerPrefs.GetInt(achievementkey, 0);
            
            if (keyvalue == 1)
            {
                MonoSingleton<GoogleService>.inst.Achievement_Complete(i+1);
            }
        }
    }

    /// <summary>
    /// Runs every frame. Speech bubbles and the upgrade popup appear only when popupstate is 2,
    /// which DailyCheck sets when no daily reward is due.
    /// </summary>
    void Update() {

        if (PlayerPrefs.GetInt("popupstate", 0) == 2)
        {
            // The bPvp and bDragon flags are cleared after use, so each bubble opens once per
            // raise. bWeaponUpgrade is not cleared here, so the upgrade popup is re-activated
            // every frame while it stays non-zero.
            if (MonoSingleton<GameDataManager>.inst.bPvp)
            {
                Pvp_Talk.SetActive(true);
                MonoSingleton<GameDataManager>.inst.bPvp = false;
            }
            if (MonoSingleton<GameDataManager>.inst.bDragon)
            {
                Dragon_Talk.SetActive(true);
                MonoSingleton<GameDataManager>.inst.bDragon = false;
            }
            if (MonoSingleton<GameDataManager>.inst.bWeaponUpgrade != 0) {
                Upgrade_Popup.SetActive(true);
            }
        }

        // While nUpdate stays 1, closing the update popup only lasts one frame before this check
        // opens it again.
        if (MonoSingleton<GameDataManager>.inst.nUpdate == 1 && !Updete_Popup.activeSelf)
        {
            Updete_Popup.SetActive(true);
        }

        //드래곤 시간
        int _hour = 0;
        int _min = 0;
        int _sec = 0;

        int HourTime = DateTime.UtcNow.Hour;
        int MinTime = DateTime.UtcNow.Minute;
        int SecTime = DateTime.UtcNow.Second;

        // Counts down to the next UTC half-day boundary by treating 11:59:59 or 23:59:59 as the
        // target. At 14:20:30 UTC the target is 23:59:59, which shows 9 h 39 m and 29 s. At
        // 05:10:45 UTC it shows 6 h 49 m and 14 s.
        if (HourTime >= 12)
        {
            _hour = 23;
            _min = 59;
            _sec = 59;
        }
        else {
            _hour = 11;
            _min = 59;
            _sec = 59;
        }


        // Both modes show the same remaining time, built from the localized "LOBBY_TIME" and
        // "LOBBY_SECOND" formats.
        DragonTime.text = string.Format(Localization.Get("LOBBY_TIME", true), _hour - HourTime, _min - MinTime);
        DragonSecond.text = string.Format(Localization.Get("LOBBY_SECOND", true), _sec - SecTime);
        PVPTime.text = string.Format(Localization.Get("LOBBY_TIME", true), _hour - HourTime, _min - MinTime);
        PVPSecond.text = string.Format(Localization.Get("LOBBY_SECOND", true), _sec - SecTime);
    }

    /// <summary>
    /// Only plays the shop button's tween; the scene change itself is in onShopGo.
    /// </summary>
    void Go_Shop(GameObject go) {
        btn_Tween[1].ResetToBeginning();
        btn_Tween[1].PlayForward();
    }
    /// <summary>
    /// The flag is set before the loading check, so returning there still leaves later scene-change
    /// requests blocked.
    /// </summary>
    public void onShopGo() {
        if (isSceneChange)
        {
            return;
        }
        isSceneChange = true;

        if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
        {
            return;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.Go_Scene("SHOP", false);
    }

    void On_Shop(GameObject go) {
        btn_Tween[2].ResetToBeginning();
        btn_Tween[2].PlayForward();
    }
    /// <summary>
    /// Refreshes the money state before opening the shop popup on its gold tab.
    /// </summary>
    public void onShopShow() {
        MonoSingleton<GameDataManager>.inst.InitMoneyCheck();
        MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Gold);
    }

    /// <summary>
    /// Starts the stage game. Stage 100 goes to the ending scene instead, and a heart is spent only
    /// when the scene change really goes ahead.
    /// </summary>
    void Go_Game(GameObject go) {
        if (isSceneChange)
        {
            return;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if (int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) == 100)
        {
            isSceneChange = true;
            MonoSingleton<GameDataManager>.inst.Go_Scene("ENDING", false);
        }
        else
        {

            if (HeartData.HeartNum() > 0)
            {
                isSceneChange = true;
                // If the loading overlay is up, it returns with isSceneChange already set and no
                // heart spent.
                if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
                {
                    return;
                }
                HeartData.HeartMinus();
                MonoSingleton<GameDataManager>.inst.Go_Scene("_game", true);
            }
            else
            {
                // Having no hearts opens the life popup instead of starting the game.
                MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
            }
        }


    }

    void Go_Dragon(GameObject go) {
        
    }
    /// <summary>
    /// Also called with null from DailyCheck to draw attention to the daily button; the popup
    /// itself opens in onDailyShow.
    /// </summary>
    void DailyPopupShow(GameObject go)
    {
        btn_Tween[0].ResetToBeginning();
        btn_Tween[0].PlayForward();
    }
    public void onDailyShow() {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        DailyPopup.SetActive(true);
    }


    /// <summary>
    /// Sets popupstate to 1 when a daily reward is due (the current UTC time is past the stored
    /// DailyTime) and shows the alarm, or to 2 when it is not. It does nothing while the daily
    /// popup is open, so state changes wait until the popup closes.
    /// </summary>
    private void DailyCheck() {
        if (DailyPopup.activeSelf) {
            return;
        }

        DateTime now = DateTime.UtcNow;

        DateTime dailyTime = Convert.ToDateTime(PlayerPrefs.GetString("DailyTime", "2018-01-01"));

        if (now > dailyTime)
        {
            PlayerPrefs.SetInt("popupstate", 1);

            DailyAlarm.SetActive(true);
            DailyPopupShow(null);
        }
        else
        {
            PlayerPrefs.SetInt("popupstate", 2);
            DailyAlarm.SetActive(false);
        }
    }

    private void ShowNotice()
    {
        this.NoticePopup.SetActive(true);
    }

    private void Send_Init()
    {
        this.Init_Popup.SetActive(true);
    }
    /// <summary>
    /// Rechecks the daily reward on every pause and resume. On pause it hides the banner ad; on
    /// resume it turns ads back on only if "admob3" is stored as 1.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        DailyCheck();
        if (pause)
        {
            MonoSingleton<AdmobManager>.inst.Banner_Hide();
        }
        else
        {
            if (PlayerPrefs.GetInt("admob3", 0) == 1)
            {
                MonoSingleton<AdmobManager>.inst.AdmobOn();
            }
        }

    }
    /// <summary>
    /// Skipped when there is no network. It sends a login packet whose "Property" is the local
    /// social user's id and name joined by a comma and AES-encrypted, plus the game version; the
    /// reply goes to NoticeDataInfo.
    /// </summary>
    private void NoticeReCheck()//네트워크 데이터 체크 -> 데이터 리턴되면 parse
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        Hashtable _data = NetworkManager.CreatePacket(NetworkStringKeys.Game.login);

        var pv = string.Format("{0},{1}", UnityEngine.Social.localUser.id, UnityEngine.Social.localUser.userName);

        _data.Add("Property", BraroRa.Utils.EncryptAES(pv, true));
        _data.Add("Ver", MonoSingleton<GameDataManager>.inst.Version);

        NetworkManager.NetworkProcess noticeCheck =
            new NetworkManager.NetworkProcess
            (
                "galsafen",
                _data,
                NoticeDataInfo,
                null
            );
        MonoSingleton<NetworkManager>.inst.StartProcess(noticeCheck);
    }

    /// <summary>
    /// Passes the whole response to NoticeManager, but only when it has a "notice" entry.
    /// </summary>
    private void NoticeDataInfo(NetworkManager.NetworkProcess process)
    {
        if (process._responseJson["notice"] != null)
        {
            NoticeManager.sharedInstance.Parse(process._responseJson);
        }
    }
    /// <summary>
    /// Opens the other app when it is installed; otherwise opens its download link.
    /// </summary>
    public void NutjobMoreApps(GameObject go) {
        if (AppJumpManager.isInstalledApplication("com.zenlalix.nutjob.puzzle"))
        {
            AppJumpManager.anotherAppJump("com.zenlalix.nutjob.puzzle");
        }
        else
        {
            AppJumpManager.goDownloadLink("com.zenlalix.nutjob.puzzle");
        }
    }
    public void DDUNGMoreApps(GameObject go)
    {
        if (AppJumpManager.isInstalledApplication("com.zenlalix.ddung2"))
        {
            AppJumpManager.anotherAppJump("com.zenlalix.ddung2");
        }
        else
        {
            AppJumpManager.goDownloadLink("com.zenlalix.ddung2");
        }
    }

    //PVP
    public void Nick_Show() {
        Nick_Popup.SetActive(true);
    }
    public void Rank_Show() {
        PvpRank_Popup.SetActive(true);
    }
    public void DragonRank_Show()
    {
        DragonRank_Popup.SetActive(true);
    }
    /// <summary>
    /// Calls Go_PVP with null, which skips the click sound that a button tap would play.
    /// </summary>
    public void Pvp_Show() {        
        Go_PVP(null);
    }
    public void Nick_Close()
    {
        Nick_Popup.SetActive(false);
    }

    public void Reward_Show() {
        Reward_Popup.SetActive(true);
    }
    public void DragonReward_Show() {
        DragonReward_Popup.SetActive(true);
    }

    /// <summary>
    /// Entry to PVP. It checks the stage, handles the daily reset, then sorts out the nickname
    /// before opening the PVP popup.
    /// </summary>
    void Go_PVP(GameObject go) {
        if (go != null)
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        }

        if (nClearStage < 1) {
            //메세지
            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_CANWAVE", true));
            return;
        }

        Pvp_Talk.SetActive(false);
        int nDayCode = PlayerPrefs.GetInt("userdaycode", 0);
        // When the stored day code differs from today's ranking day code, it saves the new code,
        // zeroes the four record counters in memory and in PlayerPrefs, and sends the reset record
        // "0,0,0,0" to the server without a callback.
        if (nDayCode != BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow))
        {//초기화
            PlayerPrefs.SetInt("userdaycode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow));
            Hashtable _data = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
            Hashtable rtag = new Hashtable();
            rtag.Add("record", string.Format("0,0,0,0"));
            rtag.Add("daycode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow).ToString());

            _data.Add("userdata", rtag);

            for (int i = 0; i < 4; i++)
            {
                MonoSingleton<GameDataManager>.inst.nRecord[i] = 0;
            }
            MonoSingleton<GameDataManager>.inst.strRecord = string.Format(Localization.Get("PVP_RECORD", true), 0, 0, 0, 0);
            PlayerPrefs.SetInt("Match", MonoSingleton<GameDataManager>.inst.nRecord[0]);
            PlayerPrefs.SetInt("Win", MonoSingleton<GameDataManager>.inst.nRecord[1]);
            PlayerPrefs.SetInt("Draw", MonoSingleton<GameDataManager>.inst.nRecord[2]);
            PlayerPrefs.SetInt("Lose", MonoSingleton<GameDataManager>.inst.nRecord[3]);
            PlayerPrefs.SetString("Record", MonoSingleton<GameDataManager>.inst.strRecord);
            PlayerPrefs.Save();

            NetworkManager.NetworkProcess UserUpdate =
                new NetworkManager.NetworkProcess
                (
                    "galsafen",
                    _data,
                    null,
                    null
                );
            MonoSingleton<NetworkManager>.inst.StartProcess(UserUpdate);
        }

        //닉네임 할 차례
        if(MonoSingleton<GameDataManager>.inst.UserNick == string.Empty)
        {
            if (PlayerPrefs.GetString("UserNick", string.Empty) == string.Empty)
            {
                Nick_Popup.SetActive(true);
            }
            else
            {//로컬값으로 닉네임 불러오기

                MonoSingleton<GameDataManager>.inst.UserNick = PlayerPrefs.GetString("UserNick", string.Empty);
                MonoSingleton<GameDataManager>.inst.nRecord[0] = PlayerPrefs.GetInt("Match", 0);
                MonoSingleton<GameDataManager>.inst.nRecord[1] = PlayerPrefs.GetInt("Win", 0);
                MonoSingleton<GameDataManager>.inst.nRecord[2] = PlayerPrefs.GetInt("Draw", 0);
                MonoSingleton<GameDataManager>.inst.nRecord[3] = PlayerPrefs.GetInt("Lose", 0);
                MonoSingleton<GameDataManager>.inst.strRecord = PlayerPrefs.GetString("Record", string.Empty);
                Pvp_Popup.SetActive(true);
            }
        }
        else
        {//GameDataManager에 닉네임이 세팅되어ㅛ잇으면
            Pvp_Popup.SetActive(true);
        }        
    }
    /// <summary>
    /// The offline check comes before the isSceneChange check, so the error popup can show even
    /// during a transition. There is no stage check here, unlike the dragon ranking.
    /// </summary>
    void Go_PvpRank(GameObject go) {

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
            return;
        }

        if (isSceneChange)
        {
            return;
        }

        //숫자 초기화
        MonoSingleton<GameDataManager>.inst.nMyRankReward = 0;
        PvpRewardAlarm.SetActive(false);

        pvpRankTween.ResetToBeginning();
        pvpRankTween.PlayForward();
    }
    /// <summary>
    /// Requests the PVP ranking for today's day code and starts the 5-second WaitNetwork timeout;
    /// onRankResult stops the timeout when a reply arrives.
    /// </summary>
    public void onPvpRankShow() {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        Hashtable _data = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachrankresult1);
        _data.Add("GameType", 1);
        _data.Add("DayCode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow));

        NetworkManager.NetworkProcess ResultRank =
            new NetworkManager.NetworkProcess
            (
                "galsafen",
                _data,
                onRankResult,
                null
            );
        MonoSingleton<NetworkManager>.inst.StartProcess(ResultRank);
        StartCoroutine("WaitNetwork");

    }
    /// <summary>
    /// myscore and each entry's ranking and score go through int.Parse, so a missing or non-numeric
    /// field throws before the popup opens. A missing top list still opens the popup with the list
    /// emptied.
    /// </summary>
    private void onRankResult(NetworkManager.NetworkProcess process)
    {
        StopCoroutine("WaitNetwork");

        MonoSingleton<GameDataManager>.inst.myRank = process._responseJson["myranking"].ToString();
        MonoSingleton<GameDataManager>.inst.myScore = int.Parse(process._responseJson["myscore"].ToString());
        ArrayList _rank = process._responseJson["rankingtop"] as ArrayList;

        MonoSingleton<GameDataManager>.inst.cRankInfoList.Clear();

        if (_rank == null) {
            
            PvpRank_Popup.SetActive(true);
        }
        else {
            foreach (Hashtable tpRank in _rank)
            {
                RankList list = new RankList();

                list.Name = tpRank["nick"].ToString();
                list.Flag = tpRank["flag"].ToString();
                list.Rank = int.Parse(tpRank["ranking"].ToString());
                list.Score = int.Parse(tpRank["score"].ToString());

                // Entries are added keyed by their rank number.
                MonoSingleton<GameDataManager>.inst.cRankInfoList.Add(list.Rank, list);
            }
            PvpRank_Popup.SetActive(true);
        }
    }
    /// <summary>
    /// Same flow as Go_PvpRank, but first requires stage 4 or more and shows the localized lock
    /// message otherwise.
    /// </summary>
    void Go_DragonRank(GameObject go)
    {
        if (nClearStage < 4) {
            //메시지
            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("DRAGON_CANWAVE", true));
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
            return;
        }

        if (isSceneChange)
        {
            return;
        }

        //숫자 초기화
        MonoSingleton<GameDataManager>.inst.nDragonMyRankReward = 0;
        DragonRewardAlarm.SetActive(false);

        dragonRankTween.ResetToBeginning();
        dragonRankTween.PlayForward();
    }
    /// <summary>
    /// Same request as onPvpRankShow, but for the dragon ranking; the result goes to
    /// onDragonRankResult.
    /// </summary>
    public void onDragonRankShow()
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        Hashtable _data = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachdragonrankresult);
        _data.Add("GameType", 1);
        _data.Add("DayCode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow));

        NetworkManager.NetworkProcess ResultRank =
            new NetworkManager.NetworkProcess
            (
                "galsafen",
                _data,
                onDragonRankResult,
                null
            );
        MonoSingleton<NetworkManager>.inst.StartProcess(ResultRank);
        StartCoroutine("WaitNetwork");
    }
    /// <summary>
    /// Mirrors onRankResult, but fills cDragonRankInfoList and opens the dragon ranking popup.
    /// </summary>
    private void onDragonRankResult(NetworkManager.NetworkProcess process)
    {
        StopCoroutine("WaitNetwork");

        MonoSingleton<GameDataManager>.inst.myRank = process._responseJson["myranking"].ToString();
        MonoSingleton<GameDataManager>.inst.myScore = int.Parse(process._responseJson["myscore"].ToString());
        ArrayList _rank = process._responseJson["rankingtop"] as ArrayList;

        MonoSingleton<GameDataManager>.inst.cDragonRankInfoList.Clear();

        if (_rank == null)
        {

            DragonRank_Popup.SetActive(true);
        }
        else
        {
            foreach (Hashtable tpRank in _rank)
            {
                RankList list = new RankList();

                list.Name = tpRank["nick"].ToString();
                list.Flag = tpRank["flag"].ToString();
                list.Rank = int.Parse(tpRank["ranking"].ToString());
                list.Score = int.Parse(tpRank["score"].ToString());

                MonoSingleton<GameDataManager>.inst.cDragonRankInfoList.Add(list.Rank, list);
            }
            DragonRank_Popup.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the network error popup if no ranking reply arrives within 5 seconds. It is started
    /// and stopped by name, so the string must match this method's name.
    /// </summary>
    IEnumerator WaitNetwork() {
        yield return new WaitForSeconds(5f);
        MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
    }

    /// <summary>
    /// Registers StoryEnd with the back-button handler so the back key can close the story, then
    /// starts the scroll.
    /// </summary>
    public void StoryON() {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(StoryEnd);
        go_Story.SetActive(true);
        StartCoroutine("IntroStart");
    }
    /// <summary>
    /// Undoes StoryON: it unregisters the back handler, moves the background back to StartPos and
    /// rewinds the label tween, so the next StoryON starts from the beginning.
    /// </summary>
    public void StoryEnd() {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(StoryEnd);
        go_Story.SetActive(false);
        t_StoryBG.transform.localPosition = StartPos;
        tp_StoryLabel.ResetToBeginning();
        tp_StoryLabel.enabled = false;
        StopCoroutine("IntroStart");
    }
    public void StoryEndBtn(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        StoryEnd();
    }
    /// <summary>
    /// Moves the background up a small step each iteration until its local y reaches EndPos.y,
    /// waiting half a frame's deltaTime between steps, then plays the label tween.
    /// </summary>
    IEnumerator IntroStart() {
        yield return new WaitForSeconds(0.1f);

        while (t_StoryBG.transform.localPosition.y < EndPos.y) {
            t_StoryBG.Translate(Vector3.up * Time.deltaTime * 0.5f);
            yield return new WaitForSeconds(Time.deltaTime * 0.5f);
        }

        tp_StoryLabel.PlayForward();
    }

    /// <summary>
    /// Starts dragon mode. The order is: block repeated taps, require stage 4, update the day code,
    /// make sure a nickname exists, then spend a heart and change scene.
    /// </summary>
    public void Go_DragonGame(GameObject go = null)
    {
        if (isSceneChange)
        {
            return;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if (nClearStage < 4)
        {
            //메시지
            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("DRAGON_CANWAVE", true));
            return;
        }
        Dragon_Talk.SetActive(false);

        int nDayCode = PlayerPrefs.GetInt("userdaycode", 0);
        // On a new day code it saves the code and sends it to the server without a callback;
        // unlike Go_PVP, it does not reset the PVP record.
        if (nDayCode != BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow))
        {//초기화
            PlayerPrefs.SetInt("userdaycode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow));
            Hashtable _data = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
            Hashtable rtag = new Hashtable();
            rtag.Add("daycode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow).ToString());
            _data.Add("userdata", rtag);

            NetworkManager.NetworkProcess UserUpdate =
                new NetworkManager.NetworkProcess
                (
                    "galsafen",
                    _data,
                    null,
                    null
                );
            MonoSingleton<NetworkManager>.inst.StartProcess(UserUpdate);
        }



        // The nickname popup is opened only when there is no nickname in memory and none in
        // PlayerPrefs. DragonNickInput marks that the request came from dragon mode.
        if (MonoSingleton<GameDataManager>.inst.UserNick == string.Empty && PlayerPrefs.GetString("UserNick", string.Empty) == string.Empty)
        {
            //드래곤 닉네임 
            MonoSingleton<GameDataManager>.inst.DragonNickInput = true;
            Nick_Popup.SetActive(true);
            return;
        }


        if (HeartData.HeartNum() > 0)
        {
            isSceneChange = true;
            // As in Go_Game, an active loading overlay returns with isSceneChange set and no heart
            // spent.
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
            {
                return;
            }
            HeartData.HeartMinus();
            MonoSingleton<GameDataManager>.inst.Go_Scene("DRAGON", true);
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Holds the sprite and label of one wave marker; both stay null until Setting is called.
    /// </summary>
    class WaveInfo
    {
        public UISprite uISprite;
        public UILabel Label_wave;
        public WaveInfo() {
        }

        /// <summary>
        /// Takes the UISprite from the given transform and the UILabel from its child named
        /// "Label". If that child is missing, Find returns null and the GetComponent call throws.
        /// </summary>
        public void Setting(Transform tWave)
        {
            uISprite = tWave.GetComponent<UISprite>();
            Label_wave = tWave.Find("Label").GetComponent<UILabel>();
        }
    }
}
