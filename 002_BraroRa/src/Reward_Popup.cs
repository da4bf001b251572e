/*
 * Shows the player's results for three consecutive ranking rounds, lets each round's reward be
 * claimed once, and plays a box-opening sequence for the claim. OnEnable reads ranks and claim
 * states from GameDataManager.inst.cMyRankReward and fills the left, center and right columns. A
 * column button passes its guards, sets nRewardRequestRank and calls RewardComplete to mark the
 * claim and hand the reward to MoneyData, HeartData or Cross_ItemManager, then sends a claim
 * packet carrying that round's day code. RewardComplete starts RewardAnimation, and the result
 * overlay cannot be closed until that coroutine sets isClose.
 */
using UnityEngine;
using System.Collections;

public class Reward_Popup : MonoBehaviour {

    public UIEventListener CloseButton;
    public UIEventListener RewardBtn1;
    public UIEventListener RewardBtn2;
    public UIEventListener RewardBtn3;
    /// <summary>
    /// The Left, Center and Right groups each describe one round column; the claim handlers send
    /// day codes offset by 30, 20 and 10 for them.
    /// </summary>
    public UILabel LeftDate;
    public UILabel LeftRank;
    public GameObject LeftRewardBox;
    public GameObject LeftRewardItemBox;
    public GameObject LeftNoneReward;
    public UILabel LeftReward;
    public UILabel LeftMessage;
    public UISprite LeftBtnSprite;
    public UILabel CenterDate;
    public UILabel CenterRank;
    public GameObject CenterRewardBox;
    public GameObject CenterRewardItemBox;
    public GameObject CenterNoneReward;
    public UILabel CenterReward;
    public UILabel CenterMessage;
    public UISprite CenterBtnSprite;
    public UILabel RightDate;
    public UILabel RightRank;
    public GameObject RightRewardBox;
    public GameObject RightRewardItemBox;
    public GameObject RightNoneReward;
    public UILabel RightReward;
    public UILabel RightMessage;
    public UISprite RightBtnSprite;

    /// <summary>
    /// JoinReward is visible only while GameDataManager.inst.bRankReward is set, the same flag that
    /// lets ranks above 3 claim a box.
    /// </summary>
    public GameObject JoinReward;
    /// <summary>
    /// These show the per-rank gold multipliers nRankReward[0..2] for ranks 1 to 3.
    /// </summary>
    public UILabel Rank1Reward;
    public UILabel Rank2Reward;
    public UILabel Rank3Reward;

    /// <summary>
    /// Claim-state text per column, set in OnEnable and overwritten by RewardComplete when a claim
    /// is made.
    /// </summary>
    public UILabel LeftRewardState;
    public UILabel CenterRewardState;
    public UILabel RightRewardState;

    /// <summary>
    /// RewardLabel and the RewardOK overlay form the result screen opened by RewardComplete and
    /// closed through RewardOKClose or the back button.
    /// </summary>
    public UILabel RewardLabel;
    public GameObject RewardOK;
    public UIEventListener RewardOKClose;
    public UIEventListener Record_Go;
    public UILabel JoinRewardLabel;

    /// <summary>
    /// Widgets driven by RewardAnimation: the spine box, smoke, coin flipbook, gold amount, heart
    /// count and skill icon.
    /// </summary>
    public Spine.Unity.SkeletonAnimation Reward_Box;
    public ParticleSystem SmokeParticle;
    public GameObject CoinSprite;
    public UILabel GetMoneyValue;
    public GameObject RewardHeart;
    public UILabel RewardHeartLable;
    public GameObject RewardSkill;
		
    /// <summary>
    /// Created lazily in OnEnable and used for the box show and box open sounds.
    /// </summary>
    private AudioSource source_Effect;
    public AudioClip audioBoxShow;
    public AudioClip audioBoxOpen;

    /// <summary>
    /// False while RewardAnimation is running; both overlay close handlers return early until it is
    /// true.
    /// </summary>
    private bool isClose = false;

