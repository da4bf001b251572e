// World part of the scenes: the lobby's heart bar (HeartData, with its UISprite) and project
// parameters (the heart limit), the option buttons named as OptionButtonEvent dispatches on, the popups the world
// map opens (daily reward with its seven days, notice, account deletion, update, nickname, dragon ranking) and the
// shared popups it shows (LifePopup, the gold shop); the press tweens of the lobby's buttons with the work the editor
// wires to their end (onFinished), and the nickname popup's flag buttons, each named after its nation with that
// flag's sprite.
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
            holds["Cross_WorldMapManager.Updete_Popup"] = "Update_Popup";
            holds["Cross_WorldMapManager.Btn_Option_Listener"] = "[BGM|SFX|NOTI|ACHIVEMENT|LEADERBOARD|QA|INIT|EXIT|STORY]";
            holds["Cross_WorldMapManager.Nick_Popup"] = "Nick_Popup";
            holds["Cross_WorldMapManager.DragonRank_Popup"] = "Dragon_Rank_Popup{RewardBtn=RewardBtn;RewardButton=RewardBtn}";
            holds["GameDataManager.LifePopup"] = "Cross_LifeShop";
            holds["GameDataManager.ALL_SHOP_Popup"] = "Cross_AllShopManager";
            StandIn.SceneContent += WorldContent;
        }

        // The nations of the flag buttons: the code's default first (Nick_Popup holds 200 slots; the rest hidden).
        static readonly string[] Nations = { "Republic of Korea", "Japan", "China", "United States", "United Kingdom", "France", "Germany", "Brazil" };

        // The heart bar draws on a UISprite of its own object (HeartData.OnGUI); its timer sits in its board.
        static void WorldContent(MonoBehaviour mb)
        {
            if (mb is HeartData heart)
            {
                mb.gameObject.AddComponent<UISprite>();
                heart.HeartCoolTimeBoard = Hidden(mb, "HeartCoolTimeBoard");
                heart.HeartCoolTimeText = In<UILabel>(heart.HeartCoolTimeBoard, "HeartCoolTimeText");
            }
            else if (mb is Cross_WorldMapManager world)
            {
                // What the code shows starts hidden: the option panel's back and banners (with their buttons),
                // the story, the review popup.
                world.Btn_OptionBack = Hidden(mb, "Btn_OptionBack").AddComponent<UIEventListener>();
                world.go_MoreApps = Hidden(mb, "go_MoreApps");
                world.Btn_MoreApps_Nutjob = In<UIEventListener>(world.go_MoreApps, "Btn_MoreApps_Nutjob");
                world.go_MoreApps_ddung = Hidden(mb, "go_MoreApps_ddung");
                world.Btn_MoreApps_DDUNG = In<UIEventListener>(world.go_MoreApps_ddung, "Btn_MoreApps_DDUNG");
                world.go_Story = Hidden(mb, "go_Story");
                world.Btn_Skip = In<UIEventListener>(world.go_Story, "Btn_Skip");
                world.ReviewPopup = Hidden(mb, "ReviewPopup");
                EventDelegate.Callback[] ends = { world.onDailyShow, world.onShopGo, world.onShopShow };
                world.btn_Tween = new TweenScale[ends.Length];
                for (int i = 0; i < ends.Length; i++)
                    world.btn_Tween[i] = EndsIn<TweenScale>(world, "btn_Tween" + i, ends[i]);
                world.pvpRankTween = EndsIn<TweenScale>(world, "pvpRankTween", world.onPvpRankShow);
                world.dragonRankTween = EndsIn<TweenScale>(world, "dragonRankTween", world.onDragonRankShow);
            }
            else if (mb is Nick_Popup nick)
            {
                nick.All_Flag = new UIEventListener[200];
                for (int i = 0; i < nick.All_Flag.Length; i++)
                {
                    var flag = new GameObject(i < Nations.Length ? Nations[i] : "All_Flag" + i);
                    flag.transform.parent = nick.transform;
                    flag.SetActive(i < Nations.Length);
                    flag.AddComponent<UISprite>().spriteName = flag.name;
                    nick.All_Flag[i] = flag.AddComponent<UIEventListener>();
                }
            }
        }

        // A tween child of the owner whose end runs the given work, as the editor wires its onFinished.
        static T EndsIn<T>(Component owner, string name, EventDelegate.Callback end) where T : UITweener
        {
            var go = new GameObject(name);
            go.transform.parent = owner.transform;
            T tween = go.AddComponent<T>();
            EventDelegate.Add(tween.onFinished, end);
            return tween;
        }
    }
}
