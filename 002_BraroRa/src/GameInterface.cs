/*
 * Drives one battle scene from loading to its end screen. Start preloads player and enemy units
 * side by side, and each completion callback sets its flag and calls Complete, which starts the
 * GameStart coroutine only once both flags are set. GameStart runs the story panel and the
 * countdown animation and sounds, then sets gameState to game and starts either enemy respawn or
 * the tutorial. The shop and message popups add their close handlers to the shared back-button
 * list and remove them on close, and while the shop is open the previous gameState is kept in
 * oldState. WinEvent and DragonGameOverEvent animate the result panels, and the dragon one also
 * submits a score when a network is reachable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameInterface : MonoSingleton<GameInterface>
{
	public EnemyRespawner managerEnemyRespawner;

	public PlayerRespawner managerPlayerRespawner;

	public Player managerPlayer;

	public BackgroundManager managerBack;

	public GameObject managerUI;

	public GameObject go_RevivePop;

	public TutorialManager managerTuto;

	public PointTimer managerPoint;

	/// <summary>
	/// Awake sets this to loading, and GameStart sets it to game only after the countdown. While
	/// the shop is open it is held at loading, and ShopOpen reads the lose and win values from it.
	/// </summary>
	public GAMESTATE gameState;

	/// <summary>
	/// World x of the screen's left edge. Awake fills it only in the two battle scenes.
	/// </summary>
	public float startingPoint;

	public AudioClip[] clip_Start;

	public BackGate gate_Back;

	public Camera mainCam;

	public Camera NGUI_CAMERA;

	private AudioSource source_Effect;

	/// <summary>
	/// Set by the enemy preload callback. Complete waits for this flag and isPlayerLoad.
	/// </summary>
	private bool isEnemyLoad;

	private bool isPlayerLoad;

	public bool isPossibleFranken = true;

	public bool isPossibleHealer = true;

	public CastleManager managerCastleManager;

	public GameObject go_CountDown;

	public Spine.Unity.SkeletonAnimation sa_CountDown;

	public GameObject NewMonster;

	public GameObject go_Story;

	public WinEffect winEffect;

	public UIEventListener Btn_Shop;

	public GameObject goShopPopup;

	public UIEventListener Btn_ShopClose;

	public GameObject go_ShopInfo;

	public GameObject goMessage;

	public UIEventListener Btn_ShopMessageClose;

	public UIEventListener Btn_ShopMessageWorld;

	public GameObject go_PopWin;

	public GameObject go_Coin;

	public UILabel Label_WinCoin;

	public ObjectRecycler rc_WinCoin;

	public UILabel Label_Point;

	public GameObject go_WaveGaugeOrigin;

	public GameObject go_WaveGaugeNOAD;

	/// <summary>
	/// Turns true on the first world-map request, so repeated clicks do not start a second scene
	/// load.
	/// </summary>
	private bool isSceneChange;

	/// <summary>
	/// The gameState saved by ShopOpen and put back by BackShopClose.
	/// </summary>
	private GAMESTATE oldState;

	/// <summary>
	/// Holds the handles of the ten coin flights WinEvent starts, one per loop index.
	/// </summary>
	private Coroutine[] co_Coin = new Coroutine[10];

	public GameObject[] UnitIcon;

	public GameObject goDragonGameOver;

	public UILabel Label_DragonPoint;

	public UIEventListener btn_DragonWorld;

	public UIEventListener btn_DragonReGame;

	public GameObject go_DragonRank;

	public GameObject goReward;

	/// <summary>
	/// Adds MessageClose to the back-button list so the device back key also closes the message;
	/// MessageClose removes it again.
	/// </summary>
	public void MessageShow()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(MessageClose);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		goMessage.SetActive(value: true);
	}

	public void MessageClose()
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		goMessage.SetActive(value: false);
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(MessageClose);
	}

	/// <summary>
	/// Overload with the GameObject parameter that button onClick handlers take.
	/// </summary>
	public void MessageClose(GameObject go)
	{
		MessageClose();
	}

	public void Go_WorldMap(GameObject go)
	{
		if (!isSceneChange)
		{
			isSceneChange = true;
			// Removes the message's back handler before the scene changes, so it does not stay in
			// the list.
			MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(MessageClose);
			MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
		}
	}

	private void Awake()
	{
		// The noad preference decides which of the two wave-gauge objects is visible; either one
		// may be unassigned.
		if (PlayerPrefs.GetInt("noad", 0) == 0)
		{
			if (go_WaveGaugeOrigin != null)
			{
				go_WaveGaugeOrigin.SetActive(value: true);
			}
			if (go_WaveGaugeNOAD != null)
			{
				go_WaveGaugeNOAD.SetActive(value: false);
			}
		}
		else
		{
			if (go_WaveGaugeOrigin != null)
			{
				go_WaveGaugeOrigin.SetActive(value: false);
			}
			if (go_WaveGaugeNOAD != null)
			{
				go_WaveGaugeNOAD.SetActive(value: true);
			}
		}
		if (MonoSingleton<BgmManager>.inst != null)
		{
			MonoSingleton<BgmManager>.inst.OffBGM(true);
		}
		Shader.WarmupAllShaders();
		if (source_Effect == null)
		{
			source_Effect = base.gameObject.AddComponent<AudioSource>();
		}
		source_Effect.playOnAwake = false;
		// ScreenToWorldPoint of the origin gives the world point at the screen's bottom-left
		// corner; only its x is kept.
		if (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
		{
			startingPoint = mainCam.ScreenToWorldPoint(Vector3.zero).x;
		}
		gameState = GAMESTATE.loading;
		Btn_Shop.onClick = ShopOpen;
		Btn_ShopClose.onClick = ShopClose;
		Btn_ShopMessageClose.onClick = MessageClose;
		Btn_ShopMessageWorld.onClick = Go_WorldMap;
		// Pool of ten copies of the coin template, under the template's parent, one for each coin
		// WinEvent launches.
		rc_WinCoin = new ObjectRecycler(go_Coin, 10, go_Coin.transform.parent);
	}

	private void OnEnable()
	{
		VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		// Any speed setting other than 1 caps the frame rate at 30; OnDisable sets it back to 60.
		if (MonoSingleton<GameDataManager>.inst.Fps.moveSpeed != 1f)
		{
			Application.targetFrameRate = 30;
		}
		// Resets the extra clear prize, which is stored encrypted. WinEvent adds it to the stage
		// prize.
		MonoSingleton<GameDataManager>.inst.clearPrize = "0".Encryption();
		PlayerPrefs.SetInt("firstbattle", 1);
	}

	private void Start()
	{
		if (btn_DragonWorld != null)
		{
			btn_DragonWorld.onClick = OnMain;
		}
		if (btn_DragonReGame != null)
		{
			btn_DragonReGame.onClick = DragonRankOn;
		}
		gate_Back.SetEndPosition();
		// Whichever preload callback runs second passes the check in Complete. The enemy callback
		// also sets up the castles and the player's enemy objects before it raises its flag.
		StartCoroutine(managerPlayerRespawner.PreLoading(delegate
		{
			isPlayerLoad = true;
			Complete();
		}));
		StartCoroutine(managerEnemyRespawner.PreLoading(delegate
		{
			managerCastleManager.CastleSetting();
			managerPlayer.EnemyObjectSetting();
			isEnemyLoad = true;
			Complete();
		}));
		if (Application.loadedLevelName == "_game")
		{
			TapjoyUnity.Tapjoy.TrackEvent("SCENE", "STORY", "START", null, 0L);
		}
		else
		{
			TapjoyUnity.Tapjoy.TrackEvent("SCENE", "DRAGON", "START", null, 0L);
		}
	}

	public void ShopOpen(GameObject go)
	{
		// In the two battle scenes the shop stays shut while the loading overlay is visible, after
		// a loss, or after a win whose win popup is not showing yet.
		if ((Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON") && (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf || gameState == GAMESTATE.lose || (gameState == GAMESTATE.win && !managerEnemyRespawner.go_Win.activeSelf)))
		{
			return;
		}
		MonoSingleton<AdmobManager>.inst.Banner_Hide2();
		// gameState is held at loading while the shop is open, and BackShopClose restores it.
		oldState = MonoSingleton<GameInterface>.inst.gameState;
		MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.loading;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		goShopPopup.SetActive(value: true);
		MonoSingleton<SHOP_MainPopupManager>.inst.CheckToggle();
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackShopClose);
	}

	private void ShopClose(GameObject go)
	{
		BackShopClose();
	}

	private void BackShopClose()
	{
		// Restores the state ShopOpen saved. It then reruns the upgrade checks so the player, unit
		// buttons, towers and skills match the current stored levels.
		MonoSingleton<GameInterface>.inst.gameState = oldState;
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		goShopPopup.SetActive(value: false);
		managerPlayer.PlayerUpgradeCheck();
		GetComponent<GameShopUpgradeCheck>().UpgradeCheck();
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackShopClose);
		// The banner comes back only if the win popup is not showing.
		if (!managerEnemyRespawner.go_Win.activeSelf)
		{
			MonoSingleton<AdmobManager>.inst.Banner_Show2();
		}
	}

	private void OnDisable()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOnMain);
		VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
		Application.targetFrameRate = 60;
		MonoSingleton<AdmobManager>.inst.Banner_Hide2();
	}

	private void Complete()
	{
		// Both flags must be set. When only one preload has finished, its flag is recorded and
		// nothing else happens.
		if (isEnemyLoad && isPlayerLoad)
		{
			StartCoroutine("GameStart");
			managerUI.SetActive(value: true);
		}
	}

	/// <summary>
	/// Timed start sequence. The story panel is shown, and the loop checks every frame until other
	/// code deactivates it; only then does the countdown begin.
	/// </summary>
	private IEnumerator GameStart()
	{
		yield return new WaitForSeconds(1f);
		if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
		{
			MonoSingleton<LoadingManager>.inst.LoadingOff();
		}
		Time.timeScale = 1f;
		yield return new WaitForSeconds(0.3f);
		// Current stage number. Below 1 it resets the tutorial; respawn is only started here for
		// stages above 0, and the tutorial's page starts it with Enemy_Respawn_Start otherwise.
		int nValue = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
		if (nValue < 1)
		{
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 0;
		}
		go_Story.SetActive(value: true);
		while (go_Story.activeSelf)
		{
			yield return new WaitForEndOfFrame();
		}
		go_CountDown.SetActive(value: true);
		// The countdown skeleton is hidden with alpha 0 while its animation is chosen, then made
		// visible 0.1 s later.
		sa_CountDown.skeleton.a = 0f;
		yield return new WaitForSeconds(0.2f);
		MonoSingleton<AdmobManager>.inst.Banner_Show2();
		// Reward data is read for the current stage plus one, so stage 4 reads the entry for 5. In
		// the story scene a nonzero reward item selects the bonus-start animation.
		RwData RewardData = RewardStats.GetRewardData(int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) + 1);
		if (Application.loadedLevelName == "_game")
		{
			if (int.Parse(RewardData.RewardItem.Descryption()) != 0)
			{
				sa_CountDown.state.SetAnimation(0, "bonus-start", loop: false);
			}
			else
			{
				sa_CountDown.state.SetAnimation(0, "start", loop: false);
			}
		}
		else
		{
			sa_CountDown.state.SetAnimation(0, "start", loop: false);
		}
		yield return new WaitForSeconds(0.1f);
		sa_CountDown.skeleton.a = 1f;
		// Three countdown ticks, spaced 1 s, 1 s and then 0.5 s, come before the fight sound.
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
		yield return new WaitForSeconds(1f);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
		yield return new WaitForSeconds(1f);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COUNTDOWN);
		yield return new WaitForSeconds(0.5f);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.FIGHT);
		yield return new WaitForSeconds(1.1f);
		go_CountDown.SetActive(value: false);
		if (Application.loadedLevelName == "_game")
		{
			NewMonster.SetActive(value: true);
		}
		MonoSingleton<_GameUIManager>.inst.EnableInit();
		MonoSingleton<StageBGMManager>.inst.OnBGM();
		SoundPlayManager.playClip(source_Effect, clip_Start[UnityEngine.Random.Range(0, clip_Start.Length)]);
		gameState = GAMESTATE.game;
		MonoSingleton<GameDataManager>.inst.StageClear = false;
		// Runs a collection and unloads unused assets once, after the countdown and before play
		// begins.
		GC.Collect();
		Resources.UnloadUnusedAssets();
		managerPoint.fMaxPoint = MonoSingleton<GameDataManager>.inst.MaxPoint;
		managerPoint.enabled = true;
		if (nValue > 0)
		{
			managerEnemyRespawner.StartRespawn();
		}
		else
		{
			managerTuto.OnTutorial();
		}
		// One-time hint, shown for 5 s in the first battle above stage 1. The flag is saved at
		// once so the hint does not appear again.
		if (PlayerPrefs.GetInt("GameShopInfo", 0) == 0 && nValue > 1)
		{
			PlayerPrefs.SetInt("GameShopInfo", 1);
			PlayerPrefs.Save();
			StartCoroutine("go_ShopInfoShow");
		}
	}

	private IEnumerator go_ShopInfoShow()
	{
		go_ShopInfo.SetActive(value: true);
		yield return new WaitForSeconds(5f);
		go_ShopInfo.SetActive(value: false);
	}

	public Vector3 HeartEndPos()
	{
		// Screen position of the point label as seen through the NGUI camera.
		return NGUI_CAMERA.WorldToScreenPoint(managerPoint.txt_Point.transform.position);
	}

	public void Enemy_Respawn_Start()
	{
		managerEnemyRespawner.StartRespawn();
	}

	/// <summary>
	/// The amount shown is the RespawnData prize at the current stage index plus clearPrize. For
	/// example, a prize of 300 and a clearPrize of 50 show 350.
	/// </summary>
	public IEnumerator WinEvent()
	{
		Time.timeScale = 1f;
		go_PopWin.SetActive(value: true);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success);
		string prize = RespawnData.prize[int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption())].Descryption();
		int nGetMoney = int.Parse(prize) + int.Parse(MonoSingleton<GameDataManager>.inst.clearPrize.Descryption());
		// The ###,# format prints 0 as an empty string.
		Label_WinCoin.text = nGetMoney.ToString("###,#");
		yield return new WaitForSeconds(1f);
		// Launches ten pooled coins 0.1 s apart toward the money display's CoinIcon. Right after
		// the first coin, the win label starts counting from the total down to 0, and the money
		// label counts from current money up to current money plus the total.
		for (int i = 0; i < 10; i++)
		{
			GameObject go_WinCoin = rc_WinCoin.nextFree;
			go_WinCoin.transform.localPosition = Vector3.zero.sX(-100f);
			go_WinCoin.transform.localScale = Vector3.one;
			go_WinCoin.SetActive(value: true);
			Vector3 moneyPos = MonoSingleton<Cross_MoneyShow>.inst.transform.Find("CoinIcon").position;
			co_Coin[i] = StartCoroutine(Item_Move(go_WinCoin, moneyPos));
			yield return new WaitForSeconds(0.1f);
			if (i == 0)
			{
				StartCoroutine(IncrementCoroutine(Label_WinCoin, nGetMoney, 0L, 1.5f));
				StartCoroutine(IncrementCoroutine(MonoSingleton<Cross_MoneyShow>.inst.txt_Coin, int.Parse(MoneyData.GetValue()), int.Parse(MoneyData.GetValue()) + nGetMoney, 3f));
			}
		}
		yield return new WaitForSeconds(4f);
	}

	/// <summary>
	/// Counts a label from startValue to targetValue. Time advances at twice deltaTime, so the
	/// count takes about half of incrementTime: a value of 3 s finishes in about 1.5 s. Mathf.Lerp
	/// clamps its factor, and the extra cap applies only when the target is nonzero.
	/// </summary>
	public IEnumerator IncrementCoroutine(UILabel _text, long startValue, long targetValue, float incrementTime)
	{
		float time = 0f;
		while (time <= incrementTime)
		{
			yield return null;
			time += Time.deltaTime * 2f;
			float factor = time / incrementTime;
			long facter = (long)Mathf.Lerp(startValue, targetValue, factor);
			if (targetValue != 0L && facter > targetValue)
			{
				facter = targetValue;
			}
			// Writes "0" directly because ###,# would print zero as an empty string. After the
			// loop, the exact target is written.
			if (facter == 0L)
			{
				_text.text = "0";
			}
			else
			{
				_text.text = $"{facter:###,#}";
			}
		}
		if (targetValue == 0L)
		{
			_text.text = "0";
		}
		else
		{
			_text.text = targetValue.ToString("###,#");
		}
	}

	/// <summary>
	/// Each step of at least 0.01 s moves the coin a fraction 0.01·n of its remaining distance and
	/// shrinks it from 1 toward 0.8. At n = 100 the fraction is 1, so the coin lands on the target
	/// and the loop ends.
	/// </summary>
	private IEnumerator Item_Move(GameObject _gameObject, Vector3 vec3)
	{
		int nCount = 0;
		Vector3 moneyPos = vec3;
		while ((double)Vector2.Distance(_gameObject.transform.position, moneyPos) > 0.0001)
		{
			_gameObject.transform.localScale = Vector3.one * Mathf.Lerp(1f, 0.8f, 0.01f * nCount);
			_gameObject.transform.position = BezierCurve(0.01f * nCount, _gameObject.transform.position, moneyPos);
			nCount++;
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(0.1f);
		_gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Straight-line interpolation: t = 0 gives p0, and t = 1 gives p1.
	/// </summary>
	private Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1)
	{
		return (1f - t) * p0 + t * p1;
	}

	public void PlayerDie_GameOverEvent()
	{
		StartCoroutine("DragonGameOverEvent");
	}

	/// <summary>
	/// Shows the dragon-mode time as h:mm:ss, so an fDragonTime of 3725 gives 1:02:05. That time
	/// then counts down to 0:00:00 while the point label counts up to the score, which is
	/// fDragonTime times ten (3725.4 gives 37254).
	/// </summary>
	public IEnumerator DragonGameOverEvent()
	{
		Time.timeScale = 1f;
		go_PopWin.SetActive(value: true);
		if (Application.loadedLevelName == "DRAGON")
		{
			TapjoyUnity.Tapjoy.TrackEvent("SCENE", "DRAGON", "END", null, 0L);
		}
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.success);
		int fTimeHour = (int)MonoSingleton<GameDataManager>.inst.fDragonTime / 3600;
		int fTimeMin = (int)(MonoSingleton<GameDataManager>.inst.fDragonTime % 3600f) / 60;
		int fTimeSec = (int)(MonoSingleton<GameDataManager>.inst.fDragonTime % 60f);
		Label_WinCoin.text = $"{fTimeHour}:{fTimeMin:00}:{fTimeSec:00}";
		Debug.Log("DragonGameOverEvent?????????????????????? coco??");
		yield return new WaitForSeconds(1f);
		long lCurTime = (long)MonoSingleton<GameDataManager>.inst.fDragonTime;
		Coroutine down = StartCoroutine(IncrementTimeCoroutine(Label_WinCoin, lCurTime, 0L, 3f));
		Coroutine up = StartCoroutine(IncrementCoroutine(Label_Point, 0L, (long)(MonoSingleton<GameDataManager>.inst.fDragonTime * 10f), 3f));
		yield return new WaitForSeconds(4f);
		// The popup appears 4 s after the counters start. The score is sent only when a network is
		// reachable; otherwise the coroutine stops here.
		goDragonGamePopupShow();
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield break;
		}
		Hashtable param = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachdragonranksubmit);
		param.Add("GameType", 1);
		// The day code is taken from the current UTC time. When no flag preference is stored, the
		// flag falls back to a fixed default.
		param.Add("DayCode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow));
		param.Add("Score", (long)(MonoSingleton<GameDataManager>.inst.fDragonTime * 10f));
		param.Add("flag", PlayerPrefs.GetString("flag", "Repulic of Korea"));
		NetworkManager.NetworkProcess p = new NetworkManager.NetworkProcess("galsafen", param, null, null);
		MonoSingleton<NetworkManager>.inst.StartProcess(p);
	}

	/// <summary>
	/// Same timing and clamping as IncrementCoroutine, but seconds are formatted as h:mm:ss, so 125
	/// becomes 0:02:05. Zero values go to _text, and nonzero values go to Label_WinCoin.
	/// </summary>
	public IEnumerator IncrementTimeCoroutine(UILabel _text, long startValue, long targetValue, float incrementTime)
	{
		float time = 0f;
		while (time <= incrementTime)
		{
			yield return null;
			time += Time.deltaTime * 2f;
			float factor = time / incrementTime;
			long facter = (long)Mathf.Lerp(startValue, targetValue, factor);
			if (targetValue != 0L && facter > targetValue)
			{
				facter = targetValue;
			}
			if (facter == 0L)
			{
				_text.text = "0:00:00";
			}
			else
			{
				long hour = facter / 3600;
				long min = facter % 3600 / 60;
				long sec = facter % 60;
				Label_WinCoin.text = string.Format("{0}:{1:00}:{2:00}", hour, min, sec);
			}
		}
		if (targetValue == 0L)
		{
			_text.text = "0:00:00";
		}
		else
		{
			long hour = targetValue / 3600;
			long min = targetValue % 3600 / 60;
			long sec = targetValue % 60;
			Label_WinCoin.text = string.Format("{0}:{1:00}:{2:00}", hour, min, sec);
		}
	}

	private void goDragonGamePopupShow()
	{
		MonoSingleton<AdmobManager>.inst.Banner_Hide2();
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackOnMain);
		// The shown level is the stored level plus one. Below 30, unless the freezach preference
		// is set, the regame button is hidden, the world button moves to (0, -180) and
		// bWeaponUpgrade is set to 4.
		int level = int.Parse(CharacterStats.GetLevel("player".Encryption()).Descryption()) + 1;
		if (level < 30 && PlayerPrefs.GetInt("freezach", 0) == 0)
		{
			btn_DragonWorld.transform.localPosition = new Vector2(0f, -180f);
			btn_DragonReGame.gameObject.SetActive(value: false);
			MonoSingleton<GameDataManager>.inst.bWeaponUpgrade = 4;
		}
		if (PlayerPrefs.GetInt("admob9") != 0)
		{
			MonoSingleton<AdmobManager>.inst.AdmobOn();
		}
		goDragonGameOver.SetActive(value: true);
		Label_DragonPoint.text = ((long)(MonoSingleton<GameDataManager>.inst.fDragonTime * 10f)).ToString("###,#");
		// When admob9 is 1 and a connection exists, the panel moves right by 350 and its Black
		// child moves left by 350, so the backdrop stays centred, and a banner is shown. Offline,
		// both are reset to the origin.
		if (PlayerPrefs.GetInt("admob9") == 1)
		{
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				goDragonGameOver.transform.Find("Black").gameObject.transform.localPosition = new Vector3(-350f, 0f, 0f);
				goDragonGameOver.transform.localPosition = new Vector3(350f, 0f, 0f);
				MonoSingleton<AdmobManager>.inst.Banner_Show();
			}
			else
			{
				goDragonGameOver.transform.Find("Black").gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				goDragonGameOver.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
		}
	}

	private void OnMain(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		MonoSingleton<AdmobManager>.inst.Banner_Hide();
		MonoSingleton<StageBGMManager>.inst.OffBGM(null);
		MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
	}

	/// <summary>
	/// Back-key form of OnMain. goDragonGamePopupShow adds it to the back-button list and OnDisable
	/// removes it.
	/// </summary>
	private void BackOnMain()
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		MonoSingleton<AdmobManager>.inst.Banner_Hide();
		MonoSingleton<StageBGMManager>.inst.OffBGM(null);
		MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
	}

	/// <summary>
	/// Does nothing while the loading overlay is visible. Otherwise it uses one heart to reload
	/// DRAGON, or opens the life popup when no hearts are left.
	/// </summary>
	private void OnReGameMain(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		if (!MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
		{
			if (HeartData.HeartNum() > 0)
			{
				HeartData.HeartMinus();
				MonoSingleton<StageBGMManager>.inst.OffBGM(null);
				MonoSingleton<GameDataManager>.inst.Go_Scene("DRAGON", true);
				MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOnMain);
			}
			else
			{
				MonoSingleton<AdmobManager>.inst.Banner_Hide();
				MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(value: true);
			}
		}
	}

	/// <summary>
	/// Bound to the regame button in Start. It hides the banner and shows the dragon ranking.
	/// </summary>
	private void DragonRankOn(GameObject go)
	{
		MonoSingleton<AdmobManager>.inst.Banner_Hide();
		MonoSingleton<GameDataManager>.inst.onDragonRankShow();
	}
}
