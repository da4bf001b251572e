// Stand-in for Unity's GameObject: active state (self and in hierarchy), layer, tag, components and messages.
// A placeholder GameObject (missing scene content, see Placeholders.cs) also answers GetComponent of a missing
// engine or plug-in component type by adding a blank one, and Transform.Find of a missing child by making it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;          // a loaded asset (prefab): no messages, not in the scene
        internal bool placeholder;      // stands in for missing scene or prefab content
        internal bool dontDestroyOnLoad;
        readonly Transform trans;

        public GameObject(string name) : this(name, Placeholders.creatingAsset)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            placeholder = asset || Engine.buildingScene || Placeholders.filling > 0;
            trans = new Transform();
            trans.go = this;
            components.Add(trans);
            if (!asset)
                Engine.Register(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return trans; }
        }

        /// <summary>
        /// Any int is kept, whereas Unity accepts only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted, whereas Unity throws for a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = trans; t != null; t = t.parentT)
                    if (!t.go.activeSelfFlag)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value)
                return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now)
                Engine.ActivateTree(this);
            else if (was && !now)
                Engine.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.required != null && GetComponentInternal(rc.required) == null)
                    AddComponent(rc.required);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
                Engine.ComponentAdded(mb);
            return c;
        }

        internal Component GetComponentInternal(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = GetComponentInternal(type);
            if (c == null && placeholder && !destroyed && Placeholders.IsBlankable(type))
                c = AddComponent(type);
            return c;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var c in go.components)
                if (!c.destroyed && c is T t)
                    list.Add(t);
            foreach (var child in go.trans.children)
                Collect(child.go, includeInactive, list);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (destroyed || !activeInHierarchy)
                return;
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Messages.Has(mb.GetType(), methodName))
                {
                    received = true;
                    Messages.Send(mb, methodName, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