    /// <summary>
    /// Replaced in OnEnable by the manager's RewardList; its Rank1..Rank3 fields hold the rank per
    /// round and nReward1..nReward3 the claim state.
    /// </summary>
    private RewardList myReward = new RewardList();
    /// <summary>
    /// Rank of the claim in progress; values above 3 select a box reward, 1 to 3 select gold.
    /// </summary>
    private int nRewardRequestRank = -1;
	
    // Use this for initialization
    void Start () {
        // Listeners are wired once here, while all data is repainted in OnEnable so each reopening
        // shows current values.
        CloseButton.onClick = PopupClose;
        RewardBtn1.onClick = onLeftBtn;
        RewardBtn2.onClick = onCenterBtn;
        RewardBtn3.onClick = onRightBtn;
        RewardOKClose.onClick = onRewardOKClose;
        Record_Go.onClick = onRecordGo;
    }

    void OnEnable()
    {
				// OnEnable runs at every activation, so the check keeps a reopened popup from
				// gaining another AudioSource.
				if (source_Effect == null)
    source_Effect = gameObject.AddComponent<AudioSource>();	
				source_Effect.playOnAwake = false;
						
        //뒤로가기 델리게이트 추가
        GameDataManager.inst.BackButtonEventAdd(BackRewardPopupClose);
        if (GameDataManager.inst.bRankReward)
            JoinReward.SetActive(true);
        else
            JoinReward.SetActive(false);

        // Indexed later as rank minus one, so rank 1 reads nRankReward[0].
        int[] arrRankReward = new int[3];
        arrRankReward[0] = GameDataManager.inst.nRankReward[0];;
        arrRankReward[1] = GameDataManager.inst.nRankReward[1];;
        arrRankReward[2] = GameDataManager.inst.nRankReward[2];;
        // The custom format groups thousands: 1500 gives "WAVE X 1,500", while 0 formats as an
        // empty number.
        Rank1Reward.text = "WAVE X " + arrRankReward[0].ToString("#,###");
        Rank2Reward.text = "WAVE X " + arrRankReward[1].ToString("#,###");
        Rank3Reward.text = "WAVE X " + arrRankReward[2].ToString("#,###");
        
        int nJoinReward = GameDataManager.inst.nRankReward[3];
        
        // Day-code example: for 1000, left is (1000-30)/20 = 48 and right is (1000-20)/20 = 49;
        // for 1010 both give 49, so the integer division decides which branch below is taken.
        int nDayCode = BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow);

        int nLeftDayCode = (nDayCode - 30) / 20;
        int nRightDayCode = (nDayCode - 20) / 20;

        System.DateTime LeftDateValue = BraroRa.Time.GetDateFromDayCode(nLeftDayCode);
        System.DateTime RightDateValue = BraroRa.Time.GetDateFromDayCode(nRightDayCode);

        // Equal dates mean left and center are rounds 1 and 2 of that date and right is round 1 of
        // the next day; otherwise left is round 2 of the earlier date and center and right are
        // rounds 1 and 2 of the later one.
        if (LeftDateValue == RightDateValue)
        {
            LeftDate.text = LeftDateValue.ToString("yyyy/M/d") + " Round 1 ";
            CenterDate.text = LeftDateValue.ToString("yyyy/M/d") + " Round 2";           
            RightDate.text = LeftDateValue.AddDays(1).ToString("yyyy/M/d") + " Round 1";  
        }
        else 
        {
            LeftDate.text = LeftDateValue.ToString("yyyy/M/d") + " Round 2";
            CenterDate.text = RightDateValue.ToString("yyyy/M/d") + " Round 1";
            RightDate.text = RightDateValue.ToString("yyyy/M/d") + " Round 2";
        }



        myReward = GameDataManager.inst.cMyRankReward;

