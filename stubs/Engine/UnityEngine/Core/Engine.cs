// Stand-in for the engine's player loop (engine not available here): the host calls RunFrame; lifecycle messages are
// found by reflection; coroutines, Invoke and delayed Destroy run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // ---- host API ----
        public static event Action FrameUpdate;
        public static Action<GameObject> SceneRootCreated;
        public static readonly Dictionary<string, Type> SceneRoots = new Dictionary<string, Type>();
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// Each frame sends only Start, Update and LateUpdate; Unity's player loop also runs
        /// FixedUpdate, physics and rendering, none of which happen here.
        /// </summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SceneManager.ProcessPending();
            RunStarts();
            // Update, and LateUpdate below, go out in Awake order; in Unity the order across
            // scripts follows the script execution order settings and is otherwise not guaranteed.
            foreach (var b in Behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "Update");
            RunInvokes();
            ResumeCoroutines(false);
            if (FrameUpdate != null)
                foreach (Action handler in FrameUpdate.GetInvocationList())
                    Guard(handler, null);
            foreach (var b in Behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "LateUpdate");
            // Coroutines waiting on WaitForEndOfFrame resume right after LateUpdate here, since
            // this loop renders nothing; Unity resumes them after the frame has been rendered.
            ResumeCoroutines(true);
            RunDestroys();
            Behaviours.RemoveAll(b => b.destroyed);
            Object.Purge();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done() || QuitRequested) break;
                RunFrame(deltaTime);
            }
            return done();
        }

        public static void Reset()
        {
            foreach (var o in Object.Snapshot())
                if (o is GameObject go && !go.destroyed && go.transform.parent == null) DestroyNow(go);
            foreach (var o in Object.Snapshot()) o.destroyed = true;
            Object.Purge();
            Behaviours.Clear();
            PendingStart.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            PendingDestroy.Clear();
            SceneManager.ResetAll();
            AssetBundle.ResetAll();
            FrameUpdate = null;
            SceneRootCreated = null;
            Application.ResetEvents();
            Time.ResetAll();
            PlayerPrefs.ClearCache();
            Debug.unityLogger.logEnabled = true;
            QuitRequested = false;
            BuildingAsset = Cloning = false;
        }

        // ---- internal state ----
        internal static bool BuildingAsset, Cloning;
        static readonly List<Behaviour> Behaviours = new List<Behaviour>();   // awoken, in Awake order
        static readonly List<Behaviour> PendingStart = new List<Behaviour>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float time)> Invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> PendingDestroy = new List<(Object, float)>();

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> MessageCache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            var key = (type, name, args.Length);
            lock (MessageCache)
            {
                if (MessageCache.TryGetValue(key, out var m)) return m;
                for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                MessageCache[key] = m;
                return m;
            }
        }

        static readonly Type[] NoArgs = Type.EmptyTypes, BoolArg = { typeof(bool) };

        // Calls a lifecycle message if the behaviour declares it; an exception is logged and ends only this call.
        internal static object Send(Behaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message, args.Length == 0 ? NoArgs : BoolArg);
            if (m == null) return null;
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e, b); return null; }
        }

        static void Guard(Action action, Object context)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e, context); }
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (var b in Behaviours.ToArray())
                if (b.isActiveAndEnabled && !b.destroyed) Send(b, message, args);
        }

        static bool Live(GameObject go) => go != null && !go.isAsset && !Cloning;

        // ---- activation ----
        internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
        {
            if (!Live(go)) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go); else Deactivate(go);
        }

        internal static void Activate(GameObject root)
        {
            foreach (var go in root.Descendants(false).ToList())
                foreach (var c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy) break;
                    if (c is Behaviour b && !b.destroyed) AwakeAndEnable(b);
                }
        }

        static void AwakeAndEnable(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Behaviours.Add(b);
                Send(b, "Awake");
            }
            if (b.destroyed || !b.gameObject.activeInHierarchy || !b.enabled || b.live) return;
            b.live = true;
            Send(b, "OnEnable");
            if (!b.started && !PendingStart.Contains(b)) PendingStart.Add(b);
        }

        static void Deactivate(GameObject root)
        {
            foreach (var go in root.Descendants(true).ToList())
                foreach (var c in go.components.ToArray())
                    if (c is Behaviour b && b.live)
                    {
                        b.live = false;
                        Send(b, "OnDisable");
                    }
            StopDeadCoroutines();
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!Live(b.gameObject) || !b.gameObject.activeInHierarchy || !b.awoken) return;
            if (b.enabled && !b.live) AwakeAndEnable(b);
            else if (!b.enabled && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && Live(c.gameObject) && c.gameObject.activeInHierarchy) AwakeAndEnable(b);
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (!Live(go)) return;
            HierarchyActivityChanged(go, wasActive);
            foreach (var g in go.Descendants(false).ToList())
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.live) Send(b, "OnTransformParentChanged");
        }

        static void RunStarts()
        {
            for (int round = 0; PendingStart.Count > 0 && round < 100; round++)
            {
                var batch = PendingStart.ToArray();
                PendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
                }
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!PendingDestroy.Any(p => ReferenceEquals(p.obj, obj))) PendingDestroy.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = PendingDestroy.Where(p => p.time <= Time.time).ToList();
                if (due.Count == 0) return;
                PendingDestroy.RemoveAll(p => p.time <= Time.time);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed; destroy its GameObject instead: " + t.name);
                    break;
                case Component c:
                    if (c is Behaviour b) Retire(b);
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    StopDeadCoroutines();
                    break;
                case AssetBundle bundle:
                    bundle.Unload(false);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Retire(Behaviour b)
        {
            if (b.live) { b.live = false; Send(b, "OnDisable"); }
            if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.Descendants(true).ToList();
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.live) { b.live = false; Send(b, "OnDisable"); }
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            if (go.destroyed) return;
            go.transform.Detach();
            foreach (var g in all)
            {
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            PendingStart.RemoveAll(b => b.destroyed);
            StopDeadCoroutines();
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || owner.gameObject == null || owner.gameObject.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.endOfFrame = false;
            co.readyTime = float.NegativeInfinity;
            co.waitCoroutine = null;
            co.waitOperation = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        co.readyTime = Time.time + w.seconds;
                        co.readyFrame = Time.frameCount + 1;
                        return;
                    case WaitForEndOfFrame _:
                        co.endOfFrame = true;
                        co.readyFrame = Time.frameCount;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        co.waitCoroutine = other;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.waitOperation = op;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    // A yield instruction not matched above just resumes next frame, so a
                    // fixed-update wait is not imitated; this loop has no fixed-update step for it
                    // to wait for.
                    default:   // null, other yield instructions and plain values wait one frame
                        co.readyFrame = Time.frameCount + 1;
                        return;
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame || co.readyFrame > Time.frameCount || Time.time < co.readyTime) continue;
                if (co.waitCoroutine != null && !co.waitCoroutine.done) continue;
                if (co.waitOperation != null && !co.waitOperation.isDone) continue;
                Step(co);
            }
            Coroutines.RemoveAll(c => c.done);
        }

        static void StopDeadCoroutines()
        {
            foreach (var co in Coroutines)
                if (co.owner.destroyed || co.owner.gameObject == null || co.owner.gameObject.destroyed || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
            Invokes.RemoveAll(i => i.target.destroyed);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner) routine.done = true;
        }

        // ---- Invoke ----
        internal static void Invoke(MonoBehaviour target, string method, float delay) => Invokes.Add((target, method, Time.time + delay));

        static void RunInvokes()
        {
            var due = Invokes.Where(i => i.time <= Time.time).ToList();
            Invokes.RemoveAll(i => i.time <= Time.time);
            foreach (var (target, method, _) in due)
            {
                if (target.destroyed) continue;
                var m = FindMethod(target.GetType(), method, NoArgs);
                if (m == null) { Debug.LogError($"Trying to Invoke method: {target.GetType().Name}.{method} couldn't be called."); continue; }
                Guard(() => m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null), target);
            }
        }
    }
}
