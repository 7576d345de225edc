// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentRaw; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;

                while ((object)t.parentRaw != null)
                {
                    t = t.parentRaw;
                }

                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here; Unity throws
        /// its own out-of-bounds exception.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        // World point of a point given in this transform's space (the chain of local TRS).
        Vector3 ToWorld(Vector3 p)
        {
            for (Transform t = this; (object)t != null; t = t.parentRaw)
            {
                p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
            }

            return p;
        }

        Vector3 FromWorld(Vector3 p)
        {
            if ((object)parentRaw != null)
            {
                p = parentRaw.FromWorld(p);
            }

            Vector3 q = Quaternion.Inverse(localRotation) * (p - localPosition);
            Vector3 s = localScale;
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }

        public Vector3 position
        {
            get { return (object)parentRaw == null ? localPosition : parentRaw.ToWorld(localPosition); }
            set { localPosition = (object)parentRaw == null ? value : parentRaw.FromWorld(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentRaw == null ? localRotation : parentRaw.rotation * localRotation; }
            set { localRotation = (object)parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
        }

        /// <summary>
        /// World scale here is the product of local scales, axis by axis, up the chain, with
        /// rotations ignored; Unity's lossyScale also reflects rotated parents.
        /// </summary>
        internal Vector3 lossyScale => (object)parentRaw == null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale);

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, parentRaw))
            {
                return;
            }

            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            bool was = Engine.Live(go);
            parentRaw?.children.Remove(this);
            parentRaw = parent;
            parent?.children.Add(this);

            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : s.x / ps.x, ps.y == 0 ? 0 : s.y / ps.y, ps.z == 0 ? 0 : s.z / ps.z);
            }

            Engine.LiveChanged(go, was);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        // Along this transform's own axes.
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }
    }
}
