/*
 * Runs the title screen. It shows the logo for the system language, places the title animation for
 * the screen aspect, and checks six data sets against a remote version list, downloading newer
 * files into persistent storage. Each check sets its own completion flag, and GoWorldMap waits on
 * all six plus GameDataManager's notice flag before calling GameDataOn. After platform sign-in,
 * the login response either writes server user data into PlayerPrefs or, when the local stage is
 * ahead, uploads local data through ClientToServer. Both the start button and the intro path pass
 * through the GDPR wait before GoWorldMap.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using GameStructBase;
using static NetworkStringKeys;
/// <summary>
/// Derives from MonoSingleton, the same base the class uses to reach GameDataManager,
/// NetworkManager and the other managers through .inst.
/// </summary>
public class Cross_TitleManager : MonoSingleton<Cross_TitleManager> {
	public BgmManager BGM;

	public UIEventListener StartButton;

	public UISprite[] TopSprite;

	/// <summary>
	/// Awake replaces whatever the inspector holds here with TITLELOGO_KO or TITLELOGO_EN, so later
	/// code always works on the localized logo.
	/// </summary>
	public Spine.Unity.SkeletonAnimation TITLELOGO;
	public Spine.Unity.SkeletonAnimation TITLELOGO_EN;
	public Spine.Unity.SkeletonAnimation TITLELOGO_KO;
	public GameObject Copyright;
	//타이틀 무브
	public Transform TitleSpineObject;

	//인트로 텍스트
	public TweenPosition IntroText;
	/// <summary>
	/// Skip disables this label.
	/// </summary>
	public UILabel IntroMessage;

	//인트로 스타트
	public UIEventListener IntroButton;

	/// <summary>
	/// OnEnable hides this button, and the end of the IntroStart scroll shows it again.
	/// </summary>
	public UIEventListener SkipButton;

	//정보 받아오기 완료
	[HideInInspector] public bool bClientInfoLoad = false;

	//에너미
	private bool _EnemyInitComplete = false;
	//리스폰
	private bool _RespawnInitComplete = false;
	//아미
	private bool _ArmyInitComplete = false;
	//스킬
	private bool _SkillInitComplete = false;
	//웨폰
	private bool _WeaponInitComplete = false;
	//리워드
	private bool _RewardInitComplete = false;

	/// <summary>
	/// Holds the "userdata" table from the login response. It stays null until OnCompleteLogin
	/// runs, so GetUserData returns null before then.
	/// </summary>
	[HideInInspector] Hashtable pUserData;

	//현재 스테이지
	private int nCurrentStage;
	/// <summary>
	/// Set by OnCompleteLoginError. Once it is true, ClientToServer sends nothing.
	/// </summary>
	public bool ServerLinkError;

	/// <summary>
	/// Base address for version.txt and for every data file name it lists. CheckFile appends the
	/// file name directly, so the value must end with a slash.
	/// </summary>
	private string EnemyMainURL = "http://svr1.gamedata.example:8080/maptest/cross_road_android/";
	protected string VersionInfo = string.Empty;
	/// <summary>
	/// Shared by every CheckFile coroutine, so it holds whichever download finished last.
	/// </summary>
	protected string FileLink = string.Empty;

	public GameObject GDPR_Popup;
	/// <summary>
	/// 타이틀 시작 위치
	/// </summary>
	public Vector3 StartPos = Vector3.zero;

	/// <summary>
	/// 타이틀 끝 위치
	/// </summary>
	public Vector3 EndPos = Vector3.zero;

	/// <summary>
	/// Start overwrites this with GameDataManager.Version. OnEnable runs before Start, so a login
	/// sent from OnEnable carries this initial value in "Ver".
	/// </summary>
	[HideInInspector]
	private int nClientVerstion = 122;


	/// <summary>
	/// Update activates this popup whenever GameDataManager.nUpdate is 1.
	/// </summary>
	public GameObject Update_Popup;
	/// <summary>
	/// Shown by GameStart when the "banned" pref is 1, and by OnCompleteLogin when the server
	/// reports "banned".
	/// </summary>
	public GameObject Ban_Popup;
	/// <summary>
	/// Both localized logos are hidden first and then only the chosen one is re-enabled, so exactly
	/// one is visible whatever the scene's saved state. A Korean system language picks KO; every
	/// other language picks EN.
	/// </summary>
	void Awake()
	{
		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			TITLELOGO_KO.gameObject.SetActive(false);
			TITLELOGO_EN.gameObject.SetActive(false);

			TITLELOGO = TITLELOGO_KO;
		}
		else
		{
			TITLELOGO_KO.gameObject.SetActive(false);
			TITLELOGO_EN.gameObject.SetActive(false);

			TITLELOGO = TITLELOGO_EN;
		}

		TITLELOGO.gameObject.SetActive(true);
	}
	public Hashtable GetUserData()
	{
		return pUserData;
	}


	/// <summary>
	/// Stores its result in nCurrentStage rather than returning it. The default is the encrypted
	/// "0", so a new player decrypts to stage 0. int.Parse throws if the stored value does not
	/// decrypt to an integer.
	/// </summary>
	public void GetCurrentStage()
	{
		nCurrentStage = int.Parse(PlayerPrefs.GetString("stage".Encryption(), "0".Encryption()).Descryption());
	}
	/// <summary>
	/// Sign-in reports back through GoogleLoginResult, which starts the server login on success.
	/// </summary>
	void Start()
	{
		BGM.OnBGM();
		MonoSingleton<GoogleService>.inst.Login(GoogleLoginResult);
		MonoSingleton<AdmobManager>.inst.Admob_Connect();

		nClientVerstion = MonoSingleton<GameDataManager>.inst.Version;

		ADUtils.UnityAdsManager.Initialize();
	}

	/// <summary>
	/// A failed sign-in sends no login packet, but bClientInfoLoad is still set so local data
	/// counts as loaded.
	/// </summary>
	void GoogleLoginResult(bool bSuccess)
	{
		if (bSuccess)
		{
			NetworkConnect();
		}
		else
		{
			bClientInfoLoad = true;
		}
	}

	/// <summary>
	/// Runs before Start, so the managers are initialized and the version checks started before
	/// sign-in begins.
	/// </summary>
	void OnEnable()
	{
		#region Test
		// Turns off Unity debug logging for the whole app, so the Debug.Log calls further down
		// produce no output.
		UnityEngine.Debug.logger.logEnabled = false;

		int newDaycode = BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow.AddHours(19));
		#endregion

		StartButton.onClick = GameStart;
		IntroButton.onClick = IntroStartShow;
		SkipButton.onClick = Skip;
		SkipButton.gameObject.SetActive(false);


		// Example: 2160x1080 (aspect 2.0) gives start -900 and end 700. 1920x1080 (about 1.78)
		// gives -850 and 750. 4:3 (about 1.33) gives -700 and a mirrored +700. IntroStart scrolls
		// until localPosition.y reaches EndPos.y.
		if (Camera.main.aspect >= 2.0f)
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
		TitleSpineObject.localPosition = StartPos;



		// The managers are initialized before the checks because each download coroutine compares
		// the remote version with the manager's Version.
		EnemyManager.inst.Initialize();
		RespawnManager.inst.Initialize();
		ArmyManager.inst.Initialize();
		SkillDataManager.inst.Initialize();
		WeaponManager.inst.Initialize();
		RewardManager.inst.Initialize();

		// Each check fetches version.txt separately and reads its own version/name key pair from
		// it.
		CheckEnemyInfo();
		CheckRespawnInfo();
		CheckArmyInfo();
		CheckSkillInfo();
		CheckWeaponInfo();
		CheckRewardInfo();
		// If the platform user is already authenticated, login starts here without waiting for the
		// sign-in callback.
		if (Social.localUser.authenticated)
			NetworkConnect();

		PlayerPrefs.SetInt("popupstate", 0);
	}

	/// <summary>
	/// Shared guard for GameStart and IntroStartShow, so only the first tap on either button
	/// proceeds. Nothing in this class resets it.
	/// </summary>
	bool isStart = false;



	/// <summary>
	/// The ban check runs before isStart, so a banned player can tap again and the ban popup simply
	/// reappears. Otherwise: GDPR pref 0 opens the GDPR popup and waits; an "update" pref of 1
	/// raises nUpdate so Update shows the update popup and the world map is not loaded; otherwise
	/// GoWorldMap starts directly.
	/// </summary>
	void GameStart(GameObject go)
	{
		int nBan = PlayerPrefs.GetInt("banned", 0);

		if (nBan == 1)
		{
			Ban_Popup.SetActive(true);
			return;
		}

		if (!isStart)
		{
			isStart = true;
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			MonoSingleton<GameDataManager>.inst.isIntro = false;
			
			if (PlayerPrefs.GetInt("GDPR", 0) == 0)
			{
				GDPR_Popup.SetActive(true);
				StartCoroutine("Gdpr_Check");
			}
			else
			{
				if (PlayerPrefs.GetInt("update", 0) == 1)
				{
					MonoSingleton<GameDataManager>.inst.nUpdate = 1;
				}
				else
				{
					StartCoroutine("GoWorldMap");
				}
			}
		}
	}

	/// <summary>
	/// Polled every frame. It only activates the popup and never hides it.
	/// </summary>
	void Update()
	{
		
		
		if (MonoSingleton<GameDataManager>.inst.nUpdate == 1)
		{
			if (!Update_Popup.activeSelf)
			{
				Update_Popup.SetActive(true);
			}
		}
	}

	public GameObject go_LoadingBar;
	public UIProgressBar pg_Loading;

	/// <summary>
	/// A timed fill rather than real progress: 101 steps from 0.00 to 1.00 every 0.04 s, about four
	/// seconds. It is started by name so that StopLoadingBar's string-based StopCoroutine can stop
	/// it.
	/// </summary>
	public IEnumerator LoadingGauge()
	{
		go_LoadingBar.SetActive(true);
		for (int i = 0; i <= 100; ++i)
		{
			pg_Loading.value = i / 100.0f;
			yield return new WaitForSeconds(0.04f);
		}
	}

	/// <summary>
	/// Stops the timed fill and snaps the bar to full.
	/// </summary>
	public void StopLoadingBar()
	{
		StopCoroutine("LoadingGauge");
		pg_Loading.value = 1;
	}





	/// <summary>
	/// The flags only ever turn true, so the order of the waits does not matter; the coroutine
	/// resumes once the last of the six is set. The gauge runs on its own meanwhile.
	/// </summary>
	IEnumerator GoWorldMap()
	{
		StartCoroutine("LoadingGauge");
		while (!_EnemyInitComplete) yield return null;
		while (!_RespawnInitComplete) yield return null;
		while (!_ArmyInitComplete) yield return null;
		while (!_SkillInitComplete) yield return null;
		while (!_WeaponInitComplete) yield return null;
		while (!_RewardInitComplete) yield return null;
		// GameDataManager sets this flag; this class only reads it.
		while (!MonoSingleton<GameDataManager>.inst.bNoticeComplete)
		{
			Debug.Log("Not Notice");
			yield return null;
		}

		// Cleared again because IntroStartShow sets isIntro to true before the GDPR wait leads
		// here.
		MonoSingleton<GameDataManager>.inst.isIntro = false;
		MonoSingleton<GameDataManager>.inst.GameDataOn();
	}


	/// <summary>
	/// Unlike GameStart, this path checks neither the ban nor the GDPR pref before calling
	/// GameDataOn with isIntro true. It then plays the intro scroll.
	/// </summary>
	void IntroStartShow(GameObject go)
	{
		if (!isStart)
		{
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			MonoSingleton<GameDataManager>.inst.isIntro = true;
			MonoSingleton<GameDataManager>.inst.GameDataOn();
			StartCoroutine("IntroStart");
			isStart = true;
		}
	}

	/// <summary>
	/// Makes the same state changes as IntroEnd, marks the intro as seen, and also hides the intro
	/// text and the skip button.
	/// </summary>
	void Skip(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.isIntro = false;
		PlayerPrefs.SetInt("Intro", 1);
		PlayerPrefs.Save();

		GDPR_Popup.SetActive(true);
		StartCoroutine("Gdpr_Check");
		IntroMessage.enabled = false;
		IntroText.enabled = false;
		SkipButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Enemy Info 읽어들이기
	/// </summary>
	private void CheckEnemyInfo()
	{
		// 서버에서 다운받을 배경 정보 파일
		string url = string.Format("{0}version.txt", EnemyMainURL);

		// When offline, the flag is set at once so GoWorldMap does not wait on this data.
		if (Application.internetReachability != NetworkReachability.NotReachable)
			StartCoroutine(EnemyInfoDownLoad(url));
		else
			_EnemyInitComplete = true;

	}

	/// <summary>
	/// Fetches version.txt and decodes it as JSON. If the remote "version" exceeds
	/// EnemyManager.Version, the file named by "name" is downloaded to _skeldata.txt, and CheckFile
	/// sets the flag later. Otherwise the flag is set now. Example: remote 5 and local 4 downloads;
	/// remote 4 and local 4 does not.
	/// </summary>
	IEnumerator EnemyInfoDownLoad(string url)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW resultmap = new WWW(string.Format("{0}", url));
			yield return resultmap;
			
			// Text that does not decode to a JSON object gives null, which marks this data as done
			// without updating.
			Hashtable data = BraroRa.JSON.JsonDecode(resultmap.text) as Hashtable;
			
			if (data == null) { _EnemyInitComplete = true; yield break; }
			// A missing key or a non-numeric value throws here, which ends the coroutine before
			// the flag is set.
			int version = Convert.ToInt32(data["version"].ToString());
			if (version > EnemyManager.inst.Version)
			{
				string strRespawnInfo = data["name"].ToString();
				GetDataFromServer(strRespawnInfo, "_skeldata.txt");
				// The new version is stored as soon as the download starts, not after the file is
				// written.
				PlayerPrefs.SetInt("enemyversion", version);
				PlayerPrefs.Save();
			}
			else _EnemyInitComplete = true;
		}
		else _EnemyInitComplete = true;
	}


	#region RespawnManager
	/// <summary>
	/// Respawn Info 읽어들이기
	/// </summary>
	private void CheckRespawnInfo()
	{
		// 서버에서 다운받을 배경 정보 파일
		string url = string.Format("{0}version.txt", EnemyMainURL);

		if (Application.internetReachability != NetworkReachability.NotReachable)
			StartCoroutine(RespawnInfoDownLoad(url));
		else
			_RespawnInitComplete = true;

	}

	/// <summary>
	/// Same flow as EnemyInfoDownLoad, using "version2"/"name2", RespawnManager.Version and
	/// _stagedata.txt.
	/// </summary>
	IEnumerator RespawnInfoDownLoad(string url)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW resultmap = new WWW(string.Format("{0}", url));
			yield return resultmap;
			Hashtable data = BraroRa.JSON.JsonDecode(resultmap.text) as Hashtable;
			if (data == null) { _RespawnInitComplete = true; yield break; }
			int version = Convert.ToInt32(data["version2"].ToString());
			if (version > RespawnManager.inst.Version)
			{
				string strRespawnInfo = data["name2"].ToString();
				GetDataFromServer(strRespawnInfo, "_stagedata.txt");
				PlayerPrefs.SetInt("respawnversion", version);
				PlayerPrefs.Save();
			}
			else _RespawnInitComplete = true;
		}
		else _RespawnInitComplete = true;
	}
	#endregion

	#region ArmyManager
	/// <summary>
	/// Army Info 읽어들이기
	/// </summary>
	private void CheckArmyInfo()
	{
		// 서버에서 다운받을 배경 정보 파일
		string url = string.Format("{0}version.txt", EnemyMainURL);

		if (Application.internetReachability != NetworkReachability.NotReachable)
			StartCoroutine(ArmyInfoDownLoad(url));
		else
			_ArmyInitComplete = true;

	}

	/// <summary>
	/// Same flow as EnemyInfoDownLoad, using "version3"/"name3", ArmyManager.Version and
	/// _systemData.txt.
	/// </summary>
	IEnumerator ArmyInfoDownLoad(string url)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW resultmap = new WWW(string.Format("{0}", url));
			yield return resultmap;
			Hashtable data = BraroRa.JSON.JsonDecode(resultmap.text) as Hashtable;
			if (data == null) { _ArmyInitComplete = true; yield break; }
			int version = Convert.ToInt32(data["version3"].ToString());
			if (version > ArmyManager.inst.Version)
			{
				string strRespawnInfo = data["name3"].ToString();
				GetDataFromServer(strRespawnInfo, "_systemData.txt");
				PlayerPrefs.SetInt("armyversion", version);
				PlayerPrefs.Save();
			}
			else _ArmyInitComplete = true;
		}
		else _ArmyInitComplete = true;
	}
	#endregion

	#region SkillManager
	/// <summary>
	/// Skill Info 읽어들이기
	/// </summary>
	private void CheckSkillInfo()
	{
		// 서버에서 다운받을 배경 정보 파일
		string url = string.Format("{0}version.txt", EnemyMainURL);

		if (Application.internetReachability != NetworkReachability.NotReachable)
			StartCoroutine(SkillInfoDownLoad(url));
		else _SkillInitComplete = true;

	}

	/// <summary>
	/// Same flow as EnemyInfoDownLoad, using "version4"/"name4", SkillDataManager.Version and
	/// _skilldata.txt.
	/// </summary>
	IEnumerator SkillInfoDownLoad(string url)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW resultmap = new WWW(string.Format("{0}", url));
			yield return resultmap;

			Hashtable data = BraroRa.JSON.JsonDecode(resultmap.text) as Hashtable;
			if (data == null) { _SkillInitComplete = true; yield break; }
			int version = Convert.ToInt32(data["version4"].ToString());
			if (version > SkillDataManager.inst.Version)
			{
				string strRespawnInfo = data["name4"].ToString();
				GetDataFromServer(strRespawnInfo, "_skilldata.txt");
				PlayerPrefs.SetInt("skillversion", version);
				PlayerPrefs.Save();
			}
			else _SkillInitComplete = true;
		}
		else _SkillInitComplete = true;
	}
	#endregion

	#region WeaponManager
	/// <summary>
	/// Weapon Info 읽어들이기
	/// </summary>
	private void CheckWeaponInfo()
	{
		// 서버에서 다운받을 배경 정보 파일
		string url = string.Format("{0}version.txt", EnemyMainURL);

		if (Application.internetReachability != NetworkReachability.NotReachable)
			StartCoroutine(WeaponInfoDownLoad(url));
		else
			_WeaponInitComplete = true;

	}

	/// <summary>
	/// Same flow as EnemyInfoDownLoad, using "version5"/"name5", WeaponManager.Version and
	/// _weapondata.txt.
	/// </summary>
	IEnumerator WeaponInfoDownLoad(string url)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW resultmap = new WWW(string.Format("{0}", url));
			yield return resultmap;

			Hashtable data = BraroRa.JSON.JsonDecode(resultmap.text) as Hashtable;
			if (data == null) { _WeaponInitComplete = true; yield break; }
			int version = Convert.ToInt32(data["version5"].ToString());
			if (version > WeaponManager.inst.Version)
			{
				string strRespawnInfo = data["name5"].ToString();
				GetDataFromServer(strRespawnInfo, "_weapondata.txt");
				PlayerPrefs.SetInt("weaponversion", version);
				PlayerPrefs.Save();
			}
			else
				_WeaponInitComplete = true;
		}
		else _WeaponInitComplete = true;
	}
	#endregion

	#region RewardManager
	/// <summary>
	/// Reward Info 읽어들이기
	/// </summary>
	private void CheckRewardInfo()
	{
		// 서버에서 다운받을 배경 정보 파일
		string url = string.Format("{0}version.txt", EnemyMainURL);

		if (Application.internetReachability != NetworkReachability.NotReachable)
			StartCoroutine(RewardInfoDownLoad(url));
		else
			_RewardInitComplete = true;

	}

	/// <summary>
	/// Same flow as EnemyInfoDownLoad, using "version6"/"name6", RewardManager.Version and
	/// _RewardData.txt.
	/// </summary>
	IEnumerator RewardInfoDownLoad(string url)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW resultmap = new WWW(string.Format("{0}", url));
			yield return resultmap;

			Hashtable data = BraroRa.JSON.JsonDecode(resultmap.text) as Hashtable;
			if (data == null) { _RewardInitComplete = true; yield break; }
			int version = Convert.ToInt32(data["version6"].ToString());
			if (version > RewardManager.inst.Version)
			{
				string strRespawnInfo = data["name6"].ToString();
				GetDataFromServer(strRespawnInfo, "_RewardData.txt");
				PlayerPrefs.SetInt("rewardversion", version);
				PlayerPrefs.Save();
			}
			else _RewardInitComplete = true;
		}
		else _RewardInitComplete = true;
	}
	#endregion

	/// <summary>
	/// Used by all six download coroutines, whatever its parameter name suggests.
	/// </summary>
	private void GetDataFromServer(string strRespawnInfo, string saveName)
	{
		StartCoroutine(CheckFile(strRespawnInfo, saveName));
	}

	/// <summary>
	/// saveName alone decides which completion flag to set. Every branch sets that flag, so an
	/// empty download or lost connection still releases GoWorldMap. A saveName outside the six
	/// known names sets no flag.
	/// </summary>
	IEnumerator CheckFile(string fileName, string saveName)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWW resultmap = new WWW(string.Format("{0}{1}", EnemyMainURL, fileName));
			yield return resultmap;

			FileLink = resultmap.text;

			if (FileLink != string.Empty)
			{
				// Example: "_skeldata.txt" becomes persistentDataPath + "/_skeldata.txt".
				// WriteAllText replaces any earlier copy.
				string savefile = Application.persistentDataPath + "/" + saveName;
				File.WriteAllText(savefile, FileLink);

				if (saveName == "_skeldata.txt") _EnemyInitComplete = true;
				else if (saveName == "_stagedata.txt") _RespawnInitComplete = true;
				else if (saveName == "_systemData.txt") _ArmyInitComplete = true;
				else if (saveName == "_skilldata.txt") _SkillInitComplete = true;
				else if (saveName == "_weapondata.txt")  _WeaponInitComplete = true;
				else if (saveName == "_RewardData.txt")     _RewardInitComplete = true;

			}
			else
			{
				if (saveName == "_skeldata.txt") _EnemyInitComplete = true;
				else if (saveName == "_stagedata.txt") _RespawnInitComplete = true;
				else if (saveName == "_systemData.txt") _ArmyInitComplete = true;
				else if (saveName == "_skilldata.txt") _SkillInitComplete = true;
				else if (saveName == "_weapondata.txt") _WeaponInitComplete = true;
				else if (saveName == "_RewardData.txt") _RewardInitComplete = true;
				yield break;
			}
		}
		else
		{
			if (saveName == "_skeldata.txt") _EnemyInitComplete = true;
			else if (saveName == "_stagedata.txt") _RespawnInitComplete = true;
			else if (saveName == "_systemData.txt") _ArmyInitComplete = true;
			else if (saveName == "_skilldata.txt") _SkillInitComplete = true;
			else if (saveName == "_weapondata.txt") _WeaponInitComplete = true;
			else if (saveName == "_RewardData.txt") _RewardInitComplete = true;
		}
	}

	/// <summary>
	/// Hides the intro button, starts the fade, waits 0.1 s, then moves the title up in small
	/// steps. Each step waits half the frame time, until localPosition.y reaches EndPos.y. After
	/// that it shows the skip button and plays the intro text tween.
	/// </summary>
	IEnumerator IntroStart()
	{
		IntroButton.gameObject.SetActive(false);

		StartCoroutine("CopyrightHide");
		yield return new WaitForSeconds(0.1f);

		while (TitleSpineObject.transform.localPosition.y < EndPos.y)
		{
			TitleSpineObject.Translate(Vector3.up * Time.deltaTime * 0.5f);
			yield return new WaitForSeconds(Time.deltaTime * 0.5f);
		}

		SkipButton.gameObject.SetActive(true);
		IntroText.PlayForward();
	}
	/// <summary>
	/// Makes the same state changes as Skip without touching the intro UI.
	/// </summary>
	public void IntroEnd()
	{
		MonoSingleton<GameDataManager>.inst.isIntro = false;
		PlayerPrefs.SetInt("Intro", 1);
		PlayerPrefs.Save();

		GDPR_Popup.SetActive(true);
		StartCoroutine("Gdpr_Check");
	}
	/// <summary>
	/// Waits for GameDataManager.bGdpr, which this class never sets, before loading the world map.
	/// </summary>
	IEnumerator Gdpr_Check()
	{
		while (!MonoSingleton<GameDataManager>.inst.bGdpr) yield return null;
		StartCoroutine("GoWorldMap");
	}

	/// <summary>
	/// Twenty steps take alpha from 1.0 (i = 20) down to 0.05 (i = 1), each lasting one frame's
	/// time; the last loop then forces alpha to zero. The logo's alpha is set inside the sprite
	/// loop, so an empty TopSprite array leaves the logo unfaded.
	/// </summary>
	IEnumerator CopyrightHide()
	{
		for (int i = 20; i > 0; i--)
		{

			for (int p = 0; p < TopSprite.Length; p++)
			{
				TopSprite[p].color = new Color(1, 1, 1, i / 20.0f);
				TITLELOGO.skeleton.a = i / 20.0f;
			}
			StartButton.GetComponent<UISprite>().color = new Color(1, 1, 1, i / 20.0f);
			Copyright.GetComponent<UILabel>().color = new Color(1, 1, 1, i / 20.0f);
			yield return new WaitForSeconds(Time.deltaTime);
		}
		for (int i = 0; i < TopSprite.Length; i++)
		{
			TopSprite[i].color = new Color(1, 1, 1, 0);
			TITLELOGO.skeleton.a = 0;
		}
		StartButton.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
		Copyright.GetComponent<UILabel>().color = new Color(1, 1, 1, 0);
	}

	#region Server

	/// <summary>
	/// Offline, the local data counts as loaded and the cached AccountID is restored. Online, the
	/// platform id and user name are joined as "id,name", AES-encrypted into "Property", sent with
	/// "Ver", and the result goes to OnCompleteLogin or OnCompleteLoginError.
	/// </summary>
	public void NetworkConnect()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			bClientInfoLoad = true;
			MonoSingleton<GameDataManager>.inst.AccountID = PlayerPrefs.GetString("AccountID", string.Empty);
		}
		else
		{
			Hashtable ht = NetworkManager.CreatePacket(Game.zachlogin);
			string sendId = string.Format("{0},{1}", Social.localUser.id, Social.localUser.userName);
			ht.Add("Property", BraroRa.Utils.EncryptAES(sendId, true));
			ht.Add("Ver", nClientVerstion);

			NetworkManager.NetworkProcess np = new NetworkManager.NetworkProcess("galsafen", ht, OnCompleteLogin, OnCompleteLoginError);
			MonoSingleton<NetworkManager>.inst.StartProcess(np);
		}
	}
	/// <summary>
	/// Writes the account id and ban state first, then compares stages, and finally either applies
	/// server data to PlayerPrefs or uploads local data.
	/// </summary>
	void OnCompleteLogin(NetworkManager.NetworkProcess process)
	{

		bool result = Convert.ToBoolean(process._responseJson["result"].ToString());

		MonoSingleton<GameDataManager>.inst.AccountID = process._responseJson["acctid"].ToString();

		// Cached so that offline launches and login errors can restore the same AccountID.
		PlayerPrefs.SetString("AccountID", MonoSingleton<GameDataManager>.inst.AccountID);


		string failreason = process._responseJson["failreason"].ToString();
		// Returns before any stage sync. Any other failreason clears the stored ban.
		if (failreason == "banned")
		{
			PlayerPrefs.SetInt("banned", 1);
			Ban_Popup.SetActive(true);
			return;
		}
		else
		{
			PlayerPrefs.SetInt("banned", 0);
		}
		Debug.Log("Server Connect Success");
		GetCurrentStage();

		// If "userdata" is missing or is not a table, this is null and the next access throws.
		pUserData = process._responseJson["userdata"] as Hashtable;

		int zach_Level = nCurrentStage; // 자클에 저장된 스테이지

		// Example: local 12 and server 10 keeps 12 and sets bClientInfoLoad, so local data is
		// uploaded. Local 8 and server 10, or a tie at 10, writes 10 into the encrypted stage pref
		// and leaves the flag alone, so the server data below is applied.
		if (pUserData["level"] != null)
		{
			int info_Level = Convert.ToInt32(pUserData["level"].ToString()); // 서버에 저장된 스테이지

			if (zach_Level > info_Level)
			{
				this.nCurrentStage = zach_Level;
				bClientInfoLoad = true;
				MonoSingleton<GoogleService>.inst.Stage_Clear2(nCurrentStage);
			}
			else
			{
				this.nCurrentStage = info_Level;
				PlayerPrefs.SetString("stage".Encryption(), nCurrentStage.ToString().Encryption());
				MonoSingleton<GoogleService>.inst.Stage_Clear2(nCurrentStage);
			}
		}
		else
		{
			nCurrentStage = zach_Level;
			bClientInfoLoad = true;
		}

		// The whole response is passed to NoticeManager, not just the notice entry.
		if (process._responseJson["notice"] != null)
		{
			NoticeManager.sharedInstance.Parse(process._responseJson);
		}

		if (process._responseJson["RankingRewardExist"] != null)
		{
			int val = int.Parse(process._responseJson["RankingRewardExist"].ToString());
			MonoSingleton<GameDataManager>.inst.nMyRankReward = val;
		}

		if (process._responseJson["DragonRankingRewardExist"] != null)
		{
			int val = int.Parse(process._responseJson["DragonRankingRewardExist"].ToString());
			MonoSingleton<GameDataManager>.inst.nDragonMyRankReward = val;
		}

		// Every key below is optional. A missing key leaves the matching local value untouched.
		if (!bClientInfoLoad)
		{
			//유닛
			if (pUserData["units"] != null)
			{
				string encodeunits = pUserData["units"].ToString();
				string[] units = encodeunits.Split(',');
				int[] nUnits_Level = { 1, 0, 0, 0, 0, 0, 0 }; //0~6 SD,ST,IG,DR,RD,MS,EL

				// These seven key prefixes pair by index with the seven comma-separated levels,
				// and each is written as prefix + "Lv".
				string[] unitsList = { "8(?Uuj", ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1", "</.Xo" };

				// Example: "3,1,0,0,2,0,0" writes seven values, while "3,1" writes none; Save runs
				// in both cases.
				if (units.Length == 7)
				{
					for (int i = 0; i < 7; i++)
					{
						nUnits_Level[i] = Convert.ToInt32(units[i]);
						PlayerPrefs.SetString(unitsList[i] + "Lv", nUnits_Level[i].ToString().Encryption());
					}
				}
				PlayerPrefs.Save();
			}

			//	총
			if (pUserData["guns"] != null)
			{
				string encodeguns = pUserData["guns"].ToString();
				string[] guns = encodeguns.Split(',');
				int[] nGuns_Level = { 0, -1, -1, -1, -1 };

				// Each gun slot is stored under the encrypted key name with an encrypted level.
				// Any count other than five writes nothing.
				string[] unitsList = { "gun01".Encryption(), "gun02".Encryption(), "gun03".Encryption(), "gun04".Encryption(), "gun05".Encryption() };

				if (guns.Length == 5)
				{
					for (int i = 0; i < 5; i++)
					{
						nGuns_Level[i] = Convert.ToInt32(guns[i]);
						PlayerPrefs.SetString(unitsList[i], nGuns_Level[i].ToString().Encryption());
					}
				}
				PlayerPrefs.Save();
			}


			//검
			if (pUserData["swords"] != null)
			{
				string encodeswords = pUserData["swords"].ToString();
				string[] swords = encodeswords.Split(',');
				int[] nSwords_Level = { 0, -1, -1, -1, -1 };

				string[] unitsList = { "sw01".Encryption(), "sw02".Encryption(), "sw03".Encryption(), "sw04".Encryption(), "sw05".Encryption() };

				if (swords.Length == 5)
				{
					for (int i = 0; i < 5; i++)
					{
						nSwords_Level[i] = Convert.ToInt32(swords[i]);
						PlayerPrefs.SetString(unitsList[i], nSwords_Level[i].ToString().Encryption());
					}
				}
				PlayerPrefs.Save();
			}



			//기술
			if (pUserData["skills"] != null)
			{
				string encodeskills = pUserData["skills"].ToString();
				string[] skills = encodeskills.Split(',');
				int[] nSkills_Level = { 0, -1, -1, -1, -1, -1, -1, -1, -1 };

				// Nine skill key prefixes pair by index with the nine values; a count other than
				// nine writes nothing.
				string[] unitsList = { ";/6Qsk6", "*75U", "</+Vr{'", "*:#_~`6.", "!31Gpo) \n", "+;,Fnl-1", "!0+W`y+>", "!>-Lhl1", "+62" };

				if (skills.Length == 9)
				{
					for (int i = 0; i < 9; i++)
					{
						nSkills_Level[i] = Convert.ToInt32(skills[i]);
						PlayerPrefs.SetString(unitsList[i] + "Lv", nSkills_Level[i].ToString().Encryption());
					}
				}
				PlayerPrefs.Save();
			}


			//골드
			if (pUserData["gold"] != null)
			{
				int gold = Convert.ToInt32(pUserData["gold"].ToString());
				// Stored under this literal key, not a key produced by Encryption(), with the
				// value encrypted.
				PlayerPrefs.SetString("aBzz0PC/C7eKM5PHPV1/yg==", gold.ToString().Encryption());
				PlayerPrefs.Save();
			}

			//루비
			if (pUserData["ruby"] != null)
			{
				int redstar = Convert.ToInt32(pUserData["ruby"].ToString());
				// Only raises the heart count. Server 10 with local 8 becomes 10, and server 5
				// with local 8 stays 8.
				if (redstar > HeartData.HeartNum())
				{
					HeartData.SetHeart(redstar);
				}

			}

			//최대하트
			if (pUserData["max_heart"] != null)
			{
				int bagHeart = Convert.ToInt32(pUserData["max_heart"].ToString());
				HeartData.SetBagMaxLife(bagHeart);
			}

			if (pUserData["nick"] != null)
			{
				MonoSingleton<GameDataManager>.inst.UserNick = pUserData["nick"].ToString();
				PlayerPrefs.SetString("UserNick", MonoSingleton<GameDataManager>.inst.UserNick);
				// Marks a PvP player, which the record branch below checks when the server sends
				// no record.
				PlayerPrefs.SetInt("Pvp_Player", 1);
			}

			if (pUserData["star"] != null)
			{
				int bluestar = Convert.ToInt32(pUserData["star"].ToString());
				// On upload, ClientToServer sends LifeData as "star" and a fixed 0 as "ruby".
				PlayerPrefs.SetString("Life".Encryption(), bluestar.ToString().Encryption());
				PlayerPrefs.Save();
			}

			if (pUserData["noad"] != null)
			{
				int adcount = Convert.ToInt32(pUserData["noad"].ToString());
				PlayerPrefs.SetInt("noad", adcount);
				PlayerPrefs.Save();
			}

			if (pUserData["flag"] != null)
			{
				string flagcheck = pUserData["flag"].ToString();
				PlayerPrefs.SetString("flag", flagcheck);
				PlayerPrefs.Save();
			}

			if (pUserData["bonuscount"] != null)
			{
				int daycount = Convert.ToInt32(pUserData["bonuscount"].ToString());
				PlayerPrefs.SetInt("DayCount", daycount);
				PlayerPrefs.Save();
			}

			if (pUserData["DailyTime"] != null)
			{
				string daytime = pUserData["DailyTime"].ToString();
				PlayerPrefs.SetString("DailyTime", daytime);
				PlayerPrefs.Save();
			}

			if (pUserData["use_sword"] != null)
			{
				string useSword = pUserData["use_sword"].ToString();
				CharacterItem.SetSwordEquip(useSword);
				PlayerPrefs.Save();
			}

			if (pUserData["use_gun"] != null)
			{
				string useGun = pUserData["use_gun"].ToString();
				CharacterItem.SetGunEquip(useGun);
				PlayerPrefs.Save();
			}

			if (pUserData["equipleft"] != null)
			{
				string equipLeft = pUserData["equipleft"].ToString();
				CharacterItem.SetSkillLeftEquip(equipLeft);
				PlayerPrefs.Save();
			}

			if (pUserData["equipright"] != null)
			{
				string equipRight = pUserData["equipright"].ToString();
				CharacterItem.SetSkillRightEquip(equipRight);
				PlayerPrefs.Save();
			}
			//skill_Item
			if (pUserData["skill_Item"] != null)
			{
				string skillItemcount = pUserData["skill_Item"].ToString();
				string[] skillItemcounts = skillItemcount.Split(',');

				// Nine counts go to ItemType0 through ItemType8. InitItem then reloads items from
				// those prefs. The log line prints nothing while logging is disabled.
				if (skillItemcounts.Length == 9)
				{
					for (int num = 0; num < 9; num++)
					{
						int number = int.Parse(skillItemcounts[num]);
						PlayerPrefs.SetInt("ItemType" + num, number);
						Debug.Log("skill_item count : " + PlayerPrefs.GetInt("ItemType" + num, 0));
					}
				}
				PlayerPrefs.Save();
				Cross_ItemManager.InitItem();
			}

			if (pUserData["daycode"] != null)
			{
				int daycode = int.Parse(pUserData["daycode"].ToString());
				PlayerPrefs.SetInt("userdaycode", daycode);
			}
			else
			{
				// With no server day code, today's UTC day code is stored.
				PlayerPrefs.SetInt("userdaycode", BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow));
			}

			if (pUserData["record"] != null)
			{
				string record = pUserData["record"].ToString();
				string[] records = record.Split(',');

				int[] nrecords = new int[4];

				// The order is Match, Win, Draw, Lose. If the count is not four, the text uses
				// zeros from nrecords while the prefs take whatever nRecord already holds.
				if (records.Length == 4)
				{
					for (int num = 0; num < 4; num++)
					{
						nrecords[num] = int.Parse(records[num]);
						MonoSingleton<GameDataManager>.inst.nRecord[num] = nrecords[num];
					}
				}
				MonoSingleton<GameDataManager>.inst.strRecord = string.Format(Localization.Get("PVP_RECORD", true), nrecords[0], nrecords[1], nrecords[2], nrecords[3]);
				PlayerPrefs.SetInt("Match", MonoSingleton<GameDataManager>.inst.nRecord[0]);
				PlayerPrefs.SetInt("Win", MonoSingleton<GameDataManager>.inst.nRecord[1]);
				PlayerPrefs.SetInt("Draw", MonoSingleton<GameDataManager>.inst.nRecord[2]);
				PlayerPrefs.SetInt("Lose", MonoSingleton<GameDataManager>.inst.nRecord[3]);
				PlayerPrefs.SetString("Record", MonoSingleton<GameDataManager>.inst.strRecord);
				PlayerPrefs.Save();
			}
			else if (PlayerPrefs.GetInt("Pvp_Player", 0) == 1 && Application.internetReachability != NetworkReachability.NotReachable)
			{
				Hashtable ht = NetworkManager.CreatePacket(Common.userdata);
				Hashtable DataInfo = new Hashtable();
				DataInfo.Add("record", "0,0,0,0");

				ht.Add("userdata", DataInfo);

				for (int num = 0; num < 4; num++)
				{
					MonoSingleton<GameDataManager>.inst.nRecord[num] = 0;
				}
				MonoSingleton<GameDataManager>.inst.strRecord = string.Format(Localization.Get("PVP_RECORD", true), 0, 0, 0, 0);
				PlayerPrefs.SetInt("Match", MonoSingleton<GameDataManager>.inst.nRecord[0]);
				PlayerPrefs.SetInt("Win", MonoSingleton<GameDataManager>.inst.nRecord[1]);
				PlayerPrefs.SetInt("Draw", MonoSingleton<GameDataManager>.inst.nRecord[2]);
				PlayerPrefs.SetInt("Lose", MonoSingleton<GameDataManager>.inst.nRecord[3]);
				PlayerPrefs.SetString("Record", MonoSingleton<GameDataManager>.inst.strRecord);
				PlayerPrefs.Save();
				NetworkManager.NetworkProcess np = new NetworkManager.NetworkProcess("galsafen", ht, null, null);
				MonoSingleton<NetworkManager>.inst.StartProcess(np);
			}


			if (pUserData["freeweapon"] != null)
			{
				int freeWeapon = int.Parse(pUserData["freeweapon"].ToString());
				PlayerPrefs.SetInt("freeweapon", freeWeapon);
			}

			if (pUserData["freeunit"] != null)
			{
				int freeUnit = int.Parse(pUserData["freeunit"].ToString());
				PlayerPrefs.SetInt("freeunit", freeUnit);
			}

			if (pUserData["freezach"] != null)
			{
				int freezach = int.Parse(pUserData["freezach"].ToString());
				PlayerPrefs.SetInt("freezach", freezach);
			}
		}
		else
		{
			// Reached when the local stage is ahead or the server sent no level, so local progress
			// is pushed up.
			ClientToServer();
		}
	}

	/// <summary>
	/// bClientInfoLoad is left unchanged here. ServerLinkError stops ClientToServer from uploading
	/// later.
	/// </summary>
	void OnCompleteLoginError(NetworkManager.NetworkProcess.eError error)
	{
		Debug.Log("Server Connect Failed " + error.ToString());
		ServerLinkError = true;
		MonoSingleton<GameDataManager>.inst.AccountID = PlayerPrefs.GetString("AccountID", string.Empty);
	}

	private void ClientToServer()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable && !ServerLinkError)
		{
			Hashtable ht = NetworkManager.CreatePacket(Common.userdata);
			Hashtable DataInfo = new Hashtable();
			// int.Parse throws if the stage, money or life values are not integers.
			int level = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
			int gold = int.Parse(MoneyData.GetValue());
			int redstar = int.Parse(LifeData.GetValue());
			int blackstar = 0;
			int noad = PlayerPrefs.GetInt("noad", 0);
			string flag = PlayerPrefs.GetString("flag", "Republic of Korea");
			string bonuscount = PlayerPrefs.GetInt("DayCount", 0).ToString();
			string dailytime = PlayerPrefs.GetString("DailyTime", "2018-01-01");

			string units = MonoSingleton<GameDataManager>.inst.Units_Encode();
			string guns = MonoSingleton<GameDataManager>.inst.Guns_Encode();
			string swords = MonoSingleton<GameDataManager>.inst.Swords_Encode();
			string skills = MonoSingleton<GameDataManager>.inst.Skills_Encode();
			string useSword = CharacterItem.GetGunData();
			string useGun = CharacterItem.GetSwordData();
			string equipLeft = CharacterItem.GetSkillLeft();
			string equipRight = CharacterItem.GetSkillRight();
			string skill_Item = MonoSingleton<GameDataManager>.inst.Skill_Item_Encode();

			DataInfo.Add("level", level);
			DataInfo.Add("gold", gold);
			DataInfo.Add("ruby", blackstar);
			DataInfo.Add("star", redstar);
			DataInfo.Add("noad", noad);
			DataInfo.Add("flag", flag);

			DataInfo.Add("bonuscount", bonuscount);
			DataInfo.Add("DailyTime", dailytime);

			DataInfo.Add("units", units);
			DataInfo.Add("guns", guns);
			DataInfo.Add("swords", swords);
			DataInfo.Add("skills", skills);
			// The local variable names are crossed, but the result sends GetGunData as "use_gun"
			// and GetSwordData as "use_sword". These match the keys OnCompleteLogin reads into
			// SetGunEquip and SetSwordEquip.
			DataInfo.Add("use_gun", useSword);
			DataInfo.Add("use_sword", useGun);
			DataInfo.Add("equipleft", equipLeft);
			DataInfo.Add("equipright", equipRight);
			DataInfo.Add("skill_Item", skill_Item);

			ht.Add("userdata", DataInfo);
			// No callbacks are given, so the outcome of the upload is not observed here.
			NetworkManager.NetworkProcess np = new NetworkManager.NetworkProcess("galsafen", ht, null, null);
			MonoSingleton<NetworkManager>.inst.StartProcess(np);
		}
	}
	#endregion
}
