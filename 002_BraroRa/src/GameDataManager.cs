/*
 * Serves as one scene-spanning hub that holds session state, loads game data at startup and drives
 * scene changes. Start installs the string keys through GetKey, restores sound and heart settings
 * and wires the popup buttons; LoadingStart then loads the stat tables one after another, waits
 * for the intro and consent, and hands off to Go_Scene. Go_Scene picks the target scene,
 * LoadingScene shows the loading prefab and starts the async load, and WaitScene reports progress
 * and finishes the hand-off. The Save_* methods each wrap one slice of locally stored progress in
 * a userdata packet for NetworkManager; when the PvP flag is set, some also send a pvpupdate.
 * Escape presses run the newest entry of BackButtonAction, or a per-scene default when it is
 * empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Prime31;

/* 게임의 전체적인 임시 저장 - 스테이지  / 배경 */
public class GameDataManager : MonoSingleton<GameDataManager>
{
    /// <summary>
    /// Stage override: -1 means none, so GetCurrentStage falls back to the stage stored in
    /// PlayerPrefs; any other value is returned in its place.
    /// </summary>
    public int selectStage = -1;

    /// <summary>
    /// Static hook invoked once at the end of Start, after settings, hearts and items are
    /// initialised.
    /// </summary>
    public static Action LoadingComplete;

    public string clearPrize;
    public GameObject pf_Loading;
    public GameObject go_CashLoading = null;

    public Vector3 test = new Vector3(0, 0, 0);

    /// <summary>
    /// When set in the inspector, Start wipes every PlayerPrefs entry.
    /// </summary>
    public bool isDataRefresh = false;
    bool bStageClear = false;
    bool bThemeChange = false;
    public float nSetPoint;
    public float MaxPoint = 125;
    public bool isIntro = false;

    public int life = 5;
    public int Version = 120;
    public string strAndroidLink , strAppleLink;
    public bool bGdpr = false;
    public string debugString;

    public bool BannerLoad = false;
    public bool bReview = false;

    [HideInInspector]
    public bool bPvp = false;
    [HideInInspector]
    public bool bDragon = false;
    [HideInInspector]
    public int bWeaponUpgrade = 0;
    [HideInInspector]
    public int myScore = 0;
    [HideInInspector]
    public int nTotalUser;
    [HideInInspector]
    public bool DragonNickInput = false;

    public int[] nReviewStage;
    public bool nointerstitial = false;

    [HideInInspector]
    public int nPvpCount = 0;
    public int Ads_Order = 0;
    [HideInInspector]
    public bool isFirstLoad = true;

    /// <summary>
    /// Movement and frame speed multipliers; Start resets both to 1.
    /// </summary>
    public FrameData Fps;

    public int nUpdate = -1;
    public bool bNoticeComplete = true;
    public string AccountID = string.Empty;
    [HideInInspector]
    public string UserNick = string.Empty;
    [HideInInspector]
    public string newUserNick = string.Empty;
    [HideInInspector]
    public string newUserFlag = string.Empty;
    [HideInInspector]
    public string myRank = string.Empty;

    [HideInInspector]
    public Dictionary<int, RankList> cRankInfoList = new Dictionary<int, RankList>();
    [HideInInspector]
    public Dictionary<int, RankList> cDragonRankInfoList = new Dictionary<int, RankList>();

    public int[] nRankReward = new int[] { 500, 300, 100 , 1000};

    [HideInInspector]
    public RewardList cMyRankReward = new RewardList();
    [HideInInspector]
    public RewardList cMyDragonRankReward = new RewardList();

    public int nContinue_Fail = 3;
    [HideInInspector]
    public bool bRankReward = true;
    [HideInInspector]
    public bool bDragonRankReward = true;
    [HideInInspector]
    public int nInterstitial_start = 6;

    [HideInInspector]
    public string strRecord = string.Empty;
    [HideInInspector]
    public int[] nRecord = new int[4];
    public int[] nPvpEnemyUnit = new int[7] {1 , 0 , 0 , 0, 0 , 0 , 0};

    public string sPvpEquipGun = string.Empty;
    public string sPvpEquipSword = string.Empty;
    public int[] nPvpGunLevel = new int[5] { 1, 0, 0, 0, 0 };
    public int[] nPvpSwordLevel = new int[5] { 1, 0, 0, 0, 0 };

    string SceneName = String.Empty;
    /// <summary>
    /// Back-button handlers used as a stack: BackButtonCheck runs only the last entry, so the most
    /// recently opened popup closes first.
    /// </summary>
    public List<Action> BackButtonAction = new List<Action>();

    [HideInInspector]
    public int UnLimitedHeart = 60;
    [HideInInspector]
    public int HeartCoolTime = 20;

    /// <summary>
    /// Scratch arrays filled by InitMoneyCheck; their sizes 9, 7, 5 and 5 match the lengths of
    /// sSkillType, sUnitType, sGunType and sSwordType, which index them.
    /// </summary>
    int[] nSkillLevel = new int[9];
    int[] nUnitLevel = new int[7];
    int[] nGunLevel = new int[5];
    int[] nSwordLevel = new int[5];
    public bool isDragonMode = false;
    public float fDragonTime = 0;

    [HideInInspector]
    public int LocalPush = 1;
    public int PushRewardItem = 1;
    public int PushRewardItemCount = 1;

    /// <summary>
    /// Handle of the scene load started in LoadingScene; WaitScene polls it for progress.
    /// </summary>
    AsyncOperation async = null;     // Unity Engine.ASyncOperation

    #region 체력관련
    /// <summary>
    /// Copied into LoadingManager.isBattleLoading by LoadingScene; set by Go_Scene.
    /// </summary>
    bool _isBattleLoading = false;
    #endregion

    #region 사운드 오디오 클립들 설정
    /// <summary>
    /// Indexed by the SfxAudioClipName values below, so the clip order in this array must follow
    /// the enum order.
    /// </summary>
    public AudioClip[] SfxAudioClip;
    /// <summary>
    /// Enum values start at 0 and count up, each one being the index of its clip in SfxAudioClip
    /// for SfxSoundPlay.
    /// </summary>
    public enum SfxAudioClipName
    {
        CLICK = 0,
        COIN_UP,
        FREEZ,
        LOCK_CLICK,
        PIG_IN,
        POINT_UP,
        SHOP_CLICK,
        AD_POINT_UP,
        AD_REWARD,
        COUNTDOWN,
        FIGHT,
        COOL,
        success,
        success_particle,
        success_gold,
        success_voice,
        fail_bgm,
        fail_voice,
        fail_clip,
        boxShow,
        boxGet,
    };
    #endregion

    /// <summary>
    /// Pair of speed multipliers kept together so both can be set in one assignment.
    /// </summary>
    public struct FrameData
    {
        public float moveSpeed;
        public float frameSpeed;

        public FrameData(float _moveSpeed, float _frameSpeed)
        {
            moveSpeed = _moveSpeed;
            frameSpeed = _frameSpeed;
        }
    }

