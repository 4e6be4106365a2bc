/*
 * Sets Unity's target frame rate to 60 when Zenject initializes it, logging first when frame-rate
 * logs are on.
 */
using Zenject;
using UnityEngine;

public class FrameRateService : IInitializable
{
	public void Initialize()
	{
        if (CatGameGlobalSettings.FrameRateLogs)
        {
            Debug.Log("FramerateService: Setting framerate to 60");
        }

        Application.targetFrameRate = 60;
    }
}
