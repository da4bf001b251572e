// The game's SkillStats, missing from the source and written from its callers (Cross_SkillInfoManager,
// SkillInfoManager, Corss_SkillInfoManager, SHOP_MainPopupManager): one skill button. Its GameObject name
// is its skill index 0..8, as those callers already require; its shop button opens the shop's skill popup.
using UnityEngine;

public class SkillStats : MonoBehaviour
{
    /// <summary>
    /// The enc skill key (SkillDataStats.GetSkillLevel / GetSkillData).
    /// </summary>
    public string type;

    /// <summary>
    /// Set by the skill menu while the wave that unlocks the skill is not reached.
    /// </summary>
    public bool isLock;

    /// <summary>
    /// Plain text for the info panel: the stats of the owned level, or of level 0 when not owned.
    /// </summary>
    public string strInfo;

    /// <summary>
    /// The row the next buy or upgrade pays for: level 0 when not owned, the next level while one is
    /// left, else the current one.
    /// </summary>
    public SkillDataArr nextData;

    /// <summary>
    /// [0] the lock cover, shown while isLock; [1] the not-owned cover. Either one shown makes the
    /// button unselectable in Cross_SkillInfoManager.
    /// </summary>
    public GameObject[] ButtonType;

    /// <summary>
    /// The shop's buy / upgrade button of this skill: it opens the shop's skill popup
    /// (SHOP_MainPopupManager.PopupSkillSetting), as a buy while the skill is not owned. It sits under the
    /// lock cover while isLock.
    /// </summary>
    public UIEventListener btn_Shop;

    void OnEnable()
    {
        btn_Shop.onClick = ShopClicked;
    }

    void ShopClicked(GameObject go)
    {
        if (isLock)
        {
            return;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<SHOP_MainPopupManager>.inst.PopupSkillSetting(ePopupType.SKILL_1 + int.Parse(name),
            int.Parse(SkillDataStats.GetSkillLevel(type).Descryption()) < 0, this, null);
    }

    /// <summary>
    /// Reads the stored level again (after a buy or an upgrade, or when the menu opens).
    /// </summary>
    public void RefreshStats()
    {
        int level = int.Parse(SkillDataStats.GetSkillLevel(type).Descryption());
        SkillDataArr data = SkillDataStats.GetSkillData(type, level < 0 ? 0 : level);

        nextData = data;
        if (level >= 0 && level + 1 < SkillDataStats.MaxLevel[int.Parse(name)])
        {
            nextData = SkillDataStats.GetSkillData(type, level + 1);
        }

        strInfo = string.Format("Damage {0}\nCool time {1}", data.damage.Descryption(), data.cooldown.Descryption());

        ButtonType[0].SetActive(isLock);
        ButtonType[1].SetActive(!isLock && level < 0);
    }
}
