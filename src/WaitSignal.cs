using UnityEngine;

/// <summary>
/// Wait signal allows external systems to trigger a wait
/// e.g. Used to wait for user input or button closure, waiting for wait signal allows game code to pause whilst UI completes 
/// </summary>
public class WaitSignal : CustomYieldInstruction
{
    public bool Triggered { get; protected set; }

    /// <summary>
    /// Once Triggered is true the wait ends on the next frame check. Trigger only ever sets it
    /// true, so yielding the same instance again returns at once.
    /// </summary>
    public override bool keepWaiting => !Triggered;
}

/// <summary>
/// Allows a system to wait for a given event, instantiated and yielded by initiator and externally signaled by events using Trigger
/// </summary>
public class WaitSignalTrigger : WaitSignal
{
    /// <summary>
    /// The same object typed as the base, so code that only waits can't call Trigger.
    /// </summary>
    public WaitSignal Wait => this;

    /// <summary>
    /// Triggers wait, triggering event e.g. button click
    /// </summary>
    public void Trigger()
    {
        Triggered = true;
    }
}

/// <summary>
/// Waits for a given event which passes a result, instantiated and yielded by the using and externally signalled and provided with the given result by the event
/// </summary>
public class WaitSignalT<T> : CustomYieldInstruction
{
    public T Result { get; protected set; }
    public bool Triggered { get; protected set; }
    public override bool keepWaiting => !Triggered;
}

/// <summary>
/// Allows a system to wait for a given event, instantiated and yielded by the using and externally signalled by events with a result
/// </summary>
public class WaitSignalTriggerT<T> : WaitSignalT<T>
{
    public WaitSignalT<T> Wait => this;

    /// <summary>
    /// Triggers wait including result, triggering event e.g. button click
    /// </summary>
    public void Trigger( T result )
    {
        // Result is set before Triggered, so a resumed waiter sees it; before the trigger it holds
        // default(T).
        Result = result;
        Triggered = true;
    }
}