        // A negative rank means the player was not ranked that round: no box, the none marker and
        // message 3.
        if( myReward.Rank1 < 0 )
        {
            LeftRank.text = Localization.Get("PVP_RANK") + " : " + Localization.Get("RANK_NOT");
            LeftRewardBox.SetActive(false);
            LeftNoneReward.SetActive(true);
            LeftReward.gameObject.SetActive(false);
            LeftRewardItemBox.SetActive(false);
            LeftMessage.text = Localization.Get("RANK_MESSAGE3");
        }
        else
        {
            LeftRank.text = Localization.Get("PVP_RANK") + " : " + myReward.Rank1.ToString();

            // Top three get gold equal to the current stage number parsed from Descryption() times
            // the rank multiplier, e.g. stage "12" with multiplier 50 shows 600.
            if(myReward.Rank1 <= 3)
            {
                LeftRewardBox.SetActive(true);
                LeftNoneReward.SetActive(false);
                LeftReward.gameObject.SetActive(true);
                LeftRewardItemBox.SetActive(false);
                LeftRewardBox.transform.Find("Box").gameObject.SetActive(true);
                LeftReward.text = (int.Parse(GameDataManager.inst.GetCurrentStage().Descryption()) * arrRankReward[myReward.Rank1 - 1]).ToString("###,#");
                LeftMessage.text = string.Format(Localization.Get("RANK_MESSAGE1"), myReward.Rank1);
                
                // The box sprite follows the rank, Gold01 for first through Gold03 for third.
                if (myReward.Rank1 == 1)
                {
                    LeftRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold01";
                }
                else if (myReward.Rank1 == 2)
                {
                    LeftRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold02";
                }
                else if (myReward.Rank1 == 3)
                {
                    LeftRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold03";
                }
            }
            else
            {
                // Ranks above 3 show a single box item, "X 1", only while bRankReward is set;
                // otherwise the none marker is shown.
                if (GameDataManager.inst.bRankReward)
                {
                    LeftRewardBox.SetActive(true);
                    LeftNoneReward.SetActive(false);
                    LeftRewardItemBox.SetActive(true);
                    LeftRewardBox.transform.Find("Box").gameObject.SetActive(false);
                    LeftReward.gameObject.SetActive(true);
                    
                    LeftReward.text = "X 1";
                        
                }
                else
                {
                    LeftRewardBox.SetActive(false);
                    LeftNoneReward.SetActive(true);
                    LeftRewardItemBox.SetActive(false);
                    LeftReward.gameObject.SetActive(false);

                }                

                LeftMessage.text = Localization.Get("RANK_MESSAGE2");
            }
        }   

        // Center column, same rules as the left one but driven by Rank2.
        if( myReward.Rank2 < 0 )
        {
            CenterRank.text = Localization.Get("PVP_RANK") + " : " + Localization.Get("RANK_NOT");
            CenterRewardBox.SetActive(false);
            CenterNoneReward.SetActive(true);
            CenterRewardItemBox.SetActive(false);
                CenterReward.gameObject.SetActive(false);

            CenterMessage.text = Localization.Get("RANK_MESSAGE3");
        }
        else
        {
            CenterRank.text = Localization.Get("PVP_RANK") + " : " + myReward.Rank2.ToString();

            if (myReward.Rank2 <= 3)
            {
                CenterRewardBox.SetActive(true);
                CenterNoneReward.SetActive(false);
                CenterReward.gameObject.SetActive(true);
                CenterRewardItemBox.SetActive(false);

                CenterRewardBox.transform.Find("Box").gameObject.SetActive(true);
                CenterReward.text = (int.Parse(GameDataManager.inst.GetCurrentStage().Descryption()) * arrRankReward[myReward.Rank2 - 1]).ToString("#,###");
                CenterMessage.text = string.Format(Localization.Get("RANK_MESSAGE1"), myReward.Rank2);
                
                if (myReward.Rank2 == 1)
                {
                    CenterRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold01";
                }
                else if (myReward.Rank2 == 2)
                {
                    CenterRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold02";
                }
                else if (myReward.Rank2 == 3)
                {
                    CenterRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold03";
                }
            }
            else
            {
                if (GameDataManager.inst.bRankReward)
                {
                    CenterRewardBox.SetActive(true);
                    CenterNoneReward.SetActive(false);
                    CenterRewardItemBox.SetActive(true);
                    CenterRewardBox.transform.Find("Box").gameObject.SetActive(false);
                    CenterReward.gameObject.SetActive(true);

                    CenterReward.text = "X 1";
                }
                else
                {
                    CenterRewardBox.SetActive(false);
                    CenterNoneReward.SetActive(true);
                    CenterRewardItemBox.SetActive(false);
                    CenterReward.gameObject.SetActive(false);
                }

                CenterMessage.text = Localization.Get("RANK_MESSAGE2");
            }
        }

