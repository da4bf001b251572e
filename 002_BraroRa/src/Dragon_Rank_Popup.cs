/*
 * Shows the dragon-hunt ranking popup. Each time it is enabled it reads the player's rank, score
 * and the ranked list from GameDataManager and builds one row per entry by cloning go_template; it
 * destroys those rows again when disabled. Update counts down to the next half-day ranking cutoff
 * in UTC. The buttons close the popup, start a dragon run when a heart is left and a nickname
 * exists, or ask the server for the player's round rewards and pass the answer to the reward
 * screen of the loaded scene. The back-button handler is registered in OnEnable and removed in
 * OnDisable or when a run starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dragon_Rank_Popup : MonoBehaviour {
    public UIEventListener CloseButton;
    public UILabel PointLabel;
    public UILabel top10Label;
	public UILabel top30Label;
	public UILabel top50Label;
	public UILabel myRank;
	public UISprite myFlag;
	public UILabel myNick;
	public UILabel myScore;
    public UILabel top10RewardLabel;
	public UILabel top30RewardLabel;
	public UILabel top50RewardLabel;

    public GameObject RewardBtn;
    public UIEventListener RewardButton;
    public GameObject noRanker; 
    public UILabel CurDate;
    public UILabel RankUpdateTime;
	
	public UIEventListener Go_Dragon;
	
	public GameObject go_template;
	
	/// <summary>
	/// Target time of the next cutoff, rewritten every frame by Update: 11:59:59 before noon UTC,
	/// 23:59:59 from noon on.
	/// </summary>
	int nUpdateHour;
	int nUpdateMin;
	int nUpdateSec;
	
	/// <summary>
	/// Row clones made by InitRank; OnDisable destroys them, so each opening starts from an empty
	/// list.
	/// </summary>
	List<GameObject> RankList = new List<GameObject>();

    // Use this for initialization
    void Start() {
        CloseButton.onClick = PopupClose;
        PointLabel.text = string.Format(Localization.Get("DRAGON_SCORE"), 10);
        top10Label.text = Localization.Get("PVP_TOP10");
		top30Label.text = Localization.Get("PVP_TOP30");
		top50Label.text = Localization.Get("PVP_TOP50");
		// The three top rewards come from nRankReward[0] to [2]; the "###,#" format groups
		// thousands, so 12345 reads "WAVE X 12,345".
		top10RewardLabel.text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[0].ToString("###,#");
		top30RewardLabel.text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[1].ToString("###,#");
		top50RewardLabel.text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[2].ToString("###,#");
		RewardButton.onClick = onRewardPopup;
		Go_Dragon.onClick = onDragonHunt;
	}
	
	void Update()
	{
		int nHour = System.DateTime.UtcNow.Hour;
		int nMin = System.DateTime.UtcNow.Minute;
		int nSec = System.DateTime.UtcNow.Second;
		// Worked example: at 14:20:05 UTC the hour is past noon, so the label gets 23-14=9,
		// 59-20=39 and 59-5=54, the time left until 23:59:59. No difference can go negative,
		// because the target is the last second of the half-day.
		if(nHour >= 12)
		{
			nUpdateHour = 23;
			nUpdateMin = 59;
			nUpdateSec = 59;
		}
		else
		{
			nUpdateHour = 11;			
			nUpdateMin = 59;
			nUpdateSec = 59;
		}
		
		RankUpdateTime.text = string.Format(Localization.Get("PVP_RANK_GUIDE2"), (nUpdateHour - nHour), (nUpdateMin - nMin), (nUpdateSec - nSec));
	}
	
	void OnEnable () 
	{
		MonoSingleton<AdmobManager>.inst.Banner_Hide();
			
		// The reward button shows only when GameDataManager reports a pending reward;
		// onRewardPopup sets this count back to zero.
		if(MonoSingleton<GameDataManager>.inst.nDragonMyRankReward > 0)
		{
			RewardBtn.SetActive(true);
		}
			
        else
		{
			RewardBtn.SetActive(false);			
		}
        
        int nHour = System.DateTime.UtcNow.Hour;
        
        // Rankings run in two rounds per UTC day split at noon, the same split Update counts down
        // to.
        if (nHour >= 12)
        {
            CurDate.text = System.DateTime.UtcNow.ToString("yyyy/M/d") + " Round 2 Rank";
        }
        else
        {
            CurDate.text = System.DateTime.UtcNow.ToString("yyyy/M/d") + " Round 1 Rank";
        }
        
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackRankPopupClose);
		
		RankList.Clear();
		
		myRank.text = MonoSingleton<GameDataManager>.inst.myRank;
		// Flag sprite and nickname come from PlayerPrefs, with a default flag sprite name when
		// none is saved.
		myFlag.spriteName = PlayerPrefs.GetString("flag", "Republic of Korea");
		myNick.text = PlayerPrefs.GetString("UserNick", string.Empty);
		
		// The "###,#" format writes nothing for zero, so scores of zero or less get a fixed "SCORE
		// : 0" instead.
		if(MonoSingleton<GameDataManager>.inst.myScore <= 0)
		{
			myScore.text = "SCORE : 0";
		}
		else
		{
			myScore.text = "SCORE : " + MonoSingleton<GameDataManager>.inst.myScore.ToString("###,#");
		}
		
		if(MonoSingleton<GameDataManager>.inst.cDragonRankInfoList.Count <= 0)
        {
            noRanker.gameObject.SetActive(true);
        }
        else
        {
            noRanker.gameObject.SetActive(false);
        }
		// One row per ranking entry, indexed from 1 to Count; InitRank places each row from its
		// rank, not from the loop index.
		for(int i = 0 ; i < MonoSingleton<GameDataManager>.inst.cDragonRankInfoList.Count ; i++)
		{
			InitRank(MonoSingleton<GameDataManager>.inst.cDragonRankInfoList[i+1].Rank, MonoSingleton<GameDataManager>.inst.cDragonRankInfoList[i+1].Name, MonoSingleton<GameDataManager>.inst.cDragonRankInfoList[i+1].Flag, MonoSingleton<GameDataManager>.inst.cDragonRankInfoList[i+1].Score,0);
		}

		// The current stage string is decoded and parsed as a number; the dragon-hunt button
		// appears only from stage 4 on.
		if(int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 4)
		{
			Go_Dragon.gameObject.SetActive(false);
		}
		else
		{
			Go_Dragon.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Clones go_template under the same parent and fills one ranking row. Rows stack 80 units
	/// apart at y = 200 - 80 * rank, so rank 1 sits at 120 and rank 3 at -40.
	/// </summary>
	void InitRank(int nRank, string name, string flag, int score, int reward)
	{
		GameObject ThemeList = GameObject.Instantiate(go_template, go_template.transform.parent);
		ThemeList.transform.localPosition = Vector3.zero.sY(200 - nRank*80);
		ThemeList.transform.Find("ID/Nick").GetComponent<UILabel>().text = name;
		ThemeList.transform.Find("ID/MyFlag").GetComponent<UISprite>().spriteName = flag;
		ThemeList.transform.Find("Rank").GetComponent<UILabel>().text = nRank.ToString();
		// Ranks 1 to 3 get an ordinal label and the matching nRankReward amount; other ranks show
		// a localized box reward when bDragonRankReward is set and hide the reward slot otherwise.
		if (nRank == 1)
		{
			ThemeList.transform.Find("Rank").GetComponent<UILabel>().text = "1st";
			ThemeList.transform.Find("Reward/Gold").GetComponent<UILabel>().text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[0].ToString("###,#");
		}
		else if (nRank == 2)
		{
			ThemeList.transform.Find("Rank").GetComponent<UILabel>().text = "2nd";
			ThemeList.transform.Find("Reward/Gold").GetComponent<UILabel>().text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[1].ToString("###,#");
		}
		else if (nRank == 3)
		{
			ThemeList.transform.Find("Rank").GetComponent<UILabel>().text = "3rd";
			ThemeList.transform.Find("Reward/Gold").GetComponent<UILabel>().text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[2].ToString("###,#");
		}
		else
		{
			if(MonoSingleton<GameDataManager>.inst.bDragonRankReward)
			{
				ThemeList.transform.Find("Reward/Gold").GetComponent<UILabel>().text = Localization.Get("BOX");
			}
			else
			{
				ThemeList.transform.Find("Reward").gameObject.SetActive(false);
			}
		}
		
		ThemeList.transform.Find("Score/Score").GetComponent<UILabel>().text = "SCORE : " + score.ToString("###,#");
		// The clone is activated here, so the row shows even when the template itself is inactive.
		ThemeList.gameObject.SetActive(true);
		RankList.Add(ThemeList);

	}
	
	void OnDisable()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackRankPopupClose);
		// Destroys every row clone and empties the list, so the next OnEnable rebuilds the rows
		// from scratch.
		while(RankList.Count > 0)
		{
			Destroy(RankList[0]);
			RankList.Remove(RankList[0]);	
		}
		RankList.Clear();
	}

    void PopupClose(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		// OnEnable hid the banner ad; closing with this button brings it back only inside the
		// DRAGON scene.
		if(Application.loadedLevelName == "DRAGON")
		{
			MonoSingleton<AdmobManager>.inst.Banner_Show();
		}
        gameObject.SetActive(false);
    }

    void BackRankPopupClose()
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }
	
	void onDragonHunt(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		
		// Clicks are ignored while the loading screen is up, so a scene change cannot start twice.
		if(MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
            return;
		
		if(HeartData.HeartNum() > 0)
		{
			// A run needs a nickname in either GameDataManager or PlayerPrefs. Without one,
			// DragonNickInput is set and the world map's nickname input opens instead, and no
			// heart is spent.
			if(MonoSingleton<GameDataManager>.inst.UserNick == string.Empty && PlayerPrefs.GetString("UserNick", string.Empty) == string.Empty)
            {
                MonoSingleton<GameDataManager>.inst.DragonNickInput = true;
                gameObject.SetActive(false);
                MonoSingleton<Cross_WorldMapManager>.inst.Nick_Show();
                return;
            }
			
			// Spends one heart and, when already in the DRAGON scene, stops the stage music before
			// reloading it.
			HeartData.HeartMinus();
			if(Application.loadedLevelName == "DRAGON")
			{
				MonoSingleton<StageBGMManager>.inst.OffBGM();	
			}
			MonoSingleton<GameDataManager>.inst.Go_Scene("DRAGON", true);

			MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackRankPopupClose);
		}
		else
		{
			// With no hearts left, the life popup opens instead.
			MonoSingleton<AdmobManager>.inst.Banner_Hide();		
			MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive(true);
		}
	}
	
	void onRewardPopup(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Asks the server whether ranking rewards exist; onRewardResult receives the answer.
            Hashtable payload = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachdragonrankingrewardexist);
            NetworkManager.NetworkProcess process = new NetworkManager.NetworkProcess("galsafen", payload, onRewardResult);
            MonoSingleton<NetworkManager>.inst.StartProcess(process);

            // The pending count is cleared as soon as the request goes out, so the reward button
            // stays hidden on the next OnEnable.
            MonoSingleton<GameDataManager>.inst.nDragonMyRankReward = 0;
            
            // WaitRank shows the network error after 5 seconds unless onRewardResult stops it
            // first; both calls use the string form, which StopCoroutine needs to find it.
            StartCoroutine("WaitRank");
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
        }
    }
    IEnumerator WaitRank()
    {
        yield return new WaitForSeconds(5f);
        MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
    }
	
	void onRewardResult(NetworkManager.NetworkProcess process)
    {
        // Copies each round's rank and reward from the response into cMyDragonRankReward, then
        // closes this popup and opens the reward view of the loaded scene: world map, shop, or the
        // in-game interface for any other scene.
        StopCoroutine("WaitRank");
        MonoSingleton<GameDataManager>.inst.cMyDragonRankReward.Rank1 = int.Parse(process._responseJson["round1rank"].ToString());
        MonoSingleton<GameDataManager>.inst.cMyDragonRankReward.Rank2 = int.Parse(process._responseJson["round2rank"].ToString());
        MonoSingleton<GameDataManager>.inst.cMyDragonRankReward.Rank3 = int.Parse(process._responseJson["round3rank"].ToString());
        
        
        MonoSingleton<GameDataManager>.inst.cMyDragonRankReward.nReward1 = int.Parse(process._responseJson["round1reward"].ToString());
		MonoSingleton<GameDataManager>.inst.cMyDragonRankReward.nReward2 = int.Parse(process._responseJson["round2reward"].ToString());
		MonoSingleton<GameDataManager>.inst.cMyDragonRankReward.nReward3 = int.Parse(process._responseJson["round3reward"].ToString());

		gameObject.SetActive(false);
		if(Application.loadedLevelName == "WORLD")
		{
			MonoSingleton<Cross_WorldMapManager>.inst.DragonReward_Show();		
		}
		else if(Application.loadedLevelName == "SHOP")
		{
			MonoSingleton<SHOP_MainPopupManager>.inst.goDragonReward.SetActive(true);
		}
		else
		{
			MonoSingleton<GameInterface>.inst.goReward.SetActive(true);
		}
	}
}
