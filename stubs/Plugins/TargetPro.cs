// Stand-in for TargetPRO (Path-o-logical): the least perception the scripts' targeting goes on with. No
// physics runs; instead, each frame an enabled tracker on an active object lists the enabled Targetables on
// active objects whose layer is in its targetLayers mask and whose x lies within `range` of its own x
// (nearest first), and raises OnFindTarget / OnRemoveTarget for those that came in / went out. A Target's
// transform is its Targetable's. range and targetLayers are what the scene or prefab would set: blank (0) a
// tracker finds nothing.
using System.Collections.Generic;
using UnityEngine;

namespace TargetPro
{
    public class Target
    {
        public Transform transform;
        internal Targetable targetable;
    }

    public class TargetList : List<Target>
    {
    }

    public class Targetable : MonoBehaviour
    {
        internal static readonly List<Targetable> all = new List<Targetable>();

        void Awake()
        {
            all.Add(this);
        }

        void OnDestroy()
        {
            all.Remove(this);
        }
    }

    public class TargetTracker : MonoBehaviour
    {
        public delegate void OnTargetDelegate(GameObject go);

        public event OnTargetDelegate OnFindTarget;
        public event OnTargetDelegate OnRemoveTarget;

        public TargetList targets = new TargetList();

        public float range;
        public int targetLayers;

        void Update()
        {
            float x = transform.position.x;
            var found = new List<Targetable>();
            Targetable.all.RemoveAll(t => t == null);
            foreach (Targetable t in Targetable.all)
                if (t.enabled && t.gameObject.activeInHierarchy && (targetLayers & (1 << t.gameObject.layer)) != 0
                    && Mathf.Abs(t.transform.position.x - x) <= range)
                    found.Add(t);
            found.Sort((a, b) => Mathf.Abs(a.transform.position.x - x).CompareTo(Mathf.Abs(b.transform.position.x - x)));
            var gone = targets.FindAll(old => !found.Contains(old.targetable));
            var came = found.FindAll(t => !targets.Exists(old => old.targetable == t));
            targets.Clear();
            foreach (Targetable t in found)
                targets.Add(new Target { transform = t.transform, targetable = t });
            foreach (Target t in gone)
                if (OnRemoveTarget != null)
                    OnRemoveTarget(t.transform.gameObject);
            foreach (Targetable t in came)
                if (OnFindTarget != null)
                    OnFindTarget(t.gameObject);
        }

        void OnDisable()
        {
            targets.Clear();
        }
    }
}
