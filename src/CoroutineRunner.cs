/*
 * Hosts coroutines for plain classes on a dedicated persistent GameObject. Initialize must run
 * before Run, and Dispose destroys the object, which ends every coroutine started on it.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;
using Object = System.Object;

public class CoroutineRunner : IInitializable, IDisposable
{
	private class Runner : MonoBehaviour
	{
	}

	private Runner _runner;

	public void Initialize()
	{
		var runnerGo = new GameObject( "Coroutine Runner" );
		_runner = runnerGo.AddComponent<Runner>();
		// Kept across scene loads so that coroutines survive scene changes.
		GameObject.DontDestroyOnLoad(_runner.gameObject);
	}

	public Coroutine Run( IEnumerator coroutine )
	{
		return _runner.StartCoroutine( coroutine );
	}

	public void Dispose()
	{
		Debug.Log("Deleting coroutine runner");
		GameObject.Destroy(_runner.gameObject);
	}
}
