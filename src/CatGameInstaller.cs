/*
 * Sets up the app-wide Zenject container at startup. InstallBindings registers one shared instance
 * of each service under its own type and its interfaces, or under explicit contracts such as
 * IInitializable, AsyncService and IDisposable, so Zenject's initialize and dispose passes reach
 * the same object. Most bindings are NonLazy and are created when the container starts.
 * CoroutineRunner has no NonLazy call, so it is built only on first request. Some bindings depend
 * on where the game runs: the Google Play service is bound only on Android, and the remote console
 * server only in non-public builds. The installer also serves as the coroutine runner handed to
 * the curtains. It also creates a persistent black camera so frames are never left uncleared.
 */
using UnityEngine;
using System.Collections;

using Zenject;
using DG.Tweening;

using Shared.Scripts;
using Shared.Scripts.Achievements;
using Shared.Scripts.Services;
using Shared.Scripts.Services.pribevex;
using Shared.Scripts.Services.pribevex.Core;

using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;

public class CatGameInstaller : MonoInstaller, IAsyncRunner
{
	public override void InstallBindings()
	{
		// Unity starts coroutines only on an active GameObject, and this object is passed to the
		// curtains as their coroutine runner.
		gameObject.SetActive(true);
		// One curtains instance serves all three contracts; FromMethod defers construction to
		// CreateCurtains with this installer and the curtains scene name.
		Container.Bind(typeof(ICurtains<CatCurtainsParams>), typeof(System.IDisposable), typeof(ICurtainsController<CatCurtainsParams>))
			.FromMethod(container => CurtainsScene<CatCurtainsParams>.CreateCurtains(this, CatCurtainsScene.SceneName)).AsSingle().NonLazy();

        Container.BindInterfacesAndSelfTo<FrameRateService>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<CoroutineRunner>().AsSingle();
		Container.BindInterfacesAndSelfTo<SceneDirector>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<DialogService>().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<BackButtonManager>().AsSingle().NonLazy();

		// Services
		Container.Bind(typeof(AssetBundleService), typeof(IInitializable), typeof(AsyncService)).To<AssetBundleService>().AsSingle().NonLazy();
		Container.Bind(typeof(LocalisationService), typeof(IInitializable), typeof(AsyncService)).To<LocalisationService>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<RemoteConfigService<CalmeFenGlobalSettings>>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<RemoteConfigService<CatGameGlobalSettings>>().AsSingle().NonLazy();
		Container.Bind(typeof(AmplitudeAnalytics), typeof(AsyncService), typeof(IInitializable), typeof(IApplicationSuspendHandler), typeof(IAnalytics)).To<AmplitudeAnalytics>().AsSingle().NonLazy();
		Container.Bind(typeof(AsyncService), typeof(IInitializable), typeof(System.IDisposable), typeof(MusicService)).To<MusicService>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<AchievementService>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<CatSFXService>().AsSingle().NonLazy();

		// pribevex
		Container.BindInterfacesAndSelfTo<NBSConfigService>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<NBSCloudSaveService>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<NBSUserService>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<NBSService>().AsSingle().NonLazy();

		// user management services
		Container.Bind(typeof(UserService), typeof(IInitializable), typeof(AsyncService)).To<UserService>().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<Shared.Scripts.Services.FacebookService>().AsSingle().NonLazy();
		if (Application.platform == RuntimePlatform.Android)
		{
			Container.BindInterfacesAndSelfTo<GooglePlayService>().AsSingle().NonLazy();
		}
		Container.BindInterfacesAndSelfTo<SocialLoginService>().AsSingle().NonLazy();

		// Analytics
		Container.BindInterfacesAndSelfTo<ExceptionService>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<FabricReporter>().AsSingle().NonLazy();

		if (!BuildVersion.IsPublic)
		{
		    // Created on its own new GameObject only when the build is not public.
		    Container.Bind<FlyingWormConsole3.ConsoleProRemoteServer>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		}
		Container.Bind<ApplicationSuspendHandlerManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

		// Get the list of connections set in the inspector
		Container.Bind<NBSConnectionList>().FromInstance(GetComponent<NBSConnectionList>()).AsSingle().NonLazy();

		// Install a default black camera
		GameObject clearColourCamera = new GameObject("Clear Camera");
		// Keeps the camera alive across scene loads.
		DontDestroyOnLoad(clearColourCamera);
		Camera camera = clearColourCamera.AddComponent<Camera>();
		camera.clearFlags = CameraClearFlags.Color;
		camera.backgroundColor = Color.black;
		// Culling mask 0 renders no objects; with depth -10 it draws before cameras of higher
		// depth, clearing the screen to black underneath them.
		camera.cullingMask = 0;
		camera.depth = -10;
	}

	/// <summary>
	/// Explicit interface implementation forwarding to MonoBehaviour.StartCoroutine, so coroutines
	/// run on, and stop with, this installer's GameObject.
	/// </summary>
	Coroutine IAsyncRunner.StartCoroutine(IEnumerator coroutine)
	{
		return StartCoroutine(coroutine);
	}
}
