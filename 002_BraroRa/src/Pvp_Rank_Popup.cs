/*
 * Shows the PvP ranking popup. On enable it fills the player's own row and clones go_template once
 * per ranked entry held in GameDataManager, and RankList keeps those clones until OnDisable
 * destroys them. Update keeps a countdown to the next half-day ranking refresh in UTC. Closing by
 * button or back key reopens the PvP panel of the loaded scene. The reward button sends a request
 * and arms a five-second timeout; the reply stores the three round ranks and rewards, then hands
 * over to the reward panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pvp_Rank_Popup : MonoBehaviour
{
    public UIEventListener CloseButton;
    public UILabel winLabel, drawLabel, LoseLabel;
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

    public GameObject go_template;

    /// <summary>
    /// Clones made by InitRank during OnEnable; OnDisable destroys every one, so reopening the
    /// popup does not stack rows.
    /// </summary>
    List<GameObject> RankList = new List<GameObject>();

    /// <summary>
    /// Target time of the next ranking refresh, chosen in Update as 11:59:59 or 23:59:59 UTC.
    /// </summary>
    int nUpdateHour,nUpdateMin,nUpdateSec;

    void Start()
    {
        CloseButton.onClick = PopupClose;

        // The point values 3, 2 and 1 are fixed here and fill the placeholder of each localized
        // win, draw and lose string.
        winLabel.text = string.Format(Localization.Get("PVP_WIN_P"),3);
        drawLabel.text = string.Format(Localization.Get("PVP_DRAW_P"),2);
        LoseLabel.text = string.Format(Localization.Get("PVP_LOSE_P"),1);

        top10Label.text = Localization.Get("PVP_TOP10");
        top30Label.text = Localization.Get("PVP_TOP30");
        top50Label.text = Localization.Get("PVP_TOP50");

        // Indices 0, 1 and 2 of nRankReward feed the top 10, 30 and 50 labels. The custom format
        // "###,#" groups thousands, so 1500000 shows as 1,500,000, and a zero prints as an empty
        // string because every digit is optional.
        top10RewardLabel.text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[0].ToString("###,#");
        top30RewardLabel.text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[1].ToString("###,#");
        top50RewardLabel.text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[2].ToString("###,#");

        RewardButton.onClick = onRewardPopup;

    }

    void Update()
    {
        int nHour = System.DateTime.UtcNow.Hour;
        int nMin = System.DateTime.UtcNow.Minute;
        int nSec = System.DateTime.UtcNow.Second;

        // Example: at 14:20:30 UTC the hour is past noon, so the target is 23:59:59 and the label
        // gets 9, 39 and 29. Minutes and seconds stay within 0 to 59, so none of the three
        // differences goes negative.
        if(nHour >= 12) {
            nUpdateHour = 23;
            nUpdateMin = 59;
            nUpdateSec = 59;
        }
        else {
            nUpdateHour = 11;
            nUpdateMin = 59;
            nUpdateSec = 59;
        }

        RankUpdateTime.text = string.Format(Localization.Get("PVP_RANK_GUIDE2"), (nUpdateHour-nHour), (nUpdateMin - nMin), (nUpdateSec - nSec));
    }



    void OnEnable()
    {
        // Runs each time the popup is shown, so the reward button, date line and rank rows reflect
        // GameDataManager's values at that moment.
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        // The reward button appears only when nMyRankReward is positive; onRewardPopup zeroes it,
        // so it stays hidden on the next open.
        if (MonoSingleton<GameDataManager>.inst.nMyRankReward > 0)
            RewardBtn.SetActive(true);
        else
            RewardBtn.SetActive(false);

        int nHour = System.DateTime.UtcNow.Hour;

        // Same noon split as Update: UTC before 12:00 is Round 1, and from 12:00 on is Round 2.
        if(nHour >= 12) {
            CurDate.text = System.DateTime.UtcNow.ToString("yyyy/M/d") + " Round 2 Rank";
        }
        else {
            CurDate.text = System.DateTime.UtcNow.ToString("yyyy/M/d") + " Round 1 Rank";
        }

        // Registered here and removed in OnDisable, so the back key closes the popup only while it
        // is visible.
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackRankPopupClose);

        RankList.Clear();

        myRank.text = MonoSingleton<GameDataManager>.inst.myRank;
        // With no saved flag the sprite name falls back to "Republic of Korea".
        myFlag.spriteName = PlayerPrefs.GetString("flag", "Republic of Korea");
        myNick.text = MonoSingleton<GameDataManager>.inst.UserNick;

        // The explicit zero case is needed because "###,#" would print nothing for 0.
        if (MonoSingleton<GameDataManager>.inst.myScore <= 0)
            myScore.text = "SCORE : 0";
        else
            myScore.text = "SCORE : " + MonoSingleton<GameDataManager>.inst.myScore.ToString("###,#");
                
        // With no entries the placeholder shows and the loop below adds no rows.
        if (MonoSingleton<GameDataManager>.inst.cRankInfoList.Count <= 0)
            noRanker.gameObject.SetActive(true);
        else
            noRanker.gameObject.SetActive(false);

        // Entries are read by keys 1 through Count, not 0 through Count - 1, and InitRank is
        // passed 0 as the reward argument each time.
        for(int i=0;i < MonoSingleton<GameDataManager>.inst.cRankInfoList.Count;i++) {
            InitRank(MonoSingleton<GameDataManager>.inst.cRankInfoList[(i + 1)].Rank,MonoSingleton<GameDataManager>.inst.cRankInfoList[(i + 1)].Name, MonoSingleton<GameDataManager>.inst.cRankInfoList[(i + 1)].Flag, MonoSingleton<GameDataManager>.inst.cRankInfoList[(i+1)].Score, 0);
        }
    }

    void InitRank(int nRank, string name, string flag, int score, int reward)
    {
        GameObject go_rank = Instantiate(go_template, go_template.transform.parent);
        // The value passed to sY is 200 - nRank * 80, so rank 1 gives 120, rank 2 gives 40 and
        // rank 3 gives -40.
        go_rank.transform.localPosition = Vector3.zero.sY(200 - nRank * 80);

        go_rank.transform.Find("ID/Nick").GetComponent<UILabel>().text = name;
        go_rank.transform.Find("ID/MyFlag").GetComponent<UISprite>().spriteName = flag;
        go_rank.transform.Find("Rank").GetComponent<UILabel>().text = nRank.ToString();

        // Ranks 1 to 3 get an ordinal label and the reward at index nRank - 1 of nRankReward.
        // Every other rank shows the localized BOX text when bRankReward is set, or hides its
        // Reward node.
        if(nRank == 1) {
            go_rank.transform.Find("Rank").GetComponent<UILabel>().text = "1st".ToString();
            go_rank.transform.Find("Reward/Gold").GetComponent<UILabel>().text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[0].ToString("###,#");
        }
            
        else if(nRank == 2) {
            go_rank.transform.Find("Rank").GetComponent<UILabel>().text = "2nd".ToString();
            go_rank.transform.Find("Reward/Gold").GetComponent<UILabel>().text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[1].ToString("###,#");
        }
        else if(nRank == 3) {
            go_rank.transform.Find("Rank").GetComponent<UILabel>().text = "3rd".ToString();
            go_rank.transform.Find("Reward/Gold").GetComponent<UILabel>().text = "WAVE X " + MonoSingleton<GameDataManager>.inst.nRankReward[2].ToString("###,#");
        }
        else { // 보상이 박스 이도록 RankReward
            if (MonoSingleton<GameDataManager>.inst.bRankReward) {
                go_rank.transform.Find("Reward/Gold").GetComponent<UILabel>().text = Localization.Get("BOX");
            }
            else
                go_rank.transform.Find("Reward").gameObject.SetActive(false);
        }
        go_rank.transform.Find("Score/Score").GetComponent<UILabel>().text = "SCORE : "+score.ToString("###,#");
        // The clone is activated only after all its labels are filled.
        go_rank.gameObject.SetActive(true);

        // Tracked so OnDisable can destroy it.
        RankList.Add(go_rank);
    }

    void OnDisable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackRankPopupClose);
        // Removes from the front until the list is empty; Destroy takes effect at the end of the
        // frame, but the list entry is dropped at once.
        while (RankList.Count > 0) {            
                Destroy(RankList[0]);
                RankList.Remove(RankList[0]);
        }
        RankList.Clear();        
    }

    void PopupClose(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // Picks the PvP panel to reopen from the loaded scene name: WORLD and SHOP have their own
        // managers, and any other scene goes to PVP_GameInterface.
        if (Application.loadedLevelName == "WORLD") {
            MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Show();
        }
        else if (Application.loadedLevelName == "SHOP") {
            MonoSingleton<SHOP_MainPopupManager>.inst.goPVP.SetActive(true);
        }
        else {
            MonoSingleton<PVP_GameInterface>.inst.goPVP.SetActive(true);
        }
        // Deactivating the popup fires OnDisable, which unhooks the back key and destroys the rank
        // rows.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Back-key handler with the same steps as PopupClose, without the GameObject argument the
    /// click delegate needs.
    /// </summary>
    void BackRankPopupClose()
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        if (Application.loadedLevelName == "WORLD") {
            MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Show();
        }
        else if (Application.loadedLevelName == "SHOP") {
            MonoSingleton<SHOP_MainPopupManager>.inst.goPVP.SetActive(true);
        }
        else {
            MonoSingleton<PVP_GameInterface>.inst.goPVP.SetActive(true);
        }
        gameObject.SetActive(false);
    }

    void onRewardPopup(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // Builds the reward request and hands it to NetworkManager, with onRewardResult passed as
        // the callback.
        System.Collections.Hashtable data = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachrankingrewardexist);
        NetworkManager.NetworkProcess networkProcess
           = new NetworkManager.NetworkProcess("galsafen", data, onRewardResult, null);

        MonoSingleton<NetworkManager>.inst.StartProcess(networkProcess);
        // Cleared as soon as the request is sent, before any reply, so the button stays hidden on
        // the next OnEnable.
        MonoSingleton<GameDataManager>.inst.nMyRankReward = 0;

        // Started by name because onRewardResult stops it with the string form of StopCoroutine,
        // which only matches coroutines started by name.
        StartCoroutine("WaitRank");
    }

    IEnumerator WaitRank()
    {
        // If no reply arrives within 5 seconds of scaled time, the shared NetworkError object is
        // shown; a reply that comes first stops this.
        yield return new WaitForSeconds(5.0f);
        MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
    }

    void onRewardResult(NetworkManager.NetworkProcess process)
    {
        StopCoroutine("WaitRank");
        
        // Each field is read as text and parsed. A value that is not an integer makes int.Parse
        // throw, which leaves the popup open and opens no reward panel.
        MonoSingleton<GameDataManager>.inst.cMyRankReward.Rank1 = int.Parse(process._responseJson["round1rank"].ToString());
        MonoSingleton<GameDataManager>.inst.cMyRankReward.Rank2 = int.Parse(process._responseJson["round2rank"].ToString());
        MonoSingleton<GameDataManager>.inst.cMyRankReward.Rank3 = int.Parse(process._responseJson["round3rank"].ToString());

        MonoSingleton<GameDataManager>.inst.cMyRankReward.nReward1 = int.Parse(process._responseJson["round1reward"].ToString());
        MonoSingleton<GameDataManager>.inst.cMyRankReward.nReward2 = int.Parse(process._responseJson["round2reward"].ToString());
        MonoSingleton<GameDataManager>.inst.cMyRankReward.nReward3 = int.Parse(process._responseJson["round3reward"].ToString());

        // The popup hides, which fires OnDisable, before the reward panel of the current scene
        // opens, using the same scene split as PopupClose.
        gameObject.SetActive(false);

        if (Application.loadedLevelName == "WORLD") {
            MonoSingleton<Cross_WorldMapManager>.inst.Reward_Show();
        }
        else if (Application.loadedLevelName == "SHOP") {
            MonoSingleton<SHOP_MainPopupManager>.inst.goReward.SetActive(true);
        }
        else {
            MonoSingleton<PVP_GameInterface>.inst.goReward.SetActive(true);
        }
    }
}
