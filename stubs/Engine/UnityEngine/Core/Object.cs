// Stand-in for UnityEngine's Object (engine not available here): identity, name, "destroyed == null", Instantiate, Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        static readonly List<Object> All = new List<Object>();

        int _id;
        string _name = "";
        internal bool destroyed;

        public Object() { Register(); }

        // Also used for copies made without running a constructor.
        internal void Register()
        {
            lock (All)
            {
                _id = ++_nextId;
                destroyed = false;
                All.Add(this);
            }
        }

        public virtual string name { get => _name; set => _name = value ?? ""; }

        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override int GetHashCode() => _id;

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, parent == null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => (T)Cloner.Clone(original, parent, instantiateInWorldSpace, parent == null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, parent == null);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored here, so an asset (isAsset) goes straight to
        /// Engine.DestroyNow like any other object. Unity refuses to destroy an asset with
        /// DestroyImmediate unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!obj) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go || go.isAsset) return;
            go = go.transform.root.gameObject;
            SceneManagement.SceneManager.MoveToDontDestroy(go);
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindLive(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> FindLive(Type type)
        {
            foreach (var o in Snapshot())
            {
                if (o.destroyed || !type.IsInstanceOfType(o)) continue;
                GameObject go = o as GameObject ?? (o as Component)?.gameObject;
                if (go != null ? (!go.isAsset && go.activeInHierarchy) : !o.isAsset) yield return o;
            }
        }

        // Loaded from a bundle (prefab parts and data assets): never gets lifecycle calls.
        internal bool isAsset;

        internal static void Purge() { lock (All) All.RemoveAll(o => o.destroyed); }

        internal static Object[] Snapshot() { lock (All) return All.ToArray(); }
    }
}
