/*
 * Plain data holder for three rank values and three nReward values, all of which the constructor
 * sets to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardList
{
    public int Rank1;
    public int Rank2;
    public int Rank3;
    public int nReward1;
    public int nReward2;
    public int nReward3;

    public RewardList()
    {
        Rank1 = 0;
        Rank2 = 0;
        Rank3 = 0;
        nReward1 = 0;
        nReward2 = 0;
        nReward3 = 0;
    }
}
