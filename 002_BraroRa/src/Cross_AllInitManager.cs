/*
 * Totals the gold spent on skills, units, guns and swords, and resets all of them after a
 * purchase. OnEnable calls Init to read each current level plus one, then sums the price of every
 * level below that count, leaving out the starting levels, and shows the sum. Init_ALL only starts
 * an in-app purchase. Init_All resets levels and equipment, credits nTotalMoney plus 300000 gold,
 * and closes the popup. Because of this, the refund is the total computed by the most recent
 * OnEnable.
 */
using UnityEngine;
using System;
using Prime31;
using TapjoyUnity;

public class Cross_AllInitManager : MonoSingleton<Cross_AllInitManager>
{
    public UILabel Label_TotalMoney;
    public UIEventListener Btn_InitButton;
    public UIEventListener Btn_Exit;
    public UIEventListener Btn_DontToday;

    /// <summary>
    /// Written at the end of OnEnable and read by Init_All as the refund amount.
    /// </summary>
    int nTotalMoney = 0; //전체 금액

    //스킬 도감
    string[] sSkillType = new string[] {";/6Qsk6","*75U","</+Vr{'","*:#_~`6.","!31Gpo) \n","+;,Fnl-1","!0+W`y+>","!>-Lhl1","+62"};
    /// <summary>
    /// Each level array is indexed in parallel with its name array, so their lengths must match: 9,
    /// 6, 5 and 5.
    /// </summary>
    int[] nSkillLevel = new int[9];

