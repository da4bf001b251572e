// Stand-in for Unity's player loop: the scene's objects, the order of script messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), Invoke, destroys and scene loads.
// Frame order: WWW completions, NextFrame actions, Start, FixedUpdate steps (each followed by the trigger
// messages, Triggers.cs), Update, Invoke, coroutines (yield null / WaitForSeconds / ...), LateUpdate, OnGUI
// (once a frame; scripts keep state there, e.g. the heart bar), WaitForEndOfFrame, destroys, scene loads.
// Destroy and scene loads (also LoadLevel) take effect at the end of the current frame, or of the next frame
// when asked for between frames (so the host boots with Application.LoadLevel(name) and then Frame()).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        // Scene objects and scene behaviours in creation order; destroyed ones are dropped lazily.
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<Type, List<MonoBehaviour>> byType = new Dictionary<Type, List<MonoBehaviour>>();
        static bool dirty;

        // While deferDepth > 0, Awake/OnEnable of new behaviours wait in `deferred`.
        internal static int deferDepth;
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        // Set while the scene hook runs: objects made then are scene content (placeholders).
        internal static bool buildingScene;
        static readonly List<MonoBehaviour> sceneNew = new List<MonoBehaviour>();

        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Action> posted = new List<Action>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<LevelLoad> loads = new List<LevelLoad>();

        internal static bool inFrame;
        internal static int frameCount;
        static double fixedAccumulator;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        class LevelLoad
        {
            public string name;
            public bool additive;
            public AsyncOperation op;
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            List<MonoBehaviour> list;
            if (!byType.TryGetValue(mb.GetType(), out list))
                byType[mb.GetType()] = list = new List<MonoBehaviour>();
            list.Add(mb);
        }

        static void Compact()
        {
            if (!dirty)
                return;
            dirty = false;
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var list in byType.Values)
                list.RemoveAll(b => b.destroyed);
        }

        internal static List<GameObject> LiveObjects()
        {
            Compact();
            return new List<GameObject>(objects);
        }

        // Scene behaviours of type t (or derived), active or not.
        internal static IEnumerable<MonoBehaviour> SceneBehaviours(Type t)
        {
            Compact();
            foreach (var pair in new List<KeyValuePair<Type, List<MonoBehaviour>>>(byType))
                if (t.IsAssignableFrom(pair.Key))
                    foreach (var mb in pair.Value.ToArray())
                        if (!mb.destroyed)
                            yield return mb;
        }

        internal static Object FindObjectOfType(Type type)
        {
            Compact();
            foreach (var go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        return c;
            }
            return null;
        }

        // ---- activation ----

        internal static void ComponentAdded(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (go.isAsset)
            {
                Placeholders.Fill(mb);
                return;
            }
            Register(mb);
            deferDepth++;
            try
            {
                if (buildingScene)
                    sceneNew.Add(mb);
                else
                    Placeholders.Fill(mb);
                deferred.Add(mb);
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
                FlushDeferred();
        }

        internal static void FlushDeferred()
        {
            while (deferred.Count > 0)
            {
                var list = deferred.ToArray();
                deferred.Clear();
                foreach (var mb in list)
                    if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                        Activate(mb);
            }
        }

        // Awake (once) and OnEnable for a behaviour whose object is active in the hierarchy.
        internal static void Activate(MonoBehaviour mb)
        {
            if (deferDepth > 0)
            {
                deferred.Add(mb);
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake", null);
                if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                    return;
            }
            if (mb.enabledFlag && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Messages.Send(mb, "OnEnable", null);
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Messages.Send(mb, "OnDisable", null);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.isAsset)
                return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Activate(mb);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                    ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            if (go.isAsset)
                return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Deactivate(mb);
                    Coroutines.StopAll(mb);
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    DeactivateTree(child.gameObject);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            // There is no asset check here. A prefab passed in is destroyed at the end of the
            // frame, whereas Unity refuses to destroy assets and logs an error.
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                Transform t = go.transform;
                if (t.parentT != null)
                    t.parentT.children.Remove(t);
                t.parentT = null;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                    DestroyBehaviour(mb);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
            dirty = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                    DestroyBehaviour(mb);
            foreach (var child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            foreach (var c in go.components)
                c.destroyed = true;
            go.destroyed = true;
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed)
                return;
            Deactivate(mb);
            Coroutines.StopAll(mb);
            invokes.RemoveAll(i => i.owner == (object)mb);
            if (mb.awoken && !mb.gameObject.isAsset)
                Messages.Send(mb, "OnDestroy", null);
            mb.destroyed = true;
        }

        // ---- invoke ----

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.timeD + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            loads.Add(new LevelLoad { name = name, additive = additive, op = op });
            return op;
        }

        static void LoadLevel(string name, bool additive)
        {
            if (!additive)
            {
                Compact();
                var old = objects.FindAll(go => !go.destroyed && go.transform.parentT == null && !go.dontDestroyOnLoad);
                // As Unity does, every object of the old scene is disabled before any is destroyed.
                foreach (var go in old)
                    DeactivateTree(go);
                foreach (var go in old)
                    DestroyNow(go);
                destroyQueue.Clear();
                Camera.ResetMain();
            }
            Application.loadedLevelName = name;

            deferDepth++;
            var created = new List<MonoBehaviour>();
            try
            {
                buildingScene = true;
                sceneNew.Clear();
                try
                {
                    if (StandIn.SceneBuilder != null)
                        StandIn.SceneBuilder(name);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    buildingScene = false;
                }
                created.AddRange(sceneNew);
                sceneNew.Clear();
                foreach (var mb in created)
                    if (!mb.destroyed)
                        Placeholders.Fill(mb);
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
                FlushDeferred();
        }

        // ---- the frame ----

        internal static void Frame()
        {
            if (inFrame)
                throw new InvalidOperationException("StandIn.Frame() called inside a frame.");
            inFrame = true;
            try
            {
                frameCount++;
                Time.Advance(StandIn.FrameTime);
                Input.BeginFrame();

                WWW.DeliverAll();
                var actions = posted.ToArray();
                posted.Clear();
                foreach (var a in actions)
                    Safe(a);

                Compact();
                foreach (var mb in behaviours.ToArray())
                {
                    if (!mb.destroyed && mb.awoken && !mb.started && mb.onEnableCalled)
                    {
                        mb.started = true;
                        object r = Messages.Send(mb, "Start", null);
                        if (r is IEnumerator e && !mb.destroyed)
                            mb.StartCoroutine(e);
                    }
                }

                fixedAccumulator += StandIn.FrameTime * (double)Time.timeScale;
                double step = Time.fixedDeltaTime;
                // Steps run until the accumulator is drained, with no cap per frame, so a long
                // frame or a large time scale runs every step owed. Unity limits this catch-up by
                // Time.maximumDeltaTime.
                while (step > 0 && fixedAccumulator >= step - 1e-9)
                {
                    fixedAccumulator -= step;
                    Time.inFixedStep = true;
                    try
                    {
                        Each("FixedUpdate");
                        Triggers.Step();
                    }
                    finally
                    {
                        Time.inFixedStep = false;
                    }
                }

                Each("Update");
                RunInvokes();
                Coroutines.Run(false);
                Each("LateUpdate");
                // OnGUI is sent once a frame with no event. Unity sends it once per GUI event, so
                // at least a layout call and a repaint call each frame.
                Each("OnGUI");
                Coroutines.Run(true);

                while (destroyQueue.Count > 0)
                {
                    var list = destroyQueue.ToArray();
                    destroyQueue.Clear();
                    foreach (var o in list)
                        DestroyNow(o);
                }

                while (loads.Count > 0)
                {
                    var l = loads[0];
                    loads.RemoveAt(0);
                    LoadLevel(l.name, l.additive);
                    l.op.Complete();
                }
                Compact();
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
        }

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.onEnableCalled)
                    Messages.Send(mb, message, null);
        }

        static void RunInvokes()
        {
            double now = Time.timeD;
            foreach (var i in invokes.ToArray())
            {
                if (i.at > now + 1e-6 || !invokes.Contains(i))
                    continue;
                invokes.Remove(i);
                if (!i.owner.destroyed)
                    Messages.Send(i.owner, i.method, null);
            }
        }

        internal static void Broadcast(string message, object arg)
        {
            Compact();
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
                    Messages.Send(mb, message, arg);
        }

        internal static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Reset()
        {
            foreach (var go in objects)
            {
                foreach (var c in go.components)
                    c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            byType.Clear();
            deferred.Clear();
            sceneNew.Clear();
            deferDepth = 0;
            buildingScene = false;
            destroyQueue.Clear();
            posted.Clear();
            invokes.Clear();
            loads.Clear();
            Coroutines.Reset();
            Triggers.Reset();
            WWW.Reset();
            Camera.ResetMain();
            frameCount = 0;
            fixedAccumulator = 0;
            dirty = false;
        }
    }
}
