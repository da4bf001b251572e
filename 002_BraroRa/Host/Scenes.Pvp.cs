// PVP part of the scenes: the PVP lobby, rank and reward popups the world map and the PVP scene open,
// the lobby's 100 bets, the PVP scene's pause panel, result panels and give-up popup, money display, six reels
// and six unit templates a side (hero, dog, mummy, archer, healer, franken: the unit keys of
// GameDataManager.sUnitType, kept as written there), and (PvpContent, through StandIn.SceneContent) what the
// unit prefabs would have set: each side's layer and body, the reach of their trackers and their speed.
using System.Collections.Generic;
using TargetPro;
using UnityEngine;

namespace BraroRa.Host
{
    public static partial class Scenes
    {
        static partial void AddPvp(Dictionary<string, string[]> managers, Dictionary<string, string> holds)
        {
            managers["PVP"] = new[] { "PVP_GameInterface", "_GameUIManager", "Cross_MoneyShow" };
            holds["_GameUIManager.go_Pause"] = "OptionManager";
            holds["Cross_WorldMapManager.Pvp_Popup"] = "Pvp_Popup";
            holds["Cross_WorldMapManager.PvpRank_Popup"] = "Pvp_Rank_Popup{RewardBtn=RewardBtn;RewardButton=RewardBtn}";
            holds["Cross_WorldMapManager.Reward_Popup"] = "Reward_Popup";
            holds["Cross_WorldMapManager.Nick_Popup"] = "Nick_Popup";
            holds["PVP_GameInterface.goPVP"] = "Pvp_Popup";
            holds["PVP_GameInterface.goRank"] = "Pvp_Rank_Popup{RewardBtn=RewardBtn;RewardButton=RewardBtn}";
            holds["PVP_GameInterface.goReward"] = "Reward_Popup";
            holds["PVP_GameInterface.goNick"] = "Nick_Popup";
            holds["Pvp_Popup.BetMoney"] = "[100]";
            holds["PVP_GameInterface.tp_MyUnit"] = holds["PVP_GameInterface.tp_EnemyUnit"] = "[6/0]";
            holds["PVP_GameInterface.tMyUnitSelect"] = holds["PVP_GameInterface.tEnemyUnitSelect"] = "[6]";
            holds["PVP_GameInterface.pf_MyUnit"] = Units("MyUnit");
            holds["PVP_GameInterface.pf_EnemyUnit"] = Units("EnemyUnit");
            StandIn.SceneContent += PvpContent;
        }

        // Layers of the two PVP sides.
        const int PvpMine = 10, PvpRival = 11;

        static void PvpContent(MonoBehaviour mb)
        {
            // The tutorial speech starts hidden; the battle's loading waits while it is shown. The result panels
            // and the give-up popup start hidden, each holding its buttons (the win panel also its money label).
            if (mb is PVP_GameInterface pvp)
            {
                pvp.goZachTuto = Hidden(mb, "goZachTuto");
                pvp.goWIN = Hidden(mb, "goWIN");
                pvp.WinMoney = In<UILabel>(pvp.goWIN, "WinMoney");
                pvp.Btn_WinBack = In<UIEventListener>(pvp.goWIN, "Btn_WinBack");
                pvp.Btn_NewBattle = In<UIEventListener>(pvp.goWIN, "Btn_NewBattle");
                pvp.goFAIL = Hidden(mb, "goFAIL");
                pvp.Btn_Replay = In<UIEventListener>(pvp.goFAIL, "Btn_Replay");
                pvp.Btn_FailBack = In<UIEventListener>(pvp.goFAIL, "Btn_FailBack");
                pvp.Btn_FailPlay = In<UIEventListener>(pvp.goFAIL, "Btn_FailPlay");
                pvp.goDRAW = Hidden(mb, "goDRAW");
                pvp.Btn_DrawBack = In<UIEventListener>(pvp.goDRAW, "Btn_DrawBack");
                pvp.Btn_DrawReplay = In<UIEventListener>(pvp.goDRAW, "Btn_DrawReplay");
                pvp.Btn_DrawPlay = In<UIEventListener>(pvp.goDRAW, "Btn_DrawPlay");
                pvp.GiveUpPopup = Hidden(mb, "GiveUpPopup");
                pvp.Btn_GiveUp = In<UIEventListener>(pvp.GiveUpPopup, "Btn_GiveUp");
                pvp.Btn_NoGiveUP = In<UIEventListener>(pvp.GiveUpPopup, "Btn_NoGiveUP");
            }
            else if (mb is PVP_CharacterData unit)
            {
                // The side's layer, the Targetable the other side finds on the unit itself, and (Spine art) the
                // renderer switched off, so a healer's heal lands without the SmoothMoves event.
                mb.gameObject.layer = unit.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit ? PvpMine : PvpRival;
                unit.tTargetable = mb.gameObject.AddComponent<Targetable>();
                mb.gameObject.AddComponent<Renderer>().enabled = false;
                unit.fMoveSpeed = 0.2f;
            }
            else if (mb is TargetTracker tracker && tracker.transform.parent != null)
            {
                // A unit's tracker finds the other side (a healer's, its own) within its reach.
                var owner = tracker.transform.parent.GetComponent<PVP_CharacterData>();
                if (owner == null)
                    return;
                bool mine = owner.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit;
                bool healer = owner is PVP_PlayerHealer;
                tracker.targetLayers = 1 << (mine != healer ? PvpRival : PvpMine);
                tracker.range = owner is PVP_Player || owner is PVP_PlayerArcher || healer ? 30f : 5f;
            }
        }

        static string Units(string side)
        {
            string[] classes = { "PVP_Player", "PVP_PlayerDog", "PVP_PlayerMummy", "PVP_PlayerArcher", "PVP_PlayerHealer", "PVP_PlayerFranken" };
            string[] keys = { "8(?Uuj", ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1" };
            var units = new List<string>();
            for (int i = 0; i < classes.Length; i++)
                units.Add(classes[i] + "{ePvp_TYPE=" + side + ";strType=" + keys[i] + ";tMyTrans=}");
            return string.Join("|", units);
        }
    }
}
