/*
 * A UI button that shows the skill assigned to the left slot (ButtonNumber 0) or the right slot
 * (any other number). It instantiates the prefab at that index in skills under itself, points the
 * progress bar at the prefab's clip sprite, and labels it with the stored level plus one. Start
 * prefers the index cached in SkillManager and falls back to the saved CharacterItem value, which
 * it then caches. UpgradeCheck destroys the current child and rebuilds it from saved data. An
 * unassigned slot shows the Empty prefab, clears the level text and disables the collider. Update
 * drives the tutorial hand and maps keypad 1 and 2 to the two skills.
 */
using System;
using UnityEngine;

public class SkillButton : MonoBehaviour
{
    public int ButtonNumber;

    public GameObject[] skills;

    public UIProgressBar pgb_Skill;

    public UILabel skill_level;

    public GameObject Empty;

    public GameObject goSkill;

    /// <summary>
    /// Indexed by the same skillIndex as skills when fetching the level, so the two arrays must
    /// stay in the same order; the entries are passed on unchanged.
    /// </summary>
    private string[] sSkillType = new string[]
    {
        ";/6Qsk6",
        "*75U",
        "</+Vr{'",
        "*:#_~`6.",
        "!31Gpo) \n",
        "+;,Fnl-1",
        "!0+W`y+>",
        "!>-Lhl1",
        "+62"
    };

    private void Start()
    {
        int skillIndex;
        // Any ButtonNumber other than 0 is treated as the right slot.
        if (this.ButtonNumber == 0)
        {
            skillIndex = 0;
            // -1 in SkillManager means no index is cached yet. The saved value is then compared,
            // still in encoded form, against an encoded -1 before it is decoded.
            if (MonoSingleton<SkillManager>.inst.left == -1)
            {
                if (CharacterItem.GetSkillLeft() == "-1".Encryption())
                {
                    base.GetComponent<BoxCollider>().enabled = false;
                    // The placeholder is stored in goSkill so a later UpgradeCheck can destroy it
                    // like a real skill.
                    GameObject emptyObject = UnityEngine.Object.Instantiate<GameObject>(this.Empty, Vector3.zero, Quaternion.identity);
                    emptyObject.transform.parent = base.transform;
                    emptyObject.transform.localPosition = Vector2.zero;
                    emptyObject.transform.localScale = Vector2.one;
                    this.skill_level.text = string.Empty;
                    this.goSkill = emptyObject;
                    return;
                }
                // A decoded value that is not an integer throws here, and an index outside skills
                // throws at Instantiate.
                skillIndex = int.Parse(CharacterItem.GetSkillLeft().Descryption());
            }
            else
            {
                skillIndex = MonoSingleton<SkillManager>.inst.left;
            }
            // Caching the index means later Starts for this slot skip the saved-data lookup.
            MonoSingleton<SkillManager>.inst.left = skillIndex;
            GameObject skillObject = UnityEngine.Object.Instantiate<GameObject>(this.skills[skillIndex], Vector3.zero, Quaternion.identity);
            skillObject.transform.parent = base.transform;
            skillObject.transform.localPosition = Vector2.zero;
            skillObject.transform.localScale = Vector2.one;
            skillObject.name = "skill";
            // The skill prefab needs a child named clip with a UISprite, or this line throws.
            this.pgb_Skill.foregroundWidget = skillObject.transform.Find("clip").GetComponent<UISprite>();
            // The stored level is zero-based for display, so a saved 0 shows as Lv.1.
            this.skill_level.text = "Lv." + (int.Parse(SkillDataStats.GetSkillLevel(this.sSkillType[skillIndex]).Descryption()) + 1).ToString();
            // Enabled explicitly, since only the empty path turns the collider off.
            base.GetComponent<BoxCollider>().enabled = true;
            this.goSkill = skillObject;
        }
        else
        {
            // Right-slot mirror of the left-slot logic above, using SkillManager.right and
            // GetSkillRight.
            skillIndex = 0;
            if (MonoSingleton<SkillManager>.inst.right == -1)
            {
                if (CharacterItem.GetSkillRight() == "-1".Encryption())
                {
                    base.GetComponent<BoxCollider>().enabled = false;
                    GameObject emptyObject = UnityEngine.Object.Instantiate<GameObject>(this.Empty, Vector3.zero, Quaternion.identity);
                    emptyObject.transform.parent = base.transform;
                    emptyObject.transform.localPosition = Vector2.zero;
                    emptyObject.transform.localScale = Vector2.one;
                    this.skill_level.text = string.Empty;
                    this.goSkill = emptyObject;
                    return;
                }
                skillIndex = int.Parse(CharacterItem.GetSkillRight().Descryption());
            }
            else
            {
                skillIndex = MonoSingleton<SkillManager>.inst.right;
            }
            MonoSingleton<SkillManager>.inst.right = skillIndex;
            GameObject skillObject = UnityEngine.Object.Instantiate<GameObject>(this.skills[skillIndex], Vector3.zero, Quaternion.identity);
            skillObject.transform.parent = base.transform;
            skillObject.transform.localPosition = Vector2.zero;
            skillObject.transform.localScale = Vector2.one;
            skillObject.name = "skill";
            this.pgb_Skill.foregroundWidget = skillObject.transform.Find("clip").GetComponent<UISprite>();
            this.skill_level.text = "Lv." + (int.Parse(SkillDataStats.GetSkillLevel(this.sSkillType[skillIndex]).Descryption()) + 1).ToString();
            base.GetComponent<BoxCollider>().enabled = true;
            this.goSkill = skillObject;
        }
    }

