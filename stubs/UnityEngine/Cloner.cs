// Stand-in for Unity's Instantiate: a deep copy of a GameObject (or a component's GameObject) with its children
// and components. Scripts get a new instance whose serialized fields are copied from the original; references
// to objects inside the copied hierarchy are remapped to their copies (as Unity does). The copy is a scene
// object: Awake/OnEnable run at once for its active scripts, Start before their first Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPose, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is MonoBehaviour from)
                    CopyFields(from, pair.Value, map);
            root.name = source.name + "(Clone)";

            Transform rt = root.transform;
            Vector3 worldPos = source.transform.position;
            Quaternion worldRot = source.transform.rotation;
            if (parent != null)
            {
                rt.parentT = parent;
                parent.children.Add(rt);
            }
            if (worldPose)
            {
                rt.position = pos;
                rt.rotation = rot;
            }
            else if (parent == null)
            {
                rt.localPosition = worldPos;
                rt.localRotation = worldRot;
            }

            // The copies become scene objects now; scripts are told in hierarchy order.
            var scripts = new List<MonoBehaviour>();
            foreach (var pair in map)
                if (pair.Value is MonoBehaviour mb)
                    scripts.Add(mb);
            foreach (var mb in scripts)
                Engine.Register(mb);
            if (root.activeInHierarchy)
                Engine.ActivateTree(root);

            if (original is Component oc)
                return map[oc];
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.placeholder = src.placeholder;
            go.activeSelfFlag = src.activeSelfFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy;
                if (c is MonoBehaviour mb)
                {
                    var nmb = (MonoBehaviour)Activator.CreateInstance(c.GetType(), true);
                    nmb.enabledFlag = mb.enabledFlag;
                    copy = nmb;
                }
                else
                {
                    copy = (Component)c.ShallowCopy();
                    if (copy is Collider col)
                        Triggers.Register(col);
                }
                copy.go = go;
                copy.destroyed = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                if (child.destroyed)
                    continue;
                GameObject cc = CopyTree(child.go, map);
                cc.transform.parentT = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialization.Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
                return v;
            if (v is Object o)
            {
                Object r;
                return map.TryGetValue(o, out r) ? r : o;
            }
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list)
                    copy.Add(CopyValue(e, map, depth));
                return copy;
            }
            if (v.GetType().IsValueType || depth > 8)
                return v;
            object inst = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(v.GetType(), true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            foreach (var f in Serialization.Fields(v.GetType()))
                f.SetValue(inst, CopyValue(f.GetValue(v), map, depth + 1));
            return inst;
        }
    }
}
