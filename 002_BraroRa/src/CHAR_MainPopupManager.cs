/*
 * Shows an upgrade popup for one character type. PopupCharacterSetting picks which stat rows and
 * spine preview to show, then CharacterRefreshData fills the current and next-level labels from
 * CharacterStats. UpgradeClicked takes payment in gold, or uses a free upgrade when
 * GameDataManager.bWeaponUpgrade is 3 or 4. It then raises the level, refreshes or closes the
 * popup, and calls the completion callback. sType, eTypeBase and onComplete are set by
 * PopupCharacterSetting and read later, so that call must come before any upgrade click.
 */
using UnityEngine;
using System.Collections;

public class CHAR_MainPopupManager : MonoBehaviour 
{
    public UILabel Label_title;
    public GameObject tLevel;
    public UILabel Label_CurLevel;
    public UILabel Label_NextLevel;
    //atk
    public GameObject tDamage;
    public UILabel Label_CurDamage;
    public UILabel Label_NextDamage;

    public GameObject tAtk;
    public UILabel Label_CurAtk;
    public UILabel Label_NextAtk;
    //shot
    public GameObject tShot;
    public UILabel Label_CurShot;
    public UILabel Label_NextShot;

    //heal
    public GameObject tHeal;
    public UILabel Label_CurHeal;
    public UILabel Label_NextHeal;
    //hp
    public GameObject tHP;
    public UILabel Label_CurHP;
    public UILabel Label_NextHP;

    //EffectTime
    public GameObject tEffTime;
    public UILabel Label_CurEffTime;
    public UILabel Label_NextEffTime;

    //HitCount
    public GameObject tHitCount;
    public UILabel Label_CurHitCount;
    public UILabel Label_NextHitCount;

    //CoolDown
    public GameObject tCooldown;
    public UILabel Label_CurCOOLDOWN;
    public UILabel Label_NextCOOLDOWN;

    

    public GameObject tTypeInfo;

    public UILabel Label_TypeInfo;
    public UILabel Label_ValueGold;
    public UIGrid Grid_PositionSet;

    public GameObject SpineData;
    public UILabel Label_Info;
    public UIEventListener Btn_EXIT;
    public UIEventListener Btn_UPGRADE;
    public GameObject Btn_Upgrade_Free;
    public UIEventListener Btn_BUY;
    public UIEventListener Btn_MAX;

    /// <summary>
    /// Character key passed to every CharacterStats call; set by PopupCharacterSetting.
    /// </summary>
    string sType;
    /// <summary>
    /// Stats at the stored level and at the level above it; NextData is refreshed only when a
    /// level-up is possible.
    /// </summary>
    CharData CurrentData;
    CharData NextData;

    public GameObject BG_Image;

    public TweenColor tweenMainObject;
    private System.Action onComplete;
    /// <summary>
    /// Popup type kept so UpgradeClicked can pick the analytics label.
    /// </summary>
    ePopupType eTypeBase;

    void Start()
    {
        // Only the exit button is wired here; the upgrade button is wired each time
        // PopupCharacterSetting runs.
        Btn_EXIT.onClick = ExitButton;
    }
    
