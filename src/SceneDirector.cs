/*
 * Drives scene loading so that each loaded scene's root object ends up inside a persistent
 * container scene. Public load methods create a SceneLoadOp, start a coroutine on the injected
 * CoroutineRunner and return the op at once. The coroutine loads the scene through
 * AssetBundleService, moves its root into the container, unloads the emptied scene, runs the
 * root's init and then completes the op. Root loads first reset to a fresh container, while
 * additive loads reuse the current one. _containerScene is set by ResetScenes and must be valid
 * before any PossessScene call.
 */
using System;
using System.Collections;
using System.Linq;
using GaldaFen;
using Shared.Scripts.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

public class SceneDirector : IInitializable
{
    [Inject]
    private CoroutineRunner _coroutineRunner;
    [Inject]
    private AssetBundleService _assetBundleManager;

    /// <summary>
    /// Target of every root move; assigned by ResetScenes, so it stays default until the first
    /// container load finishes.
    /// </summary>
    private Scene _containerScene;
    
    public void Initialize()
    {
        _coroutineRunner.Run(InitializeRoutine());
    }

    private IEnumerator InitializeRoutine()
    {
        // The container is loaded additively at startup, so the scene that launched the game stays
        // open to be possessed.
        yield return ResetScenes(LoadSceneMode.Additive);
        
        Scene startScene = SceneManager.GetActiveScene();
        while(!startScene.isLoaded) {
            yield return null;
        }
        
        // The SceneRoot is read before possession because the start scene is unloaded afterwards,
        // while the root object survives in the container.
        GameObject root = startScene.GetRootGameObjects().First();
        SceneRoot sceneRoot = root.GetComponent<SceneRoot>();
        yield return PossessScene(startScene);
        yield return sceneRoot.SceneInit();
    }

    private IEnumerator PossessScene(Scene scene)
    {
        // Only the first root object is moved; any other roots are unloaded along with the scene.
        GameObject root = scene.GetRootGameObjects().First();
        if(root == null) {
            Debug.LogError("Could not find valid root object in the scene");
            yield break;
        }
        
        if(CatGameGlobalSettings.SceneManagerLogs) Debug.Log("SceneDirector: Possessing scene: " + scene.name);
        SceneManager.MoveGameObjectToScene(root.gameObject, _containerScene);
        yield return SceneManager.UnloadSceneAsync(scene);
    }

    private IEnumerator ResetScenes(LoadSceneMode mode = LoadSceneMode.Single)
    {
        yield return _assetBundleManager.LoadSceneAsync("SceneContainer", mode, true);
        _containerScene = SceneManager.GetSceneByName("SceneContainer");
    }
    
    
    
    private IEnumerator LoadNewRootSceneRoutine<T>(SceneLoadOp<T> result, string sceneName) where T : SceneRoot
    {
        // Uses the default Single mode, unlike the Additive load at startup.
        yield return ResetScenes();
        // Listeners get the new scene name after the container reset and before the target scene
        // loads; the parameterised variant raises no event.
        if(OnSceneChanged != null) {
            OnSceneChanged.Invoke(sceneName);
        }
        yield return AddNewSceneRoutine(result, sceneName);
    }

    private IEnumerator LoadNewRootSceneRoutineT<T, TP>(SceneLoadOp<T> result, string sceneName, TP param) where T : SceneRootT<TP>
    {
        yield return ResetScenes();
        yield return AddNewSceneRoutineT<T, TP>(result, sceneName, param);
    }


    private IEnumerator AddNewSceneRoutine<T>(SceneLoadOp<T> result, string sceneName) where T : SceneRoot
    {
        if(CatGameGlobalSettings.SceneManagerLogs) Debug.Log("SceneDirector: Loading scene " + sceneName);
        
        yield return _assetBundleManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive, false);
        Scene loadedScene = SceneManager.GetSceneByName(sceneName);
        // Each error branch below returns without calling Complete, so the SceneLoadOp held by the
        // caller keeps reporting keepWaiting as true.
        if(!loadedScene.IsValid()) {
            Debug.LogError("Failed to load scene: " + sceneName);
            yield break;
        }
        
