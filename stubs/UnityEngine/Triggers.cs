// Stand-in for Unity's trigger messages, the least physics the scripts go on with (two colliders meeting):
// after each fixed step, every enabled Collider with a size (Collider.size, x by y, what the scene or prefab
// would set: a blank collider has none and touches nothing) on an active object whose scripts take
// OnTriggerEnter / OnTriggerStay / OnTriggerExit is tested against every other sized, enabled collider on an
// active object (colliders are listed as they are made or cloned). Boxes centred on their objects' positions that overlap in x and y give
// OnTriggerEnter(other) on the step they meet, OnTriggerStay(other) on each later step and OnTriggerExit(other)
// when they part, unless their layers were set apart with Physics.IgnoreLayerCollision (the project's layer
// matrix; it outlives StandIn.Reset). No rigidbody is needed; z is ignored (it only orders drawing).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            Triggers.ignored[layer1, layer2] = Triggers.ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return Triggers.ignored[layer1, layer2];
        }
    }

    internal static class Triggers
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly bool[,] ignored = new bool[32, 32];

        internal static void Register(Collider collider)
        {
            colliders.Add(collider);
        }

        static bool Handles(GameObject go)
        {
            foreach (var c in go.components)
                if (c is MonoBehaviour mb && !mb.destroyed && (Messages.Has(mb.GetType(), "OnTriggerEnter")
                    || Messages.Has(mb.GetType(), "OnTriggerStay") || Messages.Has(mb.GetType(), "OnTriggerExit")))
                    return true;
            return false;
        }

        static void Send(GameObject go, string message, Collider other)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && go.activeInHierarchy)
                    Messages.Call(mb, message, other);
        }

        internal static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            var sized = new List<Collider>();
            var handlers = new List<Collider>();
            foreach (Collider col in colliders)
            {
                GameObject go = col.go;
                if (go == null || go.isAsset || !col.enabled || (col.size.x <= 0f && col.size.y <= 0f) || !go.activeInHierarchy)
                    continue;
                sized.Add(col);
                if (Handles(go))
                    handlers.Add(col);
            }
            if (handlers.Count == 0 && touching.Count == 0)
                return;
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in handlers)
                foreach (Collider b in sized)
                {
                    if (a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer] || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    if (a.enabled && b.enabled && a.gameObject.activeInHierarchy)
                        Send(a.gameObject, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", b);
                }
            foreach (var pair in touching)
                if (!now.Contains(pair) && !pair.Item1.destroyed && pair.Item1.gameObject.activeInHierarchy)
                    Send(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
            touching = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return Mathf.Abs(pa.x - pb.x) * 2f <= a.size.x + b.size.x && Mathf.Abs(pa.y - pb.y) * 2f <= a.size.y + b.size.y;
        }

        internal static void Reset()
        {
            touching.Clear();
            colliders.Clear();
        }
    }
}
