// The game's CharacterItem, missing from the source and written from its callers: the equipped gun and
// sword and the two skill slots, kept in PlayerPrefs. Keys and values are enc strings, under the same keys
// that Cross_AllInitManager, Cross_InitManager and Cross_WeaponInitManager write directly; a fresh player
// has what those resets give: gun01, sw01, skill 0 on the left and an empty right slot ("-1").
using UnityEngine;

public static class CharacterItem
{
    /// <summary>
    /// The enc name of the equipped gun, which is also the PlayerPrefs key of its level.
    /// </summary>
    public static string GetGunData()
    {
        return PlayerPrefs.GetString("gun".Encryption(), "gun01".Encryption());
    }

    public static string GetSwordData()
    {
        return PlayerPrefs.GetString("sword".Encryption(), "sw01".Encryption());
    }

    public static void SetGunEquip(string encName)
    {
        PlayerPrefs.SetString("gun".Encryption(), encName);
        PlayerPrefs.Save();
        GameDataManager.inst.Save_Weapon_Use_Info();
    }

    public static void SetSwordEquip(string encName)
    {
        PlayerPrefs.SetString("sword".Encryption(), encName);
        PlayerPrefs.Save();
        GameDataManager.inst.Save_Weapon_Use_Info();
    }

    public static bool CheckGunEquip(string encName)
    {
        return GetGunData() == encName;
    }

    public static bool CheckSwordEquip(string encName)
    {
        return GetSwordData() == encName;
    }

    /// <summary>
    /// The enc skill index 0..8 in the left slot, or enc "-1" when it is empty.
    /// </summary>
    public static string GetSkillLeft()
    {
        return PlayerPrefs.GetString("equipleft".Encryption(), "0".Encryption());
    }

    public static string GetSkillRight()
    {
        return PlayerPrefs.GetString("equipright".Encryption(), "-1".Encryption());
    }

    /// <summary>
    /// The skill slots reach the server when the shop closes (SHOP_MainPopupManager.OnDisable).
    /// </summary>
    public static void SetSkillLeftEquip(string encIndex)
    {
        PlayerPrefs.SetString("equipleft".Encryption(), encIndex);
        PlayerPrefs.Save();
    }

    public static void SetSkillRightEquip(string encIndex)
    {
        PlayerPrefs.SetString("equipright".Encryption(), encIndex);
        PlayerPrefs.Save();
    }
}
