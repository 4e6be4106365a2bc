/*
 * Stores a parameter before running the normal scene initialisation, so PreGo, GoRoutine and Go
 * can read it.
 */
using System.Collections;

public class SceneRootT<T> : SceneRoot
{
	protected T Parameter { get; set; }

	public IEnumerator SceneInitT( T param )
	{
		Parameter = param;
		yield return SceneInit();
	}
}
