/*
 * Waits for the config service, syncs config and pauses a second, then opens the forced-update
 * scene if the built version is below the configured minimum, otherwise the cat scene with the cat
 * hidden on open.
 */
using System.Collections;
using CatGame.Scripts;
using Shared.Scripts.Services.pribevex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class BootSceneRoot : SceneRoot
{
	[Inject] private ICurtains<CatCurtainsParams> _curtains;
	[Inject] private NBSConfigService _config;
	
	protected override IEnumerator GoRoutine()
	{
		yield return _config.Ready;
		yield return _config.SyncConfig();
		yield return new WaitForSeconds(1f);
		
		if (CatGameVersion.CURRENT_MAJOR_VERSION < CatGameGlobalSettings.LowestMajorVersion)
		{
			_curtains.ChangeScene<ForceUpdateRoot>();
			yield break;
		}
		
		// The minor version only counts when the majors match: build 2.3 against a minimum of 2.5
		// forces an update.
		if (CatGameVersion.CURRENT_MAJOR_VERSION == CatGameGlobalSettings.LowestMajorVersion && 
		    CatGameVersion.CURRENT_MINOR_VERSION < CatGameGlobalSettings.LowestMinorVersion)
		{
			_curtains.ChangeScene<ForceUpdateRoot>();
			yield break;
		}
		
		_curtains.ChangeScene<CatSceneRoot>(new CatCurtainsParams{
			showCatOnOpen = false
		});
	}
}
