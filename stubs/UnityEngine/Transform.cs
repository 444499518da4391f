// Stand-in for Unity's Transform and RectTransform: local position, Euler angles (applied Z, then X, then Y,
// as Unity does) and scale, composed through the parents into world positions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        /// <summary>
        /// A plain field, so angles outside 0..360 stay as written, whereas Unity's
        /// localEulerAngles reads them back normalized to 0..360.
        /// </summary>
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        /// <summary>
        /// Local position, rotation and scale are kept as they are, so the world position moves,
        /// whereas Unity's SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = newParent;
            if (newParent != null)
            {
                newParent.m_children.Add(this);
            }
        }

        /// <summary>
        /// A child path "a/b", inactive children included.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.m_children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            Vector3 local = localPosition + Rotate(scaled, localEulerAngles, 1f);
            return m_parent == null ? local : m_parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = (m_parent == null ? point : m_parent.InverseTransformPoint(point)) - localPosition;
            local = Rotate(local, localEulerAngles, -1f);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        // sign 1: rotate by the angles (Z, X, Y); sign -1: undo it (Y, X, Z).
        private static Vector3 Rotate(Vector3 v, Vector3 euler, float sign)
        {
            if (sign > 0)
            {
                return RotateY(RotateX(RotateZ(v, euler.z), euler.x), euler.y);
            }
            return RotateZ(RotateX(RotateY(v, -euler.y), -euler.x), -euler.z);
        }

        private static Vector3 RotateX(Vector3 v, float degrees)
        {
            double a = degrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
            return new Vector3(v.x, (float)(v.y * c - v.z * s), (float)(v.y * s + v.z * c));
        }

        private static Vector3 RotateY(Vector3 v, float degrees)
        {
            double a = degrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
            return new Vector3((float)(v.x * c + v.z * s), v.y, (float)(v.z * c - v.x * s));
        }

        private static Vector3 RotateZ(Vector3 v, float degrees)
        {
            double a = degrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
    }

    public class RectTransform : Transform
    {
    }
}
