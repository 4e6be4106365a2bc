// Stand-in for UnityEngine.SceneManagement (engine not available here): a scene is one root object whose component
// type comes from Engine.SceneRoots (unknown names load an empty scene); loads and unloads happen at the start of the
// next frame, in the order asked (plain LoadScene calls first).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public bool isLoaded, unloaded;
        public readonly List<Transform> roots = new List<Transform>();
        public SceneData(string name) { this.name = name; }
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded && !data.unloaded;
        public bool IsValid() => data != null && !data.unloaded;
        public int rootCount => data?.roots.Count(t => !t.destroyed) ?? 0;
        public GameObject[] GetRootGameObjects() => data?.roots.Where(t => !t.destroyed).Select(t => t.gameObject).ToArray() ?? new GameObject[0];

        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        static readonly List<SceneData> Loaded = new List<SceneData>();
        static readonly List<(SceneData scene, LoadSceneMode mode, bool unload, AsyncOperation op)> Pending = new List<(SceneData, LoadSceneMode, bool, AsyncOperation)>();
        static SceneData _active, _dontDestroy;

        public static Scene GetActiveScene() => new Scene(Active);

        public static Scene GetSceneByName(string name)
            => new Scene(Loaded.Concat(Pending.Where(p => !p.unload).Select(p => p.scene)).LastOrDefault(s => s.name == name && !s.unloaded));

        // A plain load is done at the start of the next frame, before the asynchronous operations asked for earlier.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int firstAsync = Pending.FindIndex(p => p.op != null);
            Pending.Insert(firstAsync < 0 ? Pending.Count : firstAsync, (new SceneData(sceneName), mode, false, null));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Pending.Add((new SceneData(sceneName), mode, false, op));
            return op;
        }

        /// <summary>
        /// Unity refuses to unload the last loaded scene, but this stub unloads it. Active then
        /// makes a new unnamed, empty scene on its next read and uses it as the active scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid()) return null;
            var op = new AsyncOperation();
            Pending.Add((scene.data, LoadSceneMode.Additive, true, op));
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            if (!scene.IsValid()) throw new ArgumentException("Scene is invalid");
            RemoveRoot(go);
            AddRoot(go, scene.data);
        }

        // ---- engine side ----
        static SceneData Active
        {
            get
            {
                if (_active != null && !_active.unloaded) return _active;
                _active = Loaded.FirstOrDefault();
                if (_active == null)
                {
                    _active = new SceneData("") { isLoaded = true };
                    Loaded.Add(_active);
                }
                return _active;
            }
        }

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            if (scene == null || scene.unloaded) scene = Active;
            go.sceneData = scene;
            scene.roots.Add(go.transform);
        }

        internal static void RemoveRoot(GameObject go)
        {
            go.sceneData?.roots.Remove(go.transform);
            go.sceneData = null;
        }

        internal static List<Transform> RootTransforms(GameObject go) => go.sceneData?.roots;

        internal static void MoveToDontDestroy(GameObject go)
        {
            _dontDestroy ??= new SceneData("DontDestroyOnLoad") { isLoaded = true };
            RemoveRoot(go);
            AddRoot(go, _dontDestroy);
        }

        internal static void ProcessPending()
        {
            var batch = Pending.ToArray();
            Pending.Clear();
            foreach (var (scene, mode, unload, op) in batch)
            {
                if (unload) Unload(scene);
                else Load(scene, mode);
                op?.Finish();
            }
        }

        static void Load(SceneData scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var other in Loaded.ToArray()) Unload(other);
                Loaded.Add(scene);
                _active = scene;
            }
            else Loaded.Add(scene);
            if (Engine.SceneRoots.TryGetValue(scene.name, out var rootType))
            {
                var go = new GameObject(scene.name);
                RemoveRoot(go);
                AddRoot(go, scene);
                go.SetActive(false);
                go.AddComponent(rootType);
                try { Engine.SceneRootCreated?.Invoke(go); }
                catch (Exception e) { Debug.LogException(e, go); }
                go.SetActive(true);
            }
            scene.isLoaded = true;
        }

        static void Unload(SceneData scene)
        {
            if (scene.unloaded) return;
            scene.unloaded = true;
            scene.isLoaded = false;
            Loaded.Remove(scene);
            foreach (var root in scene.roots.ToArray()) Engine.DestroyNow(root.gameObject);
            if (_active == scene) _active = Loaded.FirstOrDefault();
        }

        internal static void ResetAll()
        {
            Loaded.Clear();
            Pending.Clear();
            _active = _dontDestroy = null;
        }
    }
}
