/*
 * Drives the in-game pause, speed and auto buttons, keeping the speed and auto choices in
 * PlayerPrefs. EnableInit must run first: it restores the saved state, applies Time.timeScale,
 * wires the click handlers and starts the timed hint popups for certain stages. The pause handlers
 * open go_Pause only when no loading screen, result state or blocking popup is showing.
 */
using UnityEngine;

using System.Collections;

public class _GameUIManager : MonoSingleton<_GameUIManager>
{
    public UIEventListener btn_Pause;
    public GameObject go_Pause;
	public UIEventListener btn_Speed;
    public UILabel		text_Speed;
    public UILabel Label_Player;
	public GameObject SpeedInfoPopup;
	public UILabel Label_SpeedInfo;
	/// <summary>
	/// Speed step shown as x1, x2 or x4. It maps to a Time.timeScale of 1, 1.3 and 1.6, so the
	/// label is not the literal multiplier.
	/// </summary>
	private int				nSpeedNum = 1;
    public UIEventListener	Btn_Auto;
    public bool isAuto = false;
    public GameObject AutoInfoPopup;
	public	_GameUIManager()
	{
		
	}



	/// <summary>
	/// Chooses one of two auto-button layouts per scene, depending on the noad pref. Other scenes
	/// keep the editor position.
	/// </summary>
	public void Awake()
	{
		if (Application.loadedLevelName == "DRAGON" )
		{
			if ( PlayerPrefs.GetInt( "noad" , 0 ) == 0 )
			{
				Btn_Auto.transform.localPosition = new Vector3( -153.5f , -154 , 0 );
			}else 
			{
				Btn_Auto.transform.localPosition = new Vector3( -136 , -57 , 0 );
			}
		}else if( Application.loadedLevelName == "_game"  )
		{
			if ( PlayerPrefs.GetInt( "noad" , 0 ) == 0 )
			{
				Btn_Auto.transform.localPosition = new Vector3( -140.67f , -138.6f , 0 );
			}else 
			{
				Btn_Auto.transform.localPosition = new Vector3( -136 , -57 , 0);
			}

		}
	}
    /// <summary>
    /// A null go marks a call from code rather than a click: the toggle still happens, but the
    /// GameAuto pref is left unchanged. Outside the _game and DRAGON scenes it does nothing.
    /// </summary>
    public void AutoCheck( GameObject go )
    {
        Debug.Log( "AUTOCHECK??" );
        if (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
        {
            if (isAuto == false)
            {
                isAuto = true;
                Btn_Auto.GetComponent<UISprite>().spriteName = "ingame_autoOn";

                if (go != null)
                    PlayerPrefs.SetInt("GameAuto", 1);
            }
            else
            {
                isAuto = false;
                Btn_Auto.GetComponent<UISprite>().spriteName = "ingame_autoOff";

                MonoSingleton<GameInterface>.inst.managerPlayer.AutoEnd();

                if (go != null)
                    PlayerPrefs.SetInt("GameAuto", 0);
            }
        }
    }

	public void EnableInit()
	{
        // Restores the sprite directly instead of calling AutoCheck, so no AutoEnd call or pref
        // write happens here.
        int AutoSet = PlayerPrefs.GetInt("GameAuto", 0);

        if (AutoSet == 0)
        {
            isAuto = false;
            Btn_Auto.GetComponent<UISprite>().spriteName = "ingame_autoOff";
        }
        else
        {
            isAuto = true;
            Btn_Auto.GetComponent<UISprite>().spriteName = "ingame_autoOn";
        }


        Btn_Auto.onClick = AutoCheck;
        btn_Pause.onClick = onPopup;
        btn_Speed.onClick = SpeedChange;

		// The auto button only appears when the stage value is above 5. At exactly 6, AutoInfoHide
		// also shows a delayed popup.
		if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) > 5)
        {
            Btn_Auto.gameObject.SetActive(true);
        }

        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) == 6)
        {
            StartCoroutine("AutoInfoHide");
        }

        int iSpeedTUTO = PlayerPrefs.GetInt("SpeedTUTO", 0);
        nSpeedNum = PlayerPrefs.GetInt("nSpeedNum", 1);

        // A stage value below 1 forces x2 for this run without saving it. The first visit to stage
        // 1 forces x4, saves it and sets SpeedTUTO so this happens only once. Any other case
        // applies the saved step, and a saved value other than 1, 2 or 4 leaves timeScale
        // unchanged.
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 1)
        {
            nSpeedNum = 2;
            Time.timeScale = 1.3f;
            text_Speed.text = "x" + nSpeedNum;
        }
        else if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) == 1 && iSpeedTUTO == 0)
        {
            nSpeedNum = 4;
            Time.timeScale = 1.6f;
            text_Speed.text = "x4";
            PlayerPrefs.SetInt("nSpeedNum", nSpeedNum);
            PlayerPrefs.SetInt("SpeedTUTO", 1);
            PlayerPrefs.Save();
            StartCoroutine("SpeedCheck");
        }
        else
        {
            switch (nSpeedNum)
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
            text_Speed.text = "x" + nSpeedNum;
        }

		// Shows the stored level plus one; for example, a stored 4 displays as Lv.5.
		Label_Player.text = "Lv." + (int.Parse(CharacterStats.GetLevel(TextMeshExtension.Encryption("player")).Descryption()) + 1).ToString() ;

	} 

	/// <summary>
	/// Polls every frame until Tutorial_State reaches 29, then waits 10 seconds before showing the
	/// hint. Restarting SpeedInfoHide by name keeps only one fade running at a time.
	/// </summary>
	IEnumerator SpeedCheck()
	{
		while( MonoSingleton<GameDataManager>.inst.Tutorial_State < 29)
		{
			yield return null;
		}

		yield return new WaitForSeconds(10f);

		Label_SpeedInfo.text = string.Format(Localization.Get ("SPEED" ));
		SpeedInfoPopup.SetActive( true );
        StopCoroutine("SpeedInfoHide");
        StartCoroutine("SpeedInfoHide");
	}
	IEnumerator SpeedInfoHide()
	{
		yield return new WaitForSeconds(7f);
		// Alpha is 1 - i/19, giving 1, about 0.947, and so on down to 0 at i = 19, with 20 steps
		// of 0.05 s each. WaitForSeconds uses scaled time, so at timeScale 1.6 the 7 s delay lasts
		// about 4.4 real seconds.
		for ( int i = 0; i < 20; i++ )
		{
			float fColorA = 1 - (i / ((float)20-1));

            SpeedInfoPopup.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, fColorA);

			yield return new WaitForSeconds(0.05f);
		}
		SpeedInfoPopup.SetActive( false );
	}
    IEnumerator SpeedInfoHide2()
    {
        // Alpha is reset to opaque first, because a fade stopped midway by StopCoroutine leaves
        // the sprite partly transparent.
        SpeedInfoPopup.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < 20; i++)
        {
            float fColorA = 1 - (i / ((float)20 - 1));

            SpeedInfoPopup.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, fColorA);

            yield return new WaitForSeconds(0.05f);
        }
        SpeedInfoPopup.SetActive(false);
    }
    IEnumerator AutoInfoHide()
    {
        // Appears 8 seconds after EnableInit, then fades out the same way as the speed hint.
        yield return new WaitForSeconds(8f);
        AutoInfoPopup.SetActive(true);
        yield return new WaitForSeconds(7f);
        for (int i = 0; i < 20; i++)
        {
            float fColorA = 1 - (i / ((float)20 - 1));

            AutoInfoPopup.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, fColorA);

            yield return new WaitForSeconds(0.05f);
        }
        AutoInfoPopup.SetActive(false);

    }

	void OnDisable()
	{
        // Restores normal time so the chosen speed does not outlive this HUD.
        Time.timeScale = 1f;
	}

	                       

    void onPopup( GameObject go)
    {
        // In _game and DRAGON, state comes from GameInterface and an open shop also blocks the
        // pause. In any other scene, state comes from PVP_GameInterface, where a draw blocks it
        // too.
        if (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
        {
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ||
            MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose ||
            MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win ||
			MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
            {
                return;
            }
        }
        else
        {
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.win ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.draw)
            {
                return;
            }
        }

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        go_Pause.SetActive(true);

    }


    /// <summary>
    /// Public counterpart of onPopup, but it skips the shop-popup check in _game and DRAGON.
    /// </summary>
    public void onBackPopup()
    {
        if (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
        {
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ||
           MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose ||
           MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win)
            {
                return;
            }
        }
        else
        {
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.win ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.draw)
            {
                return;
            }
        }

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        go_Pause.SetActive(true);
    }

	void SpeedChange( GameObject go )
    {
        // Reads the saved step instead of the field, so the cycle follows PlayerPrefs. Clicks are
        // ignored below stage 1, where EnableInit forced x2 without saving it.
        nSpeedNum = PlayerPrefs.GetInt("nSpeedNum", 1);

        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 1)
        {
            return;
        }

        Debug.Log("nSpeedNUM? ;  " + nSpeedNum);

        // Cycles 1 to 2 to 4 and back to 1; for example, a saved 2 becomes 4 with timeScale 1.6.
        // Only the two speed-up steps flash the hint, and an unknown value changes nothing except
        // the click sound and the label.
        switch (nSpeedNum)
        {
            case 1:
                Time.timeScale = 1.3f;
                nSpeedNum = 2;
                PlayerPrefs.SetInt("nSpeedNum", nSpeedNum);
                PlayerPrefs.Save();

                Label_SpeedInfo.text = string.Format(Localization.Get("SPEED1"));
                SpeedInfoPopup.SetActive(true);
                StopCoroutine("SpeedInfoHide2");
                StartCoroutine("SpeedInfoHide2");
            break;
            case 2:
                Time.timeScale = 1.6f;
                nSpeedNum = 4;
                PlayerPrefs.SetInt("nSpeedNum", nSpeedNum);
                PlayerPrefs.Save();

                Label_SpeedInfo.text = string.Format(Localization.Get("SPEED1"));
                SpeedInfoPopup.SetActive(true);

                StopCoroutine("SpeedInfoHide2");
                StartCoroutine("SpeedInfoHide2");
                break;
            case 4:
                Time.timeScale = 1f;
                nSpeedNum = 1;
                PlayerPrefs.SetInt("nSpeedNum", nSpeedNum);
                PlayerPrefs.Save();
                break;
        }
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        PlayerPrefs.Save();
        text_Speed.text = "x" + nSpeedNum;
    }

	/// <summary>
	/// The same guards as onPopup skip both the pause panel and the banner calls while loading,
	/// after a result, or with the shop open.
	/// </summary>
	void OnApplicationPause( bool isPause )
	{
        if (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
        {
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ||
			MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose ||
			MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win ||
			MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
            {
                return;
            }
        }
        else
        {
            if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.win ||
                MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.draw)
            {
                return;
            }
        }

		if (isPause)
		{
			go_Pause.SetActive(true);
			MonoSingleton<AdmobManager>.inst.Banner_Hide();
		}
		else
		{
			// On resume, AdmobOn is called only when admob3 is 1, but the banner is shown every
			// time.
			if(PlayerPrefs.GetInt("admob3",0) == 1)
			{
				MonoSingleton<AdmobManager>.inst.AdmobOn();
			}
            MonoSingleton<AdmobManager>.inst.Banner_Show();
		}
	}
}
