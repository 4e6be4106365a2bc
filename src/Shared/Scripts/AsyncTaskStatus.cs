/*
 * Completion flags that Unity coroutines can yield on: keepWaiting stays true until the task is
 * completed, or for the generic form cancelled, so a yielding coroutine resumes only after that.
 * The abstract bases expose IsComplete, and for the generic form Result and Cancelled, without any
 * way to finish the task.
 */
using System;
using UnityEngine;

namespace Shared.Scripts
{
    public abstract class AsyncTaskStatus : CustomYieldInstruction
    {
        public abstract bool IsComplete { get; }
    }

    public class AsyncTask : AsyncTaskStatus
    {
        private bool _isComplete;
        public readonly string Name;

        public AsyncTask()
        {
            Name = String.Empty;
        }

        public AsyncTask(string name)
        {
            Name = name;
        }

        public override bool IsComplete
        {
            get { return _isComplete; }
        }

        /// <summary>
        /// Completion is one-way; nothing resets the flag.
        /// </summary>
        public void Complete()
        {
            _isComplete = true;
        }

        public override bool keepWaiting
        {
            get { return !IsComplete; }
        }
    }
    public abstract class AsyncTaskStatusT<T> : CustomYieldInstruction
    {
        public abstract bool IsComplete { get; }

        public T Result { get; protected set; }
        public bool Cancelled { get; protected set; }
    }

    public class AsyncTask<T> : AsyncTaskStatusT<T>
    {
        private bool _isComplete;
        public readonly string Name;

        public AsyncTask()
        {
            Name = String.Empty;
        }

        public AsyncTask(string name)
        {
            Name = name;
        }

        public override bool IsComplete
        {
            get { return _isComplete; }
        }

        public void Complete(T result)
        {
            Result = result;
            _isComplete = true;
        }

        /// <summary>
        /// Cancel also marks the task complete so waiters resume; they must check Cancelled, as
        /// Result then stays at its default unless Complete ran earlier.
        /// </summary>
        public void Cancel()
        {
            Cancelled = true;
            _isComplete = true;
        }

        public override bool keepWaiting
        {
            get { return !IsComplete; }
        }
    }
}
