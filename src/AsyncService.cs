/*
 * Base for services that load over coroutines and announce completion through a one-shot Ready
 * signal. Initialize hands LoadService to the injected runner. LoadService first waits until every
 * [Inject] field typed as an IAsyncService reports Ready, then runs the subclass's LoadRoutine,
 * and only then triggers Ready, so anything waiting on this service sees it fully loaded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ModestTree;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;

public interface IAsyncService
{
    WaitSignal Ready { get; }
    IEnumerator LoadService();
}

public class AsyncService : IInitializable, IAsyncService
{
    [Inject] private CoroutineRunner _coroutineRunner;
    private readonly WaitSignalTrigger _waitSignal = new WaitSignalTrigger();

    public void Initialize() 
    {
        _coroutineRunner.Run(LoadService());
    }

    private IEnumerator WaitForDependencies()
    {
        var waitingOn = new List<IAsyncService>();
        var type = GetType();
        var fields = new List<FieldInfo>();
        // Instance fields of the runtime type leave out private fields declared in base classes,
        // so each parent type is scanned too; inherited non-private fields may be found twice and
        // added twice, which the Any check below tolerates.
        fields.AddRange(type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public));
        foreach (var parentType in type.GetParentTypes())
        {
            fields.AddRange(parentType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public));
        }
        foreach (var field in fields)
        {
            var hasInjectAttribute = field.IsDefined(typeof(InjectAttribute), false);
            var isIAsyncService = field.FieldType.InheritsFrom(typeof(IAsyncService)) ||
                                  field.FieldType.IsInstanceOfType(typeof(IAsyncService));
            if (hasInjectAttribute && isIAsyncService)
            {
                waitingOn.Add((IAsyncService) field.GetValue(this));
            }
        }
        // Polls once per yield; with no dependencies the list is empty and this ends at once.
        while (waitingOn.Any(s => !s.Ready.Triggered))
            yield return null; 
        yield return null; // WaitForDependencies runs before others Ready triggers, w/e
    }

    public IEnumerator LoadService()
    {
        yield return WaitForDependencies();
        
        yield return LoadRoutine();
        
        if (CatGameGlobalSettings.ServiceManagerLogs
            )
        {
            Debug.Log("Service Loaded: " + GetType().Name);
        }
        _waitSignal.Trigger();
    }

    protected virtual IEnumerator LoadRoutine()
    {
        yield return null;
    }

    public WaitSignal Ready
    {
        get { return _waitSignal; }
    }
}
