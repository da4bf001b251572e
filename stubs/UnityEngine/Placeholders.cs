// Stand-in for the missing scene and prefab content: no scene file exists, so every MonoBehaviour added to a
// scene object (by the host's scene hook, by AddComponent at run time, or held by a Resources prefab) gets its
// serialized fields (public or [SerializeField], not [NonSerialized] / [HideInInspector], not static or
// readonly) filled the way an unedited Unity scene gives them, when they are still null:
//   string -> ""; array / List<T> of values or strings -> empty;
//   GameObject -> a new blank active child GameObject named after the field;
//   Transform -> that child's transform;
//   an engine or plug-in component -> a new active child named after the field holding that component;
//   a game class (from neither UnityEngine nor Plugins) -> the scene's one instance of it if there is one,
//     else a new INACTIVE child named after the field holding it (popups and sub-managers the code opens);
//   array / List<T> of engine objects -> ArrayCount (200) placeholders named field + index (the scripts loop
//     up to 200 over some of them);
//   other assets (AudioClip, TextAsset, ...) -> a blank one; a [Serializable] plain class -> a new instance,
//     filled in turn.
// Before that, StandIn.SceneContent lets the host set what the scene or prefab would have set (objects it
// makes then are placeholders too). Components made this way are filled in turn, down to MaxDepth levels.
// Placeholder GameObjects are flagged: Transform.Find of a missing child makes it, GetComponent of a missing
// engine or plug-in type adds it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        internal const int ArrayCount = 200;
        internal const int MaxDepth = 4;

        internal static int filling;            // current fill depth
        internal static bool creatingAsset;     // set while Resources builds a prefab

        static readonly Dictionary<Type, FieldInfo[]> fillable = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static bool IsGameType(Type t)
        {
            return t.Assembly != engine && t.Assembly.GetName().Name != "Plugins";
        }

        // An engine or plug-in component type a placeholder may be given blank.
        internal static bool IsBlankable(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !IsGameType(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
        }

        internal static GameObject NewChild(GameObject owner, string name, bool active)
        {
            var go = new GameObject(name, owner.isAsset);
            go.placeholder = true;
            go.activeSelfFlag = active;
            go.transform.parentT = owner.transform;
            owner.transform.children.Add(go.transform);
            return go;
        }

        internal static void Fill(MonoBehaviour mb)
        {
            if (StandIn.SceneContent != null)
            {
                filling++;      // what the host makes there is scene content too (placeholders)
                try
                {
                    Engine.Safe(() => StandIn.SceneContent(mb));
                }
                finally
                {
                    filling--;
                }
            }
            Fill(mb, mb.gameObject);
        }

        static void Fill(object target, GameObject owner)
        {
            if (filling >= MaxDepth)
                return;
            filling++;
            try
            {
                foreach (var f in Fields(target.GetType()))
                {
                    if (f.FieldType.IsValueType || f.GetValue(target) != null)
                        continue;
                    object v = Make(f.FieldType, f.Name, owner);
                    if (v != null)
                        f.SetValue(target, v);
                }
            }
            finally
            {
                filling--;
            }
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (fillable.TryGetValue(type, out fields))
                return fields;
            var list = new List<FieldInfo>();
            foreach (var f in Serialization.Fields(type))
                if (!f.IsDefined(typeof(HideInInspector), true))
                    list.Add(f);
            return fillable[type] = list.ToArray();
        }

        static object Make(Type t, string name, GameObject owner)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                if (!typeof(Object).IsAssignableFrom(e))
                    return Array.CreateInstance(e, 0);
                Array a = Array.CreateInstance(e, ArrayCount);
                for (int i = 0; i < ArrayCount; i++)
                    a.SetValue(MakeObject(e, name + i, owner, false), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                if (typeof(Object).IsAssignableFrom(e))
                    for (int i = 0; i < ArrayCount; i++)
                        list.Add(MakeObject(e, name + i, owner, false));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t))
                return MakeObject(t, name, owner, true);
            if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object o = Activator.CreateInstance(t);
                Fill(o, owner);
                return o;
            }
            return null;
        }

        static Object MakeObject(Type t, string name, GameObject owner, bool single)
        {
            if (t == typeof(GameObject))
                return NewChild(owner, name, true);
            if (t == typeof(Transform))
                return NewChild(owner, name, true).transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (IsGameType(t))
                {
                    if (t.IsAbstract || t.ContainsGenericParameters)
                        return null;
                    if (single)
                    {
                        Component existing = Existing(t, owner);
                        if (existing != null)
                            return existing;
                    }
                    return NewChild(owner, name, false).AddComponent(t);
                }
                if (!IsBlankable(t))
                    return null;
                return NewChild(owner, name, true).AddComponent(t);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
                return t.IsAbstract ? null : ScriptableObject.CreateInstance(t);
            if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }

        // The scene's one instance of a game class (for a prefab: one inside the prefab).
        static Component Existing(Type t, GameObject owner)
        {
            if (owner.isAsset)
            {
                Transform root = owner.transform;
                while (root.parentT != null)
                    root = root.parentT;
                var inPrefab = root.go.GetComponentsInChildren<Component>(true);
                foreach (var c in inPrefab)
                    if (t.IsInstanceOfType(c))
                        return c;
                return null;
            }
            foreach (var mb in Engine.SceneBehaviours(t))
                return mb;
            return null;
        }
    }

    // Which fields Unity would serialize (used for placeholders and for Instantiate's copies).
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (cache.TryGetValue(type, out fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    if (!IsSerializable(f.FieldType, true))
                        continue;
                    list.Add(f);
                }
            }
            return cache[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1)
                return IsSerializable(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0], false);
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericType || t.IsArray || t.IsPointer)
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
