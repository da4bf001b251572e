// Reads a data table for the game's loaders (CharacterStats, SkillDataStats, EnemyStats, RespawnData,
// WeaponData, RewardStats): the newer copy that Cross_TitleManager downloaded to persistentDataPath/<name>
// when there is one, else the shipped Resources/Data/Table/<name> TextAsset. Both hold the table text
// encrypted with Lion.EncyptUtil under the password that GameDataManager.GetKey sets just before the loaders
// run (the plain tables are kept in Resources/Data/TableSource).
// The table text is CSV-like: blocks parted by a blank line, each block a header line and then one row a
// line, fields parted by commas.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class TableText
{
    /// <summary>
    /// The rows of each block, without its header line.
    /// </summary>
    public static List<List<string[]>> Read(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        string text;
        if (File.Exists(path))
        {
            text = File.ReadAllText(path);
        }
        else
        {
            text = ((TextAsset)Resources.Load("Data/Table/" + Path.GetFileNameWithoutExtension(fileName))).text;
        }
        text = new Lion.EncyptUtil().DescryptString(text);

        List<List<string[]>> blocks = new List<List<string[]>>();
        List<string[]> block = null;
        foreach (string line in text.Split('\n'))
        {
            string row = line.TrimEnd('\r');
            if (row.Length == 0)
            {
                block = null;
            }
            else if (block == null)
            {
                block = new List<string[]>();
                blocks.Add(block);
            }
            else
            {
                block.Add(row.Split(','));
            }
        }
        return blocks;
    }
}
