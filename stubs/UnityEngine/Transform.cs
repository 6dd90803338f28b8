// Stand-in for UnityEngine (the engine): Transform, with parent and children, local and world values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Vector3? eulerHint = Vector3.zero;

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scl = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            if (parentValue != null) parentValue.children.Remove(this); else Engine.roots.Remove(go);
            parentValue = p;
            if (p != null) p.children.Add(this); else if (!go.isAsset) Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p != null ? p.lossyScale : Vector3.one;
                localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            if (wasActive != go.activeInHierarchy) Engine.ActiveChanged(go, !wasActive);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform root { get { return parentValue == null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        /// <summary>
        /// Iteration runs over a copy, so reparenting inside a foreach does not disturb it; Unity
        /// walks the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public Transform FindChild(string n) { return Find(n); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                // Destroyed children are skipped here; Unity removes a destroyed object only at
                // the end of the frame, so its Find can still return it until then.
                t = t.children.Find(c => c.go.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; eulerHint = null; } }

        public Vector3 localEulerAngles
        {
            get { return eulerHint.HasValue ? Wrap(eulerHint.Value) : localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); eulerHint = value; }
        }
        static Vector3 Wrap(Vector3 v) { return new Vector3(W(v.x), W(v.y), W(v.z)); }
        static float W(float f) { f %= 360; if (f < 0) f += 360; return f; }

        /// <summary>
        /// Scales multiply per axis whatever the rotations; Unity's lossyScale also reflects skew
        /// from a rotated child under a non-uniform parent scale.
        /// </summary>
        public Vector3 lossyScale { get { return parentValue == null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl); } }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return parentValue == null ? localEulerAngles : rotation.eulerAngles; }
            set { if (parentValue == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPos : parentValue.TransformPoint(localPos); }
            set { localPos = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 v, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.World) position = position + v;
            else position = position + rotation * v;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var e = localEulerAngles;
            bool hinted = eulerHint.HasValue;
            if (relativeTo == Space.Self) localRotation = localRot * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
            if (hinted && relativeTo == Space.Self && eulers.x == 0 && eulers.y == 0) eulerHint = new Vector3(e.x, e.y, e.z + eulers.z);
        }

        internal void CopyFrom(Transform o)
        {
            localPos = o.localPos; localRot = o.localRot; localScl = o.localScl; eulerHint = o.eulerHint;
        }
    }
}
