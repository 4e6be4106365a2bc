/*
 * Loads a fixed set of asset bundles from a platform-specific folder under streaming assets, then
 * hands out assets and scenes from them. LoadRoutine loads the bundles before any lookup can find
 * them, and each bundle is stored under the name it reports. The synchronous and asynchronous
 * asset lookups share IsBundleLoaded. The async variants run on the injected CoroutineRunner and
 * report back through small yield-instruction result objects that callers can yield on or poll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class AssetBundleService : AsyncService
{
	// Assumes all bundles are at the root level of the asset bundles directory
	private readonly string[] _bundleNames = new[]
                                            {
                                                "scenes",
                                                "locale",
                                                "cards",
																								"audio",
																								"achievements"
                                            };

	[Inject] private CoroutineRunner _coroutineRunner;

	private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

	private bool simulationMode;

	/// <summary>
	/// On any platform not listed the subfolder is empty, so bundles are read straight from the
	/// streaming assets root.
	/// </summary>
	private string bundlePath
	{
    get
    {
      switch(Application.platform)
      {
        case RuntimePlatform.Android:
          return "AssetBundles/Android";
        case RuntimePlatform.IPhonePlayer:
          return "AssetBundles/iOS";
        case RuntimePlatform.OSXPlayer:
        case RuntimePlatform.WindowsPlayer:
          return "AssetBundles/Desktop";
        default:
          return string.Empty;
      }
    }
	}

	private IEnumerator LoadBundles()
	{
		if( simulationMode )
		{
			Debug.Log("Simulation mode skipping asset bundle load");
			yield break;
		}
		var basePath = Path.Combine( Application.streamingAssetsPath, bundlePath );
    var bundlePaths = _bundleNames.Select( e => Path.Combine(basePath, e) );

		// All loads are started together, then polled once per frame until every request reports
		// done.
		var loadRequests = bundlePaths.Select( AssetBundle.LoadFromFileAsync ).ToList();
		while( !loadRequests.All(e=>e.isDone) )
		{
			yield return null;
		}
		Debug.Log("Asset bundles loaded:");
		foreach( var request in loadRequests )
		{
			var bundle = request.assetBundle;
			if (bundle == null)
			{
				// A single missing bundle aborts the whole load with an exception rather than
				// leaving a partial set.
				throw new Exception("Failed to load all asset bundles");
			}
			Debug.Log("  " + bundle.name);
			// Keyed by the name the bundle itself reports, which is the string callers must pass
			// as bundleName.
			_bundles[ bundle.name ] = bundle;
		}
	}

	private bool IsBundleLoaded( string bundleName )
	{
		if (simulationMode)
		{
			return true;
		}

		return _bundles.ContainsKey(bundleName);
	}

	protected override IEnumerator LoadRoutine()
	{
		simulationMode = false;
		if (!simulationMode)
		{
			yield return LoadBundles();
		}
		if (CatGameGlobalSettings.AssetBundleLogging)
		{
			Debug.Log("Simulation mode: " + (simulationMode ? "(ON)" : "(OFF)"));
		}
	}

  public void GetCardRepository()
  {
  }

	public T LoadAsset<T>( string bundleName, string assetName ) where T : UnityEngine.Object
	{
		// A missing bundle logs an error and returns null; a missing asset inside a loaded bundle
		// also comes back as null from LoadAsset.
		if( !IsBundleLoaded(bundleName) )
		{
			Debug.LogError("Asset bundle not loaded: " + bundleName);
			return null;
		}
		var bundle = _bundles[ bundleName ];
		return bundle.LoadAsset<T>( assetName );
	}

	public IEnumerator LoadAssetRoutine<T>( LoadAssetResultT<T> resultT,string bundleName, string assetName ) where T : UnityEngine.Object
	{
		if( !IsBundleLoaded(bundleName) )
		{
			Debug.LogError("Asset bundle not loaded: " + bundleName);
			resultT.Fail();
			yield break;
		}

		T asset = null;
		{
			var bundle = _bundles[ bundleName ];
			var loadOp = bundle.LoadAssetAsync<T>( assetName );
			yield return loadOp;
			// A missing asset, or one of another type, leaves asset null, yet the result is still
			// marked Success, so callers must check Asset.
			asset = loadOp.asset as T;
		}
		resultT.Complete( asset );
	}

	private IEnumerator LoadSceneAsyncRoutine( string sceneName, LoadSceneMode mode, bool internalScene, LoadAssetResult result )
	{
		yield return SceneManager.LoadSceneAsync(sceneName,mode);
		result.Complete();
	}

	public LoadAssetResult LoadSceneAsync( string sceneName, LoadSceneMode mode, bool internalScene=false )
	{
		LoadAssetResult result = new LoadAssetResult();
		// Runs on the shared runner rather than on a caller's object, so the load continues even
		// if the caller is destroyed; the caller waits on the returned result.
		_coroutineRunner.Run( LoadSceneAsyncRoutine( sceneName, mode, internalScene, result ) );
		return result;
	}

	public LoadAssetResultT<T> LoadAssetAsync<T>( string bundleName, string assetName) where T : UnityEngine.Object
	{
		var result = new LoadAssetResultT<T>();
		_coroutineRunner.Run(LoadAssetRoutine<T>(result, bundleName, assetName));
		return result;
	}

	public class LoadAssetResult : CustomYieldInstruction
	{
		public enum Status
		{
			InProgress,
			Success,
			Fail
		}
		public Status Result { get; private set; }

		public void Complete()
		{
			Result = Status.Success;
		}

		public void Fail()
		{
			Result = Status.Fail;
		}

		/// <summary>
		/// Status starts as InProgress, its default value, so yielding on a fresh result waits
		/// until Complete or Fail is called.
		/// </summary>
		public override bool keepWaiting { get { return Result == Status.InProgress; } }
	}

	public class LoadAssetResultT<T> : CustomYieldInstruction where T : UnityEngine.Object
	{
		public enum Status
		{
			InProgress,
			Success,
			Fail
		}
		public Status Result { get; private set; }
		public T Asset { get; private set; }

		public void Complete( T asset )
		{
			Result = Status.Success;
			Asset = asset;
		}
		
		public void Fail()
		{
			Result = Status.Fail;
		}

		public override bool keepWaiting { get { return Result == Status.InProgress; } }
	}
}