        // Exactly one root object is required, because that object is the one moved into the
        // container and initialised.
        if(loadedScene.rootCount != 1) {
            Debug.LogError("Root count of scene not 1");
            yield break;
        }
        
        T root = loadedScene.GetRootGameObjects().First().GetComponent<T>();
        if(root == null) {
            Debug.LogError("Could not find valid root object in the scene");
            yield break;
        }
        
        
        // Possession comes before SceneInit, so init runs with the root already in the container
        // and the loaded scene unloaded.
        yield return PossessScene(loadedScene);
        yield return root.SceneInit();
        result.Complete(root);
    }

    /// <summary>
    /// Same flow as AddNewSceneRoutine, except that the caller's parameter is passed to SceneInitT.
    /// </summary>
    private IEnumerator AddNewSceneRoutineT<T, TP>(SceneLoadOp<T> result, string sceneName, TP param) where T : SceneRootT<TP>
    {
        if(CatGameGlobalSettings.SceneManagerLogs) Debug.Log("SceneDirector: Loading scene " + sceneName);
        
        yield return _assetBundleManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive, false);
        Scene loadedScene = SceneManager.GetSceneByName(sceneName);
        if(!loadedScene.IsValid()) {
            Debug.LogError("Failed to load scene: " + sceneName);
            yield break;
        }
        
        if(loadedScene.rootCount != 1) {
            Debug.LogError("Root count of scene not 1");
            yield break;
        }
        
        T root = loadedScene.GetRootGameObjects().First().GetComponent<T>();

        if(root == null) {
            Debug.LogError("Could not find valid root object in the scene");
            yield break;
        }
        
        yield return PossessScene(loadedScene);
        yield return root.SceneInitT(param);
        result.Complete(root);
    }
    
    //new root scene load with parameter
    public SceneLoadOp<T> LoadNewRootSceneT<T, TP>(TP param) where T : SceneRootT<TP>
    {
        // The op is labelled with the type name, while the scene to load comes from
        // SceneManagerExt for T.
        var loadOp = new SceneLoadOp<T>(typeof(T).Name);
        _coroutineRunner.Run(LoadNewRootSceneRoutineT(loadOp, SceneManagerExt.GetSceneName<T>(), param));
        return loadOp;
    }
    
    //new root scene load
    public SceneLoadOp<T> LoadNewRootScene<T>() where T : SceneRoot
    {
        var loadOp = new SceneLoadOp<T>(typeof(T).Name);
        _coroutineRunner.Run(LoadNewRootSceneRoutine(loadOp, SceneManagerExt.GetSceneName<T>()));
        return loadOp;
    }
    
    //additive scene load
    public SceneLoadOp<T> AddNewScene<T>() where T : SceneRoot
    {
        var loadOp = new SceneLoadOp<T>(typeof(T).Name);
        _coroutineRunner.Run(AddNewSceneRoutine(loadOp, SceneManagerExt.GetSceneName<T>()));
        return loadOp;
    }
    
    //dialog spawning command
    public SceneLoadOp<T> SpawnDialog<T>() where T : SceneDialogRoot
    {
        return null;
    }
    
    
    /// <summary>
    /// Yield instruction returned by the load methods; a coroutine yielding on it resumes once
    /// Complete stores the root.
    /// </summary>
    public class SceneLoadOp<T> : CustomYieldInstruction where T : SceneRoot
    {
        private readonly string _sceneName;
        private bool _complete;

        public SceneLoadOp(string sceneName)
        {
            _sceneName = sceneName;
        }

        public T Root { get; private set; }

        public void Complete(T root)
        {
            Root = root;
            _complete = true;
        }

        public override bool keepWaiting
        {
            get { return _complete == false; }
        }
    }


    public delegate void SceneChangedHandler(string sceneName);
    public event SceneChangedHandler OnSceneChanged;
}
