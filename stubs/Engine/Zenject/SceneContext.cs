// Stand-in for Zenject's SceneContext (library not available here): a per-scene child container on the scene's root object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
	public class SceneContext : MonoBehaviour
	{
		private static readonly List<SceneContext> Live = new List<SceneContext>();

		public DiContainer Container;

		/// <summary>
		/// Engine hook, called while a loading scene's root is still inactive: adds the SceneContext with a child container
		/// of the project's and injects every component in the root's hierarchy (inactive ones included) before any Awake.
		/// </summary>
		internal static void OnSceneRootCreated(GameObject root)
		{
			var context = root.GetComponent<SceneContext>();
			if (context == null)
			{
				context = root.AddComponent<SceneContext>();
			}
			var project = ProjectContext.Instance;
			context.Container = new DiContainer(project != null ? project.Container : null, LiveContainers);
			Live.RemoveAll(c => c == null || ReferenceEquals(c, context));
			Live.Add(context);
			context.Container.InjectGameObject(root);
		}

		/// <summary>The containers of the scene contexts still alive, oldest first.</summary>
		private static IEnumerable<DiContainer> LiveContainers()
		{
			return Live.Where(c => c != null && c.Container != null).Select(c => c.Container).ToList();
		}

		private void OnDestroy()
		{
			Live.Remove(this);
		}
	}
}
