/*
 * Drives the PvP lobby popup: it shows the player's record, nickname, flag and unit levels, lets
 * them pick a bet from a scroll list, and starts a match against a found or revenge rival.
 * OnEnable fills the labels and picks a starting bet. Start wires the buttons and a scroll
 * handler, and that handler, onBetUp and onBetDown all keep nCurBetValue, the WinMoney label and
 * GameDataManager.nPVP_Reward in step. Battle_Start checks the network, the time window, hearts
 * and gold, then either asks the server for a rival (onSearchComplete, then SearchWait) or goes
 * straight to BattleStart, which charges the bet and loads the PVP scene. The isSceneChange flag
 * blocks further input from a successful start until the scene changes.
 */
using UnityEngine;
using System.Collections;

public class Pvp_Popup : MonoBehaviour
{
    public UIEventListener CloseButton;

    public UIEventListener BattleButton;

    public UIEventListener RankButton;

    public UILabel UserRecord;

    public UILabel[] UserUnit;

    public UILabel UserNick;

    public UILabel RivalNick;

    public UILabel RivalRecord;

    public UISprite MyFlag;

    public UISprite RivalFlag;

    public GameObject SearchMsg;

    public GameObject SearchMsg2;

    public GameObject SearchingMsg;

    public GameObject Rival_Player;

    public UILabel Rival_Ment;

    public UIEventListener UpButton;

    public UIEventListener DownButton;

    public UIScrollView BetScrollView;

    public UILabel[] BetMoney;

    public UILabel WinMoney;

    public UIEventListener Nick_Re;

    public UIEventListener Go_Upgrade;

    UICenterOnChild BetCenter;

    public UILabel MoneyLabel;

    public UILabel HeartLabel;

    public GameObject Search_Item;

    public GameObject goUnlimit;

    /// <summary>
    /// Bet amounts by index, with index 0 as the free bet; BetMoney labels show these values, and
    /// BattleStart charges nTemp[nCurBetValue]. The bet index may not pass the player's current
    /// stage index, and OnEnable clamps that index to 99, the last entry.
    /// </summary>
    int[] nTemp = new int[] { 0, 100, 110, 120, 130, 140, 150, 160, 170, 230, 250, 280, 300, 350, 400, 450, 500, 550, 600, 650, 700, 750, 800, 850, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2200, 2300, 2400, 2500, 2700, 2800, 2900, 3100, 3200, 3400, 3500, 3700, 3800, 3900, 4100, 4200, 4400, 4600, 4800, 4900, 5100, 5300, 5500, 5700, 5900, 6000, 6300, 6400, 6700, 6800, 7100, 7400, 7500, 7700, 8000, 8200, 8400, 8600, 8700, 8900, 9400, 9600, 9800, 10000, 10300, 10600, 10900, 11200, 11400, 11700, 11800, 11900, 12000, 12500, 12700, 13000, 13300, 13600, 14000, 14200, 14400, 14800, 15000, 20000 };
    /// <summary>
    /// Index into nTemp and BetMoney for the selected bet; the scroll handler, the Up/Down buttons
    /// and OnEnable all write it, and BattleStart reads it to charge gold.
    /// </summary>
    int nCurBetValue;

    public GameObject goZachTuto;
    public TweenScale ts_ZachSpeech;

    /// <summary>
    /// Set to true only when Battle_Start finds no hearts and opens the life popup.
    /// </summary>
    bool bBuyHeart;
    /// <summary>
    /// Set by Update when the UTC clock is within the last five minutes before 12:00 or 24:00;
    /// Battle_Start refuses to start while it is true.
    /// </summary>
    [HideInInspector]
    bool bBattleTimeOver;
    /// <summary>
    /// Turns true once a battle start or shop jump is under way; most handlers return early while
    /// it is set, and each failure path in Battle_Start and SearchWait clears it again so the
    /// player can retry.
    /// </summary>
    bool isSceneChange;

