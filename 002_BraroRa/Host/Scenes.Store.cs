// Store part of the scenes: the billing listener beside the popups the GameDataManager prefab holds
// for every scene (hearts, bag, shop tabs, offers, full reset), the heart-bar icons on the world map that open
// them, the shop's paid reset popup, and the names and offer types the scene gives those objects; and
// (StoreContent, through StandIn.SceneContent) the reset popup's links to the shop's six unit cards.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BraroRa.Host
{
    public static partial class Scenes
    {
        static partial void AddStore(Dictionary<string, string[]> managers, Dictionary<string, string> holds)
        {
            // The billing listener lives while the shared popups can start a purchase.
            foreach (string scene in new[] { "WORLD", "SHOP", "_game", "DRAGON", "PVP" })
                managers[scene] = managers[scene].Concat(new[] { "Prime31.GoogleIABEventListener" }).ToArray();
            managers["WORLD"] = managers["WORLD"].Concat(new[] { "Cross_LifeIcon", "Cross_BagIcon" }).ToArray();

            holds["GameDataManager.LifePopup"] = "Cross_LifeShop";
            holds["Cross_LifeShop.Btn_BuyLife"] = "[Btn_BuyLif5|Btn_BuyLif15|Btn_BuyLif30|Btn_BuyLif50]";
            holds["Cross_LifeShop.MaxLifePopup"] = "Cross_BagPopup";
            holds["GameDataManager.BagPopup"] = "Cross_BagPopup";
            holds["GameDataManager.ALL_SHOP_Popup"] = "Cross_AllShopManager";
            holds["GameDataManager.ALL_INIT_Popup"] = "Cross_AllInitManager";
            holds["GameDataManager.GoldPackagePopup"] = "Cross_PackagePopup{ePackageType=GOLDPACKAGE}";
            holds["GameDataManager.ADRemovePackagePopup"] = "Cross_PackagePopup{ePackageType=ADREMOVEPACKAGE}";
            holds["GameDataManager.BagPackagePopup"] = "Cross_PackagePopup{ePackageType=BAGPACKAGE}";
            holds["GameDataManager.BikingPackagePopup"] = "Cross_PackagePopup{ePackageType=BIKINGPACKAGE}";
            holds["GameDataManager.DirectPackagePopup"] = "Cross_PackagePopup{ePackageType=DIRECTPACKAGE}";
            holds["GameDataManager.DirectPackagePopupA"] = "Cross_PackagePopup{ePackageType=DIRECTPACKAGEA}";
            holds["GameDataManager.DirectPackagePopupB"] = "Cross_PackagePopup{ePackageType=DIRECTPACKAGEB}";
            holds["GameDataManager.DirectPackagePopupC"] = "Cross_PackagePopup{ePackageType=DIRECTPACKAGEC}";
            holds["SHOP_MainPopupManager.InitPopup"] = "Cross_InitManager";
            holds["Cross_InitManager.Label_Skill_LV"] = "[9]";
            holds["Cross_InitManager.Label_Unit_LV"] = "[6]";
            holds["Cross_InitManager.Label_Weapon_Gun_LV"] = "[5]";
            holds["Cross_InitManager.Label_Weapon_Sword_LV"] = "[5]";
            StandIn.SceneContent += StoreContent;
        }

        // The paid unit reset refreshes the unit cards of the shop that holds it (the hero's card is not one).
        static void StoreContent(MonoBehaviour mb)
        {
            if (mb is Cross_InitManager reset && reset.transform.parent != null)
            {
                var cards = reset.transform.parent.GetComponentsInChildren<CrossPlayerShopViewer>()
                    .Where(card => card.CharacterType >= ePopupType.UNIT_1 && card.CharacterType <= ePopupType.UNIT_6).ToArray();
                if (cards.Length == 6)
                    reset.Units = cards;
            }
        }
    }
}
