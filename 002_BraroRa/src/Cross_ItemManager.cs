/*
 * Keeps a static count for each of the nine item types, indexed in enum order and mirrored in
 * PlayerPrefs under "ItemType" plus the index. InitItem loads the counts. Every change writes
 * PlayerPrefs, saves it and calls Save_Skill_Item_Info.
 */
using UnityEngine;

public static class Cross_ItemManager
{
    /// <summary>
    /// Counts stay zero until InitItem runs, so a change made before then overwrites the stored
    /// value starting from zero.
    /// </summary>
    public static int[] nItemArray = new int[9];

    public static void InitItem()
    {
        for (int i = 0; i < nItemArray.Length; i++)
        {
            nItemArray[i] = PlayerPrefs.GetInt("ItemType" + i, 0);
        }
    }
    public static void GetItem(ItemType _itemType, int nNum)
    {
        nItemArray[(int)_itemType] += nNum;
        PlayerPrefs.SetInt("ItemType" + (int)_itemType, nItemArray[(int)_itemType]);
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Skill_Item_Info();
    }
    public static void AllGetItem()
    {
        for (int i = 0; i < nItemArray.Length; i++)
        {
            nItemArray[i] = nItemArray[i] + 5;
            PlayerPrefs.SetInt("ItemType" + i, nItemArray[i]);
        }
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Skill_Item_Info();
    }

    

    /// <summary>
    /// Package A adds 5 to indices 0–2 (Shotgun, Bird, Tornade), B to 3–5 (Blood, Wall, Mine) and C
    /// to 6–8 (Immortal, Meteo, BatteringRam).
    /// </summary>
    public static void PackageAGetItem()
    {
        for (int i = 0; i < 3; i++)
        {
            nItemArray[i] = nItemArray[i] + 5;
            PlayerPrefs.SetInt("ItemType" + i, nItemArray[i]);
        }
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Skill_Item_Info();
    }
    public static void PackageBGetItem()
    {
        for (int i = 3; i < 6; i++)
        {
            nItemArray[i] = nItemArray[i] + 5;
            PlayerPrefs.SetInt("ItemType" + i, nItemArray[i]);
        }
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Skill_Item_Info();
    }
    public static void PackageCGetItem()
    {
        for (int i = 6; i < 9; i++)
        {
            nItemArray[i] = nItemArray[i] + 5;
            PlayerPrefs.SetInt("ItemType" + i, nItemArray[i]);
        }
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Skill_Item_Info();
    }

    public static void UseItem(ItemType _itemType)
    {
        // Lowers the count by one with no lower bound checked here, so a use at zero stores -1.
        nItemArray[(int)_itemType]--;
        PlayerPrefs.SetInt("ItemType" + (int)_itemType, nItemArray[(int)_itemType]);
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Skill_Item_Info();
    }

    /// <summary>
    /// The member order sets each type's array index and PlayerPrefs key, so reordering members
    /// moves stored counts to other items.
    /// </summary>
    public enum ItemType
    {
        Shotgun, Bird, Tornade, Blood, Wall, Mine, Immortal, Meteo, BatteringRam
    }

    public static int CheckItem(ItemType _itemType)
    {
        if (nItemArray[(int)_itemType] == 0)
        {
            return 0;
        }
        else
        {
            return nItemArray[(int)_itemType];
        }
    }
}