    //유닛 도감
    string[] sUnitType = new string[] { ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1", "</.Xo" };
    int[] nUnitLevel = new int[6];

    //총 장비
    string[] sGunType = new string[] { "gun01", "gun02", "gun03", "gun04", "gun05"};
    int[] nGunLevel = new int[5];

    //검 장비
    string[] sSwordType = new string[] { "sw01", "sw02", "sw03", "sw04", "sw05" };
    int[] nSwordLevel = new int[5];

    void Awake()
    {

        Btn_Exit.onClick = PopupOff;
        // The init button starts the purchase through Init_ALL. It does not call Init_All
        // directly.
        Btn_InitButton.onClick = Init_ALL;
        Btn_DontToday.onClick = DailyCheckClose;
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
   
    void Init()
    {
        // The back handler is added on each enable and removed by both PopupOff and BackPopupOff.
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPopupOff);
        nTotalMoney = 0;


        //스킬 도감
        for (int i = 0; i < sSkillType.Length; i++)
        {
            // Adding one turns a stored level into a count of levels to price. A stored 2 gives 3,
            // so levels 0, 1 and 2 are summed.
            nSkillLevel[i] = int.Parse(SkillDataStats.GetSkillLevel(sSkillType[i]).Descryption())+1;
        }

        //유닛 도감
        for (int i = 0; i < sUnitType.Length; i++)
        {
            nUnitLevel[i] = int.Parse(CharacterStats.GetLevel(sUnitType[i]).Descryption()) + 1;
        }

        //총 
        for (int i = 0; i < sGunType.Length; i++)
        {
            // A missing weapon key defaults to "-1", which gives a count of 0, so an unowned
            // weapon adds nothing.
            nGunLevel[i] = int.Parse(PlayerPrefs.GetString(sGunType[i].Encryption(), "-1".Encryption()).Descryption()) + 1;
        }

        //검
        for (int i = 0; i < sSwordType.Length; i++)
        {
            nSwordLevel[i] = int.Parse(PlayerPrefs.GetString(sSwordType[i].Encryption(), "-1".Encryption()).Descryption()) + 1;
        }
    }

    public void OnEnable()
    {
        Init();
        int nSum = 0;
        for (int i = 0; i < sUnitType.Length; i++)
        {
            for (int j = 0; j < nUnitLevel[i]; j++)
            {
                // Unit totals include the price of level 0.
                nSum += int.Parse(CharacterStats.GetCharacterData(sUnitType[i], j).dataPrice.Descryption());
            }
        }
        Debug.Log("UnitTotalMoney : " + nSum);


        for (int i = 0; i < sSkillType.Length; i++)
        {
            for (int j = 0; j < nSkillLevel[i]; j++)
            {
                // For the first three skills, the level 0 price is left out of the total.
                if ((i == 0 || i == 1 || i == 2) && j == 0) continue;
                nSum += int.Parse(SkillDataStats.GetSkillData(sSkillType[i], j).price.Descryption());
            }
        }
        Debug.Log("UnitTotalMoney+Skills : " + nSum);

        for (int i = 0; i < sGunType.Length; i++)
        {
            for (int j = 0; j < nGunLevel[i]; j++)
            {
                // Only the first gun's level 0 is left out. This matches Init_All, which gives
                // gun01 level 0.
                if (i == 0 && j == 0) continue;
                nSum += int.Parse(WeaponData.GetWeaponData(sGunType[i].Encryption(), j).price.Descryption());
            }
        }
        Debug.Log("UnitTotalMoney+Skills+Gun : " + nSum);

        for (int i = 0; i < sSwordType.Length; i++)
        {
            for (int j = 0; j < nSwordLevel[i]; j++)
            {
                if (i == 0 && j == 0) continue;
                nSum += int.Parse(WeaponData.GetWeaponData(sSwordType[i].Encryption(), j).price.Descryption());
            }
        }
        Debug.Log("UnitTotalMoney+Skills+Gun+Sword : " + nSum);
        // The custom format "###,#" prints nothing for zero, so 0 is written explicitly. 1234567
        // becomes "1,234,567" with the culture's group separator.
        if (nSum == 0) Label_TotalMoney.text = "0";
        else Label_TotalMoney.text = nSum.ToString("###,#");
        nTotalMoney = nSum;
    }

    public void Init_All()
    {
        PlayerPrefs.SetString("equipleft".Encryption(), "0".Encryption());
        PlayerPrefs.SetString("equipright".Encryption(), "-1".Encryption());
        for (int i = 0; i < sSkillType.Length; i++)
        {
            SkillDataStats.InitSkillLevel(sSkillType[i]);
        }

        for (int i = 0; i < sUnitType.Length; i++)
        {
            CharacterStats.InitLevel(sUnitType[i]);
        }

        // The hard-coded 5 equals the length of both the gun and sword arrays.
        for (int i = 0; i < 5; i++)
        {
            if (i == 0)
            {
                // After a reset, the first gun and sword are at level 0 and every other weapon is
                // unowned at "-1".
                PlayerPrefs.SetString(sGunType[i].Encryption(), "0".Encryption());
                PlayerPrefs.SetString(sSwordType[i].Encryption(), "0".Encryption());
            }
            else 
            {
                PlayerPrefs.SetString(sGunType[i].Encryption(), "-1".Encryption());
                PlayerPrefs.SetString(sSwordType[i].Encryption(), "-1".Encryption());
            }
        }

        PlayerPrefs.SetString("gun".Encryption(), "gun01".Encryption());
        PlayerPrefs.SetString("sword".Encryption(), "sw01".Encryption());

        // The refund plus 300000 is added to the gold balance. For example, a total of 50000
        // adds 350000 to it.
        MoneyData.SetValue((nTotalMoney+300000).ToString());
        // The analytics event records the same amount that was credited.
        Tapjoy.TrackEvent("Gold", "Get", "buy", "InitAll", nTotalMoney+300000);

        // Passing null closes the popup the same way a button press does, and also removes the
        // back handler.
        PopupOff(null);
    }

    void Init_ALL(GameObject go)
    {
        // The flag is set before the purchase request is sent.
        MonoSingleton<GameDataManager>.inst.nointerstitial = true;
        GoogleIAB.purchaseProduct("com.zenlalix.crossroad.reset4");
    }

    void DailyCheckClose(GameObject go)
    {
        // The date text is parsed with the current culture, and a fixed default is used when no
        // value is stored.
        DateTime nKeepCheckPoint = System.Convert.ToDateTime(PlayerPrefs.GetString("dailySkillPopup", "2018-01-01"));
        DateTime nCheckPoint = DateTime.UtcNow;

        DateTime nCheckPoint2 = nCheckPoint;
        nCheckPoint2 = nCheckPoint2.AddDays(1);

        // Tomorrow's UTC date is stored only when the current time is later than the stored date.
        // It is written as a culture-dependent short date, which the parse above reads back.
        if (nCheckPoint > nKeepCheckPoint)
        {
            PlayerPrefs.SetString("dailySkillPopup", nCheckPoint2.ToShortDateString());
        }

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        PopupOff(null);
    }
}
