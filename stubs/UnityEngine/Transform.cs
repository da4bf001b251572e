// Stand-in for Unity's Transform: parent and children, Find by name or "a/b" path, local and world position,
// rotation and scale, Translate and Rotate. On a placeholder GameObject, Find of a missing child makes a blank
// placeholder child of that name (the real scene object would have had it).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        /// <summary>
        /// Unity makes localRotation and lossyScale public; here both are internal, so the game's
        /// scripts can reach only rotation, localRotation being out of their reach.
        /// </summary>
        internal Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? q : parentT.TransformPoint(q);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
            q = Quaternion.Inverse(localRot) * (q - localPos);
            return new Vector3(Div(q.x, localScl.x), Div(q.y, localScl.y), Div(q.z, localScl.z));
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentT)
                return;
            for (Transform t = newParent; t != null; t = t.parentT)
                if (t == this)
                    return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scl = lossyScale;
            bool was = go.activeInHierarchy;
            if (parentT != null)
                parentT.children.Remove(this);
            parentT = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                if (newParent != null)
                {
                    Vector3 ps = newParent.lossyScale;
                    localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
                }
                else
                    localScl = scl;
            }
            bool now = go.activeInHierarchy;
            if (!was && now)
                Engine.ActivateTree(go);
            else if (was && !now)
                Engine.DeactivateTree(go);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
                throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children)
                    if (!c.destroyed && c.go.name == part)
                    {
                        next = c;
                        break;
                    }
                if (next == null)
                {
                    if (!t.go.placeholder || t.destroyed)
                        return null;
                    // Where a path part is missing, Unity's Find returns null; here a parent whose
                    // GameObject is a placeholder gets a new child of that name from
                    // Placeholders.NewChild instead, and only a non-placeholder or destroyed
                    // parent gives null.
                    next = Placeholders.NewChild(t.go, part, true).transform;
                }
                t = next;
            }
            return t;
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
