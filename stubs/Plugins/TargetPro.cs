// Stand-in for TargetPRO (Path-o-logical): state only. No physics perception runs, so a tracker's
// target list stays as it is (empty) and OnFindTarget / OnRemoveTarget are never raised.
using System.Collections.Generic;
using UnityEngine;

namespace TargetPro
{
    public class Target
    {
        public Transform transform;
    }

    public class TargetList : List<Target>
    {
    }

    public class Targetable : MonoBehaviour
    {
    }

    public class TargetTracker : MonoBehaviour
    {
        public delegate void OnTargetDelegate(GameObject go);

        public event OnTargetDelegate OnFindTarget;
        public event OnTargetDelegate OnRemoveTarget;

        public TargetList targets = new TargetList();
    }
}