        // Right column, same rules driven by Rank3.
        if( myReward.Rank3 < 0 )
        {
            RightRank.text = Localization.Get("PVP_RANK") + " : " + Localization.Get("RANK_NOT");
            RightRewardBox.SetActive(false);
            RightNoneReward.SetActive(true);
            RightRewardItemBox.SetActive(false);
                RightReward.gameObject.SetActive(false);

            RightMessage.text = Localization.Get("RANK_MESSAGE3");
        }
        else
        {
            RightRank.text = Localization.Get("PVP_RANK") + " : " + myReward.Rank3.ToString();

            if (myReward.Rank3 <= 3)
            {
                RightRewardBox.SetActive(true);
                RightNoneReward.SetActive(false);
                RightReward.gameObject.SetActive(true);
                RightRewardItemBox.SetActive(false);

                RightRewardBox.transform.Find("Box").gameObject.SetActive(true);
                RightReward.text = (int.Parse(GameDataManager.inst.GetCurrentStage().Descryption()) * arrRankReward[myReward.Rank3 - 1]).ToString("#,###");
                RightMessage.text = string.Format(Localization.Get("RANK_MESSAGE1"), myReward.Rank3);                
                
                if (myReward.Rank3 == 1)
                {
                    RightRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold01";
                }
                else if (myReward.Rank3 == 2)
                {
                    RightRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold02";
                }
                else if (myReward.Rank3 == 3)
                {
                    RightRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold03";
                }
            }
            else
            {
                if (GameDataManager.inst.bRankReward)
                {
                    RightRewardBox.SetActive(true);
                    RightNoneReward.SetActive(false);
                    RightRewardItemBox.SetActive(true);
                    RightRewardBox.transform.Find("Box").gameObject.SetActive(false);
                    RightReward.gameObject.SetActive(true);
                    RightReward.text = "X 1";
                }
                else
                {
                    RightRewardBox.SetActive(false);
                    RightRewardItemBox.SetActive(false);
                    RightNoneReward.SetActive(true);
                    RightReward.gameObject.SetActive(false);
                }

                RightMessage.text = Localization.Get("RANK_MESSAGE2");
            }
        }   

        // Claim state -1 shows state 3 with pvp_button; 0 is claimable with button_blue; any other
        // value is treated as claimed with pvp_button01.
        if( myReward.nReward1 == -1 )
        {
            LeftRewardState.text = Localization.Get("RANK_REWARD_STATE3");
            LeftBtnSprite.spriteName = "pvp_button";
        }
        else if( myReward.nReward1 == 0 )
        {
            // Example: state 0, rank 7 and bRankReward false shows state 4 with the blue button,
            // and onLeftBtn still rejects the tap.
            if (myReward.Rank1 > 3)
            {
                if (GameDataManager.inst.bRankReward)
                {
                    LeftRewardState.text = Localization.Get("RANK_REWARD_STATE2");
                }
                else
                {
                    LeftRewardState.text = Localization.Get("RANK_REWARD_STATE4");
                }
            }
            else
            {
                LeftRewardState.text = Localization.Get("RANK_REWARD_STATE2");
            }
            LeftBtnSprite.spriteName = "button_blue";
        }
        else
        {
            if (myReward.Rank1 > 3)
            {
                if (GameDataManager.inst.bRankReward)
                {
                    LeftRewardState.text = Localization.Get("RANK_REWARD_STATE1");
                }
                else
                {
                    LeftRewardState.text = Localization.Get("RANK_REWARD_STATE4");
                }
            }
            else
            {
                LeftRewardState.text = Localization.Get("RANK_REWARD_STATE1");
            }
            LeftBtnSprite.spriteName = "pvp_button01";
        }
        
