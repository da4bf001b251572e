/*
 * Reward box popup. Enabling it resets the popup, adds a back-button handler and starts the idle
 * box animation. A tap or the back button opens the box once. RewardEvent then shows the reward
 * object, grants the reward, animates coins when needed and closes the popup.
 * GameDataManager.PushRewardItem selects both the shown object and the grant, and
 * PushRewardItemCount sets the amount.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

/// <summary>
/// The reward type and count come from GameDataManager; when isTestReward is set, the per-enable
/// block below overwrites them with a rotating set.
/// </summary>
public class Cross_PUSHReward : MonoBehaviour
{
    public SkeletonAnimation Reward_Box;
    public ParticleSystem SmokeParticle;


    public GameObject[] go_RewardObject;
    public UILabel Label_RewardCount, Label_Reward;

    public GameObject CoinSprite;
    public UIEventListener Btn_GetReward;
    int testNum = 0;
    bool isTestReward = false;
    /// <summary>
    /// Stops a double grant when both the tap and the back button fire.
    /// </summary>
    bool isReward = false;
    void Start()
    {
        Btn_GetReward.onClick = GetReward;
    }


    void OnEnable()
    {
        // Cleared on each enable so the box can be opened again the next time the popup is shown.
        isReward = false;
        for (int i = 0; i < go_RewardObject.Length; i++)
        {
            go_RewardObject[i].SetActive(false);
        }
        if (isTestReward)
        {
            if (testNum == 0)
            {
                MonoSingleton<GameDataManager>.inst.PushRewardItem = 0;
                MonoSingleton<GameDataManager>.inst.PushRewardItemCount = 1;
            }
            else if (testNum == 1)
            {
                MonoSingleton<GameDataManager>.inst.PushRewardItem = 1;
                MonoSingleton<GameDataManager>.inst.PushRewardItemCount = 10000;
            }
            else
            {
                MonoSingleton<GameDataManager>.inst.PushRewardItem = testNum;
                MonoSingleton<GameDataManager>.inst.PushRewardItemCount = 2;
            }

            testNum += 1;
            // testNum wraps at the number of reward objects. Index 0 gives 1 heart, index 1 gives
            // 10000 coins, and every later index n gives item n with count 2.
            if (go_RewardObject.Length <= testNum)
            {
                testNum = 0;
            }
        }

        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackGetReward);
        SmokeParticle.gameObject.SetActive(false);
        Label_Reward.text = string.Empty;
        CoinSprite.SetActive(false);
        StartCoroutine("coSetBox");
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.boxShow);
    }

    IEnumerator coSetBox()
    {
        // Waits one frame before starting the looping base animation.
        yield return null;
        Reward_Box.state.SetAnimation(0, "base", true);
    }

    void GetReward(GameObject go)
    {
        if (isReward)
            return;
        isReward = true;
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackGetReward);
        StartCoroutine("RewardEvent");
    }
    void BackGetReward()
    {
        if (isReward)
            return;
        isReward = true;
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackGetReward);
        StartCoroutine("RewardEvent");
    }
    IEnumerator RewardEvent()
    {
        Reward_Box.state.SetAnimation(0, "base001", false);

        yield return new WaitForSeconds(1f);
        // PushRewardItem must be a valid index into go_RewardObject. Each reward object needs a
        // child named Label to hold the count.
        go_RewardObject[MonoSingleton<GameDataManager>.inst.PushRewardItem].SetActive(true);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.boxGet);
        Label_RewardCount = go_RewardObject[MonoSingleton<GameDataManager>.inst.PushRewardItem].transform.Find("Label").GetComponent<UILabel>();
        // A count of 0 prints an empty label with the ###,# format.
        Label_RewardCount.text = MonoSingleton<GameDataManager>.inst.PushRewardItemCount.ToString("###,#");
        SmokeParticle.gameObject.SetActive(true);

        // Item 0 grants hearts, and item 1 passes the count to MoneyData.SetValue. Items 2 to 9
        // and 11 grant skill items as ItemType item minus 2, so item 5 gives ItemType 3.
        switch (MonoSingleton<GameDataManager>.inst.PushRewardItem)
        {
            case 0:
                HeartData.GetHeartUP(MonoSingleton<GameDataManager>.inst.PushRewardItemCount);
                Label_Reward.text = string.Format(Localization.Get("RANK_REWARD_HEART"), MonoSingleton<GameDataManager>.inst.PushRewardItemCount);
                break;
            case 1:
                MoneyData.SetValue(MonoSingleton<GameDataManager>.inst.PushRewardItemCount.ToString());
                Label_Reward.text = string.Format(Localization.Get("RANK_REWARD_OK"), MonoSingleton<GameDataManager>.inst.PushRewardItemCount.ToString("###,#"));
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
                Label_Reward.text = string.Format(Localization.Get("RANK_REWARD_SKILL"), MonoSingleton<GameDataManager>.inst.PushRewardItemCount);
                Cross_ItemManager.GetItem((Cross_ItemManager.ItemType)(MonoSingleton<GameDataManager>.inst.PushRewardItem - 2), MonoSingleton<GameDataManager>.inst.PushRewardItemCount);
                break;
        }
        yield return new WaitForSeconds(0.5f);
        Reward_Box.state.SetAnimation(0, "base1-1", true);
        int nCount = 0;
        int nAnimationCount = 1;
        if (MonoSingleton<GameDataManager>.inst.PushRewardItem == 1)
        {
            CoinSprite.SetActive(true);
            // Plays frames coin01 to coin22 twice, 0.02 s each. nAnimationCount wraps from 23 back
            // to 1, and each wrap raises nCount, so the 44 frames take about 0.88 s.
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
        }
        // Waits two more seconds, then deactivates the popup.
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);

    }
}
