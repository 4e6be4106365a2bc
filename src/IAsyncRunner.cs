using System.Collections;
using UnityEngine;

/// <summary>
/// Something that can run a coroutine on behalf of a plain object.
/// </summary>
public interface IAsyncRunner
{
    Coroutine StartCoroutine(IEnumerator coroutine);
}
