/*
 * Collects error, exception and assert logs from any thread, plus unhandled exceptions, into a
 * queue. Tick then forwards them on the main thread to every injected exception logger and every
 * registered viewer callback. Scene changes reported by the director become breadcrumbs for all
 * loggers. Queue access is guarded by locking the service instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AiUnity.NLog.Core;
using Shared.Scripts;
using UnityEngine;
using Zenject;

namespace Shared.Scripts.Services
{
	public class ExceptionService : IInitializable, ITickable
	{
		public class LoggedException
		{
			public readonly string Name;
			public readonly string Reason;
			public readonly string StackTrace;
            
			public LoggedException(string message, string stackTrace)
			{
				// Splits at the first colon only. "NullReferenceException: Object reference not
				// set" gives that name and reason, "Error: a: b" gives name "Error" and reason "a:
				// b", and a message with no colon gets the name "Exception".
				var split = message.Split(new[] {':'},2);
				// Trim the whitespace on all the results
				var parts = split.Select(e=>e.Trim()).ToArray();
				if (parts.Length == 2)
				{
					Name = parts[0];
					Reason = parts[1];
				}
				else
				{
					Name = "Exception";
					Reason = parts[0];
				}

				StackTrace = stackTrace;
			}
		}

		private readonly Queue<LoggedException> _exceptions = new Queue<LoggedException>();
        
		[Inject]
		private List<IExceptionLogger> _exceptionLoggers;
		[Inject]
		private SceneDirector _director;

		private NLogger _logger;
		private NLogger logger => _logger ?? ( _logger = AiUnity.Common.Patterns.Singleton<NLogManager>.Instance.GetLogger(this) );

		public delegate void ExceptionViewer( LoggedException e );
		private readonly HashSet<ExceptionViewer> _exceptionViewers = new HashSet<ExceptionViewer>();
        
		public void Initialize()
		{
			Application.logMessageReceivedThreaded += OnLog;
			AppDomain.CurrentDomain.UnhandledException += HandleException;
			_director.OnSceneChanged += DirectorOnOnSceneChanged;
		}

		public void AddBreadcrumb( string name )
		{
			foreach( var el in _exceptionLoggers )
			{
				el.AddBreadcrumb( name );
			}
		}

		private void DirectorOnOnSceneChanged( string sceneName )
		{
			AddBreadcrumb( sceneName );
		}

		// This is funky, we queue logs on threaded events and de-queue them during 
		// Unity's tick so we always handle them on the main thread.
		private void OnLog( string condition, string stackTrace, LogType type )
		{
			lock( this )
			{
				switch( type )
				{
					case LogType.Error:
					case LogType.Exception:
					case LogType.Assert:
						_exceptions.Enqueue(new LoggedException(condition,stackTrace));
						break;
					case LogType.Warning:
					case LogType.Log:
						break;
					default:
						// Log types other than the five handled ones throw here, on whichever
						// thread raised the log.
						throw new ArgumentOutOfRangeException( "type", type, null );
				}
			}
		}

		void HandleException(object sender, UnhandledExceptionEventArgs eArgs)
		{
			var exception = (Exception)eArgs.ExceptionObject;
			OnLog( exception.Message,exception.StackTrace,LogType.Exception );
		}

		public void Tick()
		{
			lock( this )
			{
				// The lock is reentrant on this thread, so an error logged by a logger or viewer
				// during this loop is enqueued and handled before Tick returns; logs from other
				// threads block until the lock is released.
				while( _exceptions.Count != 0 )
				{
					var e = _exceptions.Dequeue();
					foreach( var el in _exceptionLoggers )
					{
						el.LogException( e.Name, e.Reason, e.StackTrace );
					}
					// Iterates over a copy so that a viewer may register or deregister callbacks
					// while it is being called.
					foreach( var ev in _exceptionViewers.ToArray() )
					{
						ev(e);
					}
				}
			}
		}

		public void RegisterCallback( ExceptionViewer onException )
		{
			ModestTree.Assert.IsNotNull( onException );
			// Stored in a set, so adding the same delegate twice keeps a single entry and it is
			// called once per exception.
			_exceptionViewers.Add( onException );
		}
		
		public void DeregisterCallback( ExceptionViewer onException )
		{
            ModestTree.Assert.IsNotNull(onException);
            ModestTree.Assert.IsEqual(true, _exceptionViewers.Contains(onException));
			_exceptionViewers.Remove( onException );
		}
	}
}
