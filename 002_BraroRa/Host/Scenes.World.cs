// World part of the scenes (N1, J13-J24, J34): the lobby's heart bar (HeartData, with its UISprite) and project
// parameters (the heart limit), the option buttons named as OptionButtonEvent dispatches on, the popups the world
// map opens (daily reward with its seven days, notice, account deletion, nickname, dragon ranking) and the shared
// popups it shows (LifePopup, the gold shop).
using System.Collections.Generic;
using UnityEngine;

namespace BraroRa.Host
{
    public static partial class Scenes
    {
        static partial void AddWorld(Dictionary<string, string[]> managers, Dictionary<string, string> holds)
        {
            managers["WORLD"] = new[] { "ProjectParameters", "Cross_WorldMapManager", "HeartData" };
            holds["Cross_WorldMapManager.DailyPopup"] = "Cross_DailyManager";
            holds["Cross_DailyManager.tDayObject"] = "[7]";
            holds["Cross_WorldMapManager.NoticePopup"] = "NoticePopup";
            holds["Cross_WorldMapManager.Init_Popup"] = "Init_Popup";
            holds["Cross_WorldMapManager.Btn_Option_Listener"] = "[BGM|SFX|NOTI|ACHIVEMENT|LEADERBOARD|QA|INIT|EXIT|STORY]";
            holds["Cross_WorldMapManager.Nick_Popup"] = "Nick_Popup";
            holds["Cross_WorldMapManager.DragonRank_Popup"] = "Dragon_Rank_Popup{RewardBtn=RewardBtn;RewardButton=RewardBtn}";
            holds["GameDataManager.LifePopup"] = "Cross_LifeShop";
            holds["GameDataManager.ALL_SHOP_Popup"] = "Cross_AllShopManager";
            StandIn.SceneContent += WorldContent;
        }

        // The heart bar draws on a UISprite of its own object (HeartData.OnGUI).
        static void WorldContent(MonoBehaviour mb)
        {
            if (mb is HeartData)
                mb.gameObject.AddComponent<UISprite>();
        }
    }
}
