// Stand-in for Zenject's DiContainer and its binding statements (library not available here): the binding forms the game's installer and scenes use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
	/// <summary>What a FromMethod factory receives.</summary>
	public class InjectContext
	{
		public InjectContext(DiContainer container, Type memberType)
		{
		}
	}

	/// <summary>One binding: the contract types, how the object is made, and its scope.</summary>
	public class BindStatement
	{
		internal readonly List<Type> Contracts;
		internal Type Concrete;
		internal Func<InjectContext, object> Method;
		internal bool HasInstance;
		internal object Instance;
		internal bool NewGameObject;
		internal bool Single;
		internal bool IsNonLazy;
		internal bool MethodDone;
		internal object MethodValue;

		internal BindStatement(IEnumerable<Type> contracts, Type concrete)
		{
			Contracts = contracts.ToList();
			Concrete = concrete;
		}

		public BindStatement To<TConcrete>()
		{
			Concrete = typeof(TConcrete);
			return this;
		}

		public BindStatement FromMethod<TConcrete>(Func<InjectContext, TConcrete> method)
		{
			Method = context => method(context);
			return this;
		}

		public BindStatement FromInstance(object instance)
		{
			HasInstance = true;
			Instance = instance;
			return this;
		}

		public BindStatement FromNewComponentOnNewGameObject()
		{
			NewGameObject = true;
			return this;
		}

		public BindStatement AsSingle()
		{
			Single = true;
			return this;
		}

		public void NonLazy()
		{
			IsNonLazy = true;
		}
	}

	public class DiContainer
	{
		private readonly DiContainer _parent;
		private readonly Func<IEnumerable<DiContainer>> _peers;
		private readonly List<BindStatement> _bindings = new List<BindStatement>();
		// AsSingle: one instance per concrete type in this container.
		private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
		private List<ITickable> _tickables = new List<ITickable>();
		private List<IDisposable> _disposables = new List<IDisposable>();
		private bool _disposed;

		internal DiContainer()
		{
		}

		/// <summary>A child container: unresolved types are looked up in the peers' own bindings, then in the parent.</summary>
		internal DiContainer(DiContainer parent, Func<IEnumerable<DiContainer>> peers)
		{
			_parent = parent;
			_peers = peers;
		}

		public BindStatement Bind<TContract>()
		{
			return Bind(typeof(TContract));
		}

		public BindStatement Bind(params Type[] contracts)
		{
			var statement = new BindStatement(contracts, contracts[0]);
			_bindings.Add(statement);
			return statement;
		}

		/// <summary>Binds the type itself and every interface it implements (inherited ones included).</summary>
		public BindStatement BindInterfacesAndSelfTo<TConcrete>()
		{
			var type = typeof(TConcrete);
			var statement = new BindStatement(new[] { type }.Concat(type.GetInterfaces()), type);
			_bindings.Add(statement);
			return statement;
		}

		/// <summary>
		/// Clones the prefab (a GameObject, or the GameObject of a component) under the parent and fills the [Inject]
		/// fields of every component of the clone before the clone's Awake; returns the clone.
		/// </summary>
		public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parent)
		{
			var source = prefab as GameObject;
			if (ReferenceEquals(source, null) && prefab is Component component)
			{
				source = component.gameObject;
			}
			if (ReferenceEquals(source, null))
			{
				throw new ArgumentException("InstantiatePrefab needs a GameObject or a component, got " + (prefab == null ? "null" : prefab.GetType().Name));
			}

			// The source is deactivated while it is cloned so the clone starts inactive and gets no Awake before injection.
			var wasActive = source.activeSelf;
			GameObject clone;
			if (wasActive)
			{
				source.SetActive(false);
			}
			try
			{
				clone = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)source, parent);
			}
			finally
			{
				if (wasActive)
				{
					source.SetActive(true);
				}
			}

			InjectGameObject(clone);
			if (wasActive)
			{
				clone.SetActive(true);
			}
			return clone;
		}

		/// <summary>Fills the [Inject] fields of every component in the object's hierarchy, inactive ones included.</summary>
		internal void InjectGameObject(GameObject gameObject)
		{
			foreach (var component in gameObject.GetComponentsInChildren<Component>(true))
			{
				Inject(component);
			}
		}

		/// <summary>Fills every [Inject] field of the object, declared on its class or any base class, any access.</summary>
		internal void Inject(object target)
		{
			for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsDefined(typeof(InjectAttribute), true))
					{
						continue;
					}

					var fieldType = field.FieldType;
					if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						var list = (IList)Activator.CreateInstance(fieldType);
						foreach (var item in ResolveAll(fieldType.GetGenericArguments()[0]))
						{
							list.Add(item);
						}
						field.SetValue(target, list);
						continue;
					}

					if (!TryResolve(fieldType, out var value))
					{
						throw new InvalidOperationException("Zenject: unable to resolve " + fieldType.FullName + " for field " +
						                                    type.FullName + "." + field.Name + " (no binding).");
					}
					field.SetValue(target, value);
				}
			}
		}

		internal object Resolve(Type type)
		{
			if (!TryResolve(type, out var value))
			{
				throw new InvalidOperationException("Zenject: unable to resolve " + type.FullName + " (no binding).");
			}
			return value;
		}

		internal bool TryResolve(Type type, out object value)
		{
			if (type == typeof(DiContainer))
			{
				value = this;
				return true;
			}
			if (TryResolveLocal(type, out value))
			{
				return true;
			}
			if (_peers != null)
			{
				foreach (var peer in _peers().Reverse())
				{
					if (peer != this && peer.TryResolveLocal(type, out value))
					{
						return true;
					}
				}
			}
			if (_parent != null)
			{
				return _parent.TryResolve(type, out value);
			}
			value = null;
			return false;
		}

		private bool TryResolveLocal(Type type, out object value)
		{
			var matches = _bindings.Where(b => b.Contracts.Contains(type)).ToList();
			if (matches.Count > 1)
			{
				throw new InvalidOperationException("Zenject: found multiple bindings for " + type.FullName + " where one was expected.");
			}
			if (matches.Count == 0)
			{
				value = null;
				return false;
			}
			value = GetInstance(matches[0], type);
			return true;
		}

		/// <summary>Every binding of the type, the parent's first, each in binding order.</summary>
		internal List<object> ResolveAll(Type type)
		{
			var result = _parent != null ? _parent.ResolveAll(type) : new List<object>();
			foreach (var binding in _bindings.Where(b => b.Contracts.Contains(type)).ToList())
			{
				var instance = GetInstance(binding, type);
				if (!result.Any(r => ReferenceEquals(r, instance)))
				{
					result.Add(instance);
				}
			}
			return result;
		}

		private object GetInstance(BindStatement binding, Type requested)
		{
			if (binding.HasInstance)
			{
				return binding.Instance;
			}

			if (binding.Method != null)
			{
				if (binding.Single && binding.MethodDone)
				{
					return binding.MethodValue;
				}
				var made = binding.Method(new InjectContext(this, requested));
				if (binding.Single)
				{
					binding.MethodDone = true;
					binding.MethodValue = made;
				}
				return made;
			}

			var concrete = binding.Concrete;
			if (binding.Single && _singles.TryGetValue(concrete, out var single))
			{
				return single;
			}

			if (binding.NewGameObject)
			{
				// Built inactive so the component is injected before its Awake.
				var gameObject = new GameObject(concrete.Name);
				gameObject.SetActive(false);
				var component = gameObject.AddComponent(concrete);
				if (binding.Single)
				{
					_singles[concrete] = component;
				}
				Inject(component);
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				gameObject.SetActive(true);
				return component;
			}

			if (concrete.IsAbstract || typeof(Component).IsAssignableFrom(concrete))
			{
				throw new InvalidOperationException("Zenject: cannot construct " + concrete.FullName + " for " + requested.FullName + ".");
			}
			var instance = Activator.CreateInstance(concrete, true);
			// Registered before its fields are filled, so two singletons may inject each other.
			if (binding.Single)
			{
				_singles[concrete] = instance;
			}
			Inject(instance);
			return instance;
		}

		/// <summary>End of install: the NonLazy bindings are made, in binding order.</summary>
		internal void FinishNonLazy()
		{
			foreach (var binding in _bindings.ToList().Where(b => b.IsNonLazy))
			{
				GetInstance(binding, binding.Contracts[0]);
			}
		}

		/// <summary>Collects the bindings listing IInitializable, ITickable and IDisposable, then initialises in binding order.</summary>
		internal void InitializeAll()
		{
			var initializables = ResolveAll(typeof(IInitializable)).Cast<IInitializable>().ToList();
			_tickables = ResolveAll(typeof(ITickable)).Cast<ITickable>().ToList();
			_disposables = ResolveAll(typeof(IDisposable)).Cast<IDisposable>().ToList();
			foreach (var initializable in initializables)
			{
				initializable.Initialize();
			}
		}

		internal void Tick()
		{
			if (_disposed)
			{
				return;
			}
			foreach (var tickable in _tickables.ToList())
			{
				tickable.Tick();
			}
		}

		internal void DisposeAll()
		{
			if (_disposed)
			{
				return;
			}
			_disposed = true;
			foreach (var disposable in _disposables)
			{
				disposable.Dispose();
			}
		}
	}
}
