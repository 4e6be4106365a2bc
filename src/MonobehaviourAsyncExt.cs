/*
 * Runs a coroutine that takes an AsyncTask on a MonoBehaviour and returns that task, named after
 * the object, as a status. WaitTasks polls once per frame until every task is complete, and
 * finishes at once for an empty array.
 */
using System;
using System.Collections;
using System.Linq;
using Shared.Scripts;
using UnityEngine;
using Object = System.Object;

public static class MonobehaviourAsyncExt
{
    public static AsyncTaskStatus RunTask(this MonoBehaviour mb, Func<AsyncTask,IEnumerator> method)
    {
        AsyncTask asyncTask = new AsyncTask( mb.name );
        mb.StartCoroutine(method(asyncTask));
        return asyncTask;
    }

    public static IEnumerator WaitTasks(this AsyncTaskStatus[] taskList )
    {
        while (!taskList.All(e => e.IsComplete))
        {
            yield return null;
        }
    }

}
