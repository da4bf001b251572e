// The game's RespawnData, missing from the source and written from its callers: the enemy prefab list, the
// enemies of each wave (stage) and the prize of each stage (table _stagedata.txt, read by TableText).
//
// _stagedata.txt, two blocks parted by a blank line. First the prefab list (listEnemyName), one row a name:
//   index,enemy
//   0,Skeleton_00
// EnemyRespawner indexes it directly: 8 and 9 (endless archers), 29..32 (endless skeletons), 35 and 37
// (endless heroes), 36 (the dragons of dragon mode). Then one row a wave, 0..100:
//   wave,prize,spawns
//   3,160,Skeleton_00*2@3.92 SkelArcher_00*2@3.92
// prize is the stage's clear gold; spawns are groups NAME*COUNT@SECONDS parted by spaces: COUNT enemies of
// prefab NAME, each spawned SECONDS after the spawn before it. Dragon mode plays waves 9, 19 .. 99.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class RespawnData
{
    static Dictionary<int, List<KeyValuePair<string, float>>> waves;

    public static bool isLoad;

    public static List<string> listEnemyName;

    /// <summary>
    /// The enc clear gold of each stage.
    /// </summary>
    public static string[] prize;

    public static void LoadData(Action onComplete = null)
    {
        if (!isLoad)
        {
            List<List<string[]>> blocks = TableText.Read("_stagedata.txt");

            string[] names = new string[blocks[0].Count];
            foreach (string[] f in blocks[0])
            {
                names[int.Parse(f[0])] = f[1];
            }
            listEnemyName = new List<string>(names);

            waves = new Dictionary<int, List<KeyValuePair<string, float>>>();
            prize = new string[blocks[1].Count];
            foreach (string[] f in blocks[1])
            {
                int wave = int.Parse(f[0]);
                prize[wave] = f[1].Encryption();

                List<KeyValuePair<string, float>> spawns = new List<KeyValuePair<string, float>>();
                foreach (string group in f[2].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] nameCount = group.Split('@')[0].Split('*');
                    float seconds = float.Parse(group.Split('@')[1], CultureInfo.InvariantCulture);
                    for (int i = 0; i < int.Parse(nameCount[1]); i++)
                    {
                        spawns.Add(new KeyValuePair<string, float>(nameCount[0], seconds));
                    }
                }
                waves[wave] = spawns;
            }
            isLoad = true;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// A new list of the wave's spawns, in order, with their prefabs.
    /// </summary>
    public static void GetWaveData(out List<RespawnEnemy> list, int wave)
    {
        list = new List<RespawnEnemy>();
        foreach (KeyValuePair<string, float> spawn in waves[wave])
        {
            list.Add(new RespawnEnemy
            {
                go_Enemy = (GameObject)Resources.Load("Prefabs/Char/Enemy/" + spawn.Key),
                respawnTime = spawn.Value
            });
        }
    }
}
