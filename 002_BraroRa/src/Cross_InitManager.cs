/*
 * Runs the level-reset popup for skills, units or weapons. ShowPopup registers the back button and
 * calls Init, which reads every level and hides all three panels. It then sums what the chosen
 * category's levels cost, shows the total, opens that category's panel and points the reset button
 * at its purchase. InitComplete later picks what to reset from the active panel, clears those
 * levels, passes the total plus 50000 to MoneyData.SetValue and closes the popup.
 */
using UnityEngine;

public class Cross_InitManager : MonoSingleton<Cross_InitManager>
{
    public GameObject pf_Sills;
    public GameObject pf_Units;
    public GameObject pf_Weapons;
    public UILabel[] Label_Skill_LV;
    public UILabel[] Label_Unit_LV;
    public UILabel[] Label_Weapon_Gun_LV;
    public UILabel[] Label_Weapon_Sword_LV;

    public UILabel Label_TotalMoney;
    public UIEventListener Btn_InitButton;
    public UIEventListener Btn_Exit;


    /// <summary>
    /// Set by the last ShowPopup call and paid back, plus 50000, by InitComplete.
    /// </summary>
    int nTotalMoney;

    string[] sSkillType = new string[] {";/6Qsk6","*75U","</+Vr{'","*:#_~`6.","!31Gpo) \n","+;,Fnl-1","!0+W`y+>","!>-Lhl1","+62"};
    /// <summary>
    /// The level arrays hold stored values plus one, so a stored -1 becomes 0 and a stored 2
    /// becomes 3.
    /// </summary>
    int[] nSkillLevel = new int[9];

    string[] sUnitType = new string[] { ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1", "</.Xo" };
    int[] nUnitLevel = new int[6];

    string[] sGunType = new string[] { "gun01", "gun02", "gun03", "gun04", "gun05" };
    int[] nGunLevel = new int[5];

    string[] sSwordType = new string[] { "sw01", "sw02", "sw03", "sw04", "sw05" };
    int[] nSwordLevel = new int[5];


    public CrossPlayerShopViewer[] Units;

    void Awake()
    {
        Btn_Exit.onClick = PopupOff;
    }


    void PopupOff(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupOff);

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }

