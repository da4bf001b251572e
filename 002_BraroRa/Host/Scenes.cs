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
        /// from Resources) or an inactive popup or panel of the scene or prefab ("Class"). "Class{field=value;...}"
        /// adds the values the scene gives it (an object reference: a child path, "" for the object itself). An
        /// array field lists its items with "|" between them, or "[N]" for N blank objects of an engine type ("[N/a,b]": each with blank children a, b; "[x|y]": named x, y).</summary>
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
            StandIn.SceneContent += TitleContent;
        }

        // The title's UI sits under NGUI's UI root, scaled to the screen's height (2 / 720), so the intro's scroll
        // (IntroStart moves TitleSpineObject in world units) takes seconds; the intro text's tween ends in IntroEnd.
        static void TitleContent(MonoBehaviour mb)
        {
            if (mb is Cross_TitleManager title)
            {
                var root = new GameObject("UI Root");
                root.transform.localScale = Vector3.one * (2f / Screen.height);
                title.transform.parent = root.transform;
                title.transform.localScale = Vector3.one;
                title.IntroText = EndsIn<TweenPosition>(title, "IntroText", title.IntroEnd);
            }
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
                if (field.FieldType.IsArray)
                    field.SetValue(component, Items(component, field, held));
                else
                    field.SetValue(component, Hold(component, field.Name, held, field.FieldType));
            }
        }

        // An array field's hold lists its items with "|" between them, or "[N]": N blank objects (engine types),
        // "[N/a,b]": each with the blank children a and b; "[x|y]": blank objects named x and y.
        static Array Items(Component component, System.Reflection.FieldInfo field, string held)
        {
            Type element = field.FieldType.GetElementType();
            if (held.StartsWith("["))
            {
                string[] spec = held.Trim('[', ']').Split('/');
                string[] names = spec[0].Split('|');
                int count;
                Array blank = Array.CreateInstance(element, int.TryParse(spec[0], out count) ? count : names.Length);
                for (int i = 0; i < blank.Length; i++)
                {
                    var go = new GameObject(count > 0 ? field.Name + i : names[i]);
                    go.transform.parent = component.transform;
                    for (int c = 1; c < spec.Length; c++)
                        foreach (string child in spec[c].Split(','))
                            go.transform.Find(child);
                    blank.SetValue(element == typeof(GameObject) ? go : element == typeof(Transform) ? go.transform : (object)go.AddComponent(element), i);
                }
                return blank;
            }
            string[] parts = held.Split('|');
            Array items = Array.CreateInstance(element, parts.Length);
            for (int i = 0; i < parts.Length; i++)
                items.SetValue(Hold(component, field.Name + i, parts[i], element), i);
            return items;
        }

        // One held object; "Class{field=value;...}" also gives its component the values the scene sets.
        static object Hold(Component component, string name, string held, Type type)
        {
            string values = null;
            int brace = held.IndexOf('{');
            if (brace >= 0)
            {
                values = held.Substring(brace + 1, held.Length - brace - 2);
                held = held.Substring(0, brace);
            }
            GameObject go;
            if (held.Contains("/"))
            {
                go = (GameObject)Resources.Load(held);
                held = held.Substring(held.LastIndexOf('/') + 1);
            }
            else
            {
                go = new GameObject(name);
                go.SetActive(false);
                go.transform.parent = component.transform;
                go.AddComponent(GameType(held));
            }
            Component holder = go.GetComponent(GameType(held));
            if (values != null)
            {
                foreach (string value in values.Split(';'))
                {
                    var f = holder.GetType().GetField(value.Substring(0, value.IndexOf('=')));
                    string text = value.Substring(value.IndexOf('=') + 1);
                    if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                    {
                        // An object reference names a child path of the held object ("" = the object itself).
                        Transform t = text.Length == 0 ? holder.transform : holder.transform.Find(text);
                        f.SetValue(holder, f.FieldType == typeof(Transform) ? t : f.FieldType == typeof(GameObject) ? t.gameObject : (object)t.GetComponent(f.FieldType));
                    }
                    else
                        f.SetValue(holder, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, text)
                            : Convert.ChangeType(text, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            Wire(holder);
            return type == typeof(GameObject) ? (object)go : holder;
        }
    }
}
