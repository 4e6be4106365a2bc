using UnityEngine;

/// <summary>
/// Scene changes behind the curtains: close, load the scene root, open.
/// </summary>
public interface ICurtains<TCurtainParams>
{
    Coroutine ChangeScene<T>(TCurtainParams curtainParams = default) where T : SceneRoot;
    Coroutine ChangeSceneT<T, TP>(TP param, TCurtainParams curtainParams = default) where T : SceneRootT<TP>;
    Coroutine Close(TCurtainParams curtainParams = default);
}

/// <summary>
/// The curtains as the installer holds them: ready once the curtain scene is loaded, disposed with the context.
/// </summary>
public interface ICurtainsController<TCurtainParams> : ICurtains<TCurtainParams>, System.IDisposable
{
    bool IsReady { get; }
}
