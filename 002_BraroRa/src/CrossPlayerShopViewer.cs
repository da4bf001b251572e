/*
 * Shows one character's stats and upgrade state in a shop entry, and opens the character upgrade
 * popup from it. RefreshData runs on every enable and again through Upgraded. It hides every
 * button and then shows exactly one of three states: locked until a wave is reached, upgradable
 * with the next level's price, or no further upgrade. Levels and stats come from CharacterStats as
 * strings, which are turned into text with Descryption and parsed where numbers are needed.
 */
using UnityEngine;

public class CrossPlayerShopViewer : MonoBehaviour
{
    public ePopupType CharacterType;
    public GameObject[] go_Button;

    
    public UILabel txt_Attack;
    public UILabel txt_Arrow;
    public UILabel txt_Hp;
    public UILabel txt_Lv;
    public UILabel txt_Price;

    public string type;

    public SHOP_MainPopupManager pop;
    private CharData currentData;
    private CharData nextData;

    private bool isLoading;

    public int nLockLevel;

    void Awake()
    {
        
        // Only the upgrade button (index 2) gets a handler here. PopupOpen passes Upgraded to the
        // popup so the popup can trigger a refresh of this entry.
        go_Button[2].GetComponent<UIEventListener>().onClick = PopupOpen;
    }

    void OnEnable()
    {
        // Re-reading on enable keeps the labels in step with level changes made while the entry
        // was hidden.
        RefreshData();
    }

    void UpgradeClick()
    {
    }

    void Upgraded()
    {
        RefreshData();
    }

    public void RefreshData()
    {
        // Clearing every button first means only the branch chosen below leaves one visible.
        for (int i = 0; i < go_Button.Length; i++)
        {
            go_Button[i].SetActive(false);
        }

        // int.Parse throws if the decoded level text is not a number.
        currentData = CharacterStats.GetCharacterData(type, int.Parse(CharacterStats.GetLevel(type).Descryption()));
        // The entry is locked while the stage is below nLockLevel - 1. With nLockLevel 10, stages
        // 0 to 8 are locked and stage 9 unlocks it.
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < nLockLevel - 1)
        {
            go_Button[0].transform.Find("CoinImg").gameObject.SetActive(false);
            go_Button[0].transform.Find("Label_Gold").gameObject.SetActive(false);
            // The localized WAVE_CAN text is formatted with nLockLevel, and the coin image and
            // gold label are hidden.
            go_Button[0].transform.Find("Label").GetComponent<UILabel>().text = string.Format(Localization.Get("WAVE_CAN"),nLockLevel);
            go_Button[0].gameObject.SetActive(true);
        }
        else if (CharacterStats.isPossibleLevelUp(type))
        {
            // The next level's data is read only to show its price as the upgrade cost.
            nextData = CharacterStats.GetCharacterData(type, int.Parse(CharacterStats.GetLevel(type).Descryption()) + 1);
            go_Button[2].gameObject.SetActive(true);
            // A leading '-' in attack damage sends the arrow damage to the attack label, with each
            // '-' turned into a space. An empty attack string would throw on [0].
            if (currentData.dataAttackDamage.Descryption()[0] == '-')
            {
                txt_Attack.text = currentData.dataArrowDamage.Descryption().Replace('-',' ');
            }

            else if (currentData.dataAttackDamage.Descryption() != "0")
            {
                txt_Attack.text = currentData.dataAttackDamage.Descryption();
                // Only the enum's zero value also fills the arrow label when attack is non-zero.
                if (CharacterType == 0)
                {
                    txt_Arrow.text = currentData.dataArrowDamage.Descryption();
                }
            }
            else
            {
                // An attack of exactly "0" leaves txt_Attack untouched and fills only the arrow
                // label.
                txt_Arrow.text = currentData.dataArrowDamage.Descryption();
            }
            txt_Hp.text = currentData.dataMaxHP.Descryption();
            // The stored level plus one is shown, so a stored level of 2 reads "Lv 3".
            txt_Lv.text = "Lv "+ (int.Parse(CharacterStats.GetLevel(type).Descryption()) + 1).ToString();
            txt_Price.text = nextData.dataPrice.Descryption();
        }
        else
        {
            // In the no-upgrade state the price label is left as it was.
            go_Button[3].gameObject.SetActive(true);
            if (currentData.dataAttackDamage.Descryption()[0] == '-')
            {
                txt_Attack.text = currentData.dataArrowDamage.Descryption().Replace('-',' ');
            }
            else if (currentData.dataAttackDamage.Descryption() != "0")
            {
                txt_Attack.text = currentData.dataAttackDamage.Descryption();
                if (CharacterType == 0)
                {
                    txt_Arrow.text = currentData.dataArrowDamage.Descryption();
                }
            }
            else
            {
                txt_Arrow.text = currentData.dataArrowDamage.Descryption();
            }
            txt_Hp.text = currentData.dataMaxHP.Descryption();
            txt_Lv.text = "Lv " + (int.Parse(CharacterStats.GetLevel(type).Descryption()) + 1).ToString();
        }
    }
    public void PopupOpen(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<SHOP_MainPopupManager>.inst.PopupCharacterSetting(CharacterType, type, Upgraded);
    }
}