    /// <summary>
    /// The parameter is unused, so CharacterRefreshData can pass null. The back handler is removed
    /// first so it can't fire after the popup closes.
    /// </summary>
    public void ExitButton(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackExitButton);
        for (int i = 0; i < SpineData.transform.childCount;i++)
        {
            SpineData.transform.GetChild(i).gameObject.SetActive(false);
        }
        
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        tweenMainObject.PlayReverse();
    }

    /// <summary>
    /// Same closing steps as ExitButton, in the parameterless form that the back-button event list
    /// takes.
    /// </summary>
    public void BackExitButton()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackExitButton);
        for (int i = 0; i < SpineData.transform.childCount; i++)
        {
            SpineData.transform.GetChild(i).gameObject.SetActive(false);
        }

        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        tweenMainObject.PlayReverse();
    }

    public void PopupCharacterSetting(ePopupType eType, string sCharacterName, System.Action complete)
    {
        eTypeBase = eType;
        // In states 3 and 4 the exit button is hidden and no back handler is added. Otherwise the
        // free button is hidden and the back key is wired to close the popup.
        if (MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 3 || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 4)
        {
            Btn_EXIT.gameObject.SetActive(false);
            if (Btn_Upgrade_Free != null)
            {
                
                Btn_Upgrade_Free.SetActive(true);
            }
        }
        else
        {
            if (Btn_Upgrade_Free != null)
            {
                
                Btn_Upgrade_Free.SetActive(false);
            }
            Btn_EXIT.gameObject.SetActive(true);
            MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackExitButton);
        }
        onComplete = complete;
        tweenMainObject.enabled = true;
        tweenMainObject.PlayForward();
        sType = sCharacterName;
        Btn_UPGRADE.onClick = UpgradeClicked;

        // Every stat row is hidden first, so rows from a previously shown type don't carry over;
        // the switch re-enables only the rows this type uses.
        tDamage.SetActive(false);
        tAtk.SetActive(false);
        tShot.SetActive(false);
        tHeal.SetActive(false);
        tHP.SetActive(false);
        tEffTime.SetActive(false);
        tHitCount.SetActive(false);
        tCooldown.SetActive(false);

        Label_title.text = Localization.Get(eType.ToString());

        // Hides every spine preview before one is picked. SpineData needs a child named exactly
        // like the enum value, or Find returns null and the following SetActive throws.
        for (int i = 0; i < SpineData.transform.childCount; i++)
        {
            SpineData.transform.GetChild(i).gameObject.SetActive(false);
            
        }
        SpineData.SetActive(true);

        BG_Image.SetActive(true);

        switch (eType)
        {
            case ePopupType.PLAYER:
                tAtk.SetActive(true);
                tShot.SetActive(true);
                SpineData.transform.Find("PLAYER").gameObject.SetActive(true);
                tHP.SetActive(true);
                break;
            // UNIT_4 gets a heal row instead of a damage row; all five of these units also show
            // HP.
            case ePopupType.UNIT_1:case ePopupType.UNIT_2:case ePopupType.UNIT_3:case ePopupType.UNIT_4:case ePopupType.UNIT_5:
                SpineData.transform.Find(eType.ToString()).gameObject.SetActive(true);
                if (eType == ePopupType.UNIT_4)
                {
                    tHeal.SetActive(true);
                }
                else
                {
                    tDamage.SetActive(true);
                }
                tHP.SetActive(true);                
                break;
            // UNIT_6 hides the background and shows only damage, with no HP row.
            case ePopupType.UNIT_6:
                BG_Image.SetActive(false);
                SpineData.transform.Find(eType.ToString()).gameObject.SetActive(true);
                tDamage.SetActive(true);
                break;
        }

        // The localization key is the enum name plus _INFO, for example UNIT_2_INFO.
        Label_Info.text = Localization.Get(eType.ToString()+"_INFO");
        Grid_PositionSet.enabled = true;
        CharacterRefreshData();
    }

    void CharacterRefreshData(bool bFree = false)
    {
        // After a free upgrade the popup closes instead of refreshing its labels.
        if (bFree)
        {
            ExitButton(null);
            return;
        }
        // The three action buttons start hidden; below, exactly one of UPGRADE or MAX is turned
        // back on.
        Btn_UPGRADE.gameObject.SetActive(false);
        Btn_BUY.gameObject.SetActive(false);
        Btn_MAX.gameObject.SetActive(false);        
        // The level is a string passed through Descryption() and then parsed. It is zero-based for
        // display: stored 2 shows Lv.3 here and Lv.4 as the next level.
        CurrentData = CharacterStats.GetCharacterData(sType, int.Parse(CharacterStats.GetLevel(sType).Descryption()));

        // The attack-damage string picks the labels. A leading '-' fills heal from arrow damage
        // minus its first character ("-15" shows 15). Any other nonzero value fills damage, attack
        // and shot. "0" puts arrow damage in the damage label.
        if (CurrentData.dataAttackDamage.Descryption()[0] == '-')
        {
            Label_CurHeal.text = CurrentData.dataArrowDamage.Descryption().Substring(1);
        }
        else if (CurrentData.dataAttackDamage.Descryption() != "0")
        {
            Label_CurDamage.text = CurrentData.dataAttackDamage.Descryption();
            Label_CurAtk.text = CurrentData.dataAttackDamage.Descryption();
            Label_CurShot.text = CurrentData.dataArrowDamage.Descryption();
        }
        else
        {
            Label_CurDamage.text = CurrentData.dataArrowDamage.Descryption();
        }

        Label_CurHP.text = CurrentData.dataMaxHP.Descryption();
        Label_CurLevel.text = "Lv." + (int.Parse(CharacterStats.GetLevel(sType).Descryption()) + 1);

        // The next-level branch reuses CurrentData's attack-damage test, not NextData's, so both
        // columns fill the same labels.
        if (CharacterStats.isPossibleLevelUp(sType) == true)
        {

            NextData = CharacterStats.GetCharacterData(sType, int.Parse(CharacterStats.GetLevel(sType).Descryption()) + 1);
            Btn_UPGRADE.gameObject.SetActive(true);

            if (CurrentData.dataAttackDamage.Descryption()[0] == '-')
            {
                Label_NextHeal.text = NextData.dataArrowDamage.Descryption().Substring(1);
            }
            else if (CurrentData.dataAttackDamage.Descryption() != "0")
            {
                Label_NextDamage.text = NextData.dataAttackDamage.Descryption();
                Label_NextAtk.text = NextData.dataAttackDamage.Descryption();
                Label_NextShot.text = NextData.dataArrowDamage.Descryption();
            }
            else
            {
                Label_NextDamage.text = NextData.dataArrowDamage.Descryption();
            }

            Label_NextHP.text = NextData.dataMaxHP.Descryption();
            
            Label_NextLevel.text = "Lv." + (int.Parse(CharacterStats.GetLevel(sType).Descryption()) + 2);

            // In free states the price label shows the localized FREE text. UpgradeClicked skips
            // the gold check in those states, so this text is never parsed as a number.
            if (MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 3 || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 4)
            {
                Label_ValueGold.text = Localization.Get("FREE");
                Btn_EXIT.gameObject.SetActive(false);
            }
            else
            {

                // UpgradeClicked later parses this label as the price, so it has to stay a plain
                // integer string.
                Label_ValueGold.text = NextData.dataPrice.Descryption();
                Btn_EXIT.gameObject.SetActive(true);
                MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackExitButton);
            }



            tTypeInfo.SetActive(true);
        }
        else
        {
            // At max level the next column shows the localized MAX text and the price block is
            // hidden.
            Btn_MAX.gameObject.SetActive(true);
            if (CurrentData.dataAttackDamage.Descryption()[0] == '-')
            {
                Label_NextHeal.text = Localization.Get("MAX");
            }
            else if (CurrentData.dataAttackDamage.Descryption() != "0")
            {
                Label_NextDamage.text = Localization.Get("MAX");
                Label_NextAtk.text = Localization.Get("MAX");
                Label_NextShot.text = Localization.Get("MAX");
            }
            else
            {
                Label_NextDamage.text = Localization.Get("MAX");
            }
            Label_NextHP.text = Localization.Get("MAX");
            Label_NextLevel.text = Localization.Get("MAX");
            tTypeInfo.SetActive(false);
        }
    }

    public void UpgradeClicked(GameObject go)
    {
        // Free states skip payment and go straight to the level-up steps below.
        if (MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 3 || MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 4)
        {
            
        }
        else
        {
            // The price comes from Label_ValueGold. It still holds this upgrade's cost, because
            // labels are refreshed only after SetLevel further down.
            if (int.Parse(MoneyData.GetValue()) >= int.Parse(Label_ValueGold.text))
            {
                // Passes the negated price as a string; a price of 500 sends "-500".
                MoneyData.SetValue((int.Parse(Label_ValueGold.text) * -1).ToString());
                // Sends one analytics event per character type, with the same price read from the
                // label.
                switch (eTypeBase)
                {
                    case ePopupType.PLAYER:
                        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Use", "ZACH", "Upgrade", int.Parse(Label_ValueGold.text));
                        break;
                    case ePopupType.UNIT_1:
                        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Use", "OPA", "Upgrade", int.Parse(Label_ValueGold.text));
                        break;
                    case ePopupType.UNIT_2:
                        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Use", "RAGNA", "Upgrade", int.Parse(Label_ValueGold.text));
                        break;
                    case ePopupType.UNIT_3:
                        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Use", "FRED", "Upgrade", int.Parse(Label_ValueGold.text));
                        break;
                    case ePopupType.UNIT_4:
                        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Use", "CUPID", "Upgrade", int.Parse(Label_ValueGold.text));
                        break;
                    case ePopupType.UNIT_5:
                        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Use", "ZLARTAN", "Upgrade", int.Parse(Label_ValueGold.text));
                        break;
                    case ePopupType.UNIT_6:
                        TapjoyUnity.Tapjoy.TrackEvent("Gold", "Use", "TOWER", "Upgrade", int.Parse(Label_ValueGold.text));
                        break;
                    default:
                        break;
                }
                
                // Stopping first restarts the effect if a previous run is still in progress.
                StopCoroutine("coUpgradeParticle");
                StartCoroutine("coUpgradeParticle");
            }
            else
            {
                // Not enough gold: the coin purchase opens and the method returns before any level
                // change or callback.
                MonoSingleton<TopUIManager>.inst.BuyCoin(null);
                return;
            }
        }


        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // One-based level before the upgrade; below 3 means a stored level of 0 or 1.
        int level = int.Parse(CharacterStats.GetLevel(sType).Descryption()) + 1;
        if (level < 3)
        {
            MonoSingleton<GoogleService>.inst.Achievement_Complete(7);
        }
        
        // States 3 and 4 each set their own PlayerPrefs flag and Save_Free_Upgrade argument. Both
        // then reset bWeaponUpgrade to 0, so the next click is paid.
        bool bFree = false;
        if (MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 3)
        {
            PlayerPrefs.SetInt("freeunit", 1);
            MonoSingleton<GameDataManager>.inst.bWeaponUpgrade = 0;
            MonoSingleton<GameDataManager>.inst.Save_Free_Upgrade(1);
            if (Btn_Upgrade_Free != null)
            {
                
                Btn_Upgrade_Free.SetActive(false);
            }
            bFree = true;
        }
        else if (MonoSingleton<GameDataManager>.inst.bWeaponUpgrade == 4)
        {
            PlayerPrefs.SetInt("freezach", 1);
            MonoSingleton<GameDataManager>.inst.bWeaponUpgrade = 0;
            MonoSingleton<GameDataManager>.inst.Save_Free_Upgrade(2);
            if (Btn_Upgrade_Free != null)
            {
                Btn_Upgrade_Free.SetActive(false);
            }
            bFree = true;
        }
        // The level is raised before CharacterRefreshData so the refreshed labels show the new
        // level and price.
        CharacterStats.SetLevel(sType);

        CharacterRefreshData(bFree);

        // Rereads the raised level and compares it, one-based, with PlayerMaxLevel[0].
        level = int.Parse(CharacterStats.GetLevel(sType).Descryption()) + 1;
        if (level >= CharacterStats.PlayerMaxLevel[0])
        {
            MonoSingleton<GoogleService>.inst.Achievement_Complete(8);
        }

        // Runs after every paid or free upgrade, including when the popup has just closed.
        if (onComplete != null) onComplete();
    }
    public UnityEngine.ParticleSystem ps_Upgrade;
    /// <summary>
    /// Shows the upgrade particles with a sound for one second, then hides them.
    /// </summary>
    IEnumerator coUpgradeParticle()
    {
        ps_Upgrade.gameObject.SetActive(true);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
        yield return new WaitForSeconds(1f);
        ps_Upgrade.gameObject.SetActive(false);
    }
}
