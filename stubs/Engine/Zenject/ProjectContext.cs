// Stand-in for Zenject's ProjectContext (library not available here): the app-wide container, built by the host through Create.
using UnityEngine;

namespace Zenject
{
	public class ProjectContext : MonoBehaviour
	{
		private static ProjectContext _instance;

		/// <summary>The live project context; null once its object is destroyed.</summary>
		public static ProjectContext Instance => _instance != null ? _instance : null;

		public DiContainer Container { get; private set; }

		/// <summary>
		/// Host start-up: adds this component to the (inactive) object, keeps it across scene loads, runs every MonoInstaller
		/// on it, makes the NonLazy bindings, injects the object's components, activates it, then initialises the
		/// IInitializables. Hooks the engine so scene roots get a SceneContext and ITickables tick each frame.
		/// </summary>
		public static ProjectContext Create(GameObject go)
		{
			var context = go.GetComponent<ProjectContext>();
			if (context == null)
			{
				context = go.AddComponent<ProjectContext>();
			}
			_instance = context;
			context.Container = new DiContainer();
			DontDestroyOnLoad(go);

			// Removing before adding keeps exactly one subscription across repeated Create calls and engine resets.
			Engine.SceneRootCreated -= SceneContext.OnSceneRootCreated;
			Engine.SceneRootCreated += SceneContext.OnSceneRootCreated;
			Engine.FrameUpdate -= OnFrameUpdate;
			Engine.FrameUpdate += OnFrameUpdate;

			foreach (var installer in go.GetComponents<MonoInstaller>())
			{
				installer.SetContainer(context.Container);
				installer.InstallBindings();
			}
			context.Container.FinishNonLazy();
			context.Container.InjectGameObject(go);
			go.SetActive(true);
			context.Container.InitializeAll();
			return context;
		}

		private static void OnFrameUpdate()
		{
			var context = Instance;
			if (context != null && context.Container != null)
			{
				context.Container.Tick();
			}
		}

		private void OnDestroy()
		{
			if (ReferenceEquals(_instance, this))
			{
				_instance = null;
			}
			Container?.DisposeAll();
		}
	}
}
