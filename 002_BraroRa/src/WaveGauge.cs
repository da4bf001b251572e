// The game's WaveGauge, missing from the source and written from its callers (SkeletonData,
// SkelArcherData): the battle HUD's wave gauge, which steps down once for each enemy that dies. The gauge
// art is not here, so it keeps its count only.
public static class WaveGauge
{
    /// <summary>
    /// How many steps the gauge has gone down (enemy deaths) in this run of the game.
    /// </summary>
    public static int nDownCount;

    public static void GaugeDown()
    {
        nDownCount++;
    }
}
