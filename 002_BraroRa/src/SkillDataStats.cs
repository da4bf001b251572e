// The game's SkillDataStats, missing from the source and written from its callers: the nine skills by level
// (table _skilldata.txt, read by TableText), and the player's level of each, kept in PlayerPrefs under skill
// key + "Lv" (where Cross_TitleManager restores them at login) as the enc 0-based level; "-1" is a skill not
// owned. The first skill is owned from the start (CharacterItem's left slot starts on skill 0).
//
// _skilldata.txt, one row a level, each skill's rows in order from level 1:
//   skill,level,damage,cooldown,duringtime,price
//   shotgun,1,10,20,0,500
// skill is the skill's id (SkillDataArr.id): shotgun, bats, tornado, blood, interrupt, claymore, immortal, ice or
// car, the nine skills in the order of the skill keys (GameDataManager's sSkillType, kept as written there),
// which is also the index of MaxLevel. cooldown and duringtime are seconds; price is the gold that buys the
// level (level 1: the skill itself).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SkillDataStats
{
    static readonly string[] sSkillKey = { ";/6Qsk6", "*75U", "</+Vr{'", "*:#_~`6.", "!31Gpo) \n", "+;,Fnl-1", "!0+W`y+>", "!>-Lhl1", "+62" };
    static readonly string[] sSkillId = { "shotgun", "bats", "tornado", "blood", "interrupt", "claymore", "immortal", "ice", "car" };

    static Dictionary<string, List<SkillDataArr>> rows;

    public static bool isLoad;

    /// <summary>
    /// The number of levels of each skill, by skill index 0..8.
    /// </summary>
    public static int[] MaxLevel;

    public static void LoadData(Action onComplete)
    {
        if (!isLoad)
        {
            rows = new Dictionary<string, List<SkillDataArr>>();
            MaxLevel = new int[sSkillKey.Length];
            foreach (string[] f in TableText.Read("_skilldata.txt")[0])
            {
                int skill = Array.IndexOf(sSkillId, f[0]);
                List<SkillDataArr> levels;
                if (!rows.TryGetValue(sSkillKey[skill], out levels))
                {
                    levels = new List<SkillDataArr>();
                    rows[sSkillKey[skill]] = levels;
                }
                levels.Add(new SkillDataArr
                {
                    id = f[0].Encryption(),
                    level = f[1].Encryption(),
                    damage = f[2].Encryption(),
                    cooldown = f[3].Encryption(),
                    duringtime = f[4].Encryption(),
                    price = f[5].Encryption()
                });
                MaxLevel[skill] = levels.Count;
            }
            isLoad = true;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// A level past the table gives its nearest row: the shop shows level -1 (not owned) as the first level.
    /// </summary>
    public static SkillDataArr GetSkillData(string encType, int level)
    {
        List<SkillDataArr> levels = rows[encType];
        return levels[Mathf.Clamp(level, 0, levels.Count - 1)];
    }

    public static string GetSkillLevel(string encType)
    {
        return PlayerPrefs.GetString(encType + "Lv", (encType == sSkillKey[0] ? "0" : "-1").Encryption());
    }

    /// <summary>
    /// Raises the stored level by one (a buy goes from -1 to 0) and sends the skill levels to the server.
    /// </summary>
    public static void SetSkillLevel(string encType)
    {
        PlayerPrefs.SetString(encType + "Lv", (int.Parse(GetSkillLevel(encType).Descryption()) + 1).ToString().Encryption());
        PlayerPrefs.Save();
        MonoSingleton<GameDataManager>.inst.Save_Skill_Info();
    }

    /// <summary>
    /// Puts a skill back to its first state. The first three skills are given, not bought (the first from the
    /// start, the next two by WinEffect), so an owned one goes back to level 0, as the refunds of
    /// Cross_InitManager and GameDataManager count; every other skill goes back to not owned.
    /// </summary>
    public static void InitSkillLevel(string encType)
    {
        int skill = Array.IndexOf(sSkillKey, encType);
        bool given = skill >= 0 && skill < 3 && int.Parse(GetSkillLevel(encType).Descryption()) >= 0;
        PlayerPrefs.SetString(encType + "Lv", (given ? "0" : "-1").Encryption());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs after a skill is bought, where an upgrade reports achievement 12: once all nine skills are owned,
    /// reports achievement 13.
    /// </summary>
    public static void AllSkillCheck()
    {
        foreach (string key in sSkillKey)
        {
            if (GetSkillLevel(key).Descryption() == "-1")
            {
                return;
            }
        }
        MonoSingleton<GoogleService>.inst.Achievement_Complete(13);
    }
}
