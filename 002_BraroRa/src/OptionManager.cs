/*
 * Pause panel: opening it stops game time and mutes music and effects while remembering their
 * levels. It also hooks the back button and, when the network is reachable, places the panel
 * beside an ad banner. The exit paths put the volumes back. The resume paths also unregister the
 * back handler and hide the panel, and its OnDisable restores the game speed saved under
 * "nSpeedNum". Retry spends a heart and reloads the game scene. Quit leaves for the world map or,
 * outside the two game scenes, opens the PVP give-up prompt.
 */
using UnityEngine;

public class OptionManager : MonoBehaviour
{
	public UIEventListener btn_Quit;
	public UIEventListener btn_ReGame;
	public UIEventListener btn_UnPause;
	public GameObject Black;

	/// <summary>
	/// Volume levels captured on open, so the exits can undo the muting done in OnEnable.
	/// </summary>
	float musicVolume;
	float effectVolume;
	
	/// <summary>
	/// Guards OnMain so the world-scene change is requested only once per panel instance.
	/// </summary>
	bool isSceneChange = false;
	private void OnEnable()
	{
		Time.timeScale = 0f;
		btn_Quit.onClick = OnMain;
		btn_ReGame.onClick = OnRegame;
		btn_UnPause.onClick = OnUnPause;

		musicVolume = VolumeManager.volume_MUSIC;
		effectVolume = VolumeManager.volume_SOUND;
		
		VolumeManager.SetVolume(0, SOUNDTYPE.MUSIC);
		VolumeManager.SetVolume(0, SOUNDTYPE.SOUND);

		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackOnUnPause);

		Black.transform.localScale = MonoSingleton<GameDataManager>.inst.GetScale();

