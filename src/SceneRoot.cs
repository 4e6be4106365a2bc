/*
 * Base class for a scene's root object. SceneInit waits until every injected async service is
 * ready, then binds the root into its SceneContext container under its runtime type. It runs
 * PreGo, GoRoutine and Go in that order before marking itself running and releasing anything
 * waiting on Ready. Update forwards to RunUpdate only after that point.
 */
using System.Collections;
using System.Linq;
using GaldaFen;
using UnityEngine;
using Zenject;

public class SceneRoot : MonoBehaviour
{
	[Inject]
	private System.Collections.Generic.List<AsyncService> _asyncServices;

	private readonly WaitSignalTrigger _readyWait = new WaitSignalTrigger();

	protected bool _running { get; private set; }

	protected virtual void PreGo()
	{
	}

	protected virtual IEnumerator GoRoutine()
	{
		yield return null;
	}

	protected virtual void Go()
	{
	}

	protected virtual void RunUpdate()
	{
	}

	private void Update()
	{
		if (_running )
		{
			RunUpdate();
		}
	}

	public virtual void OnTransitionInComplete()
	{
	}

	public IEnumerator SceneInit()
	{
		if (CatGameGlobalSettings.SceneManagerLogs)
		{
			Debug.Log("SceneRoot: Start for: " + GetType().Name);
		}
		
		if (_asyncServices != null)
		{
			while(_asyncServices.Any(e=>e.Ready.keepWaiting))
			{
				yield return null;
			}
		}
		
		// Needs a SceneContext on the same GameObject, and the binding lets the scene's objects
		// receive this root by its concrete type.
		GetComponent<SceneContext>().Container.Bind(GetType()).FromInstance(this);
		PreGo();

		yield return GoRoutine();
		Go();

		_running = true;
		_readyWait.Trigger();
	}

	public WaitSignal Ready => _readyWait.Wait;

	public bool IsRunning => _running;
}