    void BackPopupOff()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupOff);

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hiding all three panels first matters because InitComplete tests activeSelf to choose what
    /// to reset. Only the panel ShowPopup opens afterwards may stay active.
    /// </summary>
    void Init()
    {
        nTotalMoney = 0;
        pf_Sills.SetActive(false);
        pf_Units.SetActive(false);
        pf_Weapons.SetActive(false);
        
        for (int lv=0; lv< Label_Skill_LV.Length; lv++)
	    {
            // Each stored level is passed through TextMeshExtension.Descryption, parsed and raised
            // by one. The result is the number of price entries ShowPopup sums for that skill.
            nSkillLevel[lv] = int.Parse(TextMeshExtension.Descryption(SkillDataStats.GetSkillLevel(sSkillType[lv]))) + 1;
            Debug.Log("n Skill Level : " + nSkillLevel[lv]);
            Label_Skill_LV[lv].text = "Lv." + nSkillLevel[lv].ToString();
	    }

        for (int lv = 0; lv < Label_Unit_LV.Length; lv++)
        {
            nUnitLevel[lv] = int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[lv]))) + 1;
            Debug.Log("n UNitLevel ? : " + nUnitLevel[lv]);
            Label_Unit_LV[lv].text = "Lv." + nUnitLevel[lv].ToString();
        }

        for (int lv = 0; lv < Label_Weapon_Gun_LV.Length; lv++)
        {
            // Weapon levels are stored under encrypted keys. A missing key returns the encrypted
            // "-1" default, which gives level 0, so nothing is summed for that weapon.
            nGunLevel[lv] = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(TextMeshExtension.Encryption(sGunType[lv]),TextMeshExtension.Encryption("-1")))) + 1;
            Debug.Log("nGunLevel : " + nGunLevel[lv]);
            Label_Weapon_Gun_LV[lv].text = "Lv." + nGunLevel[lv].ToString();
        }

        for (int lv = 0; lv < Label_Weapon_Sword_LV.Length; lv++)
        {
            nSwordLevel[lv] = int.Parse(TextMeshExtension.Descryption(PlayerPrefs.GetString(TextMeshExtension.Encryption(sSwordType[lv]), TextMeshExtension.Encryption("-1")))) + 1;
            Debug.Log("nSwordLevel : " + nSwordLevel[lv]);
            Label_Weapon_Sword_LV[lv].text = "Lv." + nSwordLevel[lv].ToString();
        }

        
    }

    /// <summary>
    /// Type must be "UNITS", "SKILLS" or "WEAPONS". Any other value leaves every panel hidden, the
    /// total at 0 and the reset button's handler unchanged.
    /// </summary>
    public void ShowPopup(string Type)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPopupOff);

        Init();

        if (Type == "UNITS")
        {
            int temp = 0;

            for (int i = 0; i < sUnitType.Length; i++)
            {
                for (int z = 0; z < nUnitLevel[i]; z++)
                {
                    // Adds the prices of data entries 0 through level minus 1. A unit at level 3
                    // adds entries 0, 1 and 2.
                    temp = temp + int.Parse(TextMeshExtension.Descryption(CharacterStats.GetCharacterData(sUnitType[i],z).dataPrice));
                }
            }

            // The "###,#" format turns 0 into an empty string, so zero is written out directly. A
            // total of 12500 becomes "12,500".
            if (temp == 0)
            {
                Label_TotalMoney.text = "0";
            }
            else
            {
                Label_TotalMoney.text = temp.ToString("###,#");
            }
            nTotalMoney = temp;

            pf_Units.SetActive(true);
            Btn_InitButton.onClick = InitUnit;
        }
        else if (Type == "SKILLS")
        {
            int temp = 0;

            for (int i = 0; i < sSkillType.Length; i++)
            {
                for (int z = 0; z < nSkillLevel[i]; z++)
                {
                    // The first level of the first three skills is not counted, so one of those
                    // skills at level 1 adds nothing.
                    if ((i == 0 || i == 1 || i == 2) && z == 0)
                    {
                        continue;
                    }
                    temp = temp + int.Parse(TextMeshExtension.Descryption(SkillDataStats.GetSkillData(sSkillType[i], z).price));
                }
            }

            if (temp == 0)
            {
                Label_TotalMoney.text = "0";
            }
            else
            {
                Label_TotalMoney.text = temp.ToString("###,#");
            }
            nTotalMoney = temp;

            pf_Sills.SetActive(true);
            Btn_InitButton.onClick = InitSkill;
        }
        else if (Type == "WEAPONS")
        {
            int temp = 0;

            for (int i = 0; i < Label_Weapon_Gun_LV.Length; i++)
            {
                for (int z = 0; z < nGunLevel[i]; z++)
                {
                    // In the same way, the first level of the first gun and of the first sword is
                    // skipped.
                    if (i == 0 && z == 0)
                    {
                        continue;
                    }
                    temp = temp + int.Parse(TextMeshExtension.Descryption(WeaponData.GetWeaponData(TextMeshExtension.Encryption(sGunType[i]), z).price));
                }
            }

            for (int i = 0; i < Label_Weapon_Sword_LV.Length; i++)
            {
                for (int z = 0; z < nSwordLevel[i]; z++)
                {
                    if (i == 0 && z == 0)
                    {
                        continue;
                    }
                    temp = temp + int.Parse(TextMeshExtension.Descryption(WeaponData.GetWeaponData(TextMeshExtension.Encryption(sSwordType[i]), z).price));
                }
            }
            if (temp == 0)
            {
                Label_TotalMoney.text = "0";
            }
            else
            {
                Label_TotalMoney.text = temp.ToString("###,#");
            }
            nTotalMoney = temp;

            pf_Weapons.SetActive(true);
            Btn_InitButton.onClick = InitWeapon;
        }
        
    }

    /// <summary>
    /// Each reset handler sets nointerstitial on GameDataManager and starts its category's in-app
    /// purchase through GoogleIAB. No level changes here.
    /// </summary>
    void InitSkill(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.nointerstitial = true;
        Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.reset1");
    }

    void InitUnit(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.nointerstitial = true;
        Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.reset2");
        
    }



    void InitWeapon(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.nointerstitial = true;
        Prime31.GoogleIAB.purchaseProduct("com.zenlalix.crossroad.reset3");
    }


    public void InitComplete()
    {
        // For skills, the encrypted left equip slot is set to "0" and the right to "-1" before the
        // levels reset and the skill screen reinitializes.
        if (pf_Sills.activeSelf == true)
        {
            PlayerPrefs.SetString(TextMeshExtension.Encryption("equipleft"), TextMeshExtension.Encryption("0"));
            PlayerPrefs.SetString(TextMeshExtension.Encryption("equipright"), TextMeshExtension.Encryption("-1"));
            MonoSingleton<Cross_SkillInfoManager>.inst.InitButton();

            for (int i = 0; i < sSkillType.Length; i++)
            {
                SkillDataStats.InitSkillLevel(sSkillType[i]);
            }
            MonoSingleton<Cross_SkillInfoManager>.inst.Init();

            MoneyData.SetValue((nTotalMoney+50000).ToString());

            PopupOff(null);
        }
        else if (pf_Units.activeSelf == true)
        {
            // The loop walks Units.Length entries and uses the same index into sUnitType, so Units
            // can hold at most six entries.
            for (int i = 0; i < Units.Length; i++)
            {
                CharacterStats.InitLevel(sUnitType[i]);
                Units[i].RefreshData();
            }
            
            MoneyData.SetValue((nTotalMoney + 50000).ToString());
            PopupOff(null);
        }
        else if (pf_Weapons.activeSelf == true)
        {
            // One loop over sGunType resets both gun and sword keys, which relies on both lists
            // holding five names.
            for (int i = 0; i < sGunType.Length; i++)
            {
                PlayerPrefs.SetString(TextMeshExtension.Encryption(sGunType[i]), TextMeshExtension.Encryption("-1"));
                PlayerPrefs.SetString(TextMeshExtension.Encryption(sSwordType[i]), TextMeshExtension.Encryption("-1"));
            }
            PlayerPrefs.Save();
            MonoSingleton<Cross_WeaponInitManager>.inst.InitWeapon();

            MoneyData.SetValue((nTotalMoney + 50000).ToString());
            PopupOff(null);
        }
    }
}