		// With a reachable network the panel shifts to x = 256 and the dark backdrop to -256,
		// leaving room for the banner; offline both stay centered.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			MonoSingleton<AdmobManager>.inst.Banner_Show();
			MonoSingleton<AdmobManager>.inst.Banner_Hide2();
			gameObject.transform.localPosition = new Vector3(256, 0, 0);
			Black.transform.localPosition = new Vector3(-256, 0, 0);
		}
		else
		{
			gameObject.transform.localPosition = new Vector3(0, 0, 0);
			Black.transform.localPosition = new Vector3(0, 0, 0);
		}
	}

	private void OnDisable()
	{
		// Maps the saved speed setting to a time scale: 1 → 1, 2 → 1.3, 4 → 1.6, and 1 when the
		// key is absent. Any other stored value, such as 3, matches no case and leaves timeScale
		// as it is, which here is the 0 set on open. The same switch recurs in the other exit
		// paths.
		switch(PlayerPrefs.GetInt("nSpeedNum", 1))
		{
		case 1:
			Time.timeScale = 1f;
			break;
			
		case 2:
			Time.timeScale = 1.3f;
			break;
			
		case 4:
			Time.timeScale = 1.6f;
			break;
		}

		MonoSingleton<AdmobManager>.inst.Banner_Hide();
	}

	void OnRegame(GameObject go)
	{
		// Ignored while the loading object is showing, so a retry can't start during a scene load.
		if( MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ) return;

		// Stage 100 goes to the ending scene instead of replaying, and no heart is spent.
		if(int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) == 100)
		{
			switch(PlayerPrefs.GetInt("nSpeedNum", 1))
			{
			case 1:
				Time.timeScale = 1f;
				break;
				
			case 2:
				Time.timeScale = 1.3f;
				break;
				
			case 4:
				Time.timeScale = 1.6f;
				break;
			}
			
			MonoSingleton<AdmobManager>.inst.Banner_Hide();
			MonoSingleton<GameDataManager>.inst.Go_Scene("ENDING", false);
		}
		else if(HeartData.HeartNum () > 0)
		{	
			if( MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ) return;

			// Replaying costs one heart, and the back handler is removed before the reload so it
			// no longer targets this panel.
			HeartData.HeartMinus();

			// BGM is turned off only when a child named StageBGMManager exists under this panel's
			// transform.
			if(transform.Find("StageBGMManager") != null) MonoSingleton<StageBGMManager>.inst.OffBGM();
			MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOnUnPause);

			MonoSingleton<AdmobManager>.inst.Banner_Hide();
			
			if(MonoSingleton<GameDataManager>.inst.isDragonMode)
				MonoSingleton<GameDataManager>.inst.Go_Scene("DRAGON", true);
			else
				MonoSingleton<GameDataManager>.inst.Go_Scene("_game", true);
		}
		else 
		{
			// With no hearts left, the life popup opens on top; the pause panel stays active and
			// time stays stopped.
			MonoSingleton<AdmobManager>.inst.Banner_Hide();
			MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
		}

		// All three branches fall through to here, so the volumes come back and the click plays
		// whether or not the retry went ahead.
		VolumeManager.SetVolume(musicVolume, SOUNDTYPE.MUSIC);
		VolumeManager.SetVolume(effectVolume, SOUNDTYPE.SOUND);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
	}

	/// <summary>
	/// Resumes play. The back handler is removed before the panel hides because OnEnable adds it on
	/// every open. SetActive(false) then runs OnDisable, which applies the speed and hides the
	/// banner again.
	/// </summary>
	void OnUnPause(GameObject go)
	{	
		switch(PlayerPrefs.GetInt("nSpeedNum", 1))
		{
		case 1:
			Time.timeScale = 1f;
			break;
			
		case 2:
			Time.timeScale = 1.3f;
			break;
			
		case 4:
			Time.timeScale = 1.6f;
			break;
		}
		
		MonoSingleton<AdmobManager>.inst.Banner_Hide();
		MonoSingleton<AdmobManager>.inst.Banner_Show2();
		VolumeManager.SetVolume(musicVolume, SOUNDTYPE.MUSIC);
		VolumeManager.SetVolume(effectVolume, SOUNDTYPE.SOUND);
		
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOnUnPause);
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Runs the same steps as OnUnPause; this is the handler that OnEnable registers through
	/// BackButtonEventAdd.
	/// </summary>
	void BackOnUnPause()
	{
		switch(PlayerPrefs.GetInt("nSpeedNum", 1))
		{
		case 1:
			Time.timeScale = 1f;
			break;
			
		case 2:
			Time.timeScale = 1.3f;
			break;
			
		case 4:
			Time.timeScale = 1.6f;
			break;
		}
		
		MonoSingleton<AdmobManager>.inst.Banner_Hide();
		MonoSingleton<AdmobManager>.inst.Banner_Show2();
		VolumeManager.SetVolume(musicVolume, SOUNDTYPE.MUSIC);
		VolumeManager.SetVolume(effectVolume, SOUNDTYPE.SOUND);
		
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOnUnPause);
		gameObject.SetActive (false);
	}
	
	void Go_Game(GameObject go)
	{
	}
	
	void OnMain(GameObject go)
	{
		// Only the two game scenes quit to the world map. In any other scene the press opens the
		// PVP give-up prompt, and the panel stays open with time stopped.
		if( Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON") {
			if( isSceneChange ) return;
			isSceneChange = true;

			switch(PlayerPrefs.GetInt("nSpeedNum", 1))
			{
			case 1:
				Time.timeScale = 1f;
				break;
				
			case 2:
				Time.timeScale = 1.3f;
				break;
				
			case 4:
				Time.timeScale = 1.6f;
				break;
			}

			// The guard flag is already set when this returns, so after a press made during
			// loading, later quit presses on this instance also return early.
			if( MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ) return;
			
			VolumeManager.SetVolume(musicVolume, SOUNDTYPE.MUSIC);
			VolumeManager.SetVolume(effectVolume, SOUNDTYPE.SOUND);
			MonoSingleton<StageBGMManager>.inst.OffBGM();
			MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackOnUnPause);

			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

			MonoSingleton<AdmobManager>.inst.Banner_Hide();
			MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
		}else {
			MonoSingleton<PVP_GameInterface>.inst.GiveUpShow();
			
			VolumeManager.SetVolume(musicVolume, SOUNDTYPE.MUSIC);
			VolumeManager.SetVolume(effectVolume, SOUNDTYPE.SOUND);
			
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
			MonoSingleton<AdmobManager>.inst.Banner_Hide();
		}
	}
	
	AsyncOperation async = null;
	
	void LoadingWorldScene()
	{	
		MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD", false);
	}
}
