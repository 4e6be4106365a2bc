using UnityEngine;
using Zenject;
using System.Collections.Generic;

/// <summary>
/// Handles Suspending and resuming of the game
/// </summary>
public class ApplicationSuspendHandlerManager : MonoBehaviour
{
    /// <summary>
    /// Our collection of IApplicationSuspendHandlers. We bind to both the handlers, as well as this collection
    /// </summary>
    [Inject]
    private List<IApplicationSuspendHandler> _handlers;

    /// <summary>
    /// Runs every registered handler, in list order, for both pausing and resuming.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        foreach (var handler in _handlers)
        {
            // Each handler receives exactly one of OnSuspend or OnResume per pause change.
            if (paused)
            {
                handler.OnSuspend();
            }
            else
            {
                handler.OnResume();
            }
        }
    }

    public void OnApplicationFocus(bool focused)
    {
    }

}
