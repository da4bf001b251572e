// The game's RewardStats, missing from the source and written from its callers: the reward box of each stage
// (table _RewardData.txt, read by TableText), by the 1-based number of the stage just won.
//
// _RewardData.txt, one row a stage that has a reward:
//   stage,item,count
//   5,2,1250
// item: 1 hearts, 2 gold, 3..11 skill items (WinEffect.RewardEvent); count is how many. A stage not listed has
// no reward.
using System;
using System.Collections.Generic;

public static class RewardStats
{
    static Dictionary<int, RwData> rows;

    public static bool isLoad;

    public static void LoadData(Action onComplete)
    {
        if (!isLoad)
        {
            rows = new Dictionary<int, RwData>();
            foreach (string[] f in TableText.Read("_RewardData.txt")[0])
            {
                rows[int.Parse(f[0])] = new RwData { RewardItem = f[1].Encryption(), RewardCount = f[2].Encryption() };
            }
            isLoad = true;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    public static RwData GetRewardData(int stage)
    {
        RwData data;
        if (rows.TryGetValue(stage, out data))
        {
            return data;
        }
        return new RwData { RewardItem = "0".Encryption(), RewardCount = "0".Encryption() };
    }

    public static bool isPossibleReward(int level)
    {
        return GetRewardData(level).RewardItem.Descryption() != "0";
    }
}
