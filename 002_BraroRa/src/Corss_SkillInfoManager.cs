/*
 * Manages two skill slots, left (0) and right (1), filled from a row of skill buttons. OnEnable
 * wires the skill and cancel buttons, then Init loads both slots from CharacterItem. A skill click
 * fills the first empty slot and saves it through CharacterItem. A cancel click empties its slot
 * and saves -1. selectedIndex holds the button index for each slot, or -1 when the slot is empty.
 */
using UnityEngine;

public class Corss_SkillInfoManager : MonoBehaviour 
{
    public UIEventListener[] btn_Skill;
    public UIEventListener[] btn_Lock;

    public GameObject[] go_SkillStats;

    public UIEventListener[] btn_Cancle;

    public UISprite[] Skill_icon;
    public GameObject[] go_Button;
    public int[] iUnLockLevel;

    private int _index = 0;
    public int Index {
        get { return _index; }
        set { SetButtonState(value); }
    }

    private SkillStats currentSkill;

    void SetButtonState( int val )
    {
    }

    void Init()
    {
        // Stored equips are Descryption() strings parsed to button indices; -1 means empty.
        selectedIndex[0] = int.Parse(CharacterItem.GetSkillLeft().Descryption());
        selectedIndex[1] = int.Parse(CharacterItem.GetSkillRight().Descryption());

        // The left slot is never empty after opening; it falls back to button 0.
        if (selectedIndex[0] == -1)
        {
            selectedIndex[0] = 0;
        }

        SelectSkill(0);

        if (selectedIndex[1] == -1)
        {
            DeSelectSkill(1);
        }
        else
        {
            SelectSkill(1);
        }

        currentSkill = btn_Skill[selectedIndex[0]].GetComponent<SkillStats>();
    }

    /// <summary>
    /// Needs selectedIndex[index] to be set, because it is used to index btn_Skill.
    /// </summary>
    void SelectSkill( int index )
    {
        Skill_icon[index].gameObject.SetActive(true);
        btn_Skill[selectedIndex[index]].GetComponent<UISprite>().color = Color.white;
    }

    void DeSelectSkill( int index )
    {
        Skill_icon[index].gameObject.SetActive(false);
        // This guard lets an empty slot be deselected without touching any button.
        if (selectedIndex[index] != -1)
            btn_Skill[selectedIndex[index]].GetComponent<UISprite>().color = Color.gray;
    }

	// Use this for initialization
	void OnEnable () {
        for (int a = 0; a < btn_Skill.Length; a++) {
            btn_Skill[a].onClick = new UIEventListener.VoidDelegate(CheckSkill);
        }
        for (int a = 0; a < btn_Cancle.Length; a++) {
            btn_Cancle[a].onClick = new UIEventListener.VoidDelegate(RemoveSkill);
        }
        Init();
	}
    void OnDisable()
    {
        for (int a = 0; a < btn_Cancle.Length; a++) {
            btn_Cancle[a].onClick = new UIEventListener.VoidDelegate(RemoveSkill);
        }
    }

    private int[] selectedIndex = new int[] { -1, -1 };
    void CheckSkill(GameObject source)
    {
        currentSkill = source.GetComponent<SkillStats>();

        // Skill buttons are named by their index, so a button named 2 gives index 2.
        int index = int.Parse(source.name);

        if (CheckAnotherSkill(index))
        {
            // Only the first empty slot is filled; when both slots are full the click changes
            // nothing.
            for (int a = 0; a < selectedIndex.Length; a++)
            {
                if (selectedIndex[a] == -1)
                {
                    selectedIndex[a] = index;
                    SelectSkill(a);
                    if (a == 0) CharacterItem.SetSkillLeftEquip(index.ToString().Encryption());
                    else CharacterItem.SetSkillRightEquip(index.ToString().Encryption());
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false after calling RemoveSkill when the index is already in a slot, so clicking an
    /// equipped skill does not equip it again.
    /// </summary>
    bool CheckAnotherSkill( int index )
    {
        for (int a = 0; a < selectedIndex.Length; a++)
        {
            if (selectedIndex[a] == index)
            {
                RemoveSkill(btn_Skill[a].gameObject);
                return false;
            }
        }
        return true;
    }

    void LockSkill( GameObject source )
    {
        for (int a = 0; a < go_SkillStats.Length; a++)
            go_SkillStats[a].SetActive(false);
    }

    void BuySkill( GameObject go )
    {
    }

    /// <summary>
    /// After the level rises, the skill's button goes back through CheckSkill, which equips it if
    /// it isn't already in a slot.
    /// </summary>
    void BaughtSkill()
    {
        SkillDataStats.SetSkillLevel(currentSkill.type);
        currentSkill.RefreshStats();
        CheckSkill(btn_Skill[int.Parse(currentSkill.name)].gameObject);
    }

    void UpgradeSkill( GameObject go )
    {
    }

    void UpgradedSkill()
    {
        SkillDataStats.SetSkillLevel(currentSkill.type);
        currentSkill.RefreshStats();
        CheckSkill(btn_Skill[int.Parse(currentSkill.name)].gameObject);
    }

    void RemoveSkill(GameObject source)
    {
        // Cancel buttons are named by slot, 0 or 1; an already empty slot returns early.
        int index = int.Parse(source.name);
        if (selectedIndex[index] == -1)
            return;

        DeSelectSkill(index);
        selectedIndex[index] = -1;
        if (index == 0) CharacterItem.SetSkillLeftEquip("-1".Encryption());
        else CharacterItem.SetSkillRightEquip("-1".Encryption());
    }
}