        // Center claim state, same mapping as the left column using nReward2 and Rank2.
        if( myReward.nReward2 == -1 )
        {
            CenterRewardState.text = Localization.Get("RANK_REWARD_STATE3");
            CenterBtnSprite.spriteName = "pvp_button";
        }
        else if( myReward.nReward2 == 0 )
        {
            if (myReward.Rank2 > 3)
            {
                if (GameDataManager.inst.bRankReward)
                {
                    CenterRewardState.text = Localization.Get("RANK_REWARD_STATE2");
                }
                else
                {
                    CenterRewardState.text = Localization.Get("RANK_REWARD_STATE4");
                }
            }
            else
            {
                CenterRewardState.text = Localization.Get("RANK_REWARD_STATE2");
            }
            CenterBtnSprite.spriteName = "button_blue";
        }
        else
        {
            if (myReward.Rank2 > 3)
            {
                if (GameDataManager.inst.bRankReward)
                {
                    CenterRewardState.text = Localization.Get("RANK_REWARD_STATE1");
                }
                else
                {
                    CenterRewardState.text = Localization.Get("RANK_REWARD_STATE4");
                }
            }
            else
            {
                CenterRewardState.text = Localization.Get("RANK_REWARD_STATE1");
            }
            CenterBtnSprite.spriteName = "pvp_button01";
        }
        
        // Right claim state, same mapping using nReward3 and Rank3.
        if( myReward.nReward3 == -1 )
        {
            RightRewardState.text = Localization.Get("RANK_REWARD_STATE3");
            RightBtnSprite.spriteName = "pvp_button";
        }
        else if( myReward.nReward3 == 0 )
        {
            if (myReward.Rank3 > 3)
            {
                if (GameDataManager.inst.bRankReward)
                {
                    RightRewardState.text = Localization.Get("RANK_REWARD_STATE2");
                }
                else
                {
                    RightRewardState.text = Localization.Get("RANK_REWARD_STATE4");
                }
            }
            else
            {
                RightRewardState.text = Localization.Get("RANK_REWARD_STATE2");
            }
            RightBtnSprite.spriteName = "button_blue";
        }
        else
        {
            if (myReward.Rank3 > 3)
            {
                if (GameDataManager.inst.bRankReward)
                {
                    RightRewardState.text = Localization.Get("RANK_REWARD_STATE1");
                }
                else
                {
                    RightRewardState.text = Localization.Get("RANK_REWARD_STATE4");
                }
            }
            else
            {
                RightRewardState.text = Localization.Get("RANK_REWARD_STATE1");
            }
            RightBtnSprite.spriteName = "pvp_button01";
        }

        // Cleared so a rank from an earlier opening cannot leak into the next claim.
        nRewardRequestRank = -1;

        JoinRewardLabel.text = Localization.Get("BOX");

