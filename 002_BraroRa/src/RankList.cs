/*
 * Plain data holder for a name, flag, score, rank and reward type, with numbers starting at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankList
{
    public string Name;
    public string Flag;
    public int Score;
    public int Rank;
    public int RewardType;

    public RankList()
    {
        Score = 0;
        Rank = 0;
        RewardType = 0;
    }
}
