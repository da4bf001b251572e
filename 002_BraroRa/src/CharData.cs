/*
 * Holds character stat values as strings, so callers must parse them before using them as numbers.
 */
using UnityEngine;

public class CharData
{
    //수치들 string type
    public string dataLevel;
    public string dataMaxHP;
    public string dataAttackDamage;
    public string dataArrowDamage;
    public string dataAttackdelayTime;
    public string dataShotdelayTime;
    public string dataPrice;
}
