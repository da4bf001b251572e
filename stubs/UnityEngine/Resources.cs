// Stand-in for Unity's Resources: Load(path) gives
//   a TextAsset when a file StandIn.ResourcesPath/<path> exists with no extension or .txt, .bytes, .json, .xml;
//   else, when the last path part names a MonoBehaviour class of a loaded assembly, a prefab GameObject holding
//   that class (its fields filled with placeholders, see Placeholders.cs);
//   else a blank placeholder prefab GameObject named after the last part.
// Loaded assets are not scene objects (no messages, not found by FindObjectOfType); Instantiate makes scene
// copies. The same path gives the same asset. Unloading does nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly string[] extensions = { "", ".txt", ".bytes", ".json", ".xml" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset) && asset != null)
                return asset;
            asset = LoadNew(path);
            loaded[path] = asset;
            return asset;
        }

        static Object LoadNew(string path)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            foreach (string ext in extensions)
            {
                string file = Path.Combine(StandIn.ResourcesPath, path + ext);
                if (File.Exists(file))
                    return new TextAsset(last, File.ReadAllBytes(file));
            }

            Type script = FindScript(last);
            bool was = Placeholders.creatingAsset;
            Placeholders.creatingAsset = true;
            try
            {
                var prefab = new GameObject(last);
                if (script != null)
                    prefab.AddComponent(script);
                return prefab;
            }
            finally
            {
                Placeholders.creatingAsset = was;
            }
        }

        static Type FindScript(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (var t in types)
                    if (t != null && t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                        return t;
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void Reset()
        {
            loaded.Clear();
        }
    }
}
