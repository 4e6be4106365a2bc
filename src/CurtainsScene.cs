/*
 * Runs scene changes behind an on-screen curtain: a subclass supplies the close, loading and open
 * animations, and this base runs them in order: close, loading hook, director load of the new root
 * scene, open, then the new root's transition-complete callback. A nested Controller, kept as one
 * static instance, additively loads the curtain scene, takes the component on its first root
 * object, keeps it across scene loads and forwards calls to it. _inTransition rejects a second
 * change while one runs, and _isClosed turns repeated Close calls into no-ops until Open runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class CurtainsScene<TCurtainParams> : MonoBehaviour, ICustomLayoutElement
{
    [Zenject.Inject]
    private SceneDirector _director;

    /// <summary>
    /// Set by ChangeScene and ChangeSceneT and cleared by their coroutines after the curtain opens;
    /// while it is true, further change requests return null and start nothing.
    /// </summary>
    private bool _inTransition;

    protected bool _isClosed;

    /// <summary>
    /// Static fields of a generic type exist once per type argument, so each curtain parameter type
    /// gets its own controller.
    /// </summary>
    private static Controller _controllerInstance;

    protected abstract TCurtainParams _defaultParams { get; }

    public abstract void DoLayout();

    private IEnumerator ChangeSceneRoutine<T>(TCurtainParams curtainParams = default) where T : SceneRoot
    {
        // If the curtain is already closed, Close returns null, and yielding null only waits one
        // frame before loading starts.
        yield return Close(curtainParams);

        // Close and Open swap null for _defaultParams themselves, but the loading hook does not,
        // so the default is chosen here.
        yield return OnStartLoading(curtainParams == null ? _defaultParams : curtainParams);
        
        var loadOp = _director.LoadNewRootScene<T>();
        yield return loadOp;

        yield return Open(curtainParams);
        // Cleared before OnTransitionInComplete runs, so the new root may request another scene
        // change from that callback.
        _inTransition = false;

        loadOp.Root.OnTransitionInComplete();
    }

    /// <summary>
    /// Returns null while a transition is running, so a caller yielding on the result just waits
    /// one frame.
    /// </summary>
    public Coroutine ChangeScene<T>(TCurtainParams curtainParams = default) where T : SceneRoot
    {
        if (_inTransition)
        {
            return null;
        }

        _inTransition = true;
        return StartCoroutine(ChangeSceneRoutine<T>(curtainParams));
    }

    private IEnumerator ChangeSceneRoutineT<T, TP>(TP param, TCurtainParams curtainParams = default) where T : SceneRootT<TP>
    {
        yield return Close(curtainParams);

        yield return OnStartLoading(curtainParams == null ? _defaultParams : curtainParams);
        
        var loadOp = _director.LoadNewRootSceneT<T, TP>(param);
        yield return loadOp;
        
        // Wait until frame times have been stable for a number of frames
        int stableFrames = 0;
        int targetStableFrames = 2;

        while (stableFrames < targetStableFrames)
        {
            // Wait a frame
            yield return null;
            
            // Reset counter
            stableFrames = 0;

            // Needs targetStableFrames stable checks in a row, one per frame; with a target of 2
            // the curtain opens no sooner than three frames after loading finishes.
            for (int i = 0; i < targetStableFrames; i++)
            {
                // Stable means the smoothed frame time is within 5 ms of the last frame time:
                // smoothDeltaTime 0.020 s against deltaTime 0.017 s passes, while 0.030 s against
                // 0.017 s breaks the run.
                if (Time.smoothDeltaTime <= Time.deltaTime + 0.005f &&
                    Time.smoothDeltaTime >= Time.deltaTime - 0.005f)
                {
                    stableFrames++;
                }
                else
                {
                    // As soon as a frame is unstable, stop counting.  Go back to waiting a frame
                    // to try again
                    break;
                }
  
                yield return null;
            }
        }

        yield return Open(curtainParams);
        _inTransition = false;

        loadOp.Root.OnTransitionInComplete();
    }

    public Coroutine ChangeSceneT<T, TP>(TP param, TCurtainParams curtainParams = default) where T : SceneRootT<TP>
    {
        if (_inTransition)
        {
            return null;
        }

        _inTransition = true;
        return StartCoroutine(ChangeSceneRoutineT<T, TP>(param,curtainParams));
    }

    public Coroutine Open(TCurtainParams curtainParams = default)
    {
        // Marked open at once and has no guard, so it replays the open animation even when already
        // open, and a Close during that animation is not ignored.
        _isClosed = false;

        if (curtainParams == null)
        {
            curtainParams = _defaultParams;
        }

        return StartCoroutine(OpenRoutine(curtainParams));
    }

    public Coroutine Close(TCurtainParams curtainParams = default)
    {
        if (_isClosed)
        {
            return null;
        }

        _isClosed = true;

        if (curtainParams == null)
        {
            curtainParams = _defaultParams;
        }
        
        return StartCoroutine(CloseRoutine(curtainParams));
    }

    protected abstract IEnumerator OnStartLoading(TCurtainParams curtainParams);

    protected abstract IEnumerator OpenRoutine(TCurtainParams curtainParams);

    protected abstract IEnumerator CloseRoutine(TCurtainParams curtainParams);

    /// <summary>
    /// Only the first call creates the controller and starts loading it. Later calls return that
    /// same instance, even with a different sceneName, until Dispose clears it.
    /// </summary>
    public static Controller CreateCurtains(IAsyncRunner runner, string sceneName)
    {
        if (_controllerInstance == null)
        {
            _controllerInstance = new Controller(sceneName);
            _controllerInstance.Load(runner);
        }

        return _controllerInstance;
    }
    
    /// <summary>
    /// _scene is assigned only at the end of LoadRoutine, so the forwarding methods depend on
    /// IsReady being true.
    /// </summary>
    public class Controller : ICurtainsController<TCurtainParams>
    {
        private bool _loaded;
        private CurtainsScene<TCurtainParams> _scene;
        private string _sceneName;
        
        public Controller(string sceneName)
        {
            _sceneName = sceneName;
        }

        public Coroutine ChangeScene<T>(TCurtainParams curtainParams = default) where T : SceneRoot
        {
            return _scene.ChangeScene<T>(curtainParams);
        }

        public Coroutine ChangeSceneT<T, TP>(TP param, TCurtainParams curtainParams = default) where T : SceneRootT<TP>
        {
            return _scene.ChangeSceneT<T, TP>(param, curtainParams);
        }

        public Coroutine Open(TCurtainParams curtainParams = default)
        {
            return _scene.Open(curtainParams);
        }

        public Coroutine Close(TCurtainParams curtainParams = default)
        {
            return _scene.Close(curtainParams);
        }

        public bool IsReady => _loaded;

        IEnumerator LoadRoutine()
        {
            // Additively load our curtain scene
            yield return SceneManager.LoadSceneAsync(_sceneName, LoadSceneMode.Additive);

            // Find the loaded curtain scene by name and wait for its root objects
            var curtainsScene = SceneManager.GetSceneByName(_sceneName);

            while (curtainsScene.rootCount == 0)
            {
                yield return null;
            }
            
            var rootObjects = curtainsScene.GetRootGameObjects();

            _scene = rootObjects[0].GetComponent<CurtainsScene<TCurtainParams>>();
            
            // Mark scene object as don't destroy on load so it survives scene changes
            DontDestroyOnLoad(_scene);

            _loaded = true;
        }

        public void Load(IAsyncRunner runner)
        {
            runner.StartCoroutine(LoadRoutine());
        }

        /// <summary>
        /// Destroys the curtain object immediately and clears the static instance, so the next
        /// CreateCurtains call loads the scene again.
        /// </summary>
        public void Dispose()
        {
            GameObject.DestroyImmediate(_scene.gameObject);
            _controllerInstance = null;
        }
    }
}