    /// <summary>
    /// Opaque key strings passed as-is to CharacterStats and SkillDataStats lookups; their order
    /// fixes the order of the values in Units_Encode, Skills_Encode and InitMoneyCheck.
    /// </summary>
    string[] sUnitType = new string[] { "8(?Uuj", ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1", "</.Xo" };
    string[] sSkillType = new string[] { ";/6Qsk6", "*75U", "</+Vr{'", "*:#_~`6.", "!31Gpo) \n", "+;,Fnl-1", "!0+W`y+>", "!>-Lhl1", "+62" };
    /// <summary>
    /// Weapon keys; each is passed through Encryption before use as a PlayerPrefs key or WeaponData
    /// lookup.
    /// </summary>
    string[] sGunType = new string[] { "gun01", "gun02", "gun03", "gun04", "gun05" };
    string[] sSwordType = new string[] { "sw01", "sw02", "sw03", "sw04", "sw05" };

    #region 튜토리얼 변수
    public GameObject BagPopup;
    public GameObject LifePopup;
    public GameObject ADPopup;
    public GameObject ALL_INIT_Popup;
    public GameObject ALL_SHOP_Popup;
    public GameObject EXIT_Popup;
    public GameObject Message_Popup;

    public int Tutorial_State = 0;
    public int Tutorial_State_Backup = 0;
    public int Tutorial_Summon_Type = 0;
    #endregion

    #region 초기화 상품팝업 관련
    public GameObject GoldPackagePopup;
    public GameObject ADRemovePackagePopup;
    public GameObject BagPackagePopup;
    public GameObject BikingPackagePopup;
    public GameObject DirectPackagePopup;
    public GameObject DirectPackagePopupA;
    public GameObject DirectPackagePopupB;
    public GameObject DirectPackagePopupC;
    #endregion

    #region 메시지 팝업 관련
    public UIEventListener btn_Exit_cancel;
    public UIEventListener btn_Exit_Ok;
    public UIEventListener btn_Close_Message1;
    public UIEventListener btn_Close_Message2;
    #endregion

    public GameObject NetworkError;

    int nTotalMoney = 0;
    bool isPushOff = false;

    public int SHOP_TYPE = 0;

    public int moviestate = 0;

    public string RivalFlagName = string.Empty;
    public string RivalNickName = string.Empty;
    public string RivalRecord = string.Empty;
    [HideInInspector]
    public int nMyRankReward = 0;
    [HideInInspector]
    public int nDragonMyRankReward = 0;
    public bool bRevenge = false;
    public int nPVP_Reward = 0;

    /// <summary>
    /// Order matters here: GetKey is started first, and since it never yields before its end it
    /// finishes inside this call, so the string keys are installed before the heart and item
    /// loaders below run.
    /// </summary>
    public void Start()
    {
        StartCoroutine("GetKey");   // the save keys and values are encrypted from the Title scene on
        // Keeps this hub alive across scene loads, which the scene-change coroutines rely on.
        DontDestroyOnLoad(gameObject);
        BGMCheck();             // 백그라운드 음악 설정 체크
        SoundEffectCheck();     // 사운드 이팩트 설정 체크

        // Default speed multipliers, both 1.
        Fps = new FrameData(1f, 1f);
        Application.targetFrameRate = 60;

        HeartData.HeartDataLoad();      // 하트 데이터 로드
        Cross_ItemManager.InitItem();   // 스킬 초기화

        // Keeps the game running when unfocused and stops the screen from dimming during play.
        Application.runInBackground = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Both message close buttons share one handler; the exit buttons either hide the popup or
        // quit.
        btn_Exit_cancel.onClick = EXIT_Popup_Close;
        btn_Exit_Ok.onClick = Exit_Game;
        btn_Close_Message1.onClick = Message_Close;
        btn_Close_Message2.onClick = Message_Close;
        Input.multiTouchEnabled = true;

        TapjoyUnity.Tapjoy.TrackEvent("SCENE", "TITLE", "START");
        if (isDataRefresh)
        {
            PlayerPrefs.DeleteAll();
        }

        // Forces a collection and frees unreferenced assets before signalling that loading is
        // complete.
        GC.Collect();
        Resources.UnloadUnusedAssets();
        if (LoadingComplete != null) LoadingComplete();
    }

    /// <summary>
    /// Resets both volume channels to full whenever the component is enabled; BGMCheck and
    /// SoundEffectCheck later apply the saved mute choices.
    /// </summary>
    void OnEnable()
    {
        VolumeManager.SetVolume(1f, SOUNDTYPE.MUSIC);
        VolumeManager.SetVolume(1f, SOUNDTYPE.SOUND);

        // Subscribed here and removed in OnDisable so the handler never outlives the enabled
        // component.
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
    }

    /// <summary>
    /// Passes the point amount to MoneyData as a string.
    /// </summary>
    void RewardReceived(int _point)
    {
        MoneyData.SetValue(_point.ToString());
    }

    void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    }

    void alertButtonClickedEvent(string button)
    {

    }

    #region 게임이 시작되면 실행되는 부분
    /// <summary>
    /// Startup loader run by GameDataOn. Each table loads in its own loop: the loop yields one
    /// frame, then calls LoadData with a callback that clears isLoading, and repeats until that
    /// callback has run, so the tables load strictly in order: characters, skills, enemies,
    /// respawns, weapons, rewards.
    /// </summary>
    IEnumerator LoadingStart()
    {
        // Re-installs the string keys and waits for GetKey to end before any encrypted data is
        // read.
        yield return StartCoroutine("GetKey");

        #region 캐릭터 데이터 로드
        bool isLoading = true;
        //캐릭터 데이터
        while (isLoading)
        {
            yield return null;
            CharacterStats.LoadData(() =>
            {
                isLoading = false;
            });
        }
        #endregion

        #region 스킬 데이터 로드
        isLoading = true;
        //스킬 데이터 
        while (isLoading)
        {
            yield return null;
            SkillDataStats.LoadData(() => { isLoading = false; });
        }
        #endregion

        #region 몬스터 데이터 로드
        isLoading = true;
        //몬스터 데이터 
        while (isLoading)
        {
            yield return null;
            EnemyStats.LoadData(() => { isLoading = false; });
        }
        #endregion

        #region 리스폰 데이터 로드
        isLoading = true;
        //리스폰 데이터
        while (isLoading)
        {
            yield return null;
            RespawnData.LoadData(() => { isLoading = false; });
        }
        #endregion

        #region 무기 데이터 로드
        isLoading = true;
        //무기 데이터
        while (isLoading)
        {
            yield return null;
            WeaponData.LoadData(() => { isLoading = false; });
        }
        #endregion

        #region 보상 데이터 로드
        isLoading = true;
        //보상 데이터
        while (isLoading)
        {
            yield return null;
            RewardStats.LoadData(() => { isLoading = false; });
        }
        #endregion

        //인트로가 끝나면 다음 페이지로 넘김. (after the intro, only once GDPR consent is given)
        while (isIntro || PlayerPrefs.GetInt("GDPR", 0) == 0)
        {
            yield return null;
        }

        #region 로딩 끝.
        // Only the title scene has a loading bar to stop.
        if (Application.loadedLevelName == "Title")
        {
            MonoSingleton<Cross_TitleManager>.inst.StopLoadingBar();
        }

        // Stage 0 means a first run, which goes straight to battle with battle loading on. Any
        // other stage sets the firstbattle flag and goes to the world map instead.
        if (int.Parse(GetCurrentStage().Descryption()) == 0)
        {
            Go_Scene("_game", true);    // 다음 화면으로 넘어감.
            yield break;
        }
        else
        {
            PlayerPrefs.SetInt("firstbattle",1);
        }

        Go_Scene("WORLD", false);
        #endregion 로딩 끝.
    }
    #endregion 게임이 시작되면 실행되는 부분

