// The game's UserHeartProfile, missing from the source and written from its callers (HeartData): the
// hearts kept on the device. The indexer holds named counts; HeartData uses "life". Refill times are
// local time, the unlimited end is UTC (see HeartData).
using System;
using System.Collections.Generic;

public class UserHeartProfile
{
    public DateTime next_life_time;
    public DateTime unlimited_heart;

    Dictionary<string, int> counts = new Dictionary<string, int>();

    /// <summary>
    /// A count never set reads as 0.
    /// </summary>
    public int this[string key]
    {
        get
        {
            int value;
            counts.TryGetValue(key, out value);
            return value;
        }
        set
        {
            counts[key] = value;
        }
    }
}