        GameDataManager.inst.nMyRankReward = 0;
    }

    /// <summary>
    /// Paired with the add in OnEnable so a hidden popup no longer reacts to the back button.
    /// </summary>
    void OnDisable()
    {
        //뒤로가기 델리게이트 삭제
        GameDataManager.inst.BackButtonEventRemove(BackRewardPopupClose);
    }

    /// <summary>
    /// The loaded scene decides which PVP panel is shown again before this popup hides itself.
    /// </summary>
    void PopupClose(GameObject go)
    {
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if (Application.loadedLevelName == "WORLD")
            Cross_WorldMapManager.inst.Pvp_Show();
        else if( Application.loadedLevelName == "SHOP")
            SHOP_MainPopupManager.inst.goPVP.SetActive(true);
        else
            PVP_GameInterface.inst.goPVP.SetActive(true);

        gameObject.SetActive(false);
    } 

    /// <summary>
    /// Back-button twin of PopupClose; the two need to stay in step.
    /// </summary>
    void BackRewardPopupClose()
    {
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if (Application.loadedLevelName == "WORLD")
            Cross_WorldMapManager.inst.Pvp_Show();
        else if (Application.loadedLevelName == "SHOP")
            SHOP_MainPopupManager.inst.goPVP.SetActive(true);
        else
            PVP_GameInterface.inst.goPVP.SetActive(true);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only state 0 is claimable, and unranked rounds or ranks above 3 without bRankReward are
    /// refused before anything changes.
    /// </summary>
    void onLeftBtn(GameObject go)
    {
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if( myReward.nReward1 != 0 )
            return;

        if (myReward.Rank1 < 0 || (myReward.Rank1 > 3 && !GameDataManager.inst.bRankReward))
            return;
        // Must be set before RewardComplete, which reads it to choose between gold and a box
        // reward.
        nRewardRequestRank = myReward.Rank1;
        // The claim is marked locally before the packet is sent, so a second tap is stopped by the
        // state check even while the request is pending.
        RewardComplete(1);                
        
        //전송
        int nDayCode = BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow) - 30;
            
        System.Collections.Hashtable data = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachrewardget);
        data.Add("DayCode", nDayCode);
        data.Add("Rank", nRewardRequestRank);
        NetworkManager.NetworkProcess process = new NetworkManager.NetworkProcess("galsafen", data, null, null);                
        NetworkManager.inst.StartProcess(process);
    }

    /// <summary>
    /// Center column claim; same guards and order as onLeftBtn, with day code offset 20.
    /// </summary>
    void onCenterBtn(GameObject go)
    {
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if( myReward.nReward2 != 0 )
            return;

        if (myReward.Rank2 < 0 || (myReward.Rank2 > 3 && !GameDataManager.inst.bRankReward))
            return;
        nRewardRequestRank = myReward.Rank2;
        RewardComplete(2);        
        
        //전송
        int nDayCode = BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow) - 20;
				
				
        System.Collections.Hashtable data = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachrewardget);
        data.Add("DayCode", nDayCode);
        data.Add("Rank", nRewardRequestRank);
        NetworkManager.NetworkProcess process = new NetworkManager.NetworkProcess("galsafen", data, null, null);                
        NetworkManager.inst.StartProcess(process);
    }

    /// <summary>
    /// Right column claim; same guards and order as onLeftBtn, with day code offset 10.
    /// </summary>
    void onRightBtn(GameObject go)
    {
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if( myReward.nReward3 != 0 )
            return;

        if (myReward.Rank3 < 0 || (myReward.Rank3 > 3 && !GameDataManager.inst.bRankReward))
            return;
        nRewardRequestRank = myReward.Rank3;
        RewardComplete(3);        
        
        
        //전송
        int nDayCode = BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow) - 10;
            
        System.Collections.Hashtable data = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachrewardget);
        data.Add("DayCode", nDayCode);
        data.Add("Rank", nRewardRequestRank);
        NetworkManager.NetworkProcess process = new NetworkManager.NetworkProcess("galsafen", data, null, null);                
        NetworkManager.inst.StartProcess(process);
    }

    /// <summary>
    /// nIndex 1 to 3 selects the column to mark claimed and the day code offset; any other value
    /// leaves the day code at 0.
    /// </summary>
    void RewardComplete( int nIndex )
    {
        int nDayCode = 0;

        if (nIndex == 1)
        {
            myReward.nReward1 = 1;
            LeftRewardState.text = Localization.Get("RANK_REWARD_STATE1");
            LeftBtnSprite.spriteName = "pvp_button01";
            nDayCode = BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow) - 30;
        }
        else if (nIndex == 2)
        {
            myReward.nReward2 = 1;
            CenterRewardState.text = Localization.Get("RANK_REWARD_STATE1");
            CenterBtnSprite.spriteName = "pvp_button01";
            nDayCode = BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow) - 20;
        }
        else if (nIndex == 3)
        {
            myReward.nReward3 = 1;
            RightRewardState.text = Localization.Get("RANK_REWARD_STATE1");
            RightBtnSprite.spriteName = "pvp_button01";
            nDayCode = BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow) - 10;
        }

        int nMoneyValue = 0;
		bool bHeartReward = false;
        // Box reward example: day code 1230 gives 1230/10 = 123 and 123 % 12 = 3, a skill reward,
        // while remainders 0, 4 and 8 give hearts.
        if (nRewardRequestRank > 3)
        {
            int nRankReward = GetJoinReward(nDayCode / 10);
            if (nRankReward == 0 || nRankReward == 4 || nRankReward == 8)
            {
                // Remainders 0, 4 and 8 map to 1, 2 and 3 hearts.
                int ReawrdHeart = (nRankReward / 4) + 1;
                RewardLabel.text = string.Format(Localization.Get("RANK_REWARD_HEART"), ReawrdHeart);
                RewardHeartLable.text = ReawrdHeart.ToString();
                RewardHeart.GetComponent<TweenPosition>().ResetToBeginning();
                RewardHeart.GetComponent<TweenScale>().ResetToBeginning();
				
				HeartData.GetHeartUP(ReawrdHeart);
				bHeartReward = true;
            }
            else
            {
                RewardLabel.text = string.Format(Localization.Get("RANK_REWARD_SKILL"), 1);
                RewardSkill.GetComponent<TweenPosition>().ResetToBeginning();
                RewardSkill.GetComponent<TweenScale>().ResetToBeginning();
                // GetSkillName also grants the item, so it has to run exactly once per claim.
                RewardSkill.GetComponent<UISprite>().spriteName = GetSkillName(nRankReward);
            }
        }
        else
        {
            // Gold follows the same formula as the OnEnable label, e.g. stage 12 times multiplier
            // 50 gives 600.
            int nGameStage = int.Parse(GameDataManager.inst.GetCurrentStage().Descryption());
            nMoneyValue = nGameStage * GameDataManager.inst.nRankReward[nRewardRequestRank - 1];
            
            GetMoneyValue.text = nMoneyValue.ToString("###,#");
            MoneyData.SetValue(nMoneyValue.ToString());
            // Records the gold amount as an analytics event.
            TapjoyUnity.Tapjoy.TrackEvent("Gold", "Get", "Reward", "Rank", nMoneyValue);
            RewardLabel.text = string.Format(Localization.Get("RANK_REWARD_OK"), nMoneyValue.ToString("#,###"));
            GetMoneyValue.gameObject.SetActive(false);
            // Tweens are rewound so RewardAnimation can play them forward from the start.
            GetMoneyValue.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            GetMoneyValue.gameObject.GetComponent<TweenScale>().ResetToBeginning();
        }
       
        // Removed again only by the overlay close handlers once isClose is true.
        GameDataManager.inst.BackButtonEventAdd(BackRewardOKPopupClose);
        RewardOK.SetActive(true);
        // Every result widget starts hidden so the coroutine reveals only the one matching this
        // claim.
        GetMoneyValue.gameObject.SetActive(false);
        RewardHeart.SetActive(false);
        RewardHeartLable.gameObject.SetActive(false);
        RewardSkill.SetActive(false);
        RewardLabel.gameObject.SetActive(false);            
        SmokeParticle.gameObject.SetActive(false);            
        // The box idles on the looping "base" animation until the coroutine switches to the
        // opening clip.
        Reward_Box.state.SetAnimation(0, "base", true);

        source_Effect.PlayOneShot(audioBoxShow, VolumeManager.volume_SOUND);

        // The coroutine needs the rank and the heart flag to pick which reward widget to reveal.
        StartCoroutine(RewardAnimation(nRewardRequestRank , bHeartReward));
    }

    /// <summary>
    /// Maps a box reward number to its skill sprite and grants one matching item; 1 and any
    /// unlisted value fall to the shotgun, and 0, 4 and 8 never arrive here from RewardComplete.
    /// </summary>
    string GetSkillName(int nValue)
    {
        string strName = "skills_shotgun";

        switch (nValue)
        {
            case 2:
                strName = "skills_bird";
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Bird, 1);
                break;
            case 3:
                strName = "skills_hurricane";
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Tornade, 1);
                break;
            case 5:
                strName = "skills_blood";
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Blood, 1);
                break;
            case 6:
                strName = "skills_wall";
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Wall, 1);
                break;
            case 7:
                strName = "skills_btrab";
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Mine, 1);
                break;
            case 9:
                strName = "skills_immotal";
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Immortal, 1);
                break;
            case 10:
                strName = "skills_meteor";
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Meteo, 1);
                break;
            case 11:
                strName = "skills_car";
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.BatteringRam, 1);
                break;
            default:
                Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Shotgun, 1);
                break;
        }

        return strName;
    }

    int GetJoinReward(int nDaycode)
    {
        // Yields 0 to 11, so the box reward repeats every twelve values of the divided day code.
        return nDaycode % 12;
    }

    void onRewardOKClose( GameObject go )
    {
        // Taps during the box sequence are ignored so the reward reveal cannot be skipped.
        if( !isClose ) return;

        GameDataManager.inst.BackButtonEventRemove(BackRewardOKPopupClose);
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        
        RewardOK.SetActive(false);   
    }

    void BackRewardOKPopupClose()
    {
        if (!isClose) return;

        GameDataManager.inst.BackButtonEventRemove(BackRewardOKPopupClose);
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        RewardOK.SetActive(false);
    }

    /// <summary>
    /// Like PopupClose, but opens the rank screen of the loaded scene instead of the PVP panel.
    /// </summary>
    void onRecordGo(GameObject go)
    {
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if (Application.loadedLevelName == "WORLD")
            Cross_WorldMapManager.inst.Rank_Show();
        else if (Application.loadedLevelName == "SHOP")
            SHOP_MainPopupManager.inst.goRank.SetActive(true);
        else
            PVP_GameInterface.inst.goRank.SetActive(true);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Timeline: opening clip after 1 s, sound and smoke at 2 s, reward reveal at 3 s, then the
    /// coin flipbook and the final loop.
    /// </summary>
    IEnumerator RewardAnimation(int nIndex,bool bHeart)
    {
        isClose = false;
        yield return new WaitForSeconds(1f);
        Reward_Box.state.SetAnimation(0, "base001", false);
        yield return new WaitForSeconds(1f);
        source_Effect.PlayOneShot(audioBoxOpen, VolumeManager.volume_SOUND);
        SmokeParticle.gameObject.SetActive(true);
        SmokeParticle.Play();
        yield return new WaitForSeconds(1f);
        int nCount = 0;
        int nAnimationCount = 1;

        if (nIndex > 3)
        {
			if(bHeart)
			{
				RewardHeart.SetActive(true);
				RewardHeartLable.gameObject.SetActive(true);
				RewardHeart.GetComponent<TweenPosition>().PlayForward();
				RewardHeart.GetComponent<TweenScale>().PlayForward();
			}
			else
			{
				RewardSkill.SetActive(true);
				RewardSkill.GetComponent<TweenPosition>().PlayForward();
				RewardSkill.GetComponent<TweenScale>().PlayForward();
			}
        }
        else
        {
            CoinSprite.SetActive(true);
            GetMoneyValue.gameObject.SetActive(true);
            GetMoneyValue.gameObject.GetComponent<TweenPosition>().PlayForward();
            GetMoneyValue.gameObject.GetComponent<TweenScale>().PlayForward();
        }

        RewardLabel.gameObject.SetActive(true);

        // Cycles sprites coin01 to coin22 twice, 44 waits of 0.02 s, also for heart and skill
        // rewards where CoinSprite is hidden, so the close delay stays the same.
        while (nCount != 2)
        {
            yield return new WaitForSeconds(0.02f);
            CoinSprite.GetComponent<UISprite>().spriteName = "coin" + nAnimationCount.ToString("00");
            nAnimationCount++;
            if (nAnimationCount == 23)
            {
                nCount++;
                nAnimationCount = 1;
            }
        }

        CoinSprite.SetActive(false);

        Reward_Box.state.SetAnimation(0, "base1-1", true);
        // Only from here can the result overlay be closed.
        isClose = true;
    }
}
