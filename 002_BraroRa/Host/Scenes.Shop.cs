// Shop part of the scenes: the SHOP scene's weapon and skill tabs beside its popup manager, the
// popups it opens (PVP lobby, nickname, PVP and dragon ranks and rewards), and what the missing scene sets
// (StandIn.SceneContent): the three tabs as one toggle group, the unit upgrade popup shown in place, the unit
// tab's seven cards (hero, five units, tower: the unit keys of GameDataManager.sUnitType), the five guns and
// five swords (each kind a toggle group), the hero's weapon models, and the nine skill buttons named by
// index with their skill keys (GameDataManager.sSkillType); the keys are read from there, as written.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BraroRa.Host
{
    public static partial class Scenes
    {
        static partial void AddShop(Dictionary<string, string[]> managers, Dictionary<string, string> holds)
        {
            managers["SHOP"] = managers["SHOP"].Concat(new[] { "Cross_WeaponInitManager", "Cross_SkillInfoManager" }).ToArray();
            holds["SHOP_MainPopupManager.goPVP"] = "Pvp_Popup";
            holds["SHOP_MainPopupManager.goNick"] = "Nick_Popup";
            holds["SHOP_MainPopupManager.goDragonRank"] = "Dragon_Rank_Popup{RewardBtn=RewardBtn;RewardButton=RewardBtn}";
            holds["SHOP_MainPopupManager.goDragonReward"] = "DragonReward_Popup";
            holds["SHOP_MainPopupManager.goRank"] = "Pvp_Rank_Popup{RewardBtn=RewardBtn;RewardButton=RewardBtn}";
            holds["SHOP_MainPopupManager.goReward"] = "Reward_Popup";
            holds["Cross_WeaponInitManager.weapon_Gun"] = Weapons("gun", "GUN");
            holds["Cross_WeaponInitManager.weapon_Sword"] = Weapons("sw", "SWORD");
            holds["Cross_SkillInfoManager.btn_Skill"] = "[0|1|2|3|4|5|6|7|8]";
            StandIn.SceneContent += ShopContent;
        }

        static string Weapons(string name, string kind)
        {
            return string.Join("|", Enumerable.Range(1, 5).Select(i =>
                "WeaponState{itemTypeName=" + name + "0" + i + ";ePopupType=" + kind + "_" + i + ";type=" + kind + "}"));
        }

        static string ShopKey(string keys, int index)
        {
            var field = typeof(GameDataManager).GetField(keys, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return ((string[])field.GetValue(MonoSingleton<GameDataManager>.inst))[index];
        }

        static GameObject ShopChild(Component parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        static void ShopContent(MonoBehaviour mb)
        {
            if (mb is SHOP_MainPopupManager shop)
            {
                UIToggle[] tabs = { null, null, null };
                string[] names = { "toggleUnit", "toggleWeapon", "toggleSkill" };
                for (int i = 0; i < 3; i++)
                {
                    tabs[i] = ShopChild(shop, names[i]).AddComponent<UIToggle>();
                    tabs[i].group = 1;
                }
                shop.toggleUnit = tabs[0];
                shop.toggleWeapon = tabs[1];
                shop.toggleSkill = tabs[2];
                shop.CharUpgrade = ShopChild(shop, "CharUpgrade").AddComponent<CHAR_MainPopupManager>();
                for (int i = 0; i <= (int)ePopupType.UNIT_6; i++)
                {
                    var card = ShopChild(shop, ((ePopupType)i).ToString()).AddComponent<CrossPlayerShopViewer>();
                    card.CharacterType = (ePopupType)i;
                    card.type = ShopKey("sUnitType", i);
                }
            }
            else if (mb is Cross_WeaponInitManager weapons)
            {
                weapons.tPlayerGun = ShopChild(weapons, "tPlayerGun").transform;
                weapons.tPlayerSword = ShopChild(weapons, "tPlayerSword").transform;
                for (int i = 1; i <= 5; i++)
                {
                    ShopChild(weapons.tPlayerGun, "Gun0" + i);
                    ShopChild(weapons.tPlayerSword, "Sword0" + i);
                }
                if (weapons.weapon_Gun != null)
                    foreach (WeaponState weapon in weapons.weapon_Gun.Concat(weapons.weapon_Sword))
                    {
                        weapon.GetComponent<UIToggle>().group = weapon.type == WeaponState.WeaponType.GUN ? 2 : 3;
                        weapon.gameObject.SetActive(true);
                    }
            }
            else if (mb is Cross_SkillInfoManager skills && skills.btn_Skill != null)
            {
                for (int i = 0; i < skills.btn_Skill.Length; i++)
                    skills.btn_Skill[i].gameObject.AddComponent<SkillStats>().type = ShopKey("sSkillType", i);
            }
        }
    }
}
