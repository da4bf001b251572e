// What a scene would have created: each scene's manager classes, and which game class a popup or prefab
// field of theirs holds. The engine stand-in's StandIn.SceneBuilder calls Build when a scene loads. No scene
// file exists; the rest of a scene's content comes from the engine stand-in's blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BraroRa.Host
{
    public static partial class Scenes
    {
        /// <summary>Scene name to the manager classes it holds.</summary>
        public static readonly Dictionary<string, string[]> Managers = new Dictionary<string, string[]>
        {
            { "splash", new[] { "Logo" } },
            { "_main", new[] { "MainManager", "MenuController" } },
            { "Title", new[] { "Cross_TitleManager", "BgmManager" } },
            { "WORLD", new[] { "Cross_WorldMapManager" } },
            { "SHOP", new[] { "SHOP_MainPopupManager", "TopUIManager" } },
            { "_game", new[] { "GameInterface" } },
            { "DRAGON", new[] { "GameInterface" } },
            { "PVP", new[] { "PVP_GameInterface" } },
            { "ENDING", new[] { "Cross_EndingScene" } },
        };

        /// <summary>Class.field to the game class the object in that field holds: a prefab ("Prefabs/Class",
        /// from Resources) or an inactive popup or panel of the scene or prefab ("Class").</summary>
        public static readonly Dictionary<string, string> Holds = new Dictionary<string, string>
        {
            { "Logo.pf_Data", "Prefabs/GameDataManager" },
            { "GameDataManager.pf_Loading", "LoadingManager" },
            { "GameDataManager.ADPopup", "Cross_ADShop" },
            { "Cross_TitleManager.GDPR_Popup", "GDPR_Manager" },
            { "Cross_TitleManager.Ban_Popup", "Ban_Manager" },
            { "Cross_TitleManager.Update_Popup", "Update_Popup" },
        };

        static readonly System.Reflection.Assembly Game = typeof(GameDataManager).Assembly;

        // Each part of the game adds its scenes' entries in a file of its own (Scenes.<Part>.cs).
        static partial void AddWorld(Dictionary<string, string[]> managers, Dictionary<string, string> holds);
        static partial void AddShop(Dictionary<string, string[]> managers, Dictionary<string, string> holds);
        static partial void AddBattle(Dictionary<string, string[]> managers, Dictionary<string, string> holds);
        static partial void AddPvp(Dictionary<string, string[]> managers, Dictionary<string, string> holds);
        static partial void AddStore(Dictionary<string, string[]> managers, Dictionary<string, string> holds);
        static partial void AddLegacy(Dictionary<string, string[]> managers, Dictionary<string, string> holds);

        static Scenes()
        {
            AddWorld(Managers, Holds);
            AddShop(Managers, Holds);
            AddBattle(Managers, Holds);
            AddPvp(Managers, Holds);
            AddStore(Managers, Holds);
            AddLegacy(Managers, Holds);
        }

        public static Type GameType(string name)
        {
            return Game.GetType(name, true);
        }

        public static void Build(string scene)
        {
            string[] names;
            if (!Managers.TryGetValue(scene, out names))
                return;
            foreach (string name in names)
                Wire(new GameObject(name).AddComponent(GameType(name)));
        }

        static void Wire(Component component)
        {
            foreach (var field in component.GetType().GetFields())
            {
                string held;
                if (!Holds.TryGetValue(component.GetType().Name + "." + field.Name, out held))
                    continue;
                GameObject go;
                if (held.Contains("/"))
                {
                    go = (GameObject)Resources.Load(held);
                    held = held.Substring(held.LastIndexOf('/') + 1);
                }
                else
                {
                    go = new GameObject(field.Name);
                    go.SetActive(false);
                    go.transform.parent = component.transform;
                    go.AddComponent(GameType(held));
                }
                Component holder = go.GetComponent(GameType(held));
                Wire(holder);
                field.SetValue(component, field.FieldType == typeof(GameObject) ? (object)go : holder);
            }
        }
    }
}