    /// <summary>
    /// Reads the comma-separated key list from a Base64 text asset and passes it to StringEncoder,
    /// then decrypts the second asset with Descryption and stores it as the password key. Both
    /// assets are unloaded after use; the body has no yield, so it runs to the end as soon as it is
    /// started.
    /// </summary>
    IEnumerator GetKey()
    {
        TextAsset textasset = Resources.Load("Data/stringKey") as TextAsset;
        string[] sKey = Base64Decode(textasset.text).Split(',');

        StringEncoder.SetKey(sKey);

        TextAsset keyasset = Resources.Load("Data/key") as TextAsset;
        Lion.EncyptUtil.PasswordKey = keyasset.text.Descryption();
        
        Resources.UnloadAsset(textasset);
        Resources.UnloadAsset(keyasset);

        yield break;
    }

    #region 게임 배경 관련 함수

    // 게임화면에 배경을 알림. 
    public string GetCurrentStage()
    {
        // An explicit selectStage wins over the saved progress.
        if (selectStage != -1)
        {
            return selectStage.ToString().Encryption();
        }
        else
        {
            // Both the key and the default are encrypted so they match how stage values are
            // written elsewhere.
            return PlayerPrefs.GetString("stage".Encryption(), "0".Encryption());  //baseStage - 시작 배경은 숫자 
        }
    }

    #region 게임 스테이지 관련 함수
    /// <summary>
    /// Moves saved progress forward one stage and reports it to the server, unless the stage is
    /// already 100, which is the cap. Example: stage "7" is stored as "8" and then sent by
    /// Save_Stage_Info. When selectStage is set, the increment is based on that value rather than
    /// the stored one.
    /// </summary>
    public void ClearCurrentStage()
    {
        if (GetCurrentStage().Descryption() != "100")
        {
            PlayerPrefs.SetString("stage".Encryption(), ((int.Parse(GetCurrentStage().Descryption())) + 1).ToString().Encryption());
            Save_Stage_Info();
        }
    }
    #endregion
    #endregion 게임 배경 관련 함수

    #region 게임 보조 함수
    /// <summary>
    /// Shows the purchase overlay and disables the tk2d UI manager so taps do not reach the UI
    /// behind it; OffCashLoading reverses both steps.
    /// </summary>
    public void OnCashLoading()
    {
        if (tk2dUIManager.Instance != null)
        {
            tk2dUIManager.Instance.enabled = false;
        }
        go_CashLoading.SetActive(true);
    }
    public void OffCashLoading()
    {
        go_CashLoading.SetActive(false);
        if (tk2dUIManager.Instance != null)
        {
            tk2dUIManager.Instance.enabled = true;
        }
    }
    #endregion

