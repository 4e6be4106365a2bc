// Stand-in for Zenject's MonoInstaller (library not available here): a component whose InstallBindings fills its context's container.
using UnityEngine;

namespace Zenject
{
	public class MonoInstaller : MonoBehaviour
	{
		protected DiContainer Container;

		internal void SetContainer(DiContainer container)
		{
			Container = container;
		}

		public virtual void InstallBindings()
		{
		}
	}
}
