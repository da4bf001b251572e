// The game's RwData, missing from the source and written from its callers: the reward of a stage from
// RewardStats. Both values are enc strings.
public class RwData
{
    /// <summary>
    /// 0 no reward, 1 hearts, 2 gold, 3..11 skill items (WinEffect.RewardEvent).
    /// </summary>
    public string RewardItem;
    public string RewardCount;
}
