// The game's WeaponDataArr, missing from the source and written from its callers: one level of a weapon from
// WeaponData. Every value is an enc string.
public class WeaponDataArr
{
    /// <summary>
    /// The weapon's name (gun01 .. sw05), also the clip name of its picture.
    /// </summary>
    public string id;
    /// <summary>
    /// The level shown, 1..5.
    /// </summary>
    public string level;
    public string damage;
    public string price;
}
