// The game's EnemyData, missing from the source and written from its callers: one enemy's stats from
// EnemyStats. Every value is an enc string.
public class EnemyData
{
    public string dataMaxHP;
    public string dataAttackDamage;
    public string dataArrowDamage;
    public string dataAttackdelayTime;
    /// <summary>
    /// The drop value of a kill; 5% of it is also added to the clear gold.
    /// </summary>
    public string dataPoint;
}
