// The game's WeaponData, missing from the source and written from its callers: the guns and swords by level
// (table _weapondata.txt, read by TableText), found by the weapon's name made with Encryption(). The player's
// level of a weapon is kept by the callers, in PlayerPrefs under that same enc name.
//
// _weapondata.txt, one row a level, each weapon's rows in order from level 1:
//   weapon,level,damage,price
//   gun01,1,4,0
// weapon: gun01..gun05 (damage added to the hero's shot) and sw01..sw05 (added to the hero's attack); price is
// the gold that buys the level (level 1: the weapon itself; gun01 and sw01 are given).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class WeaponData
{
    static Dictionary<string, List<WeaponDataArr>> rows;

    public static bool isLoad;

    public static void LoadData(Action onComplete)
    {
        if (!isLoad)
        {
            rows = new Dictionary<string, List<WeaponDataArr>>();
            foreach (string[] f in TableText.Read("_weapondata.txt")[0])
            {
                string encName = f[0].Encryption();
                List<WeaponDataArr> levels;
                if (!rows.TryGetValue(encName, out levels))
                {
                    levels = new List<WeaponDataArr>();
                    rows[encName] = levels;
                }
                levels.Add(new WeaponDataArr
                {
                    id = encName,
                    level = f[1].Encryption(),
                    damage = f[2].Encryption(),
                    price = f[3].Encryption()
                });
            }
            isLoad = true;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// level is the stored 0-based level; a level past the table gives its nearest row.
    /// </summary>
    public static WeaponDataArr GetWeaponData(string encName, int level)
    {
        List<WeaponDataArr> levels = rows[encName];
        return levels[Mathf.Clamp(level, 0, levels.Count - 1)];
    }
}
