// The game's EnemyStats, missing from the source and written from its callers: the stats of each enemy
// (table _skeldata.txt, read by TableText), found by the enemy's strType: its prefab name made with
// Encryption() (SkeletonData compares strType with "SkelArcher_08".Encryption() and the like).
//
// _skeldata.txt, one row an enemy:
//   enemy,maxhp,attack,arrow,attackdelay,point
//   Skeleton_00,60,8,0,1.5,10
// enemy is the prefab name (the class name of its script). A healer's attack is negative (its heal);
// attackdelay is seconds; point is the drop value of a kill.
using System;
using System.Collections.Generic;

public static class EnemyStats
{
    static Dictionary<string, EnemyData> rows;

    public static bool isLoad;

    public static void LoadData(Action onComplete = null)
    {
        if (!isLoad)
        {
            rows = new Dictionary<string, EnemyData>();
            foreach (string[] f in TableText.Read("_skeldata.txt")[0])
            {
                rows[f[0].Encryption()] = new EnemyData
                {
                    dataMaxHP = f[1].Encryption(),
                    dataAttackDamage = f[2].Encryption(),
                    dataArrowDamage = f[3].Encryption(),
                    dataAttackdelayTime = f[4].Encryption(),
                    dataPoint = f[5].Encryption()
                };
            }
            isLoad = true;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    public static EnemyData GetCharacterData(string encType)
    {
        return rows[encType];
    }
}
