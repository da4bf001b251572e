/*
 * Drives a two-spin PVP match screen: after a countdown the player spins two rows of six slot
 * reels, one row per side, and each reel picks a unit number that is revealed and spawned from an
 * object pool. After the second spin is revealed, DrawCheck polls once a second until the player's
 * or the enemy's unit list is empty or a 100-step counter runs out. It then plays the lose, win or
 * draw sequence. Every ending, and giving up, goes through csResult, which updates the stored
 * match record, saves it to PlayerPrefs and sends a rank packet. Shared fields such as
 * nSpineCount, isSpin, MyUnitCount and gameState link the coroutines. isSceneChange makes the
 * scene-leaving handlers act only once.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using TapjoyUnity;

public class PVP_GameInterface : MonoSingleton<PVP_GameInterface>
{
	public   GameObject managerUI;

	public   PVP_GAMESTATE gameState;

	public AudioClip[] clip_Start;
	public Camera mainCam;
	public Camera NGUI_CAMERA;
    /// <summary>
    /// Created in Awake when not assigned in the inspector. The same source plays the looping music
    /// in PVP_BGMPLAY and the random start clip in GameStart. OnEnable registers it with
    /// VolumeManager and OnDisable unregisters it.
    /// </summary>
    AudioSource source_Effect = null;
	/// <summary>
	/// Read only by Complete, which starts GameStart once both load flags are true.
	/// </summary>
	bool isEnemyLoad;
	bool isPlayerLoad;
    
	public GameObject[] pf_MyUnit;
	/// <summary>
	/// Built in Start with one recycler per prefab. It is indexed by unit number 0–5, the same
	/// index that picks the reel sprite from UnitName, so entry i must be the unit drawn as
	/// UnitName[i].
	/// </summary>
	ObjectRecycler[] rc_MyUnit;
	public GameObject[] pf_EnemyUnit;
	ObjectRecycler[] rc_EnemyUnit;
	public UILabel Label_NickName;
	public UILabel Label_RivalName;
	public UISprite MyFlag;
	public UISprite RivalFlag;
	public GameObject go_DrawCount;
	public UILabel Label_DrawCount;
	public GameObject go_Coin;
	public UILabel Label_WinCoin;
	public ObjectRecycler rc_WinCoin;
	public GameObject go_Original;
	public GameObject go_NOAD;
	/// <summary>
	/// Raised once per revealed reel in UnitEVENT. Two spins of six reels bring it to 12, the value
	/// DrawCheck waits for before it judges a win or a loss.
	/// </summary>
	int MyUnitCount = 0;
	int EnemyUnitCount = 0;
	public GameObject go_CountDown;
	public SkeletonAnimation sa_CountDown;
	public UIEventListener Btn_Spin;
	public TweenPosition[] tp_MyUnit;
	public TweenPosition[] tp_EnemyUnit;
	public Transform[] tMyUnitSelect;
	public Transform[] tEnemyUnitSelect;

	public float fStartPosMyUnit = -36f;
	public float fEndPosMyUnit = 36f;
	public float fStartPosEnemyUnit = 36f;
	public float fEndPosEnemyUnit = -36f;

	/// <summary>
	/// Ticks left before a draw. DrawCheck lowers it by one each second, so with no winner the draw
	/// sequence begins about 100 s after DrawCheck starts.
	/// </summary>
	int DrawCount = 100;
	/// <summary>
	/// One handle per flying coin in the win sequence, which launches exactly ten.
	/// </summary>
	Coroutine[] co_Coin = new Coroutine[10];

	/// <summary>
	/// Sprite base names indexed by unit number 0–5. The blurred reel images use the same name plus
	/// "_blur", and UnitEVENT maps the same index to CHARACTER_1 through CHARACTER_6.
	/// </summary>
	string[] UnitName = new string[] { "pvp_zach", "pvp_oppa", "pvp_lagna", "pvp_fred", "pvp_cupid", "pvp_zlatan"};

	/// <summary>
	/// Unit number chosen for each reel on the current spin. SlotMyUnitSetting writes it and
	/// UnitEVENT reads it when that reel stops.
	/// </summary>
	int[] nMyUnitNum = new int[6];
	int[] nEnemyUnitNum = new int[6];

	/// <summary>
	/// Set when a spin starts and cleared by UnitEVENT after all six reels are revealed, if spins
	/// remain. SpinEvent ignores presses while it is set.
	/// </summary>
	bool isSpin = false;
	public GameObject SpinLight;
	/// <summary>
	/// Filled in Awake from stored character levels. LvTextChange uses it to flicker level numbers
	/// while the reels spin.
	/// </summary>
	public int[] MyUnitLevel = new int[6];
    /// <summary>
    /// 승리 UI 관련!!!
    /// </summary>
    /// 
	public GameObject goWIN;
    public UILabel WinMoney;
	public UIEventListener Btn_WinBack;
	public UIEventListener Btn_NewBattle;
    /// <summary>
    /// 패배 UI 관련!!!
    /// </summary>
    /// 
	public GameObject goFAIL;
	public UIEventListener Btn_Replay;
	public UIEventListener Btn_FailBack;
    public UIEventListener Btn_FailPlay;
    /// <summary>
    /// 무승부 UI 관련!!!
    /// </summary>
    /// 
	public GameObject goDRAW;
	public UIEventListener Btn_DrawBack;
	public UIEventListener Btn_DrawReplay;
    public UIEventListener Btn_DrawPlay;

	public GameObject goPVP;
	public GameObject goRank;
    public GameObject goReward;
    public GameObject goNick;


	public GameObject go_PopWin;
	public GameObject go_PopLose;
	public GameObject go_PopDraw;

	public GameObject goZachTuto;
	public TweenScale ts_ZachSpeech;
    public TweenScale ts_SpinButtonSpeech;

	/// <summary>
	/// Spins left in the match. Start sets it to 2 and SpinEvent lowers it. If it is 0 when a
	/// reveal finishes, DrawCheck starts instead of another spin being allowed.
	/// </summary>
	int nSpineCount = 2;

	/// <summary>
	/// Set by the first of OnMain, BackOnUnPause or GiveUp. Later calls return at once, so a scene
	/// change is requested at most once.
	/// </summary>
	bool isSceneChange = false;

	public UILabel Label_Count;
	public UILabel Label_CoolTime;
	public SkeletonAnimation sa_MyCastle;
	public SkeletonAnimation sa_EnemyCastle;

	/// <summary>
	/// Handles of the per-reel LvTextChange coroutines, kept so UnitEVENT can stop just the reel it
	/// is revealing.
	/// </summary>
	Coroutine[] coLevelText = new Coroutine[6];

    public GameObject GiveUpPopup;
    public UIEventListener Btn_GiveUp;
    public UIEventListener Btn_NoGiveUP;

    //BGM
    public AudioClip[] PVP_BGM;

    //WIN Particle;
    public ParticleSystem[] winParticle;
    
	/// <summary>
	/// Starts only after the last spin's reveal, so all 12 units are already spawned. Each tick the
	/// player list is checked before the enemy list, so if both are empty in the same tick the
	/// result is a loss. If DrawCount reaches 0 with both lists still holding units, the loop exits
	/// into the draw sequence below.
	/// </summary>
	IEnumerator DrawCheck(){
		go_DrawCount.SetActive (true);
		while (DrawCount > 0) {
			yield return new WaitForSeconds (1f);

			DrawCount--;
			Label_DrawCount.text = DrawCount.ToString ();

			if(MyUnitCount==12){
                if (PlayerCheck.inst.listUnits.Count == 0)
                {
                    // Level shown to the player, which is the stored level plus one. Below 20,
                    // with "freeunit" unset, the fail panel shows only a lowered back button and
                    // bWeaponUpgrade is set to 3.
                    int nZlatanLevel = int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_6).Descryption()) + 1;
                    if (nZlatanLevel < 20 && PlayerPrefs.GetInt("freeunit", 0) == 0)
                    {
                        Btn_FailBack.transform.localPosition = new Vector2(0f, -180f);
                        Btn_Replay.gameObject.SetActive(false);
                        Btn_FailPlay.gameObject.SetActive(false);
                        MonoSingleton<GameDataManager>.inst.bWeaponUpgrade = 3;
                    }
					

					MonoSingleton<AdmobManager>.inst.Banner_Hide2 ();
					// Restores a time scale of 1 before the ending waits, so the 1.5 s and 4 s
					// delays pass in real seconds.
					Time.timeScale = 1;
					gameState = PVP_GAMESTATE.lose;
					yield return new WaitForSeconds (1.5f);
					go_PopLose.SetActive (true);
					MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.fail_bgm);
					yield return new WaitForSeconds (4f);

					MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.fail_clip);
					MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.fail_voice);

					goFAIL.SetActive(true);
					Tapjoy.TrackEvent("SCENE", "PVP", "END", "LOSE", 0);

					// Online, the panel moves 350 units right, its Black child is offset 350 left,
					// and the banner is shown. Offline, both stay at zero and no banner appears.
					// The win and draw endings use the same layout.
					if(Application.internetReachability!=NetworkReachability.NotReachable){
						goFAIL.transform.Find("Black").gameObject.transform.localPosition = new Vector3(-350f,0f,0f);
						goFAIL.transform.localPosition=new Vector3(350f,0f,0f);
						MonoSingleton<AdmobManager>.inst.Banner_Show();
					}else{
						goFAIL.transform.Find("Black").gameObject.transform.localPosition = new Vector3(0f,0f,0f);
						goFAIL.transform.localPosition=new Vector3(0f,0f,0f);
					}

                    // 2 records a loss. csResult also saves the totals and sends the rank packet.
                    csResult(2);
                    yield break;
				}else if(EnemyCheck.inst.listUnits.Count==0){


					MonoSingleton<AdmobManager>.inst.Banner_Hide2 ();
					Time.timeScale = 1;
					gameState = PVP_GAMESTATE.win;

					yield return new WaitForSeconds (1.5f);

                    Tapjoy.TrackEvent("Gold", "Get", "Reward", "PVP", MonoSingleton<GameDataManager>.inst.nPVP_Reward);

					go_PopWin.SetActive(true);
					MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success);

                    // "###,#" groups thousands, so 12345 becomes "12,345".
                    Label_WinCoin.text = MonoSingleton<GameDataManager>.inst.nPVP_Reward.ToString("###,#");
					yield return new WaitForSeconds (1f);

					// Launches ten coins 0.1 s apart. Each starts at x = -100 and flies through
					// Item_Move to the coin icon of the money display.
					for (int i = 0; i < 10; i++) {

						GameObject go_WinCoin = rc_WinCoin.nextFree;
						go_WinCoin.transform.localPosition=Vector3.zero.sX(-100f);
						go_WinCoin.transform.localScale=Vector3.one;
						go_WinCoin.SetActive(true);
						Vector3 moneyPos = Cross_MoneyShow.inst.transform.Find("CoinIcon").position;

						co_Coin[i] = StartCoroutine (Item_Move (go_WinCoin, moneyPos));
						yield return new WaitForSeconds (0.1f);
						// Runs once, after the first coin is out. The win label counts down from
						// the reward to 0 while the money display counts up from its current value
						// by the reward, both alongside the remaining coins.
						if(i==0){
							StartCoroutine (IncrementCoroutine (Label_WinCoin, MonoSingleton<GameDataManager>.inst.nPVP_Reward, 0, 1.5f));
							StartCoroutine (IncrementCoroutine (Cross_MoneyShow.inst.txt_Coin, int.Parse (MoneyData.GetValue ()), int.Parse (MoneyData.GetValue ()) + MonoSingleton<GameDataManager>.inst.nPVP_Reward, 3f));
						}
					}


					// Gives the coin flights time to finish. Each takes about 100 steps, and every
					// step waits at least 0.01 s and one frame, plus 0.1 s before the coin hides.
					yield return new WaitForSeconds (4f);
                    MoneyData.SetValue(MonoSingleton<GameDataManager>.inst.nPVP_Reward.ToString());
                    WinMoney.text = MonoSingleton<GameDataManager>.inst.nPVP_Reward.ToString("###,#");

                    goWIN.SetActive(true);
                    Tapjoy.TrackEvent("SCENE", "PVP", "END", "WIN", 0);
                
					if(Application.internetReachability!=NetworkReachability.NotReachable){
						goWIN.transform.Find("Black").gameObject.transform.localPosition = new Vector3(-350f,0f,0f);
						goWIN.transform.localPosition=new Vector3(350f,0f,0f);
						MonoSingleton<AdmobManager>.inst.Banner_Show();
					}else{
						goWIN.transform.Find("Black").gameObject.transform.localPosition = new Vector3(0f,0f,0f);
						goWIN.transform.localPosition=new Vector3(0f,0f,0f);
					}

					MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success);
					MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success_gold);
					MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success_voice);
                    StartCoroutine("FireworkParticle");
                    // 0 records a win.
                    csResult(0);

                    yield break;
				}
			}

		}
		Debug.Log ("yieldBreak??");
		// Reached only when DrawCount hits 0 with both sides still holding units.
		MonoSingleton<AdmobManager>.inst.Banner_Hide2 ();
		Time.timeScale = 1;
		gameState = PVP_GAMESTATE.draw;
		yield return new WaitForSeconds (1.5f);
		go_PopDraw.SetActive (true);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.fail_bgm);
		yield return new WaitForSeconds (4f);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.fail_clip);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.fail_voice);
		goDRAW.SetActive(true);
		Tapjoy.TrackEvent("SCENE", "PVP", "END", "DRAW", 0);
		if(Application.internetReachability!=NetworkReachability.NotReachable){
			goDRAW.transform.Find("Black").gameObject.transform.localPosition = new Vector3(-350f,0f,0f);
			goDRAW.transform.localPosition=new Vector3(350f,0f,0f);
			MonoSingleton<AdmobManager>.inst.Banner_Show();
		}else{
			goDRAW.transform.Find("Black").gameObject.transform.localPosition = new Vector3(0f,0f,0f);
			goDRAW.transform.localPosition=new Vector3(0f,0f,0f);
		}

        // 1 records a draw.
        csResult(1);

	}

    /// <summary>
    /// Counts a label from startValue to targetValue. Time advances at twice the frame delta, so
    /// the count ends in about half of incrementTime: a 1.5 s request finishes after roughly 0.75
    /// s. Mathf.Lerp works on floats, so each frame's value is cast back to long. The final lines
    /// always write the exact target.
    /// </summary>
    public IEnumerator IncrementCoroutine(UILabel _text, long startValue, long targetValue, float incrementTime)
	{ 
		float time = 0;
		while (time <= incrementTime)
		{ 
			yield return null;
			time += Time.deltaTime*2;
			float factor = time / incrementTime;

			long facter = (long)Mathf.Lerp(startValue,targetValue,factor);

			// A nonzero target caps each step at the target. The calls in DrawCheck either count
			// down to 0 or count up to a larger total.
			if(targetValue==0){

			}else if(facter>targetValue){
				facter=targetValue;
			}


			// Zero is written by hand because "###,#" formats 0 as an empty string.
			if(facter==0){
				_text.text="0";
			}else{
				_text.text=string.Format("{0:###,#}",facter);
			}
		} 
		if(targetValue==0){
			_text.text="0";
		}else{
			_text.text=targetValue.ToString("###,#");
		}
		yield break; 
	}
    
	/// <summary>
	/// Moves a coin toward a world position. On step n it covers 0.01·n of the remaining distance:
	/// step 1 covers 1%, step 50 covers half, and near step 100 t reaches 1 and the coin lands on
	/// the target, which ends the loop. Over the same steps the scale shrinks from 1 toward 0.8.
	/// The distance test uses Vector2, so z is ignored.
	/// </summary>
	IEnumerator Item_Move(GameObject _gameObject,Vector3 vec3){
		int nCount = 0;
		Vector3 moneyPos = vec3;
        Debug.Log("HI?");
		while (Vector2.Distance (_gameObject.transform.position, moneyPos) > 0.0001f) {
			_gameObject.transform.localScale=Vector3.one*Mathf.Lerp(1,0.8f,0.01f*nCount);
			_gameObject.transform.position = BezierCurve (0.01f*nCount, _gameObject.transform.position, moneyPos);
			nCount+=1;
			yield return new WaitForSeconds (0.01f);
		}

		yield return new WaitForSeconds (0.1f);
		_gameObject.SetActive (false);
	}

	/// <summary>
	/// Straight linear interpolation with t unclamped: t = 0 returns p0 and t = 1 returns p1.
	/// Item_Move passes the coin's current position as p0, so each call moves it part of the way
	/// that is left.
	/// </summary>
	Vector3 BezierCurve(float t,Vector3 p0, Vector3 p1){
		return (1f - t) * p0 + t * p1;
	}


    /// <summary>
    /// Records one finished match. 0 counts as a win, 1 as a draw and any other value as a loss,
    /// and nRecord[0] counts every match. The totals go to PlayerPrefs and into a rank packet.
    /// Callers are the three endings in DrawCheck and GiveUp.
    /// </summary>
    void csResult(int nValue)
    {
		if(PlayerPrefs.GetInt("admob8")==1){
			MonoSingleton<AdmobManager>.inst.AdmobOn();
		}

        MonoSingleton<GameDataManager>.inst.nRecord[0]++;

        if (nValue == 0)
        {
            MonoSingleton<GameDataManager>.inst.nRecord[1]++;
        }
        else if (nValue == 1)
        {
            MonoSingleton<GameDataManager>.inst.nRecord[2]++;

        }
        else
        {
            MonoSingleton<GameDataManager>.inst.nRecord[3]++;
        }



        MonoSingleton<GameDataManager>.inst.strRecord = string.Format(Localization.Get("PVP_RECORD", true), MonoSingleton<GameDataManager>.inst.nRecord[0], MonoSingleton<GameDataManager>.inst.nRecord[1], MonoSingleton<GameDataManager>.inst.nRecord[2], MonoSingleton<GameDataManager>.inst.nRecord[3]);
		// Comma-joined totals in the order matches, wins, draws, losses, for example "7,4,1,2". It
		// is sent as the packet's record field.
		string strCsRecord = MonoSingleton<GameDataManager>.inst.nRecord [0] + "," + MonoSingleton<GameDataManager>.inst.nRecord [1] + "," + MonoSingleton<GameDataManager>.inst.nRecord [2] + "," + MonoSingleton<GameDataManager>.inst.nRecord [3];
        PlayerPrefs.SetInt("Match", MonoSingleton<GameDataManager>.inst.nRecord[0]);
        PlayerPrefs.SetInt("Win", MonoSingleton<GameDataManager>.inst.nRecord[1]);
        PlayerPrefs.SetInt("Draw", MonoSingleton<GameDataManager>.inst.nRecord[2]);
        PlayerPrefs.SetInt("Lose", MonoSingleton<GameDataManager>.inst.nRecord[3]);
        PlayerPrefs.SetString("Record", MonoSingleton<GameDataManager>.inst.strRecord);
        PlayerPrefs.Save();



        // Wins weigh 3, draws 2 and losses 1. For example, 4 wins, 1 draw and 2 losses give 12 + 2
        // + 2 = 16.
        int nScore = MonoSingleton<GameDataManager>.inst.nRecord[1] * 3 + MonoSingleton<GameDataManager>.inst.nRecord[2] * 2 + MonoSingleton<GameDataManager>.inst.nRecord[3];

		// The packet also carries a day code from the current UTC time, the stored flag name and
		// an empty UsedItem. NetworkManager runs it as a process.
		System.Collections.Hashtable send = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachranksubmit1);
		send.Add("record",strCsRecord);
		send.Add ("GameType", 1);
		send.Add ("DayCode", BraroRa.Time.GetRankModeDayCode (System.DateTime.UtcNow));
		send.Add ("Score", nScore);
		send.Add("flag", PlayerPrefs.GetString("flag","Repulic of Korea"));
		send.Add ("UsedItem",string.Empty);
		var proc = new NetworkManager.NetworkProcess ("galsafen", send, null, null);
		MonoSingleton<NetworkManager>.inst.StartProcess (proc);

        // From here the back button leaves through BackOnUnPause. OnDisable unbinds it.
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackOnUnPause);

    }
	/// <summary>
	/// Runs before OnEnable and Start. It prepares everything those rely on: the effect audio
	/// source, the loading state, the name and flag labels, and the unit levels. It then starts the
	/// PVP music loop.
	/// </summary>
	void Awake()
	{
		// Shows go_Original when the "noad" preference is 0, and go_NOAD otherwise.
		if(PlayerPrefs.GetInt("noad",0)==0){
			go_Original.SetActive(true);
			go_NOAD.SetActive(false);
		}else{
			go_Original.SetActive(false);
			go_NOAD.SetActive(true);
		}

		if (MonoSingleton<BgmManager>.inst != null) {
			MonoSingleton<BgmManager>.inst.OffBGM (true);
		}   
		Shader.WarmupAllShaders ();

        if (source_Effect == null)
        {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }

        source_Effect.playOnAwake = false;

        gameState = PVP_GAMESTATE.loading;
		
		MyFlag.spriteName = PlayerPrefs.GetString("flag","Repulic of Korea");
		RivalFlag.spriteName = MonoSingleton<GameDataManager>.inst.RivalFlagName;

        Label_NickName.text = MonoSingleton<GameDataManager>.inst.UserNick;
        Label_RivalName.text = MonoSingleton<GameDataManager>.inst.RivalNickName;


		// Levels are read in character order 1 to 6, matching unit numbers 0 to 5 on the reels.
		MyUnitLevel [0] = int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_1).Descryption());
		MyUnitLevel [1] = int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_2).Descryption());
		MyUnitLevel [2] = int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_3).Descryption());
		MyUnitLevel [3] = int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_4).Descryption());
		MyUnitLevel [4] = int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_5).Descryption());
		MyUnitLevel [5] = int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_6).Descryption());

		StartCoroutine ("PVP_BGMPLAY");

	}



	/// <summary>
	/// Runs after Awake, so source_Effect already exists when VolumeManager receives it. Any Fps
	/// moveSpeed other than 1 caps the frame rate at 30 until OnDisable sets it back to 60.
	/// </summary>
	void OnEnable(){
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		if(MonoSingleton<GameDataManager>.inst.Fps.moveSpeed!=1){
			Application.targetFrameRate = 30;
		}

		// Resets clearPrize to the Encryption form of "0" for this match.
		MonoSingleton<GameDataManager>.inst.clearPrize = "0".Encryption();
    

	}

	void Start ()
	{
        Tapjoy.TrackEvent("SCENE","PVP","Start",null,0);
        StartCoroutine("GameStart");
        managerUI.SetActive(true);

        Btn_Spin.onClick = SpinEvent;
        Btn_FailBack.onClick = OnMain;
        Btn_WinBack.onClick = OnMain;
        Btn_DrawBack.onClick = OnMain;
        Btn_NewBattle.onClick = ShowPvpPopup;
        Btn_Replay.onClick = Replay;
        Btn_DrawReplay.onClick = Replay;
        Btn_GiveUp.onClick = GiveUp;
        Btn_NoGiveUP.onClick = NoGiveUp;
        Btn_FailPlay.onClick = ShowPvpPopup;
        Btn_DrawPlay.onClick = ShowPvpPopup;
        // Ten win coins, plus six pooled instances per unit prefab on each side.
        rc_WinCoin = new ObjectRecycler(go_Coin, 10, go_Coin.transform.parent);

		rc_MyUnit = new ObjectRecycler[pf_MyUnit.Length];
		for (int i = 0; i < pf_MyUnit.Length; i++) {
			rc_MyUnit [i] = new ObjectRecycler (pf_MyUnit [i], 6, pf_MyUnit [i].transform.parent);
		}
		rc_EnemyUnit = new ObjectRecycler[pf_EnemyUnit.Length];
		for (int i = 0; i < pf_EnemyUnit.Length; i++) {
			rc_EnemyUnit[i] = new ObjectRecycler (pf_EnemyUnit[i], 6, pf_EnemyUnit[i].transform.parent);
		}


		// Two spins per match. Label_Count shows how many are left.
		nSpineCount = 2;
		Label_Count.text = nSpineCount.ToString ();
		MonoSingleton<AdmobManager>.inst.Banner_Show2 ();
	}

	/// <summary>
	/// Undoes the back-button binding made in csResult, the volume registration and the frame-rate
	/// cap.
	/// </summary>
	void OnDisable()
	{
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOnUnPause);
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
        Application.targetFrameRate = 60;
        
	}

	void Complete()
	{
		if (isEnemyLoad && isPlayerLoad) {
			StartCoroutine("GameStart");
			managerUI.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the loading overlay, runs the first-match tutorial and the countdown, and then sets
	/// the game state. The first spin is then either left to the player or triggered automatically.
	/// </summary>
	IEnumerator GameStart()
	{
		if (MonoSingleton<GameDataManager>.inst.pf_Loading.gameObject.activeSelf) {
			MonoSingleton<LoadingManager>.inst.LoadingOff ();
		}
		Time.timeScale = 1;

		yield return new WaitForSeconds (0.3f);



		// StartCoroutine runs ZachTuto2 up to its first yield right away, so goZachTuto is already
		// active when the loop below checks it. The countdown therefore waits out the tutorial's
		// 0.5 s + 4 s.
		if(PlayerPrefs.GetInt("PVP_ZACH_TUTO2",0)==0){
			PlayerPrefs.SetInt("PVP_ZACH_TUTO2",1);
			StartCoroutine ("ZachTuto2");
		}

		while (goZachTuto.activeSelf) {
			yield return new WaitForEndOfFrame ();
		}

        go_CountDown.SetActive(true);

        // The countdown skeleton stays transparent until the "start" animation has been set, then
        // becomes visible. The sounds follow at gaps of 1 s, 1 s and 0.5 s, and the panel closes
        // 1.1 s after FIGHT.
        sa_CountDown.skeleton.a = 0f;
        yield return new WaitForSeconds(0.2f);
        sa_CountDown.state.SetAnimation(0, "start", false);
        yield return new WaitForSeconds(0.1f);
        sa_CountDown.skeleton.a = 1f;
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
		yield return new WaitForSeconds(1f);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
		yield return new WaitForSeconds(1f);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.FIGHT);
        yield return new WaitForSeconds(1.1f);
        go_CountDown.SetActive(false);
        MonoSingleton<_GameUIManager>.inst.EnableInit();
		SoundPlayManager.playClip(source_Effect,clip_Start[Random.Range(0,clip_Start.Length)]);

       

		gameState = PVP_GAMESTATE.game;

		MonoSingleton<GameDataManager>.inst.StageClear=false;

		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		// On the first match the spin-button speech appears and the player must spin by hand.
		// Later matches spin automatically 2 s after the countdown.
		if(PlayerPrefs.GetInt("PVP_ZACH_TUTO3",0)==0){
			PlayerPrefs.SetInt("PVP_ZACH_TUTO3",1);
            ts_SpinButtonSpeech.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("PVP_TUTO3", true);
            ts_SpinButtonSpeech.gameObject.SetActive(true);
            ts_SpinButtonSpeech.enabled = true;
		}
		else{

			yield return new WaitForSeconds(2f);
			SpinEvent(null);
		}
	}

	/// <summary>
	/// Fills the player's reels from last to first. Child 0 of each reel is its result: it must
	/// differ from the previous reel's result, and it is stored in nMyUnitNum and shown unblurred
	/// on the reel's select slot. The blurred children only need to differ from their own reel's
	/// result. Example: if reel 5 lands on 2, reel 4 cannot land on 2, but reel 3 can.
	/// Random.Range(0, 6) gives 0 to 5.
	/// </summary>
	void SlotMyUnitSetting(){
		int unitnum = -1;
		for (int i = tp_MyUnit.Length-1; i >= 0; i--) {
			for (int k = 0; k < tp_MyUnit[i].transform.childCount; k++) {
				int nRandom = Random.Range (0, 6);
				while (unitnum == nRandom) {
					nRandom = Random.Range (0, 6);
				}
				if (k == 0) {
					unitnum = nRandom;
					nMyUnitNum[i] = nRandom;
					tMyUnitSelect[i].Find("ScrollView/0").GetComponent<UISprite>().spriteName=UnitName[nRandom];
				}
				tp_MyUnit[i].transform.GetChild(k).GetComponent<UISprite>().spriteName = UnitName[nRandom]+"_blur";
			}
			
		}
		

	}

	/// <summary>
	/// Same picking rules as SlotMyUnitSetting, applied to the enemy reels and nEnemyUnitNum.
	/// </summary>
	void SlotEnemyUnitSetting(){
		int unitnum = -1;
		for (int i = tp_EnemyUnit.Length-1; i >= 0; i--) {
			for (int k = 0; k < tp_EnemyUnit[i].transform.childCount; k++) {
				int nRandom = Random.Range (0, 6);
				while (unitnum == nRandom) {
					nRandom = Random.Range (0, 6);
				}
				if (k == 0) {
					unitnum = nRandom;
					nEnemyUnitNum[i] = nRandom;
					tEnemyUnitSelect[i].Find("ScrollView/0").GetComponent<UISprite>().spriteName=UnitName[nRandom];
				}
				tp_EnemyUnit[i].transform.GetChild(k).GetComponent<UISprite>().spriteName = UnitName[nRandom]+"_blur";
			}
		}
	}

    /// <summary>
    /// Starts one spin. Presses are ignored while the tutorial is up, after the match has ended,
    /// while a spin is running, or when no spins are left. AutoCoolTime calls it too, so the same
    /// checks apply to automatic spins.
    /// </summary>
    void SpinEvent(GameObject go)
    {
        if(goZachTuto.activeSelf == true)
        {
            return;
        }

        ts_SpinButtonSpeech.gameObject.SetActive(false);
        if (MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.win ||
            MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose ||
            MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.draw)
        {
            return;
        }

        if (isSpin)
        {
            return;
        }

        if (nSpineCount <= 0)
        {

            return;
        }
        // Replaces any running timer. With 2 spins left, a 30 s auto-spin timer starts and the
        // count drops to 1. On the last spin no timer starts, the label reads 0, and the count
        // drops to 0.
        StopCoroutine("AutoCoolTime");

        if (nSpineCount > 1)
        {
            StartCoroutine("AutoCoolTime", 30);
        }
        else
        {
            Label_CoolTime.text = "0";
        }

        nSpineCount--;
        Label_Count.text = nSpineCount.ToString();
        isSpin = true;
        SlotMyUnitSetting();
        SlotEnemyUnitSetting();
        StopCoroutine("coLightGaugeEvent");
        StartCoroutine("coLightGaugeEvent");
		// Each select sprite is put back at y = 105, the reel tweens start, and the level flicker
		// for that slot starts before the reveal.
		for (int i = tp_MyUnit.Length-1; i >= 0; i--) {
			tMyUnitSelect[i].Find ("ScrollView/0").transform.localPosition=new Vector3(0,105,0);
			tEnemyUnitSelect[i].Find ("ScrollView/0").transform.localPosition=new Vector3(0,105,0);
            tp_MyUnit[i].gameObject.SetActive(true);
            tp_EnemyUnit[i].gameObject.SetActive(true);
            tp_MyUnit[i].PlayForward();
            tp_EnemyUnit[i].PlayForward();
			// The handle is kept so UnitEVENT can stop this reel's flicker alone.
			coLevelText[i] = StartCoroutine("LvTextChange", i);
			tMyUnitSelect[i].Find("Select").gameObject.SetActive(false);
			tEnemyUnitSelect[i].Find("Select").gameObject.SetActive(false);
        }
        // UnitEVENT performs the reveal and clears isSpin when it is done.
        StartCoroutine("UnitEVENT");

    }

	/// <summary>
	/// Runs after SpinEvent has already lowered nSpineCount, so the gauge fills only when another
	/// spin is still available. It fills from 0 to 1 in small steps every 0.1 s, then enables the
	/// pulse tween. On the first match only, it also shows the PVP_TUTO4 speech. On the last spin
	/// the gauge stays empty.
	/// </summary>
	IEnumerator coLightGaugeEvent(){
		float fAmount = 0f;
		SpinLight.GetComponent<UISprite> ().fillAmount = fAmount;
		SpinLight.GetComponent<TweenScale> ().enabled = false;
		if (nSpineCount > 0) {
			while (fAmount < 1) {
				yield return new WaitForSeconds (0.1f);

				fAmount += 0.004761905f;
				SpinLight.GetComponent<UISprite> ().fillAmount = fAmount;
			}
			SpinLight.GetComponent<TweenScale> ().enabled = true;
            if (PlayerPrefs.GetInt("PVP_ZACH_TUTO4", 0) == 0)
            {
                PlayerPrefs.SetInt("PVP_ZACH_TUTO4", 1);
                ts_SpinButtonSpeech.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("PVP_TUTO4", true);
                ts_SpinButtonSpeech.gameObject.SetActive(true);
                ts_SpinButtonSpeech.ResetToBeginning();
                ts_SpinButtonSpeech.enabled = true;
            }
        }
	}

	/// <summary>
	/// Counts the label down once a second and then spins by itself. A reveal takes six times 3.8 s
	/// + 0.2 s = 24 s, so a 30 s timer normally fires after isSpin has cleared. If it fires
	/// earlier, SpinEvent returns without spinning.
	/// </summary>
	IEnumerator AutoCoolTime(int nCoolTime){
		int _coolTime = nCoolTime;
		while (_coolTime > 0) {
			yield return new WaitForSeconds (1f);

			_coolTime--;
			Label_CoolTime.text = _coolTime.ToString ();

		}
		SpinEvent (null);
	}
	/// <summary>
	/// Runs until UnitEVENT stops it through coLevelText. Every 0.1 s it shows a random one of the
	/// six levels for each side, plus one. Single-digit values get wider padding.
	/// </summary>
	IEnumerator LvTextChange(int i){
		while (true) {
			int nUnitLv = MyUnitLevel[Random.Range(0,6)]+1;
			if(nUnitLv<10){
				tMyUnitSelect[i].Find("Level_BAR/Label").GetComponent<UILabel>().text="LV   "+nUnitLv;
			}else{
				tMyUnitSelect[i].Find("Level_BAR/Label").GetComponent<UILabel>().text="LV "+nUnitLv;
			}


			int nEnemyLv =MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[ Random.Range(0,6)]+1;
			if(nEnemyLv<10){
				tEnemyUnitSelect[i].Find("Level_BAR/Label").GetComponent<UILabel>().text="LV   "+nEnemyLv;
			}else{
				tEnemyUnitSelect[i].Find("Level_BAR/Label").GetComponent<UILabel>().text="LV "+nEnemyLv;
			}

			yield return new WaitForSeconds (0.1f);
		}
	}

    /// <summary>
    /// Plays both castle tweens forward, then back after 0.5 s. UnitEVENT restarts it by name for
    /// every revealed reel.
    /// </summary>
    IEnumerator CastleEvent()
    {
        sa_MyCastle.GetComponent<TweenPosition>().PlayForward();
        sa_EnemyCastle.GetComponent<TweenPosition>().PlayForward();

        yield return new WaitForSeconds(0.5f);
        sa_MyCastle.GetComponent<TweenPosition>().PlayReverse();
        sa_EnemyCastle.GetComponent<TweenPosition>().PlayReverse();
    }

    /// <summary>
    /// Reveals the reels from 5 down to 0, one every 4 s, so all the reel and select arrays need
    /// six entries. For each reel it drops the result sprite, plays the particles and castle
    /// animations, shows the final levels and spawns one unit per side. At the end it either allows
    /// the next spin or, with none left, starts DrawCheck.
    /// </summary>
    IEnumerator UnitEVENT()
    {
		for (int i = 5; i >= 0; i--) {
			yield return new WaitForSeconds (3.8f);
			tp_MyUnit[i].gameObject.SetActive(false);
			tp_EnemyUnit[i].gameObject.SetActive(false);

			tMyUnitSelect[i].Find ("ScrollView/0").GetComponent<TweenPosition>().ResetToBeginning ();
			tMyUnitSelect[i].Find ("ScrollView/0").GetComponent<TweenPosition> ().PlayForward();

			tEnemyUnitSelect[i].Find("ScrollView/0").GetComponent<TweenPosition>().ResetToBeginning ();
			tEnemyUnitSelect[i].Find ("ScrollView/0").GetComponent<TweenPosition>().PlayForward ();


			StopCoroutine("CastleEvent");
			StartCoroutine("CastleEvent");

			yield return new WaitForSeconds (0.2f);
			tMyUnitSelect[i].Find("particle").gameObject.SetActive(true);
			tMyUnitSelect[i].Find("particle").GetComponent<ParticleSystem>().Play();

			tEnemyUnitSelect[i].Find("particle").gameObject.SetActive(true);
			tEnemyUnitSelect[i].Find("particle").GetComponent<ParticleSystem>().Play();

			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);

			StopCoroutine(coLevelText[i]);
            sa_MyCastle.state.SetAnimation(0, "go", false);
            sa_MyCastle.state.AddAnimation(0, "stand", true, 0);
            sa_EnemyCastle.state.SetAnimation(0, "go", false);
            sa_EnemyCastle.state.AddAnimation(0, "stand", true, 0);
			int nMyUnitLevel = 1;
			int nEnemyUnitLevel = 1;
			// The player's levels come from stored character stats and the enemy's from
			// nPvpEnemyUnit, both looked up by unit number. Both are shown plus one, so a stored 9
			// reads "LV 10".
			switch (nMyUnitNum[i]) {
			case 0: nMyUnitLevel=int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_1).Descryption());break;
            case 1: nMyUnitLevel=int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_2).Descryption());break;
            case 2: nMyUnitLevel=int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_3).Descryption());break;
            case 3: nMyUnitLevel=int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_4).Descryption());break;
            case 4: nMyUnitLevel=int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_5).Descryption());break;
            case 5: nMyUnitLevel=int.Parse(CharacterStats.GetLevel(CharacterStats.CHARACTER_ID.CHARACTER_6).Descryption());break;
            }
            switch (nEnemyUnitNum[i]) {
            case 0: nEnemyUnitLevel=MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[0];break;
            case 1: nEnemyUnitLevel=MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[1];break;
            case 2: nEnemyUnitLevel=MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[2];break;
            case 3: nEnemyUnitLevel=MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[3];break;
            case 4: nEnemyUnitLevel=MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[4];break;
            case 5: nEnemyUnitLevel=MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[5];break;
            }

            if (nMyUnitLevel + 1 <10)
            {
                tMyUnitSelect[i].Find("Level_BAR/Label").GetComponent<UILabel>().text = "LV  " + (nMyUnitLevel + 1);
            }
            else
            {
                tMyUnitSelect[i].Find("Level_BAR/Label").GetComponent<UILabel>().text = "LV " + (nMyUnitLevel + 1);
            }

            if (nEnemyUnitLevel + 1 <10)
            {
                tEnemyUnitSelect[i].Find("Level_BAR/Label").GetComponent<UILabel>().text = "LV  " + (nEnemyUnitLevel + 1);
            }
            else
            {
                tEnemyUnitSelect[i].Find("Level_BAR/Label").GetComponent<UILabel>().text = "LV " + (nEnemyUnitLevel + 1);
            }

            tMyUnitSelect[i].Find("ScrollView").GetComponent<TweenScale>().ResetToBeginning();
            tMyUnitSelect[i].Find("ScrollView").GetComponent<TweenScale>().PlayForward();

			tEnemyUnitSelect[i].Find("ScrollView").GetComponent<TweenScale>().ResetToBeginning();
			tEnemyUnitSelect[i].Find ("ScrollView").GetComponent<TweenScale>().PlayForward ();

			// Spawns one unit of the revealed type for each side from the recycler of that unit
			// number.
			rc_MyUnit[nMyUnitNum[i]].AwakeNext();
			rc_EnemyUnit[nEnemyUnitNum[i]].AwakeNext();
			tMyUnitSelect[i].Find("Select").gameObject.SetActive(true);
			tEnemyUnitSelect[i].Find("Select").gameObject.SetActive(true);
			MyUnitCount++;
			EnemyUnitCount++;
        }

        // With spins left the spin button works again. Otherwise the match moves on to DrawCheck.
        if (nSpineCount> 0)
        {
            isSpin = false;

            SpinLight.SetActive(true);
        }
        else
        {

			StartCoroutine ("DrawCheck");
        }
        

    }

    /// <summary>
    /// Shows the tutorial for 4.5 s. GameStart waits while goZachTuto is active, and SpinEvent
    /// ignores presses during that time.
    /// </summary>
    IEnumerator ZachTuto2()
    {
        goZachTuto.SetActive(true);
        yield return new WaitForSeconds(0.5f);


        ts_ZachSpeech.enabled = true;
        yield return new WaitForSeconds(4f);
        goZachTuto.SetActive(false);
    }
    /// <summary>
    /// Leaves for the WORLD scene once. It first restores the saved speed setting as a time scale.
    /// </summary>
    void OnMain(GameObject go){

		if (isSceneChange) {
			return;
		}
		isSceneChange = true;
		// Speed setting 1 maps to a scale of 1, 2 to 1.3 and 4 to 1.6. Any other value leaves the
		// time scale unchanged.
		switch (PlayerPrefs.GetInt ("nSpeedNum", 1)) {
		case 1: Time.timeScale = 1;break;
		case 2: Time.timeScale = 1.3f;break;
		case 4: Time.timeScale = 1.6f;break;
		}
        // isSceneChange is already set when this returns, so this and the other exit handlers
        // ignore later calls.
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.gameObject.activeSelf)
        {
            return;
        }

		MonoSingleton<AdmobManager>.inst.Banner_Hide ();
		MonoSingleton<StageBGMManager>.inst.OffBGM(null);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);


        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
    }

    /// <summary>
    /// Back-button form of OnMain, bound in csResult. It leaves the time scale unchanged.
    /// </summary>
    void BackOnUnPause(){
		if (isSceneChange) {
			return;
		}
		isSceneChange = true;
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.gameObject.activeSelf)
        {
            return;
        }
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<StageBGMManager>.inst.OffBGM(null);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
    }

    /// <summary>
    /// Opens the same goPVP panel as Replay, but with bRevenge cleared.
    /// </summary>
    void ShowPvpPopup(GameObject go){
		MonoSingleton<AdmobManager>.inst.Banner_Hide ();
		MonoSingleton<GameDataManager>.inst.bRevenge = false;
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		goPVP.SetActive(true);
    }

    /// <summary>
    /// While the popup is open, the back button closes it through NoGiveUp.
    /// </summary>
    public void GiveUpShow()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(NoGiveUp);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        GiveUpPopup.SetActive(true);
    }

    /// <summary>
    /// Counts a loss through csResult before leaving. csResult also binds BackOnUnPause, and
    /// OnDisable unbinds it.
    /// </summary>
    public void GiveUp(GameObject go)
    {
		if (isSceneChange) {
			return;
		}
		isSceneChange = true;
		Time.timeScale = 1;
        Debug.Log("GiveUP?");
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameState = PVP_GAMESTATE.lose;
        csResult(2);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(NoGiveUp);
		MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
    }

    /// <summary>
    /// Button form of closing the give-up popup. Both forms also unbind the back-button handler.
    /// </summary>
    public void NoGiveUp(GameObject go)
    {

        Debug.Log("NoGiveUP");
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(NoGiveUp);
        GiveUpPopup.SetActive(false);
    }
    public void NoGiveUp()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(NoGiveUp);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        GiveUpPopup.SetActive(false);
    }
    /// <summary>
    /// Opens goPVP with bRevenge set, and does nothing while the loading overlay is up.
    /// </summary>
    public void Replay(GameObject go)
    {
        if (MonoSingleton<GameDataManager>.inst.pf_Loading.gameObject.activeSelf)
        {
            return;
        }

		MonoSingleton<AdmobManager>.inst.Banner_Hide ();
		Time.timeScale = 1;
		MonoSingleton<GameDataManager>.inst.bRevenge = true;

		goPVP.SetActive(true);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
    }

    public void Rank_Show(){
    	goRank.SetActive(true);
    }

    /// <summary>
    /// Alternates the two PVP_BGM clips every 8.698 s on source_Effect, reapplying the music volume
    /// before each. It runs until the GameObject is deactivated or destroyed.
    /// </summary>
    IEnumerator PVP_BGMPLAY(){
        while (true)
        {
            source_Effect.volume=VolumeManager.volume_MUSIC;
            source_Effect.clip = PVP_BGM[0];
            source_Effect.Play();
            yield return new WaitForSeconds(8.698f);
            source_Effect.volume = VolumeManager.volume_MUSIC;
            source_Effect.clip = PVP_BGM[1];
            source_Effect.Play();
            yield return new WaitForSeconds(8.698f);
        }
    }

    /// <summary>
    /// Fires the first three winParticle systems 0.2 s apart, each with its own sound, so the array
    /// needs at least three entries.
    /// </summary>
    IEnumerator FireworkParticle(){
        winParticle[0].Play();
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success_particle);
        yield return new WaitForSeconds(0.2f);
        winParticle[1].Play();
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success_particle);
        yield return new WaitForSeconds(0.2f);
        winParticle[2].Play();
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success_particle);
    }
}
