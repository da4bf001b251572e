/*
 * Runs the stage-victory screen each time its object is enabled. It pays the stage prize, reports
 * the clear to analytics and Google achievements, and opens the unlock, reward and package popups
 * that the cleared stage index calls for. nNewPopup counts the popups still open: each opening
 * adds one, and each close handler or RewardEvent takes one away. Banner_Call waits for that count
 * to reach zero before it touches the ad banner. Back-button handlers are added to GameDataManager
 * when a popup opens and removed by the matching close path. The result buttons then leave for the
 * world map, the shop or the next game scene.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Every step runs from OnEnable and the button or back-key callbacks it wires, so enabling the
/// object again replays the whole victory flow, including the prize payout.
/// </summary>
public class WinEffect : MonoBehaviour
{
	/// <summary>
	/// OnEnable hides this and shows WinChapter only when the cleared index is the last of a
	/// chapter (19, 39, 59, 79 or 99).
	/// </summary>
	public GameObject WinGuard;
	public GameObject WinChapter;

	/// <summary>
	/// Set only on chapter-final stages, to a localized THEME_n title and the fixed text "Chapter
	/// n".
	/// </summary>
	public UILabel Label_WinChapterTitle;
	public UILabel Label_WinChapterNum;

	/// <summary>
	/// Shows the same gold sum that OnEnable passes to MoneyData.SetValue.
	/// </summary>
	public UILabel txt_Get;
	public GameObject ResultPopup;

	/// <summary>
	/// Wired in OnEnable. btn_Quit goes to OnMain, btn_Play to OnGameMain and btn_Shop to
	/// OnShopMain.
	/// </summary>
	public UIEventListener btn_Quit;
	public UIEventListener btn_Play;
	public UIEventListener btn_Shop;
	/// <summary>
	/// All three popup shop buttons share OnShop, which tells them apart by comparing the sender
	/// with each button's gameObject.
	/// </summary>
	public UIEventListener btn_ChPopupShop;
	public UIEventListener btn_WpPopupShop;
	public UIEventListener btn_SkPopupShop;
	/// <summary>
	/// Added to this object on the first enable if it is missing. It is registered with
	/// VolumeManager in OnEnable and unregistered in OnDisable.
	/// </summary>
	AudioSource source_Effect;

	/// <summary>
	/// OnEnable indexes this with Random.Range(0, Length), so it must hold at least one clip.
	/// </summary>
	public AudioClip[] clip_win;

	public GameObject newObjectPopup;
	public UIEventListener Btn_NewObjectExit;
	public GameObject CharacterOpenPopup;
	public UIEventListener Btn_ChPopupExit;
	public GameObject SkillOpenPopup;
	public UIEventListener Btn_SkPopupExit;
	public GameObject WeaponOpenPopup;
	public UIEventListener Btn_WeaponPopupExit;
	public GameObject PvpPopup;
	public UIEventListener Btn_PvpPopupExit;
	public GameObject DragonPopup;
	public UIEventListener Btn_DragonPopupExit;
	/// <summary>
	/// Number of victory popups still open; it is reset to 0 on each enable. Banner_Call waits for
	/// it to reach zero before going on to the banner.
	/// </summary>
	private int nNewPopup;

	public GameObject RewardOpenPopup;
	public Spine.Unity.SkeletonAnimation Reward_Box;
	/// <summary>
	/// Indexed by reward item id minus one (id 1 selects element 0), so the order must match the
	/// ids in RewardEvent's switch. Each element needs a child named "Label".
	/// </summary>
	public GameObject[] go_RewardObject;
	public GameObject go_HeartUnLimited;
	/// <summary>
	/// RewardEvent replaces this reference with the "Label" child of whichever reward object it
	/// shows.
	/// </summary>
	public UILabel Label_RewardCount;
	public UILabel Label_Reward;
	public UIEventListener Btn_GetReward;
	public ParticleSystem SmokeParticle;

	public AudioClip audioBoxShow;
	public AudioClip audioBoxOpen;

	/// <summary>
	/// True once this stage has opened a package popup. Banner_Call clears it only after every
	/// package popup is inactive.
	/// </summary>
	private Boolean bPackagePopup;

	/// <summary>
	/// Makes the reward claim happen once. Nothing in this class sets it back to false.
	/// </summary>
	private bool isReward = false;


	/// <summary>
	/// Click handler for Btn_GetReward. It does the same work as BackGetReward, so whichever fires
	/// first claims the reward and the other returns at the guard.
	/// </summary>
	private void GetReward(GameObject go)
	{
		if(isReward == true)
			return;
		
		isReward = true;

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);

		// The removed Action wraps the same method on the same instance as the one added in
		// OnEnable. C# delegates built that way compare equal.
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackGetReward));

		StartCoroutine ("RewardEvent");
	}
	/// <summary>
	/// Back-key route to the same claim. OnEnable registers it whenever the reward popup opens.
	/// </summary>
	private void BackGetReward()
	{
		if(isReward == true)
			return;		
		
		isReward = true;
			
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);

		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackGetReward));

		StartCoroutine ("RewardEvent");
	}

	/// <summary>
	/// Plays the box-opening animation, waits 1 s, grants the reward, waits 0.5 s and loops the
	/// idle animation. After 2 s more it closes the popup. The popup therefore stays about 3.5 s
	/// after the claim, and the nNewPopup decrement at the end is what lets Banner_Call move on.
	/// </summary>
	IEnumerator RewardEvent()
	{
		Reward_Box.state.SetAnimation (0, "base001", false);
		yield return new WaitForSeconds (1.0f);

		source_Effect.PlayOneShot (this.audioBoxOpen, VolumeManager.volume_SOUND);

		// Reads the stage again instead of using OnEnable's local count. Index 1 grants unlimited
		// hearts rather than a RewardStats entry.
		if (int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager> .inst.GetCurrentStage ())) == 1) // 1 스테이지 튜토리얼 해결
		{
			// Treated as minutes. For 120 the HOUR text gets 2, for 90 the TIME text gets 1 and
			// 30, and for 45 the MIN text gets 45. countMin / 60 is integer division, so 90 / 60
			// is already 1 before RoundToInt.
			int countMin = MonoSingleton<GameDataManager>.inst.UnLimitedHeart;
			
			if (countMin >= 60) 
			{
				if (countMin % 60 == 0)
					Label_Reward.text = string.Format (Localization.Get ("HEART_UNLIMIT_HOUR", true), Mathf.RoundToInt (countMin / 60));
				else
					Label_Reward.text = string.Format (Localization.Get ("HEART_UNLIMIT_TIME", true), Mathf.RoundToInt (countMin / 60), Mathf.RoundToInt (countMin % 60f));
			} else {
				Label_Reward.text = string.Format (Localization.Get ("HEART_UNLIMIT_MIN", true), Mathf.RoundToInt (countMin % 60f));
			}

			go_HeartUnLimited.SetActive (true);
			SmokeParticle.gameObject.SetActive (true);

			// Granted only after the label text has been built from the current UnLimitedHeart
			// value.
			HeartData.SetUnlimitedHeart ();
		} else {
			// Every other stage uses the RewardStats entry for its index. Item id 0 means nothing
			// is shown or granted.
			RwData Get_RewardData = RewardStats.GetRewardData (int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager> .inst.GetCurrentStage ())));
			
			// Ids 1 to 11 each show an object and grant through the switch. Any other non-zero id
			// shows its object but grants nothing, and it must still be inside go_RewardObject.
			if (int.Parse (TextMeshExtension.Descryption (Get_RewardData.RewardItem)) != 0)
			{
				go_RewardObject[int.Parse (TextMeshExtension.Descryption (Get_RewardData.RewardItem)) - 1].SetActive (true);
				Label_RewardCount = go_RewardObject [int.Parse (TextMeshExtension.Descryption (Get_RewardData.RewardItem)) - 1].transform.Find ("Label").GetComponent<UILabel>();
				// The count is shown as the decoded string, unparsed, and is parsed again in each
				// case below.
				Label_RewardCount.text = TextMeshExtension.Descryption (Get_RewardData.RewardCount);
				SmokeParticle.gameObject.SetActive (true);
				
				// Id 1 adds hearts, id 2 hands the decoded count string to MoneyData.SetValue, and
				// ids 3 to 11 map one to one onto Cross_ItemManager item types with the parsed
				// count.
				switch (int.Parse (TextMeshExtension.Descryption ( Get_RewardData.RewardItem)))
				{
				case 1: // 하트
					HeartData.GetHeartUP (int.Parse (TextMeshExtension.Descryption ( Get_RewardData.RewardCount)));
					break;

				case 2: // 코인
					MoneyData.SetValue (TextMeshExtension.Descryption ( Get_RewardData.RewardCount));
					break;

				case 3: // Shotgun
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Shotgun, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;

				case 4: // Bird
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Bird, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;

				case 5: // Tornade
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Tornade, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;

				case 6: // Blood
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Blood, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;

				case 7: // Wall
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Wall, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;

				case 8: // Mine
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Mine, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;

				case 9: // Immortal
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Immortal, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;

				case 10: // Meteo
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Meteo, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;

				case 11: // BatteringRam
					Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.BatteringRam, int.Parse (TextMeshExtension.Descryption( Get_RewardData.RewardCount)));
					break;
				}
			}
		}

		yield return new WaitForSeconds (0.5f);
		// Loops the idle animation while the reward object stays on screen for the final 2 s wait.
		Reward_Box.state.SetAnimation (0, "base1-1", true);

		yield return new WaitForSeconds (2.0f);
		RewardOpenPopup.SetActive (false);
		// Pairs with the nNewPopup increment made when OnEnable opened the reward popup.
		nNewPopup--;
	}

	/// <summary>
	/// The order matters. Audio and buttons are set up first, then the prize and analytics. Popups
	/// are chosen by stage index next, followed by the reward box and achievements. Stage 99
	/// returns early; every other stage goes on to package popups, the result panel and banner, and
	/// finally the stage clear.
	/// </summary>
	void OnEnable ()
	{
		if (source_Effect == null)
		{
			source_Effect = gameObject.AddComponent <AudioSource>();
		}

		MonoSingleton<AdmobManager>.inst.Banner_Hide2 ();

		// This back handler stays registered until one of the leave paths (OnMain, BackOnMain,
		// OnGameMain or OnShopMain) removes it.
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackOnMain));

		// With timeScale at 1, the WaitForSeconds delays in RewardEvent last their stated time. At
		// 0 they would never finish.
		Time.timeScale = 1;
		source_Effect.playOnAwake = false;

		VolumeManager.AddVolumeController (source_Effect, SOUNDTYPE.SOUND);
		SoundPlayManager.playClip (source_Effect, clip_win [UnityEngine.Random.Range (0, clip_win.Length)]);
		
		btn_Quit.onClick = OnMain;
		btn_Play.onClick = OnGameMain;
		btn_Shop.onClick = OnShopMain;
		btn_ChPopupShop.onClick = OnShop;
		btn_WpPopupShop.onClick = OnShop;
		btn_SkPopupShop.onClick = OnShop;
		
		// The stage index selects an entry in RespawnData.prize. That value is added to
		// clearPrize: for example, a prize of "100" and a clearPrize of "50" give SetValue("150")
		// and 150 on txt_Get.
		string sPrize = TextMeshExtension.Descryption (RespawnData.prize[int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager> .inst.GetCurrentStage ()))]);

		MoneyData.SetValue ((int.Parse (sPrize) + int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager>.inst.clearPrize))).ToString ());
		
		// Failures recorded under WaveDie are sent with the success event. The key is then set to
		// 0 and saved, so the next stage starts counting from zero.
		int pTapjoyDieCount = PlayerPrefs.GetInt("WaveDie", 0);
		// The wave is the one-based stage number padded to three digits by {0:000}: index 4 is
		// sent as "005".
		TapjoyUnity.Tapjoy.TrackEvent("WAVE_INFO", "WAVE", "Success", string.Format ("{0:000}",int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager> .inst.GetCurrentStage ())) + 1), "FailCount", pTapjoyDieCount, null, 0L, null, 0L);
		
		TapjoyUnity.Tapjoy.SetUserLevel(int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager> .inst.GetCurrentStage ())) + 1);
		
        PlayerPrefs.SetInt("WaveDie", 0);
        PlayerPrefs.Save();

		txt_Get.text = (int.Parse (sPrize) + int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager>.inst.clearPrize))).ToString ();
		
		print ("WinEffect Save?");
		Btn_NewObjectExit.onClick = NewObjectPopupClose;
		Btn_ChPopupExit.onClick = ChPopupClose;
		Btn_SkPopupExit.onClick = SkPopupClose;
		Btn_WeaponPopupExit.onClick = WeaponPopupClose;
		Btn_PvpPopupExit.onClick = PvpPopupClose;
		Btn_DragonPopupExit.onClick = DragonPopupClose;
		// Reset before any popup below is counted. The increments that follow build the total that
		// RewardEvent and the close handlers bring back to zero.
		nNewPopup = 0;

		// Zero-based stage index. Every outside report (Stage_Clear2, Tapjoy, the reward check and
		// its label) uses count + 1.
		int count = int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager> .inst.GetCurrentStage ()));

		MonoSingleton<GoogleService>.inst.Stage_Clear2 (count + 1);

		// Chapters end every 20 stages. On those indexes the chapter banner replaces WinGuard, and
		// the blocks further down also give chapter achievements and, except at 99, package
		// popups.
		if (count == 19) {
			WinGuard.SetActive (false);
			WinChapter.SetActive (true);

			Label_WinChapterTitle.text = Localization.Get ("THEME_1", true);
			Label_WinChapterNum.text = "Chapter 1";
		} else if (count == 39) {
			WinGuard.SetActive (false);
			WinChapter.SetActive (true);
			
			Label_WinChapterTitle.text = Localization.Get ("THEME_2", true);
			Label_WinChapterNum.text = "Chapter 2";

		} else if (count == 59) {
			WinGuard.SetActive (false);
			WinChapter.SetActive (true);
			
			Label_WinChapterTitle.text = Localization.Get ("THEME_3", true);
			Label_WinChapterNum.text = "Chapter 3";
		} else if (count == 79) {
			WinGuard.SetActive (false);
			WinChapter.SetActive (true);
			
			Label_WinChapterTitle.text = Localization.Get ("THEME_4", true);
			Label_WinChapterNum.text = "Chapter 4";
		} else if (count == 99) {
			WinGuard.SetActive (false);
			WinChapter.SetActive (true);
			
			Label_WinChapterTitle.text = Localization.Get ("THEME_5", true);
			Label_WinChapterNum.text = "Chapter 5";
		}

		// Each popup opened here hides ResultPopup and adds one to nNewPopup. ResultPopup is shown
		// again near the end for every stage except 99.
		if (count == 0) {
			ResultPopup.SetActive(false);
			PvpPopup.SetActive (true);
			nNewPopup++;

			MonoSingleton<GoogleService>.inst.Achievement_Complete (1);

		} else if (count == 1) {
			
			MonoSingleton<GoogleService>.inst.Achievement_Complete (2);
			
		} else if (count == 2) {

			MonoSingleton<GoogleService>.inst.Achievement_Complete (3);

		} else if (count == 3) {

			// Index 3 opens both the skill popup and DragonPopup, so nNewPopup rises by two and
			// both must close before the banner logic goes on.
			MonoSingleton<GoogleService>.inst.Achievement_Complete (4);

			SkillOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL_OPEN", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label").GetComponent<UILabel> ().text = Localization.Get ("SKILL_2", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL", true) + "\n" + Localization.Get ("SKILL_2_INFO", true);
			SkillOpenPopup.transform.Find ("MAIN/SkillICON").GetComponent<UISprite> ().spriteName = "skills_bird";
			
			
			// Stage 3 and stage 8 also pass a fixed literal to SkillDataStats.SetSkillLevel and
			// equip a slot value encoded with TextMeshExtension.Encryption. The later skill popups
			// only set text and an icon.
			SkillDataStats.SetSkillLevel ("*75U");
			CharacterItem.SetSkillRightEquip (TextMeshExtension.Encryption(1.ToString()));

			MonoSingleton<GoogleService>.inst.Achievement_Complete (10);

			// Lets the back key close the skill popup through BackSkPopupClose, which also removes
			// this handler again.
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackSkPopupClose));
			SkillOpenPopup.SetActive (true);
			nNewPopup++;

			ResultPopup.SetActive(false);
			DragonPopup.SetActive (true);
			nNewPopup++;
		} else if (count == 4) {
			
			MonoSingleton<GoogleService>.inst.Achievement_Complete (5);
			
		} else if (count == 7) {
			
			MonoSingleton<GoogleService>.inst.Achievement_Complete (9);
			
		} else if (count == 8) {

			ResultPopup.SetActive(false);
			SkillOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL_OPEN", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label").GetComponent<UILabel> ().text = Localization.Get ("SKILL_3", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL", true) + "\n" + Localization.Get ("SKILL_3_INFO", true);
			SkillOpenPopup.transform.Find ("MAIN/SkillICON").GetComponent<UISprite> ().spriteName = "skills_hurricane";
			
			SkillDataStats.SetSkillLevel ("</+Vr{'");
			CharacterItem.SetSkillRightEquip (TextMeshExtension.Encryption(2.ToString()));

			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackSkPopupClose));
			SkillOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 16) {
			// Skill popups for indexes 16, 26, 35, 40, 46 and 53 follow one pattern. The title,
			// name, info text and icon are set, the back handler is added, the popup is shown and
			// nNewPopup goes up by one.
			ResultPopup.SetActive(false);
			SkillOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL_OPEN", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label").GetComponent<UILabel> ().text = Localization.Get ("SKILL_4", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL", true) + "\n" + Localization.Get ("SKILL_4_INFO", true);
			SkillOpenPopup.transform.Find ("MAIN/SkillICON").GetComponent<UISprite> ().spriteName = "skills_blood";
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackSkPopupClose));
			SkillOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 26) {			
			ResultPopup.SetActive(false);
			SkillOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL_OPEN", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label").GetComponent<UILabel> ().text = Localization.Get ("SKILL_5", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL", true) + "\n" + Localization.Get ("SKILL_5_INFO", true);
			SkillOpenPopup.transform.Find ("MAIN/SkillICON").GetComponent<UISprite> ().spriteName = "skills_wall";
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackSkPopupClose));
			SkillOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 35) {
			ResultPopup.SetActive(false);
			SkillOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL_OPEN", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label").GetComponent<UILabel> ().text = Localization.Get ("SKILL_6", true);
			SkillOpenPopup.transform.Find ("MAIN/SkillICON").GetComponent<UISprite> ().spriteName = "skills_btrab";
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL", true) + "\n" +  Localization.Get ("SKILL_6_INFO", true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackSkPopupClose));
			SkillOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 40) {
			ResultPopup.SetActive(false);
			SkillOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL_OPEN", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label").GetComponent<UILabel> ().text = Localization.Get ("SKILL_7", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL", true) + "\n" + Localization.Get ("SKILL_7_INFO", true);
			SkillOpenPopup.transform.Find ("MAIN/SkillICON").GetComponent<UISprite> ().spriteName = "skills_immotal";
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackSkPopupClose));
			SkillOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 46) {
			ResultPopup.SetActive(false);
			SkillOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL_OPEN", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label").GetComponent<UILabel> ().text = Localization.Get ("SKILL_8", true);
			SkillOpenPopup.transform.Find ("MAIN/SkillICON").GetComponent<UISprite> ().spriteName = "skills_meteor";
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL", true) + "\n" + Localization.Get ("SKILL_8_INFO", true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackSkPopupClose));
			SkillOpenPopup.SetActive (true);
			nNewPopup++;			
			
		} else if (count == 53) {
			ResultPopup.SetActive(false);
			SkillOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL_OPEN", true);
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label").GetComponent<UILabel> ().text = Localization.Get ("SKILL_9", true);
			SkillOpenPopup.transform.Find ("MAIN/SkillICON").GetComponent<UISprite> ().spriteName = "skills_car";
			SkillOpenPopup.transform.Find ("MAIN/TEXT/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_SKILL", true) + "\n" + Localization.Get ("SKILL_9_INFO", true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackSkPopupClose));
			SkillOpenPopup.SetActive (true);
			nNewPopup++;
		}

		// For indexes 12, 0, 3, and 2 when the gun01 condition holds, btn_Quit is moved to the
		// centre and relabelled as the world-map button, btn_Play is hidden, and a GameDataManager
		// flag is set. OnMain and BackOnMain read those flags to choose WORLD over SHOP.
		if (count == 12) {
			btn_Quit.transform.localPosition = new Vector2(0,-180);
			btn_Play.gameObject.SetActive(false);
			btn_Quit.GetComponent<UISprite>().spriteName = "popup_button_worldmap";
			// UILocalize is disabled so it cannot replace the text assigned on the next line.
			btn_Quit.transform.Find("Label").GetComponent<UILocalize>().enabled = false;
			btn_Quit.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get ("GO_WORLD", true);

			MonoSingleton<GameDataManager>.inst.bReview = true;
			
		} else if (count == 0) {
			btn_Quit.transform.localPosition = new Vector2(0,-180);
			btn_Play.gameObject.SetActive(false);
			btn_Quit.GetComponent<UISprite>().spriteName = "popup_button_worldmap";
			btn_Quit.transform.Find("Label").GetComponent<UILocalize>().enabled = false;
			btn_Quit.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get ("GO_WORLD", true);
			
			MonoSingleton<GameDataManager>.inst.bPvp = true;
			
		} else if (count == 2) {
			
			// A missing gun01 key reads back as the encoded "-1", which differs from the encoded
			// "4". So the world-map layout applies unless gun01 holds that value or freeweapon is
			// non-zero.
			if (PlayerPrefs.GetString (TextMeshExtension.Encryption ("gun01"), TextMeshExtension.Encryption ("-1")) != TextMeshExtension.Encryption ("4") 
				&& PlayerPrefs.GetInt("freeweapon", 0) == 0) {

					btn_Quit.transform.localPosition = new Vector2 (0, -180);
					btn_Quit.GetComponent<UISprite> ().spriteName = "popup_button_worldmap";
					btn_Quit.transform.Find ("Label").GetComponent<UILocalize> ().enabled = false;
					btn_Quit.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("GO_WORLD", true);
					
					btn_Play.gameObject.SetActive (false);		
					MonoSingleton<GameDataManager>.inst.bWeaponUpgrade = 1;
				}

		} else if (count == 3) {
			btn_Quit.transform.localPosition = new Vector2(0,-180);
			btn_Quit.GetComponent<UISprite>().spriteName = "popup_button_worldmap";
			btn_Quit.transform.Find("Label").GetComponent<UILocalize>().enabled = false;
			btn_Quit.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get ("GO_WORLD", true);
			
			btn_Play.gameObject.SetActive(false);				

			MonoSingleton<GameDataManager>.inst.bDragon = true;

		}
		
		// Gun unlock popups open at indexes 14, 29, 49 and 69, and sword unlock popups at 19, 34,
		// 54 and 74. Each one activates only its own GUN or SWORD child of WeaponOpenPopup.
		if (count == 14) {
			ResultPopup.SetActive(false);
			WeaponOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON_OPEN", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN/GunICON").GetComponent<UISprite> ().spriteName = "weapon_gun_icon_02";
			WeaponOpenPopup.transform.Find ("MAIN/GUN/Label").GetComponent<UILabel> ().text = Localization.Get ("GUN_2", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON", true) + "\n" + Localization.Get ("GUN_2_INFO", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN").gameObject.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackWeaponPopupClose));
			WeaponOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 29) {
			ResultPopup.SetActive(false);
			WeaponOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON_OPEN", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN/GunICON").GetComponent<UISprite> ().spriteName = "weapon_gun_icon_03";
			WeaponOpenPopup.transform.Find ("MAIN/GUN/Label").GetComponent<UILabel> ().text = Localization.Get ("GUN_3", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON", true) + "\n" + Localization.Get ("GUN_3_INFO", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN").gameObject.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackWeaponPopupClose));
			WeaponOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 49) {
			ResultPopup.SetActive(false);
			WeaponOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON_OPEN", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN/GunICON").GetComponent<UISprite> ().spriteName = "weapon_gun_icon_04";
			WeaponOpenPopup.transform.Find ("MAIN/GUN/Label").GetComponent<UILabel> ().text = Localization.Get ("GUN_4", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON", true) + "\n" + Localization.Get ("GUN_4_INFO", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN").gameObject.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackWeaponPopupClose));
			WeaponOpenPopup.SetActive (true);
			nNewPopup++;			
			
		} else if (count == 69) {
			ResultPopup.SetActive(false);
			WeaponOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON_OPEN", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN/GunICON").GetComponent<UISprite> ().spriteName = "weapon_gun_icon_05";
			WeaponOpenPopup.transform.Find ("MAIN/GUN/Label").GetComponent<UILabel> ().text = Localization.Get ("GUN_5", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON", true) + "\n" + Localization.Get ("GUN_5_INFO", true);
			WeaponOpenPopup.transform.Find ("MAIN/GUN").gameObject.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackWeaponPopupClose));
			WeaponOpenPopup.SetActive (true);
			nNewPopup++;
		}
		
		// At index 19 this sword popup opens along with the chapter banner above.
		if (count == 19) {
			ResultPopup.SetActive(false);
			WeaponOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON_OPEN", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/SwordICON").GetComponent<UISprite> ().spriteName = "weapon_sword_icon_02";
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/Label").GetComponent<UILabel> ().text = Localization.Get ("SWORD_2", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON", true) + "\n" + Localization.Get ("SWORD_2_INFO", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD").gameObject.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackWeaponPopupClose));
			WeaponOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 34) {
			ResultPopup.SetActive(false);
			WeaponOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON_OPEN", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/SwordICON").GetComponent<UISprite> ().spriteName = "weapon_sword_icon_03";
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/Label").GetComponent<UILabel> ().text = Localization.Get ("SWORD_3", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON", true) + "\n" + Localization.Get ("SWORD_3_INFO", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD").gameObject.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackWeaponPopupClose));
			WeaponOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 54) {			
			ResultPopup.SetActive(false);
			WeaponOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON_OPEN", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/SwordICON").GetComponent<UISprite> ().spriteName = "weapon_sword_icon_04";
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/Label").GetComponent<UILabel> ().text = Localization.Get ("SWORD_4", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON", true) + "\n" + Localization.Get ("SWORD_4_INFO", true);
			WeaponOpenPopup.transform.Find ("MAIN/SWORD").gameObject.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackWeaponPopupClose));
			WeaponOpenPopup.SetActive (true);
			nNewPopup++;
			
		} else if (count == 74) {
				ResultPopup.SetActive(false);
				WeaponOpenPopup.transform.Find ("MAIN/TITLE_INFO/Label_Name").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON_OPEN", true);
				WeaponOpenPopup.transform.Find ("MAIN/SWORD/SwordICON").GetComponent<UISprite> ().spriteName = "weapon_sword_icon_05";
				WeaponOpenPopup.transform.Find ("MAIN/SWORD/Label").GetComponent<UILabel> ().text = Localization.Get ("SWORD_5", true);
				WeaponOpenPopup.transform.Find ("MAIN/SWORD/Label2").GetComponent<UILabel> ().text = Localization.Get ("NEW_WEAPON", true) + "\n" + Localization.Get ("SWORD_5_INFO", true);
				WeaponOpenPopup.transform.Find ("MAIN/SWORD").gameObject.SetActive (true);
				
				MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackWeaponPopupClose));
				WeaponOpenPopup.SetActive (true);
				nNewPopup++;
		}
		
		// RewardStats is asked about the one-based stage number, and the REWARD text is formatted
		// with that number. Btn_GetReward is wired only when a reward popup actually opens.
		if (RewardStats.isPossibleReward (count + 1)) {
			source_Effect.PlayOneShot (this.audioBoxShow, VolumeManager.volume_SOUND);
			
			RewardOpenPopup.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackGetReward));
			
			Btn_GetReward.onClick = GetReward;
			Label_Reward.text = string.Format(Localization.Get("REWARD", true), int.Parse (TextMeshExtension.Descryption (MonoSingleton<GameDataManager> .inst.GetCurrentStage ())) + 1);
			nNewPopup++;
		}
		
		// Index 0 opens the same reward popup with the tutorial-complete text. If RewardStats also
		// reports a reward for stage 1, both blocks run and nNewPopup rises by two.
		if(int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) == 0)
		{
			source_Effect.PlayOneShot (this.audioBoxShow, VolumeManager.volume_SOUND);
			
			RewardOpenPopup.SetActive (true);
			
			MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (new System.Action (BackGetReward));
			
			Btn_GetReward.onClick = GetReward;
			Label_Reward.text = Localization.Get ("TUTORIAL_COMPLETE", true);
			nNewPopup++;
		}
		
		// Achievements 16 to 19 mark the end of chapters 1 to 4. Index 99 gets achievement 20 in
		// the next block.
		if (count == 19) {
			MonoSingleton<GoogleService>.inst.Achievement_Complete(16);
			
		} else if (count == 39) {
			MonoSingleton<GoogleService>.inst.Achievement_Complete(17);
			
		} else if (count == 59) {
			MonoSingleton<GoogleService>.inst.Achievement_Complete(18);
		} else if (count == 79) {
			MonoSingleton<GoogleService>.inst.Achievement_Complete(19);
		}

		// The final stage shows the story object and returns at once. It skips package popups, the
		// result panel, banner handling, ClearCurrentStage and StageClear; EndingOff performs the
		// point reset and stage clear that are skipped here.
		if (count == 99) {
			ResultPopup.SetActive(false);
			MonoSingleton<GameInterface>.inst.go_Story.SetActive(true);
			MonoSingleton<GoogleService>.inst.Achievement_Complete(20);
			return;
		}

		// Explicit indexes are tested first, so they win over the ranges that follow. Index 29
		// opens a popup only when InitMoneyCheck is true and never falls through to a range. The
		// ranges then apply: 40 gives DirectPackageB, 60 gives DirectPackageC, 12 gives
		// DirectPackageA, and below 9 nothing opens.
		if (count == 9) {
			MonoSingleton<GameDataManager> .inst.GoldPackageOn ();

			bPackagePopup = true;
		} else if (count == 19) {
			MonoSingleton<GameDataManager> .inst.ADRemovePackageOn ();

			bPackagePopup = true;
		} else if (count == 29) {
			if(MonoSingleton<GameDataManager> .inst.InitMoneyCheck ())
			{
				MonoSingleton<GameDataManager> .inst.AllInitPopupOn ();
				
				bPackagePopup = true;
			}
		} else if (count == 39) {
			MonoSingleton<GameDataManager> .inst.BagPackageOn ();
			
			bPackagePopup = true;
		} else if (count == 49) {
			MonoSingleton<GameDataManager> .inst.DirectPackageBOn ();
			
			bPackagePopup = true;
		} else if (count == 59) {
			MonoSingleton<GameDataManager> .inst.BagPackageOn ();
			
			bPackagePopup = true;
		}else if (count == 69) {
			MonoSingleton<GameDataManager> .inst.BikingPackageOn ();
			
			bPackagePopup = true;
		} else if (count == 79) {
			MonoSingleton<GameDataManager> .inst.BikingPackageOn ();
			
			bPackagePopup = true;
		} else if (count == 89) {
			MonoSingleton<GameDataManager> .inst.BikingPackageOn ();
			
			bPackagePopup = true;
		} else if (count > 54) {
			MonoSingleton<GameDataManager> .inst.DirectPackageCOn ();
			
			bPackagePopup = true;
		} else if (count > 36) {
			MonoSingleton<GameDataManager> .inst.DirectPackageBOn ();
			
			bPackagePopup = true;
		} else if (count > 9) {
			MonoSingleton<GameDataManager> .inst.DirectPackageAOn ();
			
			bPackagePopup = true;
		}
		
		// The same reset that EndingOff performs, applied before ResultPopup is shown again.
		MonoSingleton<GameDataManager>.inst.MaxPoint = 125;
		MonoSingleton<GameDataManager>.inst.nSetPoint = 0;
		ResultPopup.SetActive (true);
		
		// The child named "Black" takes its scale from GameDataManager.GetScale.
		ResultPopup.transform.Find ("Black").gameObject.transform.localScale = MonoSingleton<GameDataManager>.inst.GetScale ();
		
		// When online, the panel moves 350 to the right and its Black child moves 350 to the left
		// in the panel's space, which offsets the panel's shift. Offline, both stay at the origin.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			ResultPopup.transform.Find("Black").gameObject.transform.localPosition = new Vector3 (-350, 0, 0);
			ResultPopup.transform.localPosition = new Vector3 (350, 0, 0);
			
			// The banner is shown at once only when no popup is open, no package popup was raised
			// and no interstitial is flagged. Otherwise Banner_Call waits for those to clear.
			if(nNewPopup == 0)
			{
				if(bPackagePopup)
				{
					StartCoroutine("Banner_Call");
				}
				else
				{					
					if(!MonoSingleton<AdmobManager>.inst.bInterstitial)
					{
						MonoSingleton<AdmobManager>.inst.Banner_Show ();
					}
					else
					{
						StartCoroutine("Banner_Call");
					}
				}				
			}
			else
			{
				StartCoroutine("Banner_Call");
			}
		}
		else
		{
			ResultPopup.transform.Find("Black").gameObject.transform.localPosition = new Vector3 (0, 0, 0);
			ResultPopup.transform.localPosition = new Vector3 (0, 0, 0);
		}
		
		// Runs after all popup and banner decisions, which is why RewardEvent reads the stage on
		// its own instead of sharing OnEnable's count.
		MonoSingleton<GameDataManager>.inst.ClearCurrentStage ();
		MonoSingleton<GameDataManager>.inst.StageClear = true;
	}
	
	/// <summary>
	/// Yields every frame until nNewPopup reaches zero and then ends without further action.
	/// </summary>
	IEnumerator Victory_Call1()
	{
		while (nNewPopup != 0) {
			yield return new WaitForEndOfFrame();
		}

	}

	/// <summary>
	/// Same wait as Victory_Call1: loops frame by frame until nNewPopup reaches zero.
	/// </summary>
	IEnumerator Victory_Call2()
	{
		while (nNewPopup != 0) {
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Public entry that performs the point reset and ClearCurrentStage that OnEnable skips when it
	/// returns early on index 99.
	/// </summary>
	public void EndingOff()
	{
		MonoSingleton<GameDataManager>.inst.MaxPoint = 125;
		MonoSingleton<GameDataManager>.inst.nSetPoint = 0;
		
		MonoSingleton<GameDataManager>.inst.ClearCurrentStage ();
	}	
	
	/// <summary>
	/// Waits in order for three things. First, no victory popups are open and the GameInterface
	/// shop popup is closed. Next, no interstitial is flagged. Last, all package popups are
	/// inactive. It then calls Banner_Show followed by Banner_Hide2.
	/// </summary>
	IEnumerator Banner_Call()
	{
		while(nNewPopup != 0)
		{
			yield return new WaitForEndOfFrame();
			// The shop check sits inside the popup loop, so a shop opened through OnShop holds up
			// the count check until the shop closes.
			while(MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
			{	
				yield return new WaitForEndOfFrame();
			}
			
		}
		
		while(MonoSingleton<AdmobManager>.inst.bInterstitial)
		{
			yield return new WaitForEndOfFrame();
		}
		
		while(bPackagePopup)
		{	
			// Checked once per frame; bPackagePopup is cleared only when all nine GameDataManager
			// package popups are inactive at the same time.
			if(!MonoSingleton<GameDataManager>.inst.ALL_INIT_Popup.activeSelf
			    && !MonoSingleton<GameDataManager>.inst.BikingPackagePopup.activeSelf
			    && !MonoSingleton<GameDataManager>.inst.GoldPackagePopup.activeSelf
			    && !MonoSingleton<GameDataManager>.inst.ADRemovePackagePopup.activeSelf
			    && !MonoSingleton<GameDataManager>.inst.BagPackagePopup.activeSelf
			    && !MonoSingleton<GameDataManager>.inst.DirectPackagePopup.activeSelf
			    && !MonoSingleton<GameDataManager>.inst.DirectPackagePopupA.activeSelf
			    && !MonoSingleton<GameDataManager>.inst.DirectPackagePopupB.activeSelf
			    && !MonoSingleton<GameDataManager>.inst.DirectPackagePopupC.activeSelf)
			{
				bPackagePopup = false;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		MonoSingleton<AdmobManager>.inst.Banner_Show ();
		MonoSingleton<AdmobManager>.inst.Banner_Hide2 ();
	}	
	
	/// <summary>
	/// NewObject, Pvp and Dragon popups have no back handler registered in OnEnable, so their close
	/// handlers remove none.
	/// </summary>
	private void NewObjectPopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		newObjectPopup.SetActive ( false);
		nNewPopup--;
	}
	private void PvpPopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		PvpPopup.SetActive ( false);
		nNewPopup--;
	}
	private void DragonPopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		DragonPopup.SetActive ( false);
		nNewPopup--;
	}
	/// <summary>
	/// Each of these button close handlers has a back-key twin that does the same steps. Both
	/// remove the back handler, so a later back press cannot close the popup and decrement
	/// nNewPopup a second time.
	/// </summary>
	private void ChPopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackChPopupClose));
			
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		CharacterOpenPopup.SetActive ( false);
		nNewPopup--;
	}
	/// <summary>
	/// Also called from OnShop when the character popup's shop button is pressed.
	/// </summary>
	private void BackChPopupClose()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackChPopupClose));

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		CharacterOpenPopup.SetActive ( false);
		nNewPopup--;
	}
	private void SkPopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackSkPopupClose));

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		SkillOpenPopup.SetActive ( false);
		nNewPopup--;
	}
	/// <summary>
	/// Registered for the skill popup at indexes 3, 8, 16, 26, 35, 40, 46 and 53, and also called
	/// from OnShop.
	/// </summary>
	private void BackSkPopupClose()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackSkPopupClose));

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		SkillOpenPopup.SetActive (false);
		nNewPopup--;
	}	
	private void WeaponPopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackWeaponPopupClose));

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		WeaponOpenPopup.SetActive ( false);
		nNewPopup--;
	}
	/// <summary>
	/// Registered for every weapon unlock popup and also called from OnShop.
	/// </summary>
	private void BackWeaponPopupClose()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackWeaponPopupClose));

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		WeaponOpenPopup.SetActive ( false);
		nNewPopup--;
	}		
	
	/// <summary>
	/// Undoes the VolumeManager registration made in OnEnable. The AudioSource itself stays on the
	/// object and is reused on the next enable.
	/// </summary>
	void OnDisable()
	{
		VolumeManager.RemoveVolumeController (source_Effect, SOUNDTYPE.SOUND);
	}	
	
	/// <summary>
	/// Sets SHOP_TYPE to 0, 1 or 2 from the sender and closes that popup through its back-close
	/// method, which also lowers nNewPopup. It then opens the shop inside this scene and hides the
	/// banner; Banner_Call waits while the shop popup is active.
	/// </summary>
	void OnShop (GameObject go)
	{
		if (go == btn_ChPopupShop.gameObject) {
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 0;
			BackChPopupClose();
		} else if (go == btn_WpPopupShop.gameObject) {
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 1;
			BackWeaponPopupClose();
		} else if (go == btn_SkPopupShop.gameObject) {
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 2;
			BackSkPopupClose();
		}

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		MonoSingleton<GameInterface>.inst.ShopOpen (null);
		MonoSingleton<AdmobManager>.inst.Banner_Hide ();
	}

	/// <summary>
	/// Goes to WORLD when any of the bPvp, bReview, bWeaponUpgrade or bDragon flags set in OnEnable
	/// is on, and to SHOP otherwise. The flags live on the GameDataManager singleton and are not
	/// cleared here.
	/// </summary>
	void OnMain (GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);

		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackOnMain));

		MonoSingleton<AdmobManager>.inst.Banner_Hide ();
		MonoSingleton<StageBGMManager>.inst.OffBGM (null);

		if (MonoSingleton<GameDataManager>.inst.bPvp || MonoSingleton<GameDataManager>.inst.bReview || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 1 || MonoSingleton<GameDataManager>.inst.bDragon) 
			MonoSingleton<GameDataManager>.inst.Go_Scene ("WORLD", false);
		else
			MonoSingleton<GameDataManager>.inst.Go_Scene ("SHOP", false);
	}

	/// <summary>
	/// Back-key twin of OnMain, registered in OnEnable. It removes itself first so a repeated back
	/// press does not start a second scene change.
	/// </summary>
	void BackOnMain ()
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);

		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackOnMain));

		MonoSingleton<AdmobManager>.inst.Banner_Hide ();
		MonoSingleton<StageBGMManager>.inst.OffBGM (null);

		if (MonoSingleton<GameDataManager>.inst.bPvp || MonoSingleton<GameDataManager>.inst.bReview || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 1 || MonoSingleton<GameDataManager>.inst.bDragon) 
			MonoSingleton<GameDataManager>.inst.Go_Scene ("WORLD", false);
		else
			MonoSingleton<GameDataManager>.inst.Go_Scene ("SHOP", false);
	}	
	
	/// <summary>
	/// When the stored stage equals the encoded "100", this goes to WORLD without spending a heart.
	/// Otherwise it ignores presses while pf_Loading is active, spends one heart and loads "_game".
	/// With no hearts left it shows LifePopup and stays on this screen.
	/// </summary>
	void OnGameMain (GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);

		if (MonoSingleton<GameDataManager>.inst.GetCurrentStage () == TextMeshExtension.Encryption ("100")) 
		{
			MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackOnMain));

			MonoSingleton<StageBGMManager>.inst.OffBGM (null);
			MonoSingleton<AdmobManager>.inst.Banner_Hide();

			MonoSingleton<GameDataManager>.inst.Go_Scene ("WORLD", false);
		}
		else
		{
			if (MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf)
				return;

			if (HeartData.HeartNum () > 0) 
			{
				HeartData.HeartMinus ();

				MonoSingleton<StageBGMManager>.inst.OffBGM (null);

				MonoSingleton<GameDataManager>.inst.Go_Scene ("_game", true);

				// The back handler is removed only on the path that leaves. When hearts run out it
				// stays registered, so the back key can still return to the main menu.
				MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackOnMain));
			} 
			else 
			{
				MonoSingleton<AdmobManager>.inst.Banner_Hide();

				MonoSingleton<GameDataManager>.inst.LifePopup.gameObject.SetActive (true);

			}
		}
	}	

	/// <summary>
	/// Sets SHOP_TYPE only when the sender is one of the popup shop buttons and otherwise leaves it
	/// as it was. It then removes the back handler and loads the SHOP scene.
	/// </summary>
	void OnShopMain (GameObject go)
	{
		if (go == btn_ChPopupShop.gameObject) {
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 0;
		} else if (go == btn_WpPopupShop.gameObject) {
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 1;
		} else if (go == btn_SkPopupShop.gameObject) {
			MonoSingleton<GameDataManager>.inst.SHOP_TYPE = 2;
		}

		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (new System.Action (BackOnMain));

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);

		MonoSingleton<AdmobManager>.inst.Banner_Hide();
		MonoSingleton<StageBGMManager>.inst.OffBGM (null);

		MonoSingleton<GameDataManager>.inst.Go_Scene ("SHOP", false);
	}
}