    #region Update - 안드로이드 백 버튼, 폰업데이트 처리
    /// <summary>
    /// On Android the back button arrives as Escape, so this routes it through the back-button
    /// stack.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonCheck();
        }
    }

    #endregion

    /// <summary>
    /// Decodes Base64 and reads the bytes as ASCII, so any byte above 0x7F becomes '?' in the
    /// result.
    /// </summary>
    public static string Base64Decode(string src)
    {
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        byte[] binary = Convert.FromBase64String(src);

        return ascii.GetString(binary);
    }

    // Base64 문자열로 인코딩 합니다.
    public static string Base64Encode(string src)
    {
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        byte[] binary = ascii.GetBytes(src);

        return Convert.ToBase64String(binary);
    }

    /// <summary>
    /// Entry point for the startup load; runs LoadingStart by name.
    /// </summary>
    public void GameDataOn()
    {
        StartCoroutine("LoadingStart");
    }

    /// <summary>
    /// Loads only the key and the character table, using the same frame-by-frame wait as
    /// LoadingStart.
    /// </summary>
    IEnumerator GameDataLoadingStart()
    {
        yield return StartCoroutine("GetKey");
        #region 캐릭터 데이터 로드
        bool isLoading = true;

        //캐릭터 데이터
        while (isLoading)
        {
            yield return null;
            CharacterStats.LoadData(() =>
            {
                isLoading = false;
            });
        }
        #endregion
    }

    #region 배경고정 관련 프로퍼티

    // 스테이지 완료 시 불값(배경을 바꿀지 안바꿀지의 기준이 됨)
    public bool StageClear
    {
        get { return bStageClear; }
        set { bStageClear = value; }
    }

    // 배경 변경에 관한 불값(배경 타입을 변경할지를 결정)
    public bool ThemeChange
    {
        get { return bThemeChange; }
        set { bThemeChange = value; }
    }
    #endregion 배경고정 관련 프로퍼티

    /// <summary>
    /// Joins the decrypted levels of the seven units in sUnitType order with commas and no trailing
    /// comma, e.g. "3,0,0,0,0,0,0".
    /// </summary>
    public string Units_Encode()
    {
        string values = string.Empty;
        for (int i = 0; i < 7; i++)
            if (i == 6)
                values += CharacterStats.GetLevel(sUnitType[i]).Descryption();
            else
                values += CharacterStats.GetLevel(sUnitType[i]).Descryption() + ",";

        return values;
    }

    /// <summary>
    /// Sends the unit levels under "units"; when Pvp_Player is set, onSaveUnitComplete follows up
    /// once the save has completed.
    /// </summary>
    public void Save_Units_Info()
    {
        string values = Units_Encode();
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("units", values);
        packet.Add("userdata", RealPacket);

        if (PlayerPrefs.GetInt("Pvp_Player", 0) == 0)
        {
            NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
            MonoSingleton<NetworkManager>.inst.StartProcess(processing);
        }
        else
        {
            NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet, onSaveUnitComplete);
            MonoSingleton<NetworkManager>.inst.StartProcess(processing);
        }
    }

    /// <summary>
    /// Second request for PvP players, so the PvP copy is refreshed with update_type "unit" only
    /// after the unit save has gone through.
    /// </summary>
    void onSaveUnitComplete(NetworkManager.NetworkProcess process)
    {
        Hashtable pvppacket = NetworkManager.CreatePacket(NetworkStringKeys.Game.pvpupdate);
        pvppacket.Add("update_type", "unit");

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", pvppacket);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);

    }

    /// <summary>
    /// Builds "level,level,..." for the five guns. The first gun defaults to "0" and the rest to
    /// "-1" when not stored, so a fresh save encodes as "0,-1,-1,-1,-1".
    /// </summary>
    public string Guns_Encode()
    {
        string values = string.Empty;
        for (int i = 0; i < 5; i++)
            if (i == 4)
                values += PlayerPrefs.GetString(sGunType[i].Encryption(), "-1".Encryption()).Descryption();
            else if (i == 0)
                values += PlayerPrefs.GetString(sGunType[i].Encryption(), "0".Encryption()).Descryption() + ",";
            else
                values += PlayerPrefs.GetString(sGunType[i].Encryption(), "-1".Encryption()).Descryption() + ",";

        return values;
    }

    /// <summary>
    /// Same layout and defaults as Guns_Encode, over the sword keys.
    /// </summary>
    public string Swords_Encode()
    {
        string values = string.Empty;
        for (int i = 0; i < 5; i++)
            if (i == 4)
                values += PlayerPrefs.GetString(sSwordType[i].Encryption(), "-1".Encryption()).Descryption();
            else if (i == 0)
                values += PlayerPrefs.GetString(sSwordType[i].Encryption(), "0".Encryption()).Descryption() + ",";
            else
                values += PlayerPrefs.GetString(sSwordType[i].Encryption(), "-1".Encryption()).Descryption() + ",";

        return values;
    }

    /// <summary>
    /// Marks one free-upgrade flag on the server: index 0 sends freeweapon, 1 sends freeunit, and
    /// any other index sends freezach.
    /// </summary>
    public void Save_Free_Upgrade(int nIndex)
    {
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);

        Hashtable RealPacket = new Hashtable();

        if (nIndex == 0)
            RealPacket.Add("freeweapon", "1");
        else if (nIndex == 1)
            RealPacket.Add("freeunit", "1");
        else
            RealPacket.Add("freezach", "1");

        packet.Add("userdata", RealPacket);
        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    /// <summary>
    /// Sends both weapon strings in one packet; PvP players get the weapon pvpupdate after it
    /// completes.
    /// </summary>
    public void Save_Weapon_Info()
    {
        string values = Guns_Encode();
        string values2 = Swords_Encode();
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);

        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("guns", values);
        RealPacket.Add("swords", values2);

        packet.Add("userdata", RealPacket);
        if (PlayerPrefs.GetInt("Pvp_Player", 0) == 0)
        {
            NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
            MonoSingleton<NetworkManager>.inst.StartProcess(processing);
        }
        else
        {
            NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet, onSaveWeaponComplete);
            MonoSingleton<NetworkManager>.inst.StartProcess(processing);
        }
    }

    void onSaveWeaponComplete(NetworkManager.NetworkProcess process)
    {
        Hashtable pvppacket = NetworkManager.CreatePacket(NetworkStringKeys.Game.pvpupdate);
        pvppacket.Add("update_type", "weapon");

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", pvppacket);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);

    }

    /// <summary>
    /// Joins the nine decrypted skill levels in sSkillType order, comma-separated with no trailing
    /// comma.
    /// </summary>
    public string Skills_Encode()
    {
        string values = string.Empty;
        for (int i = 0; i < 9; i++)
            if (i == 8)
                values += SkillDataStats.GetSkillLevel(sSkillType[i]).Descryption();
            else
                values += SkillDataStats.GetSkillLevel(sSkillType[i]).Descryption() + ",";

        return values;
    }

    public void Save_Skill_Info()
    {
        string value = Skills_Encode();
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("skills", value);
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }


    /// <summary>
    /// MoneyData holds the value as text; it is parsed to an int before sending, so a non-numeric
    /// value throws here.
    /// </summary>
    public void Save_Gold_Info()
    {
        int value = int.Parse(MoneyData.GetValue());

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("gold", value);
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    /// <summary>
    /// Sends the current heart count under the "ruby" key.
    /// </summary>
    public void Save_Heart_Info()
    {
        int value = HeartData.HeartNum();

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("ruby", value);
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    /// <summary>
    /// Sends the configured life cap from ProjectParameters as a string under "max_heart".
    /// </summary>
    public void Save_MaxHeart_Info()
    {
        int value = ProjectParameters.main.lifes_limit;

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("max_heart", value.ToString());
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    /// <summary>
    /// Sends the decrypted current stage as "level"; PvP players then get the wave pvpupdate
    /// through onSaveWaveComplete.
    /// </summary>
    public void Save_Stage_Info()
    {
        int value = int.Parse(GetCurrentStage().Descryption());

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("level", value);
        packet.Add("userdata", RealPacket);

        if (PlayerPrefs.GetInt("Pvp_Player", 0) == 0)
        {
            NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
            MonoSingleton<NetworkManager>.inst.StartProcess(processing);
        }
        else
        {
            NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet, onSaveWaveComplete);
            MonoSingleton<NetworkManager>.inst.StartProcess(processing);
        }
    }

    void onSaveWaveComplete(NetworkManager.NetworkProcess process)
    {
        Hashtable pvppacket = NetworkManager.CreatePacket(NetworkStringKeys.Game.pvpupdate);
        pvppacket.Add("update_type", "wave");

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", pvppacket);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);

    }

    /// <summary>
    /// Sends the parsed LifeData value under the "star" key.
    /// </summary>
    public void Save_Life_Info()
    {
        int value = int.Parse(LifeData.GetValue());

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("star", value);
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    /// <summary>
    /// Sends the daily-bonus counter and the last bonus date string exactly as stored in
    /// PlayerPrefs.
    /// </summary>
    public void Save_Daily_Info()
    {
        int _dayCount = PlayerPrefs.GetInt("DayCount", 0);
        string _dayCheck = PlayerPrefs.GetString("DailyTime", "2018-01-01");
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("bonuscount", _dayCount.ToString());
        RealPacket.Add("DailyTime", _dayCheck);
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    public void Save_NoAd_Info()
    {
        int _noad = PlayerPrefs.GetInt("noad", 0);
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("noad", _noad.ToString());
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);

    }

    /// <summary>
    /// Joins the plain int counts stored under ItemType0 to ItemType8, missing ones as 0, e.g.
    /// "0,2,0,0,0,0,0,0,1".
    /// </summary>
    public string Skill_Item_Encode()
    {
        string values = string.Empty;
        for (int i = 0; i < 9; i++)
            if (i == 8)
                values += PlayerPrefs.GetInt("ItemType" + i, 0);
            else
                values += PlayerPrefs.GetInt("ItemType" + i, 0) + ",";

        return values;
    }

    public void Save_Skill_Item_Info()
    {
        string value = Skill_Item_Encode();
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("skill_Item", value);
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    /// <summary>
    /// Sends the skills equipped in the left and right slots as returned by CharacterItem.
    /// </summary>
    public void Save_Skill_Use_Info()
    {
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("equipleft", CharacterItem.GetSkillLeft());
        RealPacket.Add("equipright", CharacterItem.GetSkillRight());
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    public void Save_Weapon_Use_Info()
    {
        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Common.userdata);
        Hashtable RealPacket = new Hashtable();
        RealPacket.Add("use_gun", CharacterItem.GetGunData());
        RealPacket.Add("use_sword", CharacterItem.GetSwordData());
        packet.Add("userdata", RealPacket);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);
    }

    /// <summary>
    /// Runs alongside LoadingScene and drives the loading bar from async.progress each frame, e.g.
    /// 0.45 shows as 45%. From 0.9 on, the bar and labels are forced to full and 100%. After the
    /// load ends it waits one second, then battle scenes start the game, PVP waits one more second,
    /// and other scenes wait two seconds, turn music on and hide the loading screen if it is
    /// showing.
    /// </summary>
    IEnumerator WaitScene()
    {
        // 로딩이 끝났을경우 다음 씬으로 넘어간다.
        while (!async.isDone)
        {
            // 로딩바 처리
            MonoSingleton<LoadingManager>.inst.pb_loading.value = async.progress;
            MonoSingleton<LoadingManager>.inst.Label_loadingPercent.text = Mathf.RoundToInt(async.progress * 100) + "%";
            MonoSingleton<LoadingManager>.inst.Label_loadingPercentB.text = Mathf.RoundToInt(async.progress * 100) + "%";

            if (async.progress >= 0.9f)
            {
                MonoSingleton<LoadingManager>.inst.pb_loading.value = 1f;
                MonoSingleton<LoadingManager>.inst.Label_loadingPercent.text = "100%";
                MonoSingleton<LoadingManager>.inst.Label_loadingPercentB.text = "100%";
            }

            yield return null;
        }
        yield return new WaitForSeconds(1f);

        if (SceneName == "_game" || SceneName == "DRAGON")
        {
            MonoSingleton<SceneLoadManager>.inst.gameStart();
        }
        else if (SceneName == "PVP")
        {
            yield return new WaitForSeconds(1f);
        }
        else
        {
            yield return new WaitForSeconds(2f);

            MonoSingleton<BgmManager>.inst.OnBGM();

            if (pf_Loading.activeSelf)
            {
                MonoSingleton<LoadingManager>.inst.LoadingOff();
            }
        }
    }

    /// <summary>
    /// Cancels a pending LoadingScene; since it was started by name, only StopCoroutine with the
    /// same name can stop it. The world map's scene-change flag is reset first so that screen
    /// accepts input again.
    /// </summary>
    public void StopGameScene()
    {
        #region 월드맵 씬 변경 대기 초기화
        if(Application.loadedLevelName == "WORLD")
        {
            MonoSingleton<Cross_WorldMapManager>.inst.isSceneChange = false;
        }
        #endregion

        StopCoroutine("LoadingScene");
    }

    /// <summary>
    /// Before loading a battle scene it sets isDragonMode from the target name, shows the ad popup
    /// past stage 0, and waits until the popup has been closed. It then turns on the loading
    /// prefab, waits for LoadingManager.isLoading before starting the async load, and hands
    /// progress display to WaitScene.
    /// </summary>
    IEnumerator LoadingScene()
    {
        if(SceneName == "_game" || SceneName == "DRAGON")
        {
            if (SceneName == "_game")
            {
                MonoSingleton<GameDataManager>.inst.isDragonMode = false;
            }
            else
            {
                MonoSingleton<GameDataManager>.inst.isDragonMode = true;
            }
            // The ad popup is skipped at stage 0, the first battle.
            if (int.Parse(GetCurrentStage().Descryption()) > 0)
                ADPopup.gameObject.SetActive(true);

            while (MonoSingleton<GameDataManager>.inst.ADPopup.activeSelf)
            {
                yield return new WaitForEndOfFrame();
            }
            MonoSingleton<GameDataManager>.inst.pf_Loading.GetComponent<LoadingManager>().isBattleLoading = _isBattleLoading;
            MonoSingleton<GameDataManager>.inst.pf_Loading.SetActive(true);
            MonoSingleton<GameDataManager>.inst.pf_Loading.GetComponent<LoadingManager>().Init();
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.pf_Loading.GetComponent<LoadingManager>().isBattleLoading = _isBattleLoading;
            MonoSingleton<GameDataManager>.inst.pf_Loading.SetActive(true);
            MonoSingleton<GameDataManager>.inst.pf_Loading.GetComponent<LoadingManager>().Init();
        }

        // Waiting for the loading screen to report ready means the async load never starts under a
        // half-shown overlay.
        while (!MonoSingleton<LoadingManager>.inst.isLoading)
        {
            yield return new WaitForEndOfFrame();
        }
        async = Application.LoadLevelAsync(SceneName);        // 비동기식 씬로딩 시작.
        StartCoroutine("WaitScene");
        yield return async;
    }

    // 다음으로 넘어가는 씬의 이름을 알려주고, 다음으로 넘어가는 씬를 찾게 함.
    public void Go_Scene(string sSceneName, bool isBattleLoading = false)
    {
        Debug.Log("int.Parse(GetCurrentStage().Descryption() " + int.Parse(GetCurrentStage().Descryption()));
        if (sSceneName == "_game" && int.Parse(GetCurrentStage().Descryption()) == 100)
        {
            SceneName = "ENDING";
            _isBattleLoading = false;
        }
        else
        {
            SceneName = sSceneName;
            _isBattleLoading = isBattleLoading;
        }
        StartCoroutine("LoadingScene");
    }

    #region EXIT POPUP 관련
    /// <summary>
    /// Shows a banner first when the admob4 preference is 1, and registers its close on the
    /// back-button stack so a second back press closes the popup.
    /// </summary>
    public void EXIT_Popup_Show()
    {
        if (PlayerPrefs.GetInt("admob4", 0) == 1)
        {
            MonoSingleton<AdmobManager>.inst.AdmobOn();
        }
        BackButtonEventAdd(Back_EXIT_Popup_Close);
        EXIT_Popup.SetActive(true);
        EXIT_Popup.transform.Find("BLACK").transform.localScale = GetScale();
        EXIT_Popup.transform.Find("BLACK").gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        EXIT_Popup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// Button handler; mirrors Back_EXIT_Popup_Close, and both remove the same back-button entry.
    /// </summary>
    public void EXIT_Popup_Close(GameObject go)
    {
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        BackButtonEventRemove(Back_EXIT_Popup_Close);
        SfxSoundPlay(SfxAudioClipName.CLICK);
        EXIT_Popup.SetActive(false);
    }

    public void Back_EXIT_Popup_Close()
    {
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        BackButtonEventRemove(Back_EXIT_Popup_Close);
        SfxSoundPlay(SfxAudioClipName.CLICK);
        EXIT_Popup.SetActive(false);
    }

    public void Exit_Game(GameObject go)
    {
        SfxSoundPlay(SfxAudioClipName.CLICK);
        Application.Quit();
    }
    #endregion

    #region 백그라운드, 사운드 이펙트 처리
    /// <summary>
    /// Reads the saved effect-sound choice (0 on, 1 muted), applies it to VolumeManager and returns
    /// true when muted.
    /// </summary>
    public bool SoundEffectCheck()
    {
        int value = PlayerPrefs.GetInt("EffectSound", 0);
        if (value == 0)
        {
            VolumeManager.volume_SOUND = 1f;
            return false;
        }
        else
        {
            VolumeManager.volume_SOUND = 0f;
            return true;
        }
    }

    /// <summary>
    /// Toggles effect sound using the muted state from SoundEffectCheck, updates the button sprite
    /// and saves the choice at once.
    /// </summary>
    public void ChangeSFX(UISprite _sprite)
    {
        if (!SoundEffectCheck())
        {
            PlayerPrefs.SetInt("EffectSound", 1);
            _sprite.spriteName = "menu_box_sound_n";
            VolumeManager.volume_SOUND = 0f;
        }
        else
        {
            PlayerPrefs.SetInt("EffectSound", 0);
            _sprite.spriteName = "menu_box_sound";
            VolumeManager.volume_SOUND = 1f;
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Toggles music in the same way, also stopping or restarting the BGM player.
    /// </summary>
    public void ChangeBGM(UISprite _sprite)
    {
        if (!BGMCheck())
        {
            PlayerPrefs.SetInt("BGMSound", 1);
            _sprite.spriteName = "menu_box_music_n";
            VolumeManager.volume_MUSIC = 0f;
            MonoSingleton<BgmManager>.inst.OffBGM(false);
        }
        else
        {
            PlayerPrefs.SetInt("BGMSound", 0);
            _sprite.spriteName = "menu_box_music";
            VolumeManager.volume_MUSIC = 1f;
            MonoSingleton<BgmManager>.inst.OnBGM();
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads the saved music choice (0 on, 1 muted), applies it and returns true when muted.
    /// </summary>
    public bool BGMCheck()
    {
        int value = PlayerPrefs.GetInt("BGMSound", 0);
        if (value == 0)
        {
            VolumeManager.volume_MUSIC = 1f;
            return false;
        }
        else
        {
            VolumeManager.volume_MUSIC = 0f;
            return true;
        }
    }

    /// <summary>
    /// Plays the clip whose index is the enum value, at the current effect volume, so a muted
    /// setting plays it at 0.
    /// </summary>
    public void SfxSoundPlay(SfxAudioClipName sfxAudio)
    {
        GetComponent<AudioSource>().PlayOneShot(SfxAudioClip[(int)sfxAudio], VolumeManager.volume_SOUND);
    }
    #endregion

    #region 안드로이드 백 버튼 처리

    /// <summary>
    /// Delegate equality prevents a handler from being stacked twice; for an overloaded name such
    /// as Message_Close, conversion to Action picks the parameterless overload.
    /// </summary>
    public void BackButtonEventAdd(Action action)
    {
        if (!BackButtonAction.Contains(action))
        {
            BackButtonAction.Add(action);
        }
    }
    /// <summary>
    /// Removing an entry that is not present leaves the list unchanged.
    /// </summary>
    public void BackButtonEventRemove(Action action)
    {
        BackButtonAction.Remove(action);
        if (BackButtonAction.Count == 0)
        {
            BackButtonAction.Clear();
        }
    }
    /// <summary>
    /// Ignored while the loading prefab is active. Otherwise the newest stacked handler runs, and
    /// it is expected to remove itself. With an empty stack, the scene name decides: battle, dragon
    /// and PvP scenes open their back popup; the world map closes the PvP talk panel, does nothing
    /// while the upgrade popup is open, or shows the exit popup; the shop returns to the world map
    /// unless a weapon upgrade is pending.
    /// </summary>
    public void BackButtonCheck()
    {
        if (pf_Loading.activeSelf)
        {
            return;
        }
        Debug.Log(" BackButtonAction.Count : " + BackButtonAction.Count);
        if (BackButtonAction.Count > 0)
        {
            Debug.Log(BackButtonAction[BackButtonAction.Count - 1].ToString());
            BackButtonAction[BackButtonAction.Count - 1]();
        }
        else
        {
            BackButtonAction.Clear();
            if (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
            {
                MonoSingleton<_GameUIManager>.inst.onBackPopup();
            }
            else if (Application.loadedLevelName == "PVP")
            {
                MonoSingleton<_GameUIManager>.inst.onBackPopup();
            }
            else if (Application.loadedLevelName == "WORLD")
            {
                if (MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Talk.activeSelf)
                {
                    MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Talk.SetActive(false);
                    return;
                }
                if (MonoSingleton<Cross_WorldMapManager>.inst.Upgrade_Popup.activeSelf)
                {
                    return;
                }
                EXIT_Popup_Show();
            }
            else if (Application.loadedLevelName == "SHOP")
            {
                if (MonoSingleton<GameDataManager>.inst.bWeaponUpgrade != 0)
                {
                    return;
                }
                MonoSingleton<TopUIManager>.inst.OnBackWORLD();
            }
        }
    }
    #endregion

    #region 팝업 관련

    /// <summary>
    /// Activates the shared shop popup and opens it on the requested tab.
    /// </summary>
    public void ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType shopType)
    {
        ALL_SHOP_Popup.SetActive(true);
        ALL_SHOP_Popup.GetComponent<Cross_AllShopManager>().ShowPopup(shopType);
    }

    #region 상품 팝업 관련 함수들
    /// <summary>
    /// Shows the gold package offer only if PackageA has not been bought and the current UTC time
    /// is past the stored daily0 time. The stored string is parsed with Convert.ToDateTime, which
    /// follows the current culture.
    /// </summary>
    public void GoldPackageOn()
    {
        if (PlayerPrefs.GetInt("PackageA", 0) == 0)
        {
            DateTime dr0Time = Convert.ToDateTime(PlayerPrefs.GetString("daily0", "2018-01-01"));
            DateTime nowTime = DateTime.UtcNow;
            if (nowTime > dr0Time)
            {
                GoldPackagePopup.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Same pattern as GoldPackageOn, gated by PackageB and daily1.
    /// </summary>
    public void ADRemovePackageOn()
    {
        if (PlayerPrefs.GetInt("PackageB", 0) == 0)
        {
            DateTime dr1Time = Convert.ToDateTime(PlayerPrefs.GetString("daily1", "2018-01-01"));
            DateTime nowTime = DateTime.UtcNow;
            if (nowTime > dr1Time)
            {
                ADRemovePackagePopup.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// No purchase flag here: only the dailySkillPopup time gates the popup, and its inner Box
    /// panel is shown with it.
    /// </summary>
    public void AllInitPopupOn()
    {
        DateTime dr0Time = Convert.ToDateTime(PlayerPrefs.GetString("dailySkillPopup", "2018-01-01"));
        DateTime nowTime = DateTime.UtcNow;

        if (nowTime > dr0Time)
        {
            ALL_INIT_Popup.SetActive(true);
            ALL_INIT_Popup.transform.Find("newPanel/Box").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Gated by PackageC and the daily2 time.
    /// </summary>
    public void BagPackageOn()
    {
        if (PlayerPrefs.GetInt("PackageC", 0) == 0)
        {
            DateTime dr2Time = Convert.ToDateTime(PlayerPrefs.GetString("daily2", "2018-01-01"));
            DateTime nowTime = DateTime.UtcNow;
            if (nowTime > dr2Time)
            {
                BagPackagePopup.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Gated by PackageD and the daily3 time.
    /// </summary>
    public void BikingPackageOn()
    {
        if (PlayerPrefs.GetInt("PackageD", 0) == 0)
        {
            DateTime dr3Time = Convert.ToDateTime(PlayerPrefs.GetString("daily3", "2018-01-01"));
            DateTime nowTime = DateTime.UtcNow;
            if (nowTime > dr3Time)
            {
                BikingPackagePopup.SetActive(true);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Direct package offers have no purchase flag; each is gated only by its own daily4 to daily7
    /// time.
    /// </summary>
    public void DirectPackageOn()
    {
        DateTime dr4Time = Convert.ToDateTime(PlayerPrefs.GetString("daily4", "2018-01-01"));
        DateTime nowTime = DateTime.UtcNow;
        if (nowTime > dr4Time)
        {
            DirectPackagePopup.SetActive(true);
        }
        else
        {
            return;
        }
    }

    public void DirectPackageAOn()
    {
        DateTime dr5Time = Convert.ToDateTime(PlayerPrefs.GetString("daily5", "2018-01-01"));
        DateTime nowTime = DateTime.UtcNow;
        if (nowTime > dr5Time)
        {
            DirectPackagePopupA.SetActive(true);
        }
        else
        {
            return;
        }
    }

    public void DirectPackageBOn()
    {
        DateTime dr6Time = Convert.ToDateTime(PlayerPrefs.GetString("daily6", "2018-01-01"));
        DateTime nowTime = DateTime.UtcNow;
        if (nowTime > dr6Time)
        {
            DirectPackagePopupB.SetActive(true);
        }
        else
        {
            return;
        }
    }

    public void DirectPackageCOn()
    {
        DateTime dr7Time = Convert.ToDateTime(PlayerPrefs.GetString("daily7", "2018-01-01"));
        DateTime nowTime = DateTime.UtcNow;
        if (nowTime > dr7Time)
        {
            DirectPackagePopupC.SetActive(true);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Grants the gold pack contents, marks PackageA bought so GoldPackageOn stops offering it,
    /// stores the tier in nBuyGoldPack and logs the purchase.
    /// </summary>
    public void GetGoldPackage()
    {
        MoneyData.SetValue("70000");
        HeartData.GetHeartUP(5);
        PlayerPrefs.SetInt("PackageA", 1);
        PlayerPrefs.SetInt("nBuyGoldPack", 1);
        PlayerPrefs.Save();
        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Get", "Buy", "GoldPackage", 70000);
    }

    /// <summary>
    /// Besides the rewards, sets noad to 1 and sends it to the server through Save_NoAd_Info.
    /// </summary>
    public void GetAdRemovePackage()
    {
        MoneyData.SetValue("100000");
        HeartData.GetHeartUP(20);
        PlayerPrefs.SetInt("PackageB", 1);
        PlayerPrefs.SetInt("nBuyGoldPack", 2);

        PlayerPrefs.SetInt("noad", 1);
        PlayerPrefs.Save();
        Save_NoAd_Info();
        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Get", "Buy", "AdRemove", 100000);
    }

    /// <summary>
    /// Raises the heart cap through BuyBagMaxLife rather than adding hearts.
    /// </summary>
    public void GetBagPackage()
    {
        MoneyData.SetValue("300000");
        HeartData.BuyBagMaxLife(10);
        PlayerPrefs.SetInt("PackageC", 1);
        PlayerPrefs.SetInt("nBuyGoldPack", 3);
        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Get", "Buy", "BagPackage", 300000);
        PlayerPrefs.Save();
    }

    public void GetBikingPackage()
    {
        MoneyData.SetValue("1000000");
        HeartData.BuyBagMaxLife(40);
        PlayerPrefs.SetInt("PackageD", 1);
        PlayerPrefs.SetInt("nBuyGoldPack", 4);
        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Get", "Buy", "Biking", 1000000);
        PlayerPrefs.Save();
    }

    public void GetGold_1()
    {

    }

    public void GetGold_2()
    {

    }

    public void GetGold_3()
    {

    }

    public void GetGold_4()
    {

    }

    #region 유료화 포인트 체크, 자동 초기화 상품
    /// <summary>
    /// Totals what the player has spent on upgrades and returns true at 10000 or more. Each stored
    /// level plus one is the number of purchased tiers, e.g. a gun at level 2 counts tiers 0, 1 and
    /// 2, while the default -1 counts none. The free starting tiers (tier 0 of the first three
    /// skills, the first gun and the first sword) are skipped.
    /// </summary>
    public bool InitMoneyCheck()
    {
        nTotalMoney = 0;
        for (int i = 0; i < sSkillType.Length; i++)
        {
            nSkillLevel[i] = int.Parse(SkillDataStats.GetSkillLevel(sSkillType[i]).Descryption()) + 1;
        }

        // Starts at index 1, so nUnitLevel[0] keeps whatever value it already had.
        for (int i = 1; i < sUnitType.Length; i++)
        {
            nUnitLevel[i] = int.Parse(CharacterStats.GetLevel(sUnitType[i]).Descryption()) + 1;
        }

        for (int i = 0; i < sGunType.Length; i++)
        {
            nGunLevel[i] = int.Parse(PlayerPrefs.GetString(sGunType[i].Encryption(), "-1".Encryption()).Descryption()) + 1;
        }

        for (int i = 0; i < sSwordType.Length; i++)
        {
            nSwordLevel[i] = int.Parse(PlayerPrefs.GetString(sSwordType[i].Encryption(), "-1".Encryption()).Descryption()) + 1;
        }

        for (int i = 0; i < sUnitType.Length; i++)
        {
            for (int j = 0; j < nUnitLevel[i]; j++)
            {
                nTotalMoney += int.Parse(CharacterStats.GetCharacterData(sUnitType[i], j).dataPrice.Descryption());
            }
        }

        for (int i = 0; i < sSkillType.Length; i++)
        {
            for (int j = 0; j < nSkillLevel[i]; j++)
            {
                // Tier 0 of the first three skills costs nothing and is left out of the total.
                if ((i == 0 || i == 1 || i == 2) && j == 0) continue;
                nTotalMoney += int.Parse(SkillDataStats.GetSkillData(sSkillType[i], j).price.Descryption());
            }
        }

        for (int i = 0; i < sGunType.Length; i++)
        {
            for (int j = 0; j < nGunLevel[i]; j++)
            {
                if (i == 0 && j == 0) continue;
                nTotalMoney += int.Parse(WeaponData.GetWeaponData(sGunType[i].Encryption(), j).price.Descryption());
            }
        }

        for (int i = 0; i < sSwordType.Length; i++)
        {
            for (int j = 0; j < nSwordLevel[i]; j++)
            {
                if (i == 0 && j == 0) continue;
                nTotalMoney += int.Parse(WeaponData.GetWeaponData(sSwordType[i].Encryption(), j).price.Descryption());
            }
        }

        Debug.Log("nTotalMoney ? : " + nTotalMoney);
        if (nTotalMoney >= 10000)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region 와이드 해상도 사이즈 구하기
    /// <summary>
    /// Scale applied to the exit popup's dark backdrop; currently always 1 by 1.
    /// </summary>
    public Vector2 GetScale()
    {
        return new Vector2(1.0f, 1.0f);
    }
    #endregion
    #endregion

    #region 메시지 팝업 관련
    /// <summary>
    /// Puts the text into the popup's Message label and stacks Message_Close so the back button
    /// dismisses it.
    /// </summary>
    public void MessageOpen(string message)
    {
        BackButtonEventAdd(Message_Close);
        Message_Popup.SetActive(true);
        Message_Popup.transform.Find("newPanel").gameObject.transform.Find("Message").GetComponent<UILabel>().text = message;
    }

    /// <summary>
    /// Button-click overload; same steps as the parameterless one used by the back-button stack.
    /// </summary>
    void Message_Close(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(SfxAudioClipName.CLICK);

        BackButtonEventRemove(Message_Close);
        Message_Popup.SetActive(false);
    }

    void Message_Close()
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(SfxAudioClipName.CLICK);

        BackButtonEventRemove(Message_Close);
        Message_Popup.SetActive(false);
    }
    #endregion
    #endregion

    #region PVP 관련 함수
    /// <summary>
    /// Sends a pvpenter request with no extra fields and no completion handler.
    /// </summary>
    public void PvpPlayerReg()
    {

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Game.pvpenter);

        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet);
        MonoSingleton<NetworkManager>.inst.StartProcess(processing);

    }
    #endregion

    #region PUSH 관련 함수들
    /// <summary>
    /// Removes every scheduled local notification.
    /// </summary>
    public void CancelAllNotification()
    {
        NotificationManager.CancelAll();
    }


    public bool isPUSHCheck
    {
        get
        {
            return isPushOff;
        }
        set
        {
            isPushOff = value;
        }
    }

    /// <summary>
    /// Toggles notifications: turning them off cancels all pending ones, turning them on
    /// reschedules them. The result is stored as PushCheck (1 means off).
    /// </summary>
    public void PushSetting()
    {
        if (!isPushOff)
        {
            isPushOff = true;
            CancelAllNotification();
        }
        else
        {
            isPushOff = false;
            LocalPushSetting();
        }
        PlayerPrefs.SetInt("PushCheck", (isPushOff == false) ? 0 : 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Does nothing when push is off or LocalPush is 0. Otherwise schedules the daily bonus at the
    /// next UTC midnight, two rank reminders at 01:00 and 13:00 UTC, and a full-hearts alert when
    /// HeartData.maxTime is positive. Example at 14:30 UTC: midnight is 34200 s away; 01:00 gives
    /// -48600 s, wrapped to 37800 s; 13:00 gives -5400 s, wrapped to 81000 s.
    /// </summary>
    public void LocalPushSetting()
    {
        if (isPushOff)
            return;

        if (LocalPush == 0)
            return;

        var resultTime = (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
        Debug.Log("PUSH DailyTime : " + resultTime);
        // 오전 1시
        DateTime _time1 = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 1, 0, 0);

        // 오후 1시
        DateTime _time13 = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 13, 0, 0);

        double _time3Dump = (_time1 - DateTime.UtcNow).TotalSeconds;
        
        // A time already past today is moved to tomorrow by adding one day of seconds.
        if (_time3Dump < 0)
        {
            _time3Dump = 86400 + _time3Dump;
        }
        
        double _time13Dump = (_time13 - DateTime.UtcNow).TotalSeconds;
        if (_time13Dump < 0) 
            _time13Dump = 86400 + _time13Dump;

        // 일일 보너스 시간
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(resultTime), Localization.Get("APPNAME", true), Localization.Get("PUSH_DAILY", true), Color.red, NotificationIcon.Heart);
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(_time3Dump), Localization.Get("APPNAME", true), Localization.Get("PUSH_RANK", true), Color.red, NotificationIcon.Heart);
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(_time13Dump), Localization.Get("APPNAME", true), Localization.Get("PUSH_RANK", true), Color.red, NotificationIcon.Heart);

        if (HeartData.maxTime() > 0)
        {
            NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(HeartData.maxTime()), Localization.Get("APPNAME", true), Localization.Get("PUSH_HEARTFULL", true), Color.red, NotificationIcon.Heart);
        }
    }
    #endregion

    /// <summary>
    /// Requests the dragon-mode ranking for today's rank day code and starts a five-second timeout
    /// that shows the network error unless onDragonRankResult stops it first.
    /// </summary>
    public void onDragonRankShow()
    {
        SfxSoundPlay(SfxAudioClipName.CLICK);

        Hashtable packet = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachdragonrankresult);
        packet.Add("GameType", 1);
        packet.Add("DayCode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow));
        NetworkManager.NetworkProcess processing = new NetworkManager.NetworkProcess("galsafen", packet, onDragonRankResult);

        MonoSingleton<NetworkManager>.inst.StartProcess(processing);

        StartCoroutine("WaitNetwork");
    }
    /// <summary>
    /// Stops the timeout, stores the player's rank and score, then rebuilds cDragonRankInfoList
    /// keyed by rank. Ranks must be unique, since Dictionary.Add throws on a repeated key. Whether
    /// or not a list came back, the rank panel of the current scene (DRAGON or SHOP) is shown.
    /// </summary>
    private void onDragonRankResult(NetworkManager.NetworkProcess process)
    {
        StopCoroutine("WaitNetwork");
        myRank = process._responseJson["myranking"].ToString();
        myScore = int.Parse(process._responseJson["myscore"].ToString());
        ArrayList tmpRankInfo = process._responseJson["rankingtop"] as ArrayList;
        cDragonRankInfoList.Clear();
        if (tmpRankInfo == null)
        {
            if (Application.loadedLevelName == "DRAGON")
            {
                MonoSingleton<GameInterface>.inst.go_DragonRank.SetActive(true);
            }
            else if (Application.loadedLevelName == "SHOP")
            {
                MonoSingleton<SHOP_MainPopupManager>.inst.goDragonRank.SetActive(true);
            }
        }
        else
        {
            foreach (Hashtable value in tmpRankInfo)
            {
                RankList Info = new RankList();
                Info.Name = value["nick"].ToString();
                Info.Flag = value["flag"].ToString();
                Info.Rank = int.Parse(value["ranking"].ToString());
                Info.Score = int.Parse(value["score"].ToString());

                cDragonRankInfoList.Add(Info.Rank, Info);
            }
            if (Application.loadedLevelName == "DRAGON")
            {
                MonoSingleton<GameInterface>.inst.go_DragonRank.SetActive(true);
            }
            else if (Application.loadedLevelName == "SHOP")
            {
                MonoSingleton<SHOP_MainPopupManager>.inst.goDragonRank.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Timeout for onDragonRankShow; stopping it by name is what cancels the error popup.
    /// </summary>
    IEnumerator WaitNetwork()
    {
        
        yield return new WaitForSeconds(5f);
        MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
    }

    /// <summary>
    /// Local notifications are scheduled only while the app is in the background and cleared as
    /// soon as it resumes, so none fire during play.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            LocalPushSetting();
        }
        else
        {
            CancelAllNotification();
        }
    }
}