    void Awake()
    {
        // Runs before OnEnable, which already calls BetCenter.CenterOn, so the lookup of the
        // centering component on the child named "Grid" has to stay in Awake.
        BetCenter = BetScrollView.transform.Find("Grid").GetComponent<UICenterOnChild>();
    }
    void Start()
    {
        CloseButton.onClick = PopupClose;
        BattleButton.onClick = Battle_Start;
        RankButton.onClick = Rank;
        UpButton.onClick = onBetUp;
        DownButton.onClick = onBetDown;
        Nick_Re.onClick = onNickChange;
        Go_Upgrade.onClick = onGoUpgrade;

        // Start runs once per object, so this handler is added only once. When the bet list stops
        // scrolling, it turns the scroll position into a bet index, moves it to a bet the player
        // can afford and is allowed to make, recenters on it and refreshes the reward.
        BetScrollView.onStoppedMoving += delegate
        {
            if (isSceneChange)
                return;

            // Each bet row is 40 units tall, so the absolute y of the scroll view gives the index;
            // for example y = -125 gives 125 / 40 = 3.125, cast to index 3.
            nCurBetValue = (int)(Mathf.Abs(BetScrollView.transform.localPosition.y) / 40);

            // When the gold cannot cover the bet under the list, the index is walked down until
            // nTemp fits the gold, and the gold shop is opened.
            if (int.Parse(MoneyData.GetValue()) < nTemp[nCurBetValue])
            {
                while (nTemp[nCurBetValue] > int.Parse(MoneyData.GetValue()))
                {
                    nCurBetValue--;
                }

                Debug.Log("nCurBetValue?????? : " + nCurBetValue);

                BetCenter.CenterOn(BetMoney[nCurBetValue].transform);


                MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Gold);
            }
            else
            {
                // Recomputes the same index from the scroll position, because the affordable
                // branch starts again from where the list stopped.
                nCurBetValue = (int)(Mathf.Abs(BetScrollView.transform.localPosition.y) / 40);

                int nMaxStage = System.Math.Min(int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())), nTemp.Length - 1);
                // A player can't bet above the index of their current stage, nor above the last bet.
                if (nCurBetValue >= nMaxStage)
                {
                    nCurBetValue = nMaxStage;

                    BetCenter.CenterOn(BetMoney[nMaxStage].transform);
                }
                else
                {
                    nCurBetValue = (int)(Mathf.Abs(BetScrollView.transform.localPosition.y) / 40);
                    BetCenter.CenterOn(BetMoney[nCurBetValue].transform);
                }
            }

            // Index 0 is the free bet with a fixed reward of 100; any other bet pays three times
            // its stake, e.g. index 2 (110) pays 330, and index 27 (1200) pays 3600, shown as
            // "3,600".
            if (nCurBetValue <= 0)
            {
                WinMoney.text = (100).ToString();
                MonoSingleton<GameDataManager>.inst.nPVP_Reward = 100;
            }
            else
            {
                WinMoney.text = (nTemp[nCurBetValue] * 3).ToString("###,#");
                MonoSingleton<GameDataManager>.inst.nPVP_Reward = nTemp[nCurBetValue] * 3;
            }

            Debug.Log("nCurBetValue : " + nCurBetValue + " BetMoney[nCurBetValue].transform : " + BetMoney[nCurBetValue].transform.localPosition);
        };
    }

    IEnumerator ZachTuto1()
    {
        // Shows the tutorial character, starts its speech-bubble scale tween after half a second,
        // and hides it six seconds later.
        goZachTuto.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        ts_ZachSpeech.enabled = true;
        yield return new WaitForSeconds(6);
        goZachTuto.SetActive(false);
    }

    void OnEnable()
    {
        // The tutorial plays only the first time; the PlayerPrefs flag is set before the coroutine
        // starts, so reopening the popup does not replay it.
        if (PlayerPrefs.GetInt("PVP_ZACH_TUTO1", 0) == 0)
        {
            PlayerPrefs.SetInt("PVP_ZACH_TUTO1", 1);
            StartCoroutine("ZachTuto1");
        }

        // Paired with BackButtonEventRemove in OnDisable, so the back button closes this popup
        // only while it is active.
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPvpPopupClose);

        // The record text comes from PlayerPrefs first and falls back to
        // GameDataManager.strRecord; if both are empty an error message opens and the popup
        // deactivates, while the rest of OnEnable still runs in this call.
        if (PlayerPrefs.GetString("Record", string.Empty) == string.Empty)
        {
            UserRecord.text = MonoSingleton<GameDataManager>.inst.strRecord;
        }
        else
        {
            UserRecord.text = PlayerPrefs.GetString("Record", string.Empty);
        }

        if (UserRecord.text == string.Empty)
        {
            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_USERINFO_ERROR"));
            gameObject.SetActive(false);
        }

        string[] strTemp = new string[] { "8(?Uuj", ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1", "</.Xo" };


        // Stored unit levels are zero-based and stored as encrypted strings keyed by strTemp
        // entries plus "Lv"; a missing key defaults to an encrypted "0", so a new player sees
        // "Lv.1". Note that strTemp[1] feeds the first label and strTemp[0] the second.
        int nBallLv1 = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(strTemp[1] + "Lv", TextMeshExtension.Encryption("0")))) + 1;
        int nBallLv2 = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(strTemp[0] + "Lv", TextMeshExtension.Encryption("0")))) + 1;

        int nGunLv1 = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(strTemp[2] + "Lv", TextMeshExtension.Encryption("0")))) + 1;
        int nGunLv2 = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(strTemp[3] + "Lv", TextMeshExtension.Encryption("0")))) + 1;

        int nSwordLv1 = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(strTemp[4] + "Lv", TextMeshExtension.Encryption("0")))) + 1;
        int nSwordLv2 = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(strTemp[5] + "Lv", TextMeshExtension.Encryption("0")))) + 1;
        int nSwordLv3 = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(strTemp[6] + "Lv", TextMeshExtension.Encryption("0")))) + 1;


        UserUnit[0].text = "Lv." + nBallLv1.ToString();
        UserUnit[1].text = "Lv." + nBallLv2.ToString();

        UserUnit[2].text = "Lv." + nGunLv1.ToString();
        UserUnit[3].text = "Lv." + nGunLv2.ToString();

        UserUnit[4].text = "Lv." + nSwordLv1.ToString();
        UserUnit[5].text = "Lv." + nSwordLv2.ToString();
        UserUnit[6].text = "Lv." + nSwordLv3.ToString();

        // Same fallback as the record: the PlayerPrefs nickname first, then
        // GameDataManager.UserNick, and an error plus deactivation if neither exists.
        if (PlayerPrefs.GetString("UserNick", string.Empty) == string.Empty)
        {
            UserNick.text = MonoSingleton<GameDataManager>.inst.UserNick;
        }
        else
        {
            UserNick.text = PlayerPrefs.GetString("UserNick", string.Empty);
        }

        if (UserNick.text == string.Empty)
        {
            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_USERINFO_ERROR"));
            gameObject.SetActive(false);
        }

        // For a revenge match the rival is already known, so its nick, record and flag are taken
        // from GameDataManager and the search messages are hidden; otherwise the rival area is
        // hidden and the "search" prompt is shown.
        if (MonoSingleton<GameDataManager>.inst.bRevenge == true)
        {
            SearchMsg.SetActive(false);
            SearchingMsg.SetActive(false);
            SearchMsg2.SetActive(false);

            RivalNick.text = MonoSingleton<GameDataManager>.inst.RivalNickName;
            RivalNick.gameObject.SetActive(true);

            RivalRecord.text = MonoSingleton<GameDataManager>.inst.RivalRecord;
            RivalRecord.gameObject.SetActive(true);

            Rival_Player.SetActive(true);

            RivalFlag.gameObject.SetActive(true);
            RivalFlag.spriteName = MonoSingleton<GameDataManager>.inst.RivalFlagName;


            // Random.Range with integer bounds excludes the upper bound, so this picks one of
            // PVP_TALK1 to PVP_TALK9.
            string strRivalMent = "PVP_TALK" + Random.Range(1, 10);
            Rival_Ment.text = Localization.Get(strRivalMent);
        }
        else
        {
            SearchMsg.SetActive(true);
            SearchMsg.GetComponent<UILabel>().text = Localization.Get("PVP_RIVAL_SEARCH");
            SearchingMsg.SetActive(false);

            RivalRecord.text = string.Empty;
            RivalRecord.gameObject.SetActive(false);

            Rival_Player.SetActive(false);
            SearchMsg2.SetActive(false);

            RivalFlag.gameObject.SetActive(false);
        }

        MyFlag.spriteName = PlayerPrefs.GetString("flag", "Republic of Korea");

        //배팅 스크롤 설정
        nCurBetValue = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()));
        if (nCurBetValue > 99)
            nCurBetValue = 99;

        //현재 수중의 돈으로 배틀 시작이 불가능할 경우
        if (nTemp[nCurBetValue] > int.Parse(MoneyData.GetValue()))
        {
            for (int i = 0; i < nCurBetValue; i++)
            {
                if (int.Parse(MoneyData.GetValue()) >= nTemp[nCurBetValue - i - 1])
                {
                    nCurBetValue = nCurBetValue - i - 1;
                    break;
                }
            }
        }

        // Labels the whole bet list; bets above the current stage index are red to mark them as
        // locked, the others yellow, and index 0 keeps its own color.
        for(int i = 0; i < BetMoney.Length; i++)
        {
            if (i == 0)
            {
                BetMoney[i].text = (nTemp[i]).ToString();
            }
            else
            {
                int nMaxStage = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()));
                if (i > nMaxStage)
                {
                    BetMoney[i].color = Color.red;
                }
                else
                {
                    BetMoney[i].color = new Color(255 / 255f, 234 / 255f, 000 / 255f);
                }
                // The custom format "###,#" adds thousands separators, so 1500 shows as "1,500";
                // it renders zero as an empty string, which is why index 0 and the gold and heart
                // labels below print zero separately.
                BetMoney[i].text = (nTemp[i]).ToString("###,#");
            }
        }

        if (nCurBetValue == 0)
        {
            WinMoney.text = (100).ToString("###,#");
            MonoSingleton<GameDataManager>.inst.nPVP_Reward = 100;
        }
        else
        {
            WinMoney.text = (nTemp[nCurBetValue] * 3).ToString("###,#");
            MonoSingleton<GameDataManager>.inst.nPVP_Reward = nTemp[nCurBetValue] * 3;
        }

        // Besides centering, the scroll view is moved so the chosen row sits in view, with a
        // 6-unit offset, and the panel's clip offset is shifted by the row's y so the visible
        // window matches that new position.
        BetCenter.CenterOn(BetMoney[nCurBetValue].transform);
        BetScrollView.transform.localPosition = Extensions.sY(BetScrollView.transform.localPosition, -BetMoney[nCurBetValue].transform.localPosition.y - 6);

        BetScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, BetMoney[nCurBetValue].transform.localPosition.y);

        int hitCnt = int.Parse(MoneyData.GetValue());
        if (hitCnt <= 0)
        {
            MoneyLabel.text = 0.ToString();
        }
        else
        {
            MoneyLabel.text = hitCnt.ToString("###,#");
        }

        // When hearts are unlimited the count is hidden and the unlimited marker shown; otherwise
        // the count is shown with zero printed explicitly. Update repeats this every frame.
        if (HeartData.HeartLimitedCheck() == false)
        {
            int hearCnt = HeartData.HeartNum();


            if (hearCnt <= 0)
            {
                HeartLabel.text = 0.ToString();
            }
            else
            {
                HeartLabel.text = hearCnt.ToString("###,#");
            }
            goUnlimit.SetActive(false);
        }
        else
        {
            HeartLabel.text = string.Empty;
            goUnlimit.SetActive(true);
        }

    }
    void Update()
    {
        // The battle window closes in the five minutes before each UTC half-day boundary: with
        // 11:57 UTC the check hour is 11, the hour difference is 0 and 59 - 57 = 2 < 5, so the
        // flag is set. It is cleared only once the hour differs from the check hour, so minutes 00
        // to 54 of that same hour leave it unchanged.
        int nHourNow = System.DateTime.UtcNow.Hour;
        int nMinNow = System.DateTime.UtcNow.Minute;

        int nHourCheck = 0;
        int nMinCheck = 0;
        if (nHourNow >= 12)
        {
            nHourCheck = 23;
            nMinCheck = 59;
        }
        else
        {
            nHourCheck = 11;
            nMinCheck = 59;
        }

        if (nHourCheck - nHourNow == 0)
        {
            if (nMinCheck - nMinNow < 5)
                bBattleTimeOver = true;
        }
        else
        {
            bBattleTimeOver = false;
        }

        if (HeartData.HeartLimitedCheck() == false)
        {
            int hearCnt = HeartData.HeartNum();
            if (hearCnt <= 0)
            {
                HeartLabel.text = 0.ToString();
            }
            else
            {
                HeartLabel.text = hearCnt.ToString("###,#");
            }
            goUnlimit.SetActive(false);
        }
        else
        {
            HeartLabel.text = string.Empty;
            goUnlimit.SetActive(true);
        }
    }

    void OnDisable()
    {
        // Hides the tutorial character even if its coroutine is still waiting, and unregisters the
        // back-button handler added in OnEnable.
        goZachTuto.SetActive(false);

        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPvpPopupClose);
    }

    /// <summary>
    /// Close button handler; in the PVP scene the banner ad is shown again before the popup hides.
    /// </summary>
    void PopupClose(GameObject go)
    {
        if (isSceneChange)
            return;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        if (Application.loadedLevelName == "PVP")
        {
            MonoSingleton<AdmobManager>.inst.Banner_Show();
        }
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Back-button version of PopupClose with the same banner and close behavior.
    /// </summary>
    void BackPvpPopupClose()
    {
        if (isSceneChange)
            return;

        if (Application.loadedLevelName == "PVP")
        {
            MonoSingleton<AdmobManager>.inst.Banner_Show();
        }

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }

    void Battle_Start(GameObject go)
    {
        // Without a network connection only the network error panel opens, and no other checks
        // run.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
            return;
        }

        goZachTuto.SetActive(false);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        if (bBattleTimeOver)
        {
            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_TIME_OVER"));
            return;
        }
        if (isSceneChange)
            return;

        // The flag is set before the heart and gold checks so that a second tap is ignored, and
        // each of those checks clears it again before returning.
        isSceneChange = true;
        if (HeartData.HeartNum() <= 0)
        {
            isSceneChange = false;
            bBuyHeart = true;
            MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
            return;
        }

        // A bet the player cannot afford sends them to the gold shop instead of starting.
        if (int.Parse(MoneyData.GetValue()) < nTemp[nCurBetValue])
        {
            MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Gold);
            isSceneChange = false;
            return;
        }

        // When the saved day code differs from the current rank-mode day code, the local
        // win/draw/loss record is reset to zeros, saved to PlayerPrefs and sent to the server,
        // before the match begins.
        int nDayCode = PlayerPrefs.GetInt("userdaycode", 0);

        if (nDayCode != BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow))
        {
            PlayerPrefs.SetInt("userdaycode", BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow));

            Hashtable data = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
            Hashtable postdata = new Hashtable();
            postdata.Add("record", "0,0,0,0");
            postdata.Add("daycode", BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow).ToString());
            data.Add("userdata", postdata);
            for (int i = 0; i < 4; i++)
            {
                MonoSingleton<GameDataManager>.inst.nRecord[i] = 0;
            }
            MonoSingleton<GameDataManager>.inst.strRecord =  string.Format(Localization.Get("PVP_RECORD"),new object[]{0, 0, 0, 0});
            PlayerPrefs.SetInt("Match", MonoSingleton<GameDataManager>.inst.nRecord[0]);
            PlayerPrefs.SetInt("Win", MonoSingleton<GameDataManager>.inst.nRecord[1]);
            PlayerPrefs.SetInt("Draw", MonoSingleton<GameDataManager>.inst.nRecord[2]);
            PlayerPrefs.SetInt("Lose", MonoSingleton<GameDataManager>.inst.nRecord[3]);
            PlayerPrefs.SetString("Record", MonoSingleton<GameDataManager>.inst.strRecord);
            PlayerPrefs.Save();
            NetworkManager.NetworkProcess process = new NetworkManager.NetworkProcess("galsafen", data, null, null);
            MonoSingleton<NetworkManager>.inst.StartProcess(process);
        }

        // A revenge match skips the search and starts straight away; bRevenge is cleared so the
        // next match searches normally.
        if (MonoSingleton<GameDataManager>.inst.bRevenge == true)
        {
            StartCoroutine("BattleStart");
            MonoSingleton<GameDataManager>.inst.bRevenge = false;
        }
        else
        {
            SearchMsg.SetActive(false);
            SearchingMsg.SetActive(true);
            RivalRecord.gameObject.SetActive(false);
            SearchMsg2.SetActive(true);
            Rival_Player.SetActive(false);

            // The search type follows the match count: 0 matches gives type 0, an odd count gives
            // 1 and an even count above zero gives 2, so 3 matches gives 1 and 4 gives 2.
            // BattleStart increments the count, so the type alternates from match to match.
            int nCount = MonoSingleton<GameDataManager>.inst.nPvpCount;

            int nSearchType = 0;
            if(nCount > 0 && nCount % 2 == 0)
            {
                nSearchType = 2;
            }else if(nCount > 0 && nCount % 2 == 1)
            {
                nSearchType = 1;
            }
            Hashtable data2 = NetworkManager.CreatePacket(NetworkStringKeys.Game.rival_search);
            data2.Add("search_type", nSearchType.ToString());
            // The server reply goes to onSearchComplete, which waits and then reads the rival
            // data.
            NetworkManager.NetworkProcess process2 = new NetworkManager.NetworkProcess("galsafen", data2, (p) => onSearchComplete(p), null);
            MonoSingleton<NetworkManager>.inst.StartProcess(process2);
        }
    }

    void onBetUp(GameObject go)
    {
        if (isSceneChange)
            return;

        // Upper limit of the bet index: the current stage index, but never past the last entry of
        // nTemp.
        int nMaxStage = System.Math.Min(int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())), nTemp.Length - 1);

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        // The bet can't go above the current stage index, nor above the last bet.
        if (nCurBetValue >= nMaxStage)
            return;

        Debug.Log(" int.Parse(MoneyData.GetValue()) : " + int.Parse(MoneyData.GetValue()));
        // Steps up one bet, and if the gold cannot cover it, steps back, recenters on the previous
        // bet and opens the gold shop.
        nCurBetValue++;
        if (int.Parse(MoneyData.GetValue()) < nTemp[nCurBetValue])
        {
            MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Gold);
            nCurBetValue--;
            BetCenter.CenterOn(BetMoney[nCurBetValue].transform);
        }
        else
        {
            BetCenter.CenterOn(BetMoney[nCurBetValue].transform);
            if (nCurBetValue == 0)
            {
                WinMoney.text = (100).ToString();
                MonoSingleton<GameDataManager>.inst.nPVP_Reward = 100;
            }
            else
            {
                WinMoney.text = (nTemp[nCurBetValue] * 3).ToString("###,#");
                MonoSingleton<GameDataManager>.inst.nPVP_Reward = nTemp[nCurBetValue] * 3;
            }


        }

    }

    void onBetDown(GameObject go)
    {
        if (isSceneChange)
            return;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        // The free bet at index 0 is the floor.
        if (nCurBetValue <= 0)
            return;

        if (int.Parse(MoneyData.GetValue()) < nTemp[nCurBetValue])
        {
            MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Gold);
            return;
        }

        Debug.Log("WHAT??");

        // Steps down one bet and refreshes the centered row and reward; index 0 falls back to the
        // fixed reward of 100.
        nCurBetValue--;


        if (nCurBetValue <= 0)
        {
            WinMoney.text = (100).ToString();
            BetCenter.CenterOn(BetMoney[0].transform);
            MonoSingleton<GameDataManager>.inst.nPVP_Reward = 100;
        }
        else
        {
            BetCenter.CenterOn(BetMoney[nCurBetValue].transform);
            WinMoney.text = (nTemp[nCurBetValue] * 3).ToString("###,#");
            MonoSingleton<GameDataManager>.inst.nPVP_Reward = nTemp[nCurBetValue] * 3;
        }
    }

    void Rank(GameObject go)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
            return;
        }
        if (isSceneChange)
            return;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        // Asks the server for the ranking of game type 1 on the current rank-mode day;
        // onRankResult handles the reply.
        Hashtable data = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachrankresult1);
        data.Add("GameType", 1);
        data.Add("DayCode", BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow));

        NetworkManager.NetworkProcess process = new NetworkManager.NetworkProcess("galsafen", data, (p) => onRankResult(p), null);
        MonoSingleton<NetworkManager>.inst.StartProcess(process);
    }

    void onRankResult(NetworkManager.NetworkProcess process)
    {
        // Stores the player's own rank and score, then rebuilds cRankInfoList keyed by each
        // entry's rank.
        MonoSingleton<GameDataManager>.inst.myRank = process._responseJson["myranking"].ToString();
        MonoSingleton<GameDataManager>.inst.myScore = int.Parse(process._responseJson["myscore"].ToString());

        ArrayList array = process._responseJson["rankingtop"] as ArrayList;

        MonoSingleton<GameDataManager>.inst.cRankInfoList.Clear();

        // With no top list the world-map ranking view opens whatever scene is loaded, and this
        // popup stays open.
        if (array == null)
        {
            MonoSingleton<Cross_WorldMapManager>.inst.Rank_Show();
            return;
        }



        foreach (Hashtable top in array)
        {
            RankList ranInfo = new RankList();
            ranInfo.Name = top["nick"].ToString();
            ranInfo.Flag = top["flag"].ToString();
            ranInfo.Rank = int.Parse(top["ranking"].ToString());
            ranInfo.Score = int.Parse(top["score"].ToString());

            MonoSingleton<GameDataManager>.inst.cRankInfoList.Add(ranInfo.Rank, ranInfo);
        }

        // The ranking view opens in the panel of the current scene, PVP, SHOP or the world map,
        // and then this popup closes.
        if(Application.loadedLevelName == "PVP")
        {
            MonoSingleton<PVP_GameInterface>.inst.Rank_Show();
        }
        else if(Application.loadedLevelName == "SHOP")
        {
            MonoSingleton<SHOP_MainPopupManager>.inst.goRank.SetActive(true);
        }
        else
        {
            MonoSingleton<Cross_WorldMapManager>.inst.Rank_Show();
        }

        gameObject.SetActive(false);
    }

    void onNickChange(GameObject go)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
            return;
        }
        if (isSceneChange)
            return;

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        // Opens the nickname panel that belongs to the current scene, then closes this popup.
        if (Application.loadedLevelName == "PVP")
        {
            MonoSingleton<PVP_GameInterface>.inst.goNick.SetActive(true);
        }
        else if(Application.loadedLevelName == "SHOP")
        {
            MonoSingleton<SHOP_MainPopupManager>.inst.goNick.SetActive(true);
        }
        else
        {
            MonoSingleton<Cross_WorldMapManager>.inst.Nick_Show();
        }

        gameObject.SetActive(false);
    }

    void onSearch(GameObject go)
    {

    }

    void onSearchComplete(NetworkManager.NetworkProcess process)
    {
        // Hands the reply to a coroutine so the "searching" state stays on screen for a few
        // seconds before the rival appears.
        StartCoroutine(SearchWait(process));

    }

    IEnumerator SearchWait(NetworkManager.NetworkProcess process)
    {
        // Holds the searching message for three seconds before showing the outcome.
        yield return new WaitForSeconds(3.0f);

        bool bResult = System.Convert.ToBoolean(process._responseJson["result"].ToString());
        // A failed search shows the retry text and clears isSceneChange so Battle_Start can be
        // pressed again.
        if (!bResult)
        {
            SearchMsg.SetActive(true);
            SearchMsg.GetComponent<UILabel>().text = Localization.Get("PVP_RIVAL_SEARCH3");
            isSceneChange = false;
            yield break;
        }

        SearchMsg.SetActive(false);
        SearchingMsg.SetActive(false);
        RivalRecord.gameObject.SetActive(true);
        SearchMsg2.SetActive(false);
        Rival_Player.SetActive(true);

        string strRivalMent = "PVP_TALK" + Random.Range(1, 10);
        Rival_Ment.text = Localization.Get(strRivalMent);

        // Flag and nick are required: if either is missing, the search counts as failed in the
        // same way. The fields after them are optional and keep defaults when absent.
        Hashtable pRivalData = process._responseJson["rival"] as Hashtable;

        if (pRivalData["flag"] != null)
        {
            RivalFlag.gameObject.SetActive(true);
            RivalFlag.spriteName = pRivalData["flag"].ToString();
            MonoSingleton<GameDataManager>.inst.RivalFlagName = RivalFlag.spriteName;
        }
        else
        {
            SearchMsg.SetActive(true);
            SearchMsg.GetComponent<UILabel>().text = Localization.Get("PVP_RIVAL_SEARCH3");
            isSceneChange = false;
            yield break;
        }

        if (pRivalData["nick"] != null)
        {
            string strNick = pRivalData["nick"].ToString();
            RivalNick.text = strNick;
            MonoSingleton<GameDataManager>.inst.RivalNickName = strNick;
            RivalNick.gameObject.SetActive(true);

        }
        else
        {
            SearchMsg.SetActive(true);
            SearchMsg.GetComponent<UILabel>().text = Localization.Get("PVP_RIVAL_SEARCH3");
            isSceneChange = false;
            yield break;
        }

        if (pRivalData["accountid"] != null)
        {
            int nId = System.Convert.ToInt32(pRivalData["accountid"].ToString());
        }

        // The record must have exactly four comma-separated numbers to be used; any other count
        // leaves zeros. The formatted text is also stored in GameDataManager.RivalRecord.
        if (pRivalData["record"] != null)
        {
            string strRecord = pRivalData["record"].ToString();

            string[] strRecords = strRecord.Split(',');

            int[] nRecords = new int[4];

            if (strRecords.Length == 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    nRecords[i] = int.Parse(strRecords[i]);
                }
            }

            RivalRecord.text = string.Format(Localization.Get("PVP_RECORD"), new object[] { nRecords[0], nRecords[1], nRecords[2], nRecords[3] });
        }
        else
        {
            RivalRecord.text = string.Format(Localization.Get("PVP_RECORD"), new object[] { 0, 0, 0, 0 });
        }

        MonoSingleton<GameDataManager>.inst.RivalRecord = RivalRecord.text;

        // Enemy unit levels are copied to GameDataManager.nPvpEnemyUnit only when exactly seven
        // values arrive; otherwise the previous values stay.
        if (pRivalData["units"] != null)
        {
            string strUnit = pRivalData["units"].ToString();

            string[] strUnits = strUnit.Split(',');

            int[] nUnits = new int[] { 1, 0, 0, 0, 0, 0, 0 };

            if (strUnits.Length == 7)
            {
                for (int i = 0; i < 7; i++)
                {
                    nUnits[i] = System.Convert.ToInt32(strUnits[i]);
                    MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[i] = System.Convert.ToInt32(strUnits[i]);
                }
            }
        }

        // An empty gun value, or one of two characters or fewer, is replaced with a fixed fallback
        // string before being stored for the match; the sword below works the same way.
        if (pRivalData["gun"] != null)
        {
            string strGun = pRivalData["gun"].ToString();

            if (strGun == string.Empty || strGun.Length <= 2)
            {
                strGun = "/&>\u001Di";
            }

            MonoSingleton<GameDataManager>.inst.sPvpEquipGun = strGun;
        }

        if (pRivalData["sword"] != null)
        {
            string strSword = pRivalData["sword"].ToString();

            if (strSword == string.Empty || strSword.Length <= 2)
            {
                strSword = ";0vT";
            }

            MonoSingleton<GameDataManager>.inst.sPvpEquipSword = strSword;
        }

        // Gun and sword level lists are copied to GameDataManager only when exactly five values
        // arrive.
        if(pRivalData["gun_level"] != null)
        {
            string strGunLevel = pRivalData["gun_level"].ToString();

            string[] strGunLevels = strGunLevel.Split(',');

            int[] nGunLevels = new int[] { 1, 0, 0, 0, 0 };

            if (strGunLevels.Length == 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    nGunLevels[i] = System.Convert.ToInt32(strGunLevels[i]);
                    MonoSingleton<GameDataManager>.inst.nPvpGunLevel[i] = nGunLevels[i];
                }
            }
        }

        if(pRivalData["sword_level"] != null)
        {
            string strSwordLevel = pRivalData["sword_level"].ToString();

            string[] strSwordLevels = strSwordLevel.Split(',');

            int[] nSwordLevels = new int[] { 1, 0, 0, 0, 0 };

            if (strSwordLevels.Length == 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    nSwordLevels[i] = System.Convert.ToInt32(strSwordLevels[i]);
                    MonoSingleton<GameDataManager>.inst.nPvpSwordLevel[i] = nSwordLevels[i];
                }
            }
        }

        // All rival data is now in GameDataManager, which the PVP scene reads once BattleStart
        // loads it.
        StartCoroutine("BattleStart");
    }

    IEnumerator BattleStart()
    {
        // After two seconds it spends one heart, passes the negated bet to MoneyData.SetValue,
        // reports the gold use to Tapjoy, counts the match and loads the PVP scene.
        yield return new WaitForSeconds(2.0f);

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        HeartData.HeartMinus();

        MoneyData.SetValue((nTemp[nCurBetValue] * -1).ToString());
        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Use", "PVP", "Betting", nTemp[nCurBetValue]);


        // This count decides the search type for the next match in Battle_Start.
        MonoSingleton<GameDataManager>.inst.nPvpCount++;

        MonoSingleton<GameDataManager>.inst.Go_Scene("PVP", true);
    }

    void onGoUpgrade(GameObject go)
    {
        // In the SHOP scene the upgrade button only closes the popup; elsewhere it switches to the
        // SHOP scene, unless a load is already in progress.
        if(Application.loadedLevelName == "SHOP")
        {
            BackPvpPopupClose();
        }
        else
        {
            if (isSceneChange)
                return;

            isSceneChange = true;

            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
                return;

            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
            MonoSingleton<GameDataManager>.inst.Go_Scene("SHOP");
        }
    }
}
