/*
 * Runs the main menu's buttons. The main and option panels slide vertically against each other,
 * and the credit, ranking and reset panels are shown by activating their objects. The intro button
 * loads the opening scene additively, and the music restarts when that scene's static onComplete
 * fires. Play waits for a random click sound to finish. Then it loads "_game" asynchronously
 * behind a loading screen if the decrypted current stage is "0", and opens SHOP otherwise. The
 * click AudioSource is added in Awake, which runs before OnEnable registers it with VolumeManager.
 */
using UnityEngine;
using System.Collections;

public class MenuController : MonoBehaviour {
    public GameObject go_Main;
    public GameObject go_Option;

    public tk2dUIItem btn_Play;
    public tk2dUIItem btn_Option;
    public tk2dUIItem btn_Intro;
    public tk2dUIItem btn_Credit;
    public tk2dUIItem btn_ResetGame;
    public tk2dUIItem btn_Ranking;
    public tk2dUIItem btn_Back;
    public tk2dUIItem btn_Community;
    public GameObject go_Credit;
    public GameObject go_Rank;
    public tk2dUIItem btn_CreditBack;

    public GameObject mainObject;
    public GameObject ResetPopup;
    AsyncOperation async;

    private AudioSource source_Effect;
    public AudioClip[] clip_Effect;

    void OnEnable()
    {
        btn_Play.OnClick += GoGame;
        btn_Option.OnClick += GoOption;
        btn_Intro.OnClick += GoIntro;
        btn_Credit.OnClick += GoCredit;
        btn_ResetGame.OnClick += GoReset;
        btn_Back.OnClick += GoMain;
        btn_Community.OnClick += GoCommunity;
        btn_CreditBack.OnClick += CreditEnd;
        btn_Ranking.OnClick += GoRanking;
        // onComplete is static, so OnDisable removes the handler again so that it no longer
        // reaches this menu.
        OpenningManager.onComplete += IntroEnd;
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
    }

    private void OnDisable()
    {
        btn_Play.OnClick -= GoGame;
        btn_Option.OnClick -= GoOption;
        btn_Intro.OnClick -= GoIntro;
        btn_Credit.OnClick -= GoCredit;
        btn_ResetGame.OnClick -= GoReset;
        btn_Back.OnClick -= GoMain;
        btn_Community.OnClick -= GoCommunity;
        btn_CreditBack.OnClick -= CreditEnd;
        btn_Ranking.OnClick -= GoRanking;
        OpenningManager.onComplete -= IntroEnd;
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);

    }

    private void Awake()
    {
        if(source_Effect == null)
        {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }
    }

    void Start()
    {
        // Puts the option panel 41 units below its start. GoOption and GoMain then swap the two
        // panels between y 0 and 41 or -41.
        go_Option.transform.position += Vector3.down * 41f;
    }

    public void MenuMove()
    {
        // Both moves tween the play button to local y -12; the fast version only triples the
        // speed.
        iTween.MoveTo(btn_Play.gameObject, iTween.Hash("y", -12f, "speed", 20f, "easeType", iTween.EaseType.easeOutBack, "islocal", true));
    }

    public void MenuFastMove()
    {
        iTween.MoveTo(btn_Play.gameObject, iTween.Hash("y", -12f, "speed", 60f, "easeType", iTween.EaseType.easeOutBack, "islocal", true));
    }

    void GoGame()
    {
        // Blocks further presses while the click sound plays and the next scene loads.
        btn_Play.GetComponent<Collider>().enabled = false;
        StartCoroutine(SoundPlayManager.playClip(source_Effect, clip_Effect[Random.Range(0, clip_Effect.Length)], () =>
        {
            if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()) == "0")
            {
                GoStart();
            }
            else
            {
                Application.LoadLevel("SHOP");
            }
        }));
        
    }

    void GoOption()
    {
        SoundPlayManager.playClip(source_Effect, clip_Effect[Random.Range(0, clip_Effect.Length)]);
        // Stops tweens still running on both panels so that a quick second press does not fight
        // the new move.
        iTween.Stop(go_Main);
        iTween.Stop(go_Option);
        iTween.MoveTo(go_Main, iTween.Hash("y", 41f, "speed", 20f, "easeType", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(go_Option, iTween.Hash("y", 0f, "speed", 20f, "easeType", iTween.EaseType.easeOutQuad));
    }

    void GoMain()
    {
        SoundPlayManager.playClip(source_Effect, clip_Effect[Random.Range(0, clip_Effect.Length)]);
        iTween.Stop(go_Main);
        iTween.Stop(go_Option);
        iTween.MoveTo(go_Main, iTween.Hash("y", 0f, "speed", 20f, "easeType", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(go_Option, iTween.Hash("y", -41f, "speed", 20f, "easeType", iTween.EaseType.easeOutQuad));
    }

    void GoIntro()
    {
        if(MonoSingleton<BgmManager>.inst != null)
        {
            // Passes false so the music object survives and IntroEnd can restart it.
            MonoSingleton<BgmManager>.inst.OffBGM(false);
        }

        Application.LoadLevelAdditive("_openning");
    }

    void IntroEnd()
    {
        MonoSingleton<BgmManager>.inst.OnBGM();
    }


    void GoCredit()
    {
        go_Credit.SetActive(true);
    }
    
    void GoRanking()
    {
        go_Rank.SetActive(true);
    }

    void GoReset()
    {
        ResetPopup.SetActive(true);
    }
    
    void GoCommunity()
    {
        Application.OpenURL("http://www.zenlalix.com");
    }
     
    void CreditEnd()
    {
        go_Credit.SetActive(false);
    }

    void GoStart()
    {
        // The loading object lives on GameDataManager. WaitScene polls isDone each frame, then
        // calls gameStart on the loaded scene's SceneLoadManager and destroys mainObject.
        MonoSingleton<GameDataManager>.inst.pf_Loading.SetActive(true);
        StartCoroutine("LoadingScene");
    }

    IEnumerator LoadingScene() 
	{
		async = Application.LoadLevelAsync("_game");
		StartCoroutine("WaitScene");
		yield return async;
	}

	IEnumerator WaitScene()
	{
		while (!async.isDone)
        {
            yield return null;
        }
        MonoSingleton<SceneLoadManager>.inst.gameStart();
        Destroy(mainObject);
	}
}
