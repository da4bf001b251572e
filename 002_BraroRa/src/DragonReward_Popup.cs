/*
 * Shows a three-column ranking reward popup and runs the claim flow for each column. OnEnable
 * reads three ranks, three reward states and per-rank multipliers from GameDataManager, then fills
 * the left, center and right columns with a date, rank text, reward visuals and a state label.
 * Clicking a column's button checks that the column can be claimed, then calls RewardComplete.
 * RewardComplete marks the column claimed, grants money, hearts or a skill item, and opens the
 * RewardOK panel. The click handler then sends a packet with a day code and the rank. The
 * RewardAnimation coroutine plays the box opening, and the isClose flag keeps RewardOK open until
 * that coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class DragonReward_Popup : MonoBehaviour
{
	/// <summary>
	/// Wired in Start to PopupClose. The Android back button is routed separately to
	/// BackRewardPopupClose, which skips the banner step.
	/// </summary>
	public	UIEventListener CloseButton;
	
	/// <summary>
	/// Claim buttons for the left, center and right columns. The column number also picks the
	/// day-code offset sent with the claim: 30, 20 or 10.
	/// </summary>
	public	UIEventListener	RewardBtn1;
	public	UIEventListener	RewardBtn2;
	public	UIEventListener	RewardBtn3;

	/// <summary>
	/// Left column widgets, driven by myReward.Rank1 and nReward1. The Center and Right groups
	/// below follow the same pattern with Rank2/nReward2 and Rank3/nReward3.
	/// </summary>
	public	UILabel			LeftDate;
	public	UILabel			LeftRank;
	/// <summary>
	/// Each RewardBox needs a child named "Box" with a UISprite. OnEnable reaches it through
	/// transform.Find and dereferences the result without a check.
	/// </summary>
	public	GameObject		LeftRewardBox;
	public	GameObject		LeftRewardItemBox;
	public	GameObject		LeftNoneReward;
	public	UILabel			LeftReward;
	public	UILabel			LeftMessage;
	public	UISprite		LeftBtnSprite;

	public	UILabel			CenterDate;
	public	UILabel			CenterRank;
	public	GameObject		CenterRewardBox;
	public	GameObject		CenterRewardItemBox;
	public	GameObject		CenterNoneReward;
	public	UILabel			CenterReward;
	public	UILabel			CenterMessage;
	public	UISprite		CenterBtnSprite;

	public	UILabel			RightDate;
	public	UILabel			RightRank;
	public	GameObject		RightRewardBox;
	public	GameObject		RightRewardItemBox;
	public	GameObject		RightNoneReward;
	public	UILabel			RightReward;
	public	UILabel			RightMessage;
	public	UISprite		RightBtnSprite;

	/// <summary>
	/// Shown only while bDragonRankReward is true. The same flag decides whether ranks above 3 earn
	/// anything.
	/// </summary>
	public	GameObject		JoinReward;

	/// <summary>
	/// Display the first three per-rank multipliers from nRankReward.
	/// </summary>
	public	UILabel			Rank1Reward;
	public	UILabel			Rank2Reward;
	public	UILabel			Rank3Reward;

	/// <summary>
	/// Set in OnEnable from the nReward states, and rewritten right away by RewardComplete when a
	/// column is claimed.
	/// </summary>
	public	UILabel			LeftRewardState;
	public	UILabel			CenterRewardState;
	public	UILabel			RightRewardState;

	/// <summary>
	/// RewardOK is the result panel opened by RewardComplete. RewardLabel holds its localized
	/// summary text.
	/// </summary>
	public	UILabel			RewardLabel;
	public	GameObject		RewardOK;
	/// <summary>
	/// Both this listener and the back-button handler ignore input until isClose is true.
	/// </summary>
	public	UIEventListener RewardOKClose;

	public	UIEventListener Record_Go;

	public  UILabel         JoinRewardLabel;

	/// <summary>
	/// Spine box: "base" loops while waiting, "base001" plays once to open it, and "base1-1" loops
	/// after the reveal.
	/// </summary>
	public  Spine.Unity.SkeletonAnimation Reward_Box;
	public  ParticleSystem  SmokeParticle;
	public  GameObject      CoinSprite;
	public  UILabel         GetMoneyValue;
	public  GameObject      RewardHeart;
	public  UILabel         RewardHeartLable;
	public  GameObject      RewardSkill;

	private AudioSource     source_Effect;
    public  AudioClip audioBoxShow;
    public  AudioClip audioBoxOpen;

	/// <summary>
	/// Set to false when RewardAnimation starts and to true when it ends, so the result panel
	/// cannot be dismissed mid-animation.
	/// </summary>
	private bool            isClose = false;

	/// <summary>
	/// Replaced in OnEnable by GameDataManager's cMyDragonRankReward. The click handlers read its
	/// fields and RewardComplete writes its nReward fields.
	/// </summary>
	private RewardList      myReward = new RewardList();
	/// <summary>
	/// Rank of the column being claimed, or -1 after OnEnable. Values 1–3 select a money reward and
	/// values above 3 select a join reward.
	/// </summary>
	private int				nRewardRequestRank = -1;

	void Start()
	{
		// Listeners are assigned in Start, which runs once, so they stay in place across later
		// disable/enable cycles.
		CloseButton.onClick = PopupClose;

		RewardBtn1.onClick = onLeftBtn;
		RewardBtn2.onClick = onCenterBtn;
		RewardBtn3.onClick = onRightBtn;

		RewardOKClose.onClick = onRewardOKClose;

		Record_Go.onClick = onRecordGo;
	}

	void OnEnable()
	{
		// The AudioSource is added once and reused; without the null check every OnEnable would
		// add another component.
		if( source_Effect == null )
		{
			source_Effect = gameObject.AddComponent<AudioSource>();
		}
		source_Effect.playOnAwake = false;

		// Paired with the removal in OnDisable, so the handler is registered only while the popup
		// is active.
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd( BackRewardPopupClose );

		if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
		{
			JoinReward.SetActive(true);
		}
		else
			JoinReward.SetActive(false);


		// Ranks 1–3 later index this array as rank-1, so rank 2 uses nRankReward[1].
		int[] nRank = new int[3];
		nRank[0] = MonoSingleton<GameDataManager>.inst.nRankReward[0];
		nRank[1] = MonoSingleton<GameDataManager>.inst.nRankReward[1];
		nRank[2] = MonoSingleton<GameDataManager>.inst.nRankReward[2];

		// With "#,###", 1500 shows as "1,500"; a multiplier of 0 formats to an empty string,
		// leaving just "WAVE X ".
		Rank1Reward.text = "WAVE X " + nRank[0].ToString("#,###");
		Rank2Reward.text = "WAVE X " + nRank[1].ToString("#,###");
		Rank3Reward.text = "WAVE X " + nRank[2].ToString("#,###");

		int nPeriod = MonoSingleton<GameDataManager>.inst.nRankReward[3];

		// Both block codes use integer division. For day code 1015, left = 985/20 = 49 and right =
		// 995/20 = 49, so the dates match. For 1025, left = 995/20 = 49 and right = 1005/20 = 50,
		// so they differ.
		int nEndDayCode = BraroRa.Time.GetRankModeDayCode( System.DateTime.UtcNow );
		int nLeftBlockDayCode = (nEndDayCode - 30)/20;
		int nRightBlockDayCode = (nEndDayCode - 20)/20;

		System.DateTime dtLeftDate = BraroRa.Time.GetDateFromDayCode( nLeftBlockDayCode );
		System.DateTime dtRightDate = BraroRa.Time.GetDateFromDayCode( nRightBlockDayCode );

		// Same date: left and center are rounds 1 and 2 of that date, and right is round 1 of the
		// next calendar day. Different dates: left is round 2 of the earlier date, and center and
		// right are rounds 1 and 2 of the later one.
		if( dtLeftDate == dtRightDate )
		{
			LeftDate.text = dtLeftDate.ToString( "yyyy/M/d" ) + " Round 1 ";
			CenterDate.text = dtLeftDate.ToString( "yyyy/M/d" ) + " Round 2";
			RightDate.text = dtLeftDate.AddDays(1).ToString( "yyyy/M/d" ) + " Round 1";
		}
		else
		{
			LeftDate.text = dtLeftDate.ToString( "yyyy/M/d" ) + " Round 2";
			CenterDate.text = dtRightDate.ToString( "yyyy/M/d" ) + " Round 1";
			RightDate.text = dtRightDate.ToString( "yyyy/M/d" ) + " Round 2";
		}

		myReward = MonoSingleton<GameDataManager>.inst.cMyDragonRankReward;

		// A negative rank means no ranking. The column shows the none-reward widgets and
		// RANK_MESSAGE3.
		if( myReward.Rank1 < 0 )
		{
			LeftRank.text = Localization.Get("PVP_RANK") + " : " + Localization.Get("RANK_NOT");
			LeftRewardBox.SetActive(false);
			LeftNoneReward.SetActive(true);
			LeftReward.gameObject.SetActive(false);
			LeftRewardItemBox.SetActive(false);
			LeftMessage.text = Localization.Get ("RANK_MESSAGE3");
		}
		else
		{				
			LeftRank.text = Localization.Get("PVP_RANK") + " : "+ myReward.Rank1.ToString();
			// Ranks 1–3 show a gold box with sprite Gold01–Gold03. The amount is the current
			// stage's Descryption() parsed as an int, times nRank[rank-1]; for example 200 × 5 =
			// 1000, shown as "1,000". Descryption() must return an integer string, or int.Parse
			// throws.
			if( myReward.Rank1 <= 3 )
			{
				LeftRewardBox.SetActive(true);
				LeftNoneReward.SetActive(false);
				LeftReward.gameObject.SetActive(true);
				LeftRewardItemBox.SetActive(false);
				LeftRewardBox.transform.Find("Box").gameObject.SetActive(true);
				LeftReward.text = (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption ()) * nRank[myReward.Rank1-1]).ToString("###,#");
				LeftMessage.text = string.Format( Localization.Get ("RANK_MESSAGE1"), myReward.Rank1 );
				if( myReward.Rank1 == 1 )
				{
					LeftRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold01";
				}
				else if( myReward.Rank1 == 2 )
				{
					LeftRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold02";
				}
				else if( myReward.Rank1 == 3 )
				{
					LeftRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold03";
				}
			}
			else
			{
				// Above rank 3, the item box labelled "X 1" appears only when bDragonRankReward is
				// set; otherwise the none-reward widgets show. RANK_MESSAGE2 is used either way.
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					LeftRewardBox.SetActive(true);
					LeftNoneReward.SetActive(false);
					LeftRewardItemBox.SetActive( true );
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
				LeftMessage.text = Localization.Get ("RANK_MESSAGE2");
			}
		}

		// Same layout rules as the left column, applied to Rank2.
		if( myReward.Rank2 < 0 )
		{
			CenterRank.text = Localization.Get("PVP_RANK") + " : " + Localization.Get("RANK_NOT");
			CenterRewardBox.SetActive(false);
			CenterNoneReward.SetActive(true);
			CenterRewardItemBox.SetActive(false);
			CenterReward.gameObject.SetActive(false);
			CenterMessage.text = Localization.Get ("RANK_MESSAGE3");
		}
		else
		{				
			CenterRank.text = Localization.Get("PVP_RANK") + " : "+ myReward.Rank2.ToString();
			if( myReward.Rank2 <= 3 )
			{
				CenterRewardBox.SetActive(true);
				CenterNoneReward.SetActive(false);
				CenterReward.gameObject.SetActive(true);
				CenterRewardItemBox.SetActive(false);
				CenterRewardBox.transform.Find("Box").gameObject.SetActive(true);
				CenterReward.text = (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption ()) * nRank[myReward.Rank2-1]).ToString("#,###");
				CenterMessage.text = string.Format( Localization.Get ("RANK_MESSAGE1"), myReward.Rank2 );
				if( myReward.Rank2 == 1 )
				{
					CenterRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold01";
				}
				else if( myReward.Rank2 == 2 )
				{
					CenterRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold02";
				}
				else if( myReward.Rank2 == 3 )
				{
					CenterRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold03";
				}
			}
			else
			{
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					CenterRewardBox.SetActive(true);
					CenterNoneReward.SetActive(false);
					CenterRewardItemBox.SetActive( true );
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
				CenterMessage.text = Localization.Get ("RANK_MESSAGE2");
			}
		}

		// Same layout rules as the left column, applied to Rank3.
		if( myReward.Rank3 < 0 )
		{
			RightRank.text = Localization.Get("PVP_RANK") + " : " + Localization.Get("RANK_NOT");
			RightRewardBox.SetActive(false);
			RightNoneReward.SetActive(true);
			RightRewardItemBox.SetActive(false);
			RightReward.gameObject.SetActive(false);
			RightMessage.text = Localization.Get ("RANK_MESSAGE3");
		}
		else
		{		
			RightRank.text = Localization.Get("PVP_RANK") + " : "+ myReward.Rank3.ToString();
			if( myReward.Rank3 <= 3 )
			{
				RightRewardBox.SetActive(true);
				RightNoneReward.SetActive(false);
				RightReward.gameObject.SetActive(true);
				RightRewardItemBox.SetActive(false);
				RightRewardBox.transform.Find("Box").gameObject.SetActive(true);
				RightReward.text = (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption ()) * nRank[myReward.Rank3-1]).ToString("#,###");
				RightMessage.text = string.Format( Localization.Get ("RANK_MESSAGE1"), myReward.Rank3 );
				if( myReward.Rank3 == 1 )
				{
					RightRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold01";
				}
				else if( myReward.Rank3 == 2 )
				{
					RightRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold02";
				}
				else if( myReward.Rank3 == 3 )
				{
					RightRewardBox.transform.Find("Box").gameObject.GetComponent<UISprite>().spriteName = "Gold03";
				}
			}
			else
			{
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					RightRewardBox.SetActive(true);
					RightNoneReward.SetActive(false);
					RightRewardItemBox.SetActive( true );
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
				RightMessage.text = Localization.Get ("RANK_MESSAGE2");
			}
		}

		// State -1 shows STATE3 on "pvp_button". State 0 shows STATE2 on "button_blue". Any other
		// value shows STATE1 on "pvp_button01". For ranks above 3 without bDragonRankReward,
		// states 0 and others show STATE4 instead.
		if(myReward.nReward1 == -1 ) //리워드 못받음
		{
			LeftRewardState.text = Localization.Get("RANK_REWARD_STATE3");
			LeftBtnSprite.spriteName = "pvp_button";

		}
		else if( myReward.nReward1 == 0 )   //리워드 받을수 있음
		{
			if( myReward.Rank1 > 3 )
			{
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					LeftRewardState.text = Localization.Get("RANK_REWARD_STATE2");
				}
				else
				{
					LeftRewardState.text = Localization.Get("RANK_REWARD_STATE4");
				}
			}
			else
				LeftRewardState.text = Localization.Get("RANK_REWARD_STATE2");
			LeftBtnSprite.spriteName = "button_blue";
		}
		else   //리워드 받음
		{
			if( myReward.Rank1 > 3 )
			{
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					LeftRewardState.text = Localization.Get("RANK_REWARD_STATE1");
				}
				else
				{
					LeftRewardState.text = Localization.Get("RANK_REWARD_STATE4");
				}
			}
			else
				LeftRewardState.text = Localization.Get("RANK_REWARD_STATE1");
			LeftBtnSprite.spriteName = "pvp_button01";
		}
		
		// Same state mapping as the left column, applied to nReward2 and Rank2.
		if(myReward.nReward2 == -1 ) //리워드 못받음
		{
			CenterRewardState.text = Localization.Get("RANK_REWARD_STATE3");
			CenterBtnSprite.spriteName = "pvp_button";
		}
		else if( myReward.nReward2 == 0 )   //리워드 받을수 있음
		{
			if( myReward.Rank2 > 3 )
			{
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					CenterRewardState.text = Localization.Get("RANK_REWARD_STATE2");
				}
				else
				{
					CenterRewardState.text = Localization.Get("RANK_REWARD_STATE4");
				}
			}
			else
				CenterRewardState.text = Localization.Get("RANK_REWARD_STATE2");
			CenterBtnSprite.spriteName = "button_blue";
		}
		else   //리워드 받음
		{
			if( myReward.Rank2 > 3 )
			{
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					CenterRewardState.text = Localization.Get("RANK_REWARD_STATE1");
				}
				else
				{
					CenterRewardState.text = Localization.Get("RANK_REWARD_STATE4");
				}
			}
			else
				CenterRewardState.text = Localization.Get("RANK_REWARD_STATE1");
			CenterBtnSprite.spriteName = "pvp_button01";
		}


		// Same state mapping as the left column, applied to nReward3 and Rank3.
		if(myReward.nReward3 == -1 ) //리워드 못받음
		{
			RightRewardState.text = Localization.Get("RANK_REWARD_STATE3");
			RightBtnSprite.spriteName = "pvp_button";

		}
		else if( myReward.nReward3 == 0 )   //리워드 받을수 있음
		{
			if( myReward.Rank3 > 3 )
			{
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					RightRewardState.text = Localization.Get("RANK_REWARD_STATE2");
				}
				else
				{
					RightRewardState.text = Localization.Get("RANK_REWARD_STATE4");
				}
			}
			else
				RightRewardState.text = Localization.Get("RANK_REWARD_STATE2");
			RightBtnSprite.spriteName = "button_blue";
		}
		else   //리워드 받음
		{
			if( myReward.Rank3 > 3 )
			{
				if( MonoSingleton<GameDataManager>.inst.bDragonRankReward )
				{
					RightRewardState.text = Localization.Get("RANK_REWARD_STATE1");
				}
				else{
					RightRewardState.text = Localization.Get("RANK_REWARD_STATE4");
				}
			}
			else
				RightRewardState.text = Localization.Get("RANK_REWARD_STATE1");
			RightBtnSprite.spriteName = "pvp_button01";
		}

		// Cleared so a rank from an earlier claim is not carried into the next one.
		nRewardRequestRank = -1;
		JoinRewardLabel.text = Localization.Get ("BOX");
		MonoSingleton<GameDataManager>.inst.nDragonMyRankReward = 0;
	}

	void OnDisable()
	{
		// Hiding the popup by any route (close button, back button, or onRecordGo) passes through
		// here and unregisters the back handler.
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove( BackRewardPopupClose );
	}


	void PopupClose( GameObject go )
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		// The ad banner is shown again only when the popup is closed inside the "DRAGON" scene.
		if( Application.loadedLevelName == "DRAGON" )
		{
			MonoSingleton<AdmobManager>.inst.Banner_Show();
		}
		this.gameObject.SetActive(false);
	}

	void BackRewardPopupClose()
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Claims the left column. It returns early unless the state is 0 and the rank is non-negative,
	/// and also when the rank is above 3 without bDragonRankReward; these are the same cases
	/// OnEnable shows as unclaimable. RewardComplete updates the UI and grants the reward before
	/// the packet is started, and this method does not wait for the request.
	/// </summary>
	void onLeftBtn( GameObject go )
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		if( myReward.nReward1 != 0 )
			return;

		if( myReward.Rank1 < 0 || ( myReward.Rank1 > 3 && !MonoSingleton<GameDataManager>.inst.bDragonRankReward ) )
			return;

		nRewardRequestRank = myReward.Rank1;
		
		RewardComplete( 1 );

		// The left column uses an offset of 30 from the current rank-mode day code, matching the
		// value RewardComplete computes for index 1.
		int nDayCode = BraroRa.Time.GetRankModeDayCode( System.DateTime.UtcNow ) - 30;

		// The packet carries the column's day code and the claimed rank under the keys "DayCode"
		// and "Rank".
		Hashtable hashtable = NetworkManager.CreatePacket( NetworkStringKeys.Rank.zachdragonrewardget );
		hashtable.Add( "DayCode", nDayCode );
		hashtable.Add( "Rank", nRewardRequestRank );

		NetworkManager.NetworkProcess networkProcess = new NetworkManager.NetworkProcess( "galsafen", hashtable );
		MonoSingleton<NetworkManager>.inst.StartProcess( networkProcess );
	}

	/// <summary>
	/// Same checks and order as onLeftBtn, for nReward2 and Rank2, with a day-code offset of 20.
	/// </summary>
	void onCenterBtn( GameObject go )
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		if( myReward.nReward2 != 0 )
			return;
		
		if( myReward.Rank2 < 0 || ( myReward.Rank2 > 3 && !MonoSingleton<GameDataManager>.inst.bDragonRankReward ) )
			return;


		nRewardRequestRank = myReward.Rank2;

		RewardComplete( 2 );

		int nDayCode = BraroRa.Time.GetRankModeDayCode( System.DateTime.UtcNow ) - 20;

		Hashtable hashtable = NetworkManager.CreatePacket( NetworkStringKeys.Rank.zachdragonrewardget );
		hashtable.Add( "DayCode", nDayCode );
		hashtable.Add( "Rank", nRewardRequestRank );

		NetworkManager.NetworkProcess networkProcess = new NetworkManager.NetworkProcess( "galsafen", hashtable );
		MonoSingleton<NetworkManager>.inst.StartProcess( networkProcess );
	}

	/// <summary>
	/// Same checks and order as onLeftBtn, for nReward3 and Rank3, with a day-code offset of 10.
	/// </summary>
	void onRightBtn( GameObject go )
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		if( myReward.nReward3 != 0 )
			return;
		
		if( myReward.Rank3 < 0 || ( myReward.Rank3 > 3 && !MonoSingleton<GameDataManager>.inst.bDragonRankReward ) )
			return;
		
		
		nRewardRequestRank = myReward.Rank3;
		RewardComplete( 3 );

		int nDayCode = BraroRa.Time.GetRankModeDayCode( System.DateTime.UtcNow ) - 10;

		Hashtable hashtable = NetworkManager.CreatePacket( NetworkStringKeys.Rank.zachdragonrewardget );
		hashtable.Add( "DayCode", nDayCode );
		hashtable.Add( "Rank", nRewardRequestRank );

		NetworkManager.NetworkProcess networkProcess = new NetworkManager.NetworkProcess( "galsafen", hashtable );
		MonoSingleton<NetworkManager>.inst.StartProcess( networkProcess );
	}

	/// <summary>
	/// nIndex 1–3 selects the column; any other value leaves nDayCode at 0. Setting nReward to 1
	/// makes the click guard reject a second claim for that column while the popup stays open.
	/// </summary>
	void RewardComplete( int nIndex )
	{
		int nDayCode = 0;

		if( nIndex == 1 )
		{
			myReward.nReward1 = 1;
			LeftRewardState.text = Localization.Get("RANK_REWARD_STATE1");
			LeftBtnSprite.spriteName = "pvp_button01";
			nDayCode = BraroRa.Time.GetRankModeDayCode( System.DateTime.UtcNow ) - 30;
		}
		else if( nIndex == 2 )
		{
			myReward.nReward2 = 1;
			CenterRewardState.text = Localization.Get("RANK_REWARD_STATE1");
			CenterBtnSprite.spriteName = "pvp_button01";
			nDayCode = BraroRa.Time.GetRankModeDayCode( System.DateTime.UtcNow ) - 20;
		}
		else if( nIndex == 3 )
		{
			myReward.nReward3 = 1;
			RightRewardState.text = Localization.Get("RANK_REWARD_STATE1");
			RightBtnSprite.spriteName = "pvp_button01";
			nDayCode = BraroRa.Time.GetRankModeDayCode( System.DateTime.UtcNow ) - 10;
		}

		int nMoneyValue = 0;
		bool bHeart = false;
		// Above rank 3 the reward type is (nDayCode/10) % 12. For example, day code 1005 gives 100
		// % 12 = 4, so hearts are granted and nHeartValue = 4/4 + 1 = 2. Types 0, 4 and 8 give 1,
		// 2 and 3 hearts; any other type gives a skill. A negative day code gives a negative
		// remainder in C#, which falls to the skill default.
		if( nRewardRequestRank > 3 )
		{
			int nType = GetJoinReward( nDayCode / 10 );

			if( nType == 0 || nType == 4 || nType == 8 )
			{
				int nHeartValue = nType/4 + 1;
				RewardLabel.text = string.Format( Localization.Get ("RANK_REWARD_HEART"), nHeartValue );
				RewardHeartLable.text = nHeartValue.ToString();
				// Tweens are rewound here and played forward by RewardAnimation, so each claim
				// replays them from their start.
				RewardHeart.GetComponent<TweenPosition>().ResetToBeginning();
				RewardHeart.GetComponent<TweenScale>().ResetToBeginning();
				HeartData.GetHeartUP( nHeartValue );
				bHeart = true;
			}
			else
			{
				RewardLabel.text = string.Format( Localization.Get ("RANK_REWARD_SKILL"), 1 );
				RewardSkill.GetComponent<TweenPosition>().ResetToBeginning();
				RewardSkill.GetComponent<TweenScale>().ResetToBeginning();
				// GetSkillName also grants the skill item, so this call both awards the skill and
				// sets its icon.
				RewardSkill.GetComponent<UISprite>().spriteName = GetSkillName(nType);
			}
		}
		else
		{
			// Ranks 1–3: stage value × nRankReward[rank-1]. The total is passed to
			// MoneyData.SetValue as a string and reported to Tapjoy as a "Gold" event.
			int nStageMoney = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption ());
			nMoneyValue = nStageMoney* MonoSingleton<GameDataManager>.inst.nRankReward[nRewardRequestRank-1];
			GetMoneyValue.text = nMoneyValue.ToString ("###,#");
			MoneyData.SetValue(nMoneyValue.ToString());
			TapjoyUnity.Tapjoy.TrackEvent("Gold", "Get", "Reward", "Rank", nMoneyValue);
			RewardLabel.text = string.Format ( Localization.Get ("RANK_REWARD_OK"), nMoneyValue.ToString ("#,###"));
			GetMoneyValue.gameObject.SetActive(false);
			GetMoneyValue.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			GetMoneyValue.gameObject.GetComponent<TweenScale>().ResetToBeginning();
		}
		// A second back handler for the result panel, removed only by the RewardOK close handlers
		// once isClose is true.
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd( BackRewardOKPopupClose );

		// Opens the result panel with every reward visual hidden and the box idling on "base"; the
		// coroutine reveals the one that applies.
		RewardOK.SetActive(true);
		GetMoneyValue.gameObject.SetActive(false);
		RewardHeart.SetActive(false);
		RewardHeartLable.gameObject.SetActive(false);
		RewardSkill.SetActive(false);
		SmokeParticle.gameObject.SetActive(false);
		Reward_Box.state.SetAnimation( 0, "base", true );
		source_Effect.PlayOneShot(audioBoxShow, VolumeManager.volume_SOUND);
		RewardLabel.gameObject.SetActive(false);
		StartCoroutine( RewardAnimation( nRewardRequestRank, bHeart ) );


	}
	/// <summary>
	/// Maps a reward type to a skill sprite and grants one matching item. Types 2, 3, 5, 6, 7, 9,
	/// 10 and 11 have their own items; any other value, including 1, gives the shotgun sprite and a
	/// Shotgun item. RewardComplete never passes 0, 4 or 8 here.
	/// </summary>
	string GetSkillName( int nValue )
	{
		string skillname = "skills_shotgun";
		switch( nValue )
		{
		case 2:
			skillname = "skills_bird";
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.Bird, 1);
			break;
		case 3:
			skillname = "skills_hurricane";
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.Tornade, 1);
			break;
		case 5:
			skillname = "skills_blood";
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.Blood, 1);
			break;
		case 6:
			skillname = "skills_wall";
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.Wall, 1);
			break;
		case 7:
			skillname = "skills_btrab";
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.Mine, 1);
			break;
		case 9:
			skillname = "skills_immotal";
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.Immortal, 1);
			break;
		case 10:
			skillname = "skills_meteor";
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.Meteo, 1);
			break;
		case 11:
			skillname = "skills_car";
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.BatteringRam, 1);
			break;
		default:
			Cross_ItemManager.GetItem( Cross_ItemManager.ItemType.Shotgun, 1);
			
			break;
		}
		return skillname;
	}
	/// <summary>
	/// For non-negative input the result is in 0–11 and repeats every 12 values of its argument.
	/// </summary>
	int GetJoinReward( int nDaycode )
	{
		int nResult = 0;
        nResult = nDaycode % 12;
		return nResult;
	}

	/// <summary>
	/// Ignored while the animation runs; it unregisters the result panel's back handler before
	/// hiding the panel.
	/// </summary>
	void onRewardOKClose( GameObject go )
	{
		if( !isClose )
			return;

		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove( BackRewardOKPopupClose );
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		RewardOK.SetActive( false );
	}

	void BackRewardOKPopupClose()
	{
		if( !isClose )
			return;

		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove( BackRewardOKPopupClose );
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		RewardOK.SetActive( false );
	}

	/// <summary>
	/// Opens the rank screen for the current scene: the world map manager in "WORLD", the shop
	/// popup in "SHOP", and GameInterface otherwise. It then hides this popup.
	/// </summary>
	void onRecordGo( GameObject go )
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.CLICK );
		if( Application.loadedLevelName == "WORLD" )
		{
			MonoSingleton<Cross_WorldMapManager>.inst.DragonRank_Show();
		}
		else if( Application.loadedLevelName == "SHOP" )
		{
			MonoSingleton<SHOP_MainPopupManager>.inst.goDragonRank.SetActive(true);
		}
		else
		{
			MonoSingleton<GameInterface>.inst.go_DragonRank.SetActive( true );
		}
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Timeline: wait 1 s, play the open animation, wait 1 s, play the sound and smoke, wait 1 s,
	/// then reveal hearts, a skill or coins with the label.
	/// </summary>
	IEnumerator RewardAnimation( int nIndex, bool bHeart )
	{
		isClose = false;

		yield return new WaitForSeconds( 1f );
		Reward_Box.state.SetAnimation( 0, "base001" , false );
		yield return new WaitForSeconds( 1f );
		source_Effect.PlayOneShot(audioBoxOpen, VolumeManager.volume_SOUND);
		SmokeParticle.gameObject.SetActive(true);
		SmokeParticle.Play();
		yield return new WaitForSeconds( 1f );
		int i = 0, j = 1;
		if( nIndex > 3 )
		{
			if( bHeart )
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

		// j steps through "coin01" to "coin22" every 0.02 s and resets when it reaches 23. Two
		// passes give 44 frames, at least about 0.88 s. The loop runs even when CoinSprite was not
		// activated.
		while( i != 2 )
		{
			yield return new WaitForSeconds( 0.02f );
			CoinSprite.GetComponent<UISprite>().spriteName = "coin"+j.ToString("00");
			j++;
			if( j == 23 )
			{
				i++;
				j= 1;
			}
		}
		CoinSprite.SetActive(false);
		Reward_Box.state.SetAnimation( 0, "base1-1" , true );

		// From here the result panel's close handlers accept input.
		isClose = true;
	}
}
