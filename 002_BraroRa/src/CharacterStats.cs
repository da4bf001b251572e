// The game's CharacterStats, missing from the source and written from its callers: the stats of the hero,
// the five units and the castle by level (table _systemData.txt, read by TableText), and the player's level
// of each, kept in PlayerPrefs under unit key + "Lv" (where Cross_TitleManager restores them at login) as the
// enc 0-based level, "0" when unset.
//
// _systemData.txt, one row a level, each unit's rows in order from level 1:
//   unit,level,maxhp,attack,arrow,attackdelay,shotdelay,price
//   player,1,300,20,12,0.8,0.6,0
// unit: player, dog, mummy, archer, healer, franken or castle. A healer's attack and arrow are negative (its
// heal); an attack of 0 means the unit only shoots. price is the gold that buys the level (0 for level 1).
// A unit's rows are found under the unit key the code uses for it (GameDataManager's sUnitType, kept as
// written there) and under its name made with Encryption() (the callers also ask for "player".Encryption());
// both names keep one level, the unit key's.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CharacterStats
{
    /// <summary>
    /// The hero and the five units, in the order of the unit keys (PVP's nPvpEnemyUnit order).
    /// </summary>
    public enum CHARACTER_ID
    {
        CHARACTER_1, CHARACTER_2, CHARACTER_3, CHARACTER_4, CHARACTER_5, CHARACTER_6
    }

    static readonly string[] sUnitKey = { "8(?Uuj", ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1", "</.Xo" };
    static readonly string[] sUnitName = { "player", "dog", "mummy", "archer", "healer", "franken", "castle" };

    static Dictionary<string, List<CharData>> rows;

    public static bool isLoad;

    /// <summary>
    /// The number of levels of each unit, in the order of the unit keys.
    /// </summary>
    public static int[] PlayerMaxLevel;

    public static void LoadData(Action onComplete)
    {
        if (!isLoad)
        {
            rows = new Dictionary<string, List<CharData>>();
            PlayerMaxLevel = new int[sUnitKey.Length];
            foreach (string[] f in TableText.Read("_systemData.txt")[0])
            {
                int unit = Array.IndexOf(sUnitName, f[0]);
                List<CharData> levels;
                if (!rows.TryGetValue(sUnitKey[unit], out levels))
                {
                    levels = new List<CharData>();
                    rows[sUnitKey[unit]] = levels;
                    rows[f[0].Encryption()] = levels;
                }
                levels.Add(new CharData
                {
                    dataLevel = f[1].Encryption(),
                    dataMaxHP = f[2].Encryption(),
                    dataAttackDamage = f[3].Encryption(),
                    dataArrowDamage = f[4].Encryption(),
                    dataAttackdelayTime = f[5].Encryption(),
                    dataShotdelayTime = f[6].Encryption(),
                    dataPrice = f[7].Encryption()
                });
                PlayerMaxLevel[unit] = levels.Count;
            }
            isLoad = true;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// A new copy each call, since callers add weapon damage into it. A level past the table gives its
    /// nearest row.
    /// </summary>
    public static CharData GetCharacterData(string encType, int level)
    {
        List<CharData> levels = rows[encType];
        CharData row = levels[Mathf.Clamp(level, 0, levels.Count - 1)];
        return new CharData
        {
            dataLevel = row.dataLevel,
            dataMaxHP = row.dataMaxHP,
            dataAttackDamage = row.dataAttackDamage,
            dataArrowDamage = row.dataArrowDamage,
            dataAttackdelayTime = row.dataAttackdelayTime,
            dataShotdelayTime = row.dataShotdelayTime,
            dataPrice = row.dataPrice
        };
    }

    /// <summary>
    /// The unit key of a unit's name made with Encryption(), else encType as it is.
    /// </summary>
    static string LevelKey(string encType)
    {
        int unit = Array.FindIndex(sUnitName, name => name.Encryption() == encType);
        return unit < 0 ? encType : sUnitKey[unit];
    }

    public static string GetLevel(string encType)
    {
        return PlayerPrefs.GetString(LevelKey(encType) + "Lv", "0".Encryption());
    }

    public static string GetLevel(CHARACTER_ID id)
    {
        return GetLevel(sUnitKey[(int)id]);
    }

    /// <summary>
    /// Raises the stored level by one and sends the unit levels to the server.
    /// </summary>
    public static void SetLevel(string encType)
    {
        PlayerPrefs.SetString(LevelKey(encType) + "Lv", (int.Parse(GetLevel(encType).Descryption()) + 1).ToString().Encryption());
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Units_Info();
    }

    public static void InitLevel(string encType)
    {
        PlayerPrefs.SetString(LevelKey(encType) + "Lv", "0".Encryption());
        PlayerPrefs.Save();
    }

    public static bool isPossibleLevelUp(string encType)
    {
        return int.Parse(GetLevel(encType).Descryption()) + 1 < rows[encType].Count;
    }
}