    public void UpgradeCheck()
    {
        // The old skill or placeholder is removed first, so after this frame only the rebuilt
        // child remains.
        if (this.goSkill != null)
        {
            UnityEngine.Object.Destroy(this.goSkill);
            this.goSkill = null;
        }
        int skillIndex;
        if (this.ButtonNumber == 0)
        {
            skillIndex = 0;
            if (MonoSingleton<SkillManager>.inst.left == -1)
            {
                if (CharacterItem.GetSkillLeft() == "-1".Encryption())
                {
                    base.GetComponent<BoxCollider>().enabled = false;
                    GameObject emptyObject = UnityEngine.Object.Instantiate<GameObject>(this.Empty, Vector3.zero, Quaternion.identity);
                    emptyObject.transform.parent = base.transform;
                    emptyObject.transform.localPosition = Vector2.zero;
                    emptyObject.transform.localScale = Vector2.one;
                    this.skill_level.text = string.Empty;
                    this.goSkill = emptyObject;
                    return;
                }
                skillIndex = int.Parse(CharacterItem.GetSkillLeft().Descryption());
            }
            else
            {
                // Unlike Start, an existing cached index is ignored here: the saved value is
                // re-read and wins, so a changed saved skill replaces the cached one, and a
                // decoded -1 gives the empty state.
                skillIndex = int.Parse(CharacterItem.GetSkillLeft().Descryption());
                if (skillIndex == -1)
                {
                    base.GetComponent<BoxCollider>().enabled = false;
                    GameObject emptyObject = UnityEngine.Object.Instantiate<GameObject>(this.Empty, Vector3.zero, Quaternion.identity);
                    emptyObject.transform.parent = base.transform;
                    emptyObject.transform.localPosition = Vector2.zero;
                    emptyObject.transform.localScale = Vector2.one;
                    this.skill_level.text = string.Empty;
                    this.goSkill = emptyObject;
                    return;
                }
            }
            // The cache is refreshed from the same saved value that produced skillIndex.
            MonoSingleton<SkillManager>.inst.left = int.Parse(CharacterItem.GetSkillLeft().Descryption());
            GameObject skillObject = UnityEngine.Object.Instantiate<GameObject>(this.skills[skillIndex], Vector3.zero, Quaternion.identity);
            skillObject.transform.parent = base.transform;
            skillObject.transform.localPosition = Vector2.zero;
            skillObject.transform.localScale = Vector2.one;
            skillObject.name = "skill";
            this.pgb_Skill.foregroundWidget = skillObject.transform.Find("clip").GetComponent<UISprite>();
            this.skill_level.text = "Lv." + (int.Parse(SkillDataStats.GetSkillLevel(this.sSkillType[skillIndex]).Descryption()) + 1).ToString();
            this.goSkill = skillObject;
            base.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            // Right-slot mirror of the rebuild above.
            skillIndex = 0;
            if (MonoSingleton<SkillManager>.inst.right == -1)
            {
                if (CharacterItem.GetSkillRight() == "-1".Encryption())
                {
                    base.GetComponent<BoxCollider>().enabled = false;
                    GameObject emptyObject = UnityEngine.Object.Instantiate<GameObject>(this.Empty, Vector3.zero, Quaternion.identity);
                    emptyObject.transform.parent = base.transform;
                    emptyObject.transform.localPosition = Vector2.zero;
                    emptyObject.transform.localScale = Vector2.one;
                    this.skill_level.text = string.Empty;
                    this.goSkill = emptyObject;
                    return;
                }
                skillIndex = int.Parse(CharacterItem.GetSkillRight().Descryption());
            }
            else
            {
                skillIndex = int.Parse(CharacterItem.GetSkillRight().Descryption());
                if (skillIndex == -1)
                {
                    base.GetComponent<BoxCollider>().enabled = false;
                    GameObject emptyObject = UnityEngine.Object.Instantiate<GameObject>(this.Empty, Vector3.zero, Quaternion.identity);
                    emptyObject.transform.parent = base.transform;
                    emptyObject.transform.localPosition = Vector2.zero;
                    emptyObject.transform.localScale = Vector2.one;
                    this.skill_level.text = string.Empty;
                    this.goSkill = emptyObject;
                    return;
                }
            }
            MonoSingleton<SkillManager>.inst.right = int.Parse(CharacterItem.GetSkillRight().Descryption());
            GameObject skillObject = UnityEngine.Object.Instantiate<GameObject>(this.skills[skillIndex], Vector3.zero, Quaternion.identity);
            skillObject.transform.parent = base.transform;
            skillObject.transform.localPosition = Vector2.zero;
            skillObject.transform.localScale = Vector2.one;
            skillObject.name = "skill";
            this.pgb_Skill.foregroundWidget = skillObject.transform.Find("clip").GetComponent<UISprite>();
            this.skill_level.text = "Lv." + (int.Parse(SkillDataStats.GetSkillLevel(this.sSkillType[skillIndex]).Descryption()) + 1).ToString();
            this.goSkill = skillObject;
            base.GetComponent<BoxCollider>().enabled = true;
        }
    }

    private void Update()
    {
        if (this.ButtonNumber == 0)
        {
            // Tutorial state 13 shows the hand pointer on the left button. The tracking event
            // fires only on the frame the hand goes from hidden to shown, so it is sent once per
            // showing.
            if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 13)
            {
                if (!base.transform.Find("Hand").gameObject.activeSelf)
                {
                    TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "13", null, 0L);
                }
                base.transform.Find("Hand").gameObject.SetActive(true);
            }
            else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 15)
            {
                // State 15 hides the hand, and any other state leaves it as it is.
                base.transform.Find("Hand").gameObject.SetActive(false);
            }
        }
        // Each button reacts only to its own keypad key, so with both buttons present each key
        // triggers one skill.
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            if (this.ButtonNumber == 0)
            {
                MonoSingleton<SkillManager>.inst.Skill_0(base.gameObject);
            }
        }
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            if (this.ButtonNumber == 1)
            {
                MonoSingleton<SkillManager>.inst.Skill_1(base.gameObject);
            }
        }
    }
}
