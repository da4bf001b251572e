// The battle scenes (_game, DRAGON): GameInterface and the battle managers it finds, the popups and prefabs
// their fields hold, and (BattleContent, through StandIn.SceneContent) what the missing scene and prefabs would
// have set: the keys the data tables know them by, the two sides' layers and bodies, the targeting ranges, the
// field's layout and speeds, the summon buttons' values, the skill slots and the button-to-skill wiring.
using System;
using System.Collections.Generic;
using System.Reflection;
using TargetPro;
using UnityEngine;

namespace BraroRa.Host
{
    public static partial class Scenes
    {
        static readonly string[] BattleManagers =
        {
            "GameInterface", "EnemyRespawner", "PlayerRespawner", "Player", "PointTimer", "_GameUIManager",
            "CastleManager", "BackGate", "PlayerGateManager", "SkillManager", "Cross_AngrySkillBtn", "Cross_MoneyShow",
            "RespawnButton", "RespawnButton", "RespawnButton", "RespawnButton", "RespawnButton", "DamageLabelManager",
        };

        static partial void AddBattle(Dictionary<string, string[]> managers, Dictionary<string, string> holds)
        {
            managers["_game"] = BattleManagers;
            managers["DRAGON"] = BattleManagers;
            holds["GameInterface.go_Story"] = "Cross_Story";
            holds["GameInterface.NewMonster"] = "Cross_NewMonster";
            holds["EnemyRespawner.go_Win"] = "WinEffect";
            holds["GameInterface.goShopPopup"] = "SHOP_MainPopupManager";
            holds["GameInterface.go_DragonRank"] = "Dragon_Rank_Popup{RewardBtn=RewardBtn;RewardButton=RewardBtn}";
            holds["GameInterface.goReward"] = "DragonReward_Popup";
            holds["_GameUIManager.go_Pause"] = "OptionManager";
            holds["EnemyRespawner.pf_Money"] = "Prefabs/ItemManager";
            holds["EnemyRespawner.pf_Point"] = "Prefabs/Point/ItemManager";
            holds["PlayerRespawner.pf_Dog"] = "Prefabs/PlayerDog";
            holds["PlayerRespawner.pf_Mummy"] = "Prefabs/PlayerMummy";
            holds["PlayerRespawner.pf_Archer"] = "Prefabs/PlayerArcher";
            holds["PlayerRespawner.pf_Healer"] = "Prefabs/PlayerHealer";
            holds["PlayerRespawner.pf_Franken"] = "Prefabs/PlayerFranken";
            holds["DamageLabelManager.pf_DamageLabel"] = "Prefabs/DelayHide";
            holds["Skill_Interrupt.pf_In"] = "Prefabs/Interrupt";
            holds["Skill_Claymore.pf_Clay"] = "Prefabs/Claymore";
            StandIn.SceneContent += BattleContent;
            Physics.IgnoreLayerCollision(SkillLayer, FriendLayer);
        }

        // Layers of the two sides: the hero, units, castle and wall (FriendLayer), the enemies (FoeLayer), and the
        // hero's skills that run into enemies (SkillLayer: they pass through the hero's side).
        const int FriendLayer = 8, FoeLayer = 9, SkillLayer = 10;

        // The unit classes in the order of GameDataManager's unit keys (sUnitType), and the skill classes in the
        // order of its skill keys (sSkillType), which is Cross_ItemManager.ItemType's.
        static readonly string[] UnitClasses = { "Player", "PlayerDog", "PlayerMummy", "PlayerArcher", "PlayerHealer", "PlayerFranken", "Player_Castle" };
        static readonly string[] SkillClasses = { "SKill_Shotgun", "Skill_Bats", "Skill_Tornado", "Skill_Blood", "Skill_Interrupt", "Skill_Claymore", "Skill_Immotal", "Skill_Ice", "Skill_Car" };

        // The summon buttons, in RespawnButton.TYPE order: name, points, refill seconds, lock level (1: none is
        // locked, since the stage-0 tutorial summons all five).
        static readonly (string name, int point, float delay, int lockLevel)[] SummonButtons =
        {
            ("Dog", 10, 3f, 1), ("Mummy", 20, 6f, 1), ("Archer", 25, 5f, 1), ("Healer", 30, 10f, 1), ("Franken", 50, 15f, 1),
        };

