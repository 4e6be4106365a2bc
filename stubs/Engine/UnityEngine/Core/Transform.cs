// Stand-in for UnityEngine's Transform and RectTransform (engine not available here): hierarchy, local/world
// position, rotation, scale; RectTransform anchors, pivot, size and rect.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        Vector3 _localPosition = new Vector3(0, 0, 0);
        Vector3 _localScale = new Vector3(1, 1, 1);
        internal Q localQ = Q.Identity;

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent) return;
            for (var t = newParent; t != null; t = t._parent)
                if (t == this) throw new InvalidOperationException("A transform cannot be parented under itself");
            Vector3 wp = position, ls = lossyScale;
            Q wr = worldQ;
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(newParent);
            if (worldPositionStays)
            {
                worldQ = wr;
                position = wp;
                var ps = _parent != null ? _parent.lossyScale : new Vector3(1, 1, 1);
                _localScale = new Vector3(Div(ls.x, ps.x), Div(ls.y, ps.y), Div(ls.z, ps.z));
            }
            Engine.ParentChanged(gameObject, was);
        }

        // Moves this transform in the hierarchy without lifecycle calls (also keeps scene roots in step).
        internal void SetParentRaw(Transform newParent)
        {
            var scene = root.gameObject.sceneData;
            if (_parent != null) _parent.children.Remove(this);
            else SceneManagement.SceneManager.RemoveRoot(gameObject);
            _parent = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (!gameObject.isAsset) SceneManagement.SceneManager.AddRoot(gameObject, scene);
        }

        // Takes a destroyed object out of the hierarchy.
        internal void Detach()
        {
            if (_parent != null) _parent.children.Remove(this);
            else SceneManagement.SceneManager.RemoveRoot(gameObject);
            _parent = null;
        }

        // ---- siblings ----
        List<Transform> Siblings => _parent != null ? _parent.children : SceneManagement.SceneManager.RootTransforms(gameObject);

        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;

        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            if (list == null || list.Count == 0) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // ---- local values ----
        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Quaternion localRotation { get => localQ.ToQuaternion(); set => localQ = Q.From(value); }
        public Vector3 localEulerAngles { get => localQ.ToEuler(); set => localQ = Q.FromEuler(value); }

        // ---- world values ----
        internal Q worldQ
        {
            get => _parent != null ? _parent.worldQ * localQ : localQ;
            set => localQ = _parent != null ? _parent.worldQ.Inverse() * value : value;
        }

        public Vector3 eulerAngles { get => worldQ.ToEuler(); set => worldQ = Q.FromEuler(value); }

        /// <summary>
        /// This multiplies local scales axis by axis up the parents and ignores rotation. Unity
        /// derives lossyScale from the world matrix, so the two differ under a rotated parent with
        /// uneven scale, and so does the scale SetParent keeps when worldPositionStays is true.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                var s = _localScale;
                for (var p = _parent; p != null; p = p._parent) s = new Vector3(s.x * p._localScale.x, s.y * p._localScale.y, s.z * p._localScale.z);
                return s;
            }
        }

        public Vector3 position
        {
            get => _parent != null ? _parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var scaled = new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
            var r = localQ.Rotate(scaled);
            var local = new Vector3(r.x + localPosition.x, r.y + localPosition.y, r.z + localPosition.z);
            return _parent != null ? _parent.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var lp = localPosition;
            var r = localQ.Inverse().Rotate(new Vector3(p.x - lp.x, p.y - lp.y, p.z - lp.z));
            return new Vector3(Div(r.x, _localScale.x), Div(r.y, _localScale.y), Div(r.z, _localScale.z));
        }

        public void Rotate(Vector3 axis, float angle) => localQ = localQ * Q.AxisAngle(axis, angle);

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        internal virtual void CopyFrom(Transform o)
        {
            _localPosition = o.localPosition;
            _localScale = o._localScale;
            localQ = o.localQ;
        }

        // Rotation maths kept here so only the plain fields of the value types are needed.
        internal struct Q
        {
            public double x, y, z, w;
            public static readonly Q Identity = new Q { w = 1 };

            public static Q From(Quaternion q) => new Q { x = q.x, y = q.y, z = q.z, w = q.w };
            public Quaternion ToQuaternion() => new Quaternion((float)x, (float)y, (float)z, (float)w);

            public static Q operator *(Q a, Q b) => new Q
            {
                w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
                x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                y = a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                z = a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            };

            public Q Inverse()
            {
                double n = x * x + y * y + z * z + w * w;
                if (n == 0) return Identity;
                return new Q { x = -x / n, y = -y / n, z = -z / n, w = w / n };
            }

            public static Q AxisAngle(Vector3 axis, float degrees)
            {
                double len = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
                if (len == 0) return Identity;
                double h = degrees * Math.PI / 360, s = Math.Sin(h) / len;
                return new Q { x = axis.x * s, y = axis.y * s, z = axis.z * s, w = Math.Cos(h) };
            }

            // Z first, then X, then Y.
            public static Q FromEuler(Vector3 e)
                => AxisAngle(new Vector3(0, 1, 0), e.y) * AxisAngle(new Vector3(1, 0, 0), e.x) * AxisAngle(new Vector3(0, 0, 1), e.z);

            public Vector3 Rotate(Vector3 v)
            {
                // v' = v + 2w(q x v) + 2 q x (q x v)
                double tx = 2 * (y * v.z - z * v.y), ty = 2 * (z * v.x - x * v.z), tz = 2 * (x * v.y - y * v.x);
                return new Vector3((float)(v.x + w * tx + (y * tz - z * ty)),
                                   (float)(v.y + w * ty + (z * tx - x * tz)),
                                   (float)(v.z + w * tz + (x * ty - y * tx)));
            }

            public Vector3 ToEuler()
            {
                double n = Math.Sqrt(x * x + y * y + z * z + w * w);
                if (n == 0) return new Vector3(0, 0, 0);
                double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                double r02 = 2 * (qx * qz + qw * qy), r22 = 1 - 2 * (qx * qx + qy * qy);
                double r10 = 2 * (qx * qy + qw * qz), r11 = 1 - 2 * (qx * qx + qz * qz);
                double r12 = 2 * (qy * qz - qw * qx), r00 = 1 - 2 * (qy * qy + qz * qz), r20 = 2 * (qx * qz - qw * qy);
                double sx = Math.Max(-1, Math.Min(1, -r12));
                double ex = Math.Asin(sx), ey, ez;
                if (Math.Abs(sx) < 0.9999999) { ey = Math.Atan2(r02, r22); ez = Math.Atan2(r10, r11); }
                else { ey = Math.Atan2(-r20, r00); ez = 0; }
                return new Vector3(Deg(ex), Deg(ey), Deg(ez));
            }

            static float Deg(double rad)
            {
                double d = rad * 180 / Math.PI % 360;
                if (d < 0) d += 360;
                if (d >= 359.9999) d = 0;
                return (float)d;
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _sizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get => _anchorMin; set { var a = anchoredPosition; _anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => _anchorMax; set { var a = anchoredPosition; _anchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get => _pivot; set => _pivot = value; }
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }

        // The point of the parent's rect (in the parent's local space) the anchors refer to.
        Vector2 AnchorReference
        {
            get
            {
                if (!(parent is RectTransform p)) return new Vector2(0, 0);
                var pr = p.rect;
                return new Vector2(pr.x + pr.width * Lerp(_anchorMin.x, _anchorMax.x, _pivot.x),
                                   pr.y + pr.height * Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; var lp = localPosition; return new Vector2(lp.x - r.x, lp.y - r.y); }
            set { var r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        Vector2 Size
        {
            get
            {
                var ps = parent is RectTransform p ? p.Size : new Vector2(0, 0);
                return new Vector2(ps.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x, ps.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
            }
        }

        public Rect rect { get { var s = Size; return new Rect(-_pivot.x * s.x, -_pivot.y * s.y, s.x, s.y); } }

        public Vector2 offsetMin
        {
            get { var a = anchoredPosition; return new Vector2(a.x - _sizeDelta.x * _pivot.x, a.y - _sizeDelta.y * _pivot.y); }
            set
            {
                var o = offsetMin; float dx = value.x - o.x, dy = value.y - o.y;
                var a = anchoredPosition;
                _sizeDelta = new Vector2(_sizeDelta.x - dx, _sizeDelta.y - dy);
                anchoredPosition = new Vector2(a.x + dx * (1 - _pivot.x), a.y + dy * (1 - _pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { var a = anchoredPosition; return new Vector2(a.x + _sizeDelta.x * (1 - _pivot.x), a.y + _sizeDelta.y * (1 - _pivot.y)); }
            set
            {
                var o = offsetMax; float dx = value.x - o.x, dy = value.y - o.y;
                var a = anchoredPosition;
                _sizeDelta = new Vector2(_sizeDelta.x + dx, _sizeDelta.y + dy);
                anchoredPosition = new Vector2(a.x + dx * _pivot.x, a.y + dy * _pivot.y);
            }
        }

        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r) { _anchorMin = r._anchorMin; _anchorMax = r._anchorMax; _pivot = r._pivot; _sizeDelta = r._sizeDelta; }
        }
    }
}
