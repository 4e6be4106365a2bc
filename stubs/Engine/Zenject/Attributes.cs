// Stand-in for Zenject's injection attribute and lifecycle interfaces (library not available here), written from the game's calls.
using System;

namespace Zenject
{
	/// <summary>Marks a field (any access, also on base classes) that the container fills.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class InjectAttribute : Attribute
	{
	}

	/// <summary>Bindings listing this contract are initialised once after install, in binding order.</summary>
	public interface IInitializable
	{
		void Initialize();
	}

	/// <summary>Bindings listing this contract are ticked once per engine frame.</summary>
	public interface ITickable
	{
		void Tick();
	}
}