        static string BattleKey(string field, int index)
        {
            var keys = (string[])typeof(GameDataManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MonoSingleton<GameDataManager>.inst);
            return keys[index];
        }

        static T BattleScene<T>() where T : UnityEngine.Object
        {
            return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        static GameObject BattleChild(Component owner, string name, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.parent = owner.transform;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(active);
            return go;
        }

        // A fighter's body: its side's layer, the Targetable and capsule the others find and touch on its own
        // object, and (Spine art) the SmoothMoves renderer switched off, so blows land when they are struck.
        static Targetable BattleBody(MonoBehaviour mb, int layer, float width, float height, bool hidden = true)
        {
            mb.gameObject.layer = layer;
            mb.gameObject.AddComponent<CapsuleCollider>().size = new Vector3(width, height, 1f);
            if (hidden)
                mb.gameObject.AddComponent<Renderer>().enabled = false;
            return mb.gameObject.AddComponent<Targetable>();
        }

        // An array field of the scene's size, of blank objects holding T (GameObject: blank objects).
        static void BattleBlanks<T>(MonoBehaviour mb, string field, int count)
        {
            FieldInfo f = mb.GetType().GetField(field);
            if (f == null || f.FieldType != typeof(T[]) || f.GetValue(mb) != null)
                return;
            var items = new T[count];
            for (int i = 0; i < count; i++)
            {
                GameObject go = BattleChild(mb, field + i);
                items[i] = typeof(T) == typeof(GameObject) ? (T)(object)go : (T)(object)go.AddComponent(typeof(T));
            }
            f.SetValue(mb, items);
        }

        static void BattleContent(MonoBehaviour mb)
        {
            string cls = mb.GetType().Name;
            // A fighter's walking dust: eight puffs (MoveDustShow waits while none is free; one lasts 1 s, one
            // starts every 0.2 s); its ten damage labels.
            BattleBlanks<Spine.Unity.SkeletonAnimation>(mb, "pf_Dust", 8);
            BattleBlanks<tk2dTextMesh>(mb, "txt_Damage", 10);
            // A fighter's or the castle's HP bar hides itself after a while (HpViewer on the bar).
            FieldInfo bar = mb.GetType().GetField("pgb_HP");
            if (bar != null && bar.FieldType == typeof(tk2dUIProgressBar))
            {
                GameObject hp = BattleChild(mb, "pgb_HP");
                hp.AddComponent<HpViewer>();
                bar.SetValue(mb, hp.AddComponent<tk2dUIProgressBar>());
            }
            if (mb is SkeletonData skeleton)
            {
                skeleton.strType = mb.gameObject.name.Encryption();
                skeleton.tMyTrans = mb.transform;
                skeleton.tTargetable = BattleBody(mb, FoeLayer, 3f, 10f);
                skeleton.fMoveSpeed = 0.2f;
                if (mb is Skeleton_Dragon dragon)
                {
                    // The fire breath burns what stands before the dragon.
                    dragon.fireEffect = BattleChild(dragon, "fireEffect", false);
                    dragon.fireEffect.AddComponent<FireEffect>();
                    dragon.fireEffect.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
                }
            }
            else if (mb is SkelArcherData archer)
            {
                archer.strType = mb.gameObject.name.Encryption();
                archer.tMyTrans = mb.transform;
                archer.tTargetable = BattleBody(mb, FoeLayer, 3f, 10f);
                archer.fMoveSpeed = 0.2f;
            }
            else if (mb is CharacterData unit && Array.IndexOf(UnitClasses, cls) >= 0)
            {
                unit.strType = BattleKey("sUnitType", Array.IndexOf(UnitClasses, cls));
                unit.tMyTrans = mb.transform;
                unit.fMoveSpeed = 0.2f;
                if (mb is Player player)
                {
                    player.tTargetable = BattleBody(mb, FriendLayer, 4f, 12f, false);
                    mb.gameObject.tag = "Player";
                    mb.transform.position = new Vector3(70f, -10f, 0f);
                    player.fMoveSpeed = 0.4f;
                    player.tf_EnemyMain = BattleScene<EnemyRespawner>().parent_Enemy;
                    player.Tutorial_Move = BattleChild(player, "Tutorial_Move", false);
                    // The lose popup, not on the hero (it hides as it falls): retry for a heart or the world map.
                    player.go_bloodPopup = BattleChild(BattleScene<GameInterface>(), "go_bloodPopup", false);
                    player.go_bloodPopup.AddComponent<OptionManager>().btn_UnPause.gameObject.SetActive(false);
                    player.go_bloodPopup.AddComponent<LoseTween>();
                }
                else
                    unit.tTargetable = BattleBody(mb, FriendLayer, 3f, 10f);
            }
            else if (mb is TargetTracker tracker && mb.transform.parent != null)
                BattleAim(tracker, mb.transform.parent.gameObject);
            else if (mb is PlayerGateManager gate)
            {
                BattleBody(gate, FriendLayer, 6f, 20f, false);
                gate.transform.position = new Vector3(40f, -10f, 0f);
            }
            else if (mb is BackGate)
                mb.transform.position = new Vector3(218f, 0f, 0f);
            else if (mb is GameInterface gi)
            {
                gi.mainCam = BattleChild(gi, "mainCam").AddComponent<Camera>();
                gi.mainCam.transform.position = new Vector3(40f, 0f, -10f);
                gi.gameObject.AddComponent<GameShopUpgradeCheck>();
                // The buttons of the shop, message and dragon game-over popups sit on those popups.
                gi.Btn_ShopClose = BattleChild(gi.goShopPopup.transform, "Btn_ShopClose").AddComponent<UIEventListener>();
                gi.goMessage = BattleChild(gi, "goMessage", false);
                gi.go_CountDown = BattleChild(gi, "go_CountDown", false);
                gi.go_ShopInfo = BattleChild(gi, "go_ShopInfo", false);
                gi.go_PopWin = BattleChild(gi, "go_PopWin", false);
                gi.Btn_ShopMessageClose = BattleChild(gi.goMessage.transform, "Btn_ShopMessageClose").AddComponent<UIEventListener>();
                gi.Btn_ShopMessageWorld = BattleChild(gi.goMessage.transform, "Btn_ShopMessageWorld").AddComponent<UIEventListener>();
                gi.goDragonGameOver = BattleChild(gi, "goDragonGameOver", false);
                gi.btn_DragonWorld = BattleChild(gi.goDragonGameOver.transform, "btn_DragonWorld").AddComponent<UIEventListener>();
                gi.btn_DragonReGame = BattleChild(gi.goDragonGameOver.transform, "btn_DragonReGame").AddComponent<UIEventListener>();
                BattleBlanks<GameObject>(gi, "UnitIcon", 5);
                if (Application.loadedLevelName == "_game")
                    gi.managerTuto = BattleChild(gi, "managerTuto").AddComponent<TutorialManager>();
            }
            else if (mb is TutorialManager tuto)
            {
                // The stage-0 tutorial's page (shut until the battle starts), with its tap target btn_Next.
                tuto.go_Tuto = new[] { BattleChild(tuto, "Tutorial_Step", false) };
                tuto.go_Tuto[0].AddComponent<Tutorial_Step>();
            }
            else if (mb is GameShopUpgradeCheck check)
            {
                var buttons = new List<RespawnButton>();
                foreach (GameObject go in StandIn.SceneObjects())
                    if (go.GetComponent<RespawnButton>() != null)
                        buttons.Add(go.GetComponent<RespawnButton>());
                check.UnitButton = buttons.ToArray();
                check.TowerScripts = new Player_Castle[0];
            }
            else if (mb is RespawnButton button)
            {
                int index = 0;
                foreach (GameObject go in StandIn.SceneObjects())
                    if (go.GetComponent<RespawnButton>() != null && Array.Exists(SummonButtons, b => b.name == go.name))
                        index++;
                button.type = (RespawnButton.TYPE)index;
                button.gameObject.name = SummonButtons[index].name;
                button.iPoint = SummonButtons[index].point;
                button.fDelay = SummonButtons[index].delay;
                button.iLockLevel = SummonButtons[index].lockLevel;
            }
            else if (mb is EnemyRespawner respawner)
                respawner.pf_Point.GetComponent<ItemManager>().type = ItemManager.TYPE.heart;
            else if (mb is ItemManager)
                mb.gameObject.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
            else if (mb is Cross_NewMonster monster)
            {
                monster.go_Monster = new GameObject[monster.nWave.Length];
                for (int i = 0; i < monster.nWave.Length; i++)
                    monster.go_Monster[i] = BattleChild(monster, "go_Monster" + i);
                monster.tp_Position = EndsIn<TweenPosition>(monster, "tp_Position", monster.HideObject);   // the intro's end
            }
            else if (mb is SkillManager skills)
            {
                skills.skills = new SkillData[SkillClasses.Length];
                for (int i = 0; i < SkillClasses.Length; i++)
                    skills.skills[i] = (SkillData)BattleChild(skills, SkillClasses[i]).AddComponent(GameType(SkillClasses[i]));
                skills.skills_copy = new SkillData[SkillClasses.Length];
                skills.Skill_Left = BattleChild(skills, "Skill_Left", false).AddComponent<SkillButton>();
                skills.Skill_Right = BattleChild(skills, "Skill_Right", false).AddComponent<SkillButton>();
            }
            else if (mb is SkillData skill)
            {
                skill.type = BattleKey("sSkillType", Array.IndexOf(SkillClasses, cls));
                if (skill is Skill_Tornado tornado)
                    tornado.fSpeed = 0.33f;     // it crosses its 50 units in 3 s
            }
            else if (mb is SkillButton slot)
            {
                // SkillManager's two slots: each button casts its side's skill (the scene's button wiring).
                slot.ButtonNumber = slot.gameObject.name == "Skill_Right" ? 1 : 0;
                slot.skills = new GameObject[SkillClasses.Length];
                for (int i = 0; i < SkillClasses.Length; i++)
                {
                    slot.skills[i] = (GameObject)Resources.Load("Prefabs/Skill" + i + "/Cross_DirectItemCheck");
                    slot.skills[i].GetComponent<Cross_DirectItemCheck>().itemType = (Cross_ItemManager.ItemType)i;
                }
                var listener = slot.gameObject.AddComponent<UIEventListener>();
                if (slot.ButtonNumber == 0)
                    listener.onClick = go => MonoSingleton<SkillManager>.inst.Skill_0(go);
                else
                    listener.onClick = go => MonoSingleton<SkillManager>.inst.Skill_1(go);
                slot.gameObject.SetActive(true);
            }
            else if (mb is Interrupt wall)
                BattleBody(wall, FriendLayer, 4f, 12f, false);
            else if (mb is Claymore || mb is Skill_Tornado || mb is Skill_Car)
            {
                mb.gameObject.layer = SkillLayer;
                mb.gameObject.AddComponent<BoxCollider>().size = new Vector3(6f, 20f, 1f);
            }
            else if (mb is Cross_AngrySkillBtn rage)
            {
                // The rage charge: its art, hit box and run tween on one object that starts on the hero.
                BattleBlanks<UISprite>(rage, "SkelSprite", 3);
                rage.tParent = BattleScene<Player>().transform;
                GameObject charge = BattleChild(rage.tParent, "Spine_Angry", false);
                charge.layer = SkillLayer;
                rage.Spine_Angry = charge.AddComponent<Spine.Unity.SkeletonAnimation>();
                charge.AddComponent<Cross_AngrySkill>();
                charge.AddComponent<BoxCollider>().size = new Vector3(6f, 30f, 1f);
                rage.tweenAngry = charge.AddComponent<TweenPosition>();
            }
            else if (mb is WinEffect win)
            {
                // The result screen's buttons, and the popups it opens (shut at first) with their buttons.
                win.ResultPopup = BattleChild(win, "ResultPopup");
                win.btn_Quit = BattleChild(win.ResultPopup.transform, "btn_Quit").AddComponent<UIEventListener>();
                win.btn_Play = BattleChild(win.ResultPopup.transform, "btn_Play").AddComponent<UIEventListener>();
                win.btn_Shop = BattleChild(win.ResultPopup.transform, "btn_Shop").AddComponent<UIEventListener>();
                win.WinChapter = BattleChild(win, "WinChapter", false);
                win.RewardOpenPopup = BattleChild(win, "RewardOpenPopup", false);
                win.Btn_GetReward = BattleChild(win.RewardOpenPopup.transform, "Btn_GetReward").AddComponent<UIEventListener>();
                win.go_RewardObject = new GameObject[11];
                for (int i = 0; i < 11; i++)
                    win.go_RewardObject[i] = BattleChild(win.RewardOpenPopup.transform, "go_RewardObject" + i, false);
                win.go_HeartUnLimited = BattleChild(win.RewardOpenPopup.transform, "go_HeartUnLimited", false);
                win.newObjectPopup = BattlePopup(win, "newObjectPopup", "Btn_NewObjectExit", out win.Btn_NewObjectExit);
                win.CharacterOpenPopup = BattlePopup(win, "CharacterOpenPopup", "Btn_ChPopupExit", out win.Btn_ChPopupExit);
                win.btn_ChPopupShop = BattleChild(win.CharacterOpenPopup.transform, "btn_ChPopupShop").AddComponent<UIEventListener>();
                win.SkillOpenPopup = BattlePopup(win, "SkillOpenPopup", "Btn_SkPopupExit", out win.Btn_SkPopupExit);
                win.btn_SkPopupShop = BattleChild(win.SkillOpenPopup.transform, "btn_SkPopupShop").AddComponent<UIEventListener>();
                win.WeaponOpenPopup = BattlePopup(win, "WeaponOpenPopup", "Btn_WeaponPopupExit", out win.Btn_WeaponPopupExit);
                win.btn_WpPopupShop = BattleChild(win.WeaponOpenPopup.transform, "btn_WpPopupShop").AddComponent<UIEventListener>();
                win.PvpPopup = BattlePopup(win, "PvpPopup", "Btn_PvpPopupExit", out win.Btn_PvpPopupExit);
                win.DragonPopup = BattlePopup(win, "DragonPopup", "Btn_DragonPopupExit", out win.Btn_DragonPopupExit);
            }
            else if (mb is _GameUIManager ui)
            {
                // The auto button shows from stage 6; the hints show when the code opens them.
                ui.Btn_Auto = BattleChild(ui, "Btn_Auto", false).AddComponent<UIEventListener>();
                ui.SpeedInfoPopup = BattleChild(ui, "SpeedInfoPopup", false);
                ui.AutoInfoPopup = BattleChild(ui, "AutoInfoPopup", false);
            }
            else if (mb is CrossPlayerShopViewer card && (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON"))
                BattleBlanks<GameObject>(card, "go_Button", 4);       // the in-battle shop's unit cards
            else if (mb is PlayerArrow playerArrow)
                playerArrow.fSpeed = 1f;
            else if (mb is EnemyArrow enemyArrow)
                enemyArrow.fSpeed = 1f;
        }

        static GameObject BattlePopup(Component owner, string name, string exit, out UIEventListener button)
        {
            GameObject popup = BattleChild(owner, name, false);
            button = BattleChild(popup.transform, exit).AddComponent<UIEventListener>();
            return popup;
        }

        // A tracker finds the other side (a healer's, its own) within its owner's reach.
        static void BattleAim(TargetTracker tracker, GameObject owner)
        {
            bool foe = owner.GetComponent<SkeletonData>() != null || owner.GetComponent<SkelArcherData>() != null;
            bool healer = owner.GetComponent<Skeleton_Healer>() != null || owner.GetComponent<PlayerHealer>() != null;
            tracker.targetLayers = 1 << (foe != healer ? FriendLayer : FoeLayer);
            tracker.range = 30f;
            if (owner.GetComponent<Player>() == null && owner.GetComponent<SkelArcherData>() == null && owner.GetComponent<PlayerArcher>() == null
                && owner.GetComponent<SkillData>() == null && owner.GetComponent<Player_Castle>() == null && !healer)
                tracker.range = 5f;
        }
    }
}
