/*
 * Sends error reports to Bugsnag, either through the Bugsnag SDK or as JSON posted over HTTP.
 * UseREST picks the path: Initialize either builds a report factory for the REST path or creates a
 * persistent "Bugsnag" GameObject and configures the SDK with the user id and build environment.
 * On the REST path LogException only queues reports, and Tick, called each frame by Zenject, sends
 * them. Because UseREST returns false, the SDK path is the one taken.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using AiUnity.Common.Patterns;
using AiUnity.NLog.Core;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace Shared.Scripts.Services
{
    public class FabricReporter : IExceptionLogger, IInitializable, ITickable
    {
        [Inject] private UserService _userService;

        private static readonly Uri APIURL = new Uri("https://notify.bugsnag.com");
        /// <summary>
        /// Fixed to false, so LogException queues nothing and Tick always finds an empty queue.
        /// </summary>
        private static bool UseREST
        {
            get { return false; }
        }

        private BugsnagRESTReporter.ReportFactory _reportFactory;
        private readonly Queue<BugsnagRESTReporter.Report> _reports = new Queue<BugsnagRESTReporter.Report>();

        private NLogger _logger;
        private NLogger logger
        {
            get
            {
                // Fetched from NLogManager on first use and cached for later calls.
                _logger = _logger ?? Singleton<NLogManager>.Instance.GetLogger(this, null);
                return _logger;
            }
        }

        public void AddBreadcrumb(string breadCrumb)
        {
            Bugsnag.LeaveBreadcrumb(breadCrumb);
        }

        public void LogException(string name, string reason, string stackTrace)
        {
            if (UseREST)
            {
                var report = _reportFactory.Create(name, reason, stackTrace);
                _reports.Enqueue(report);
            }
        }

        public void Initialize()
        {
            if (UseREST)
            {
                // The REST reports carry the user id and build data, with email and name set to
                // "Not Collected".
                _reportFactory = new BugsnagRESTReporter.ReportFactory(
                    "YOUR_BUGSNAG_API_KEY",
                    new BugsnagRESTReporter.User
                    {
                        email = "Not Collected",
                        name = "Not Collected",
                        id = _userService.UserId
                    },
                    new BugsnagRESTReporter.App
                    {
                        id = BuildVersion.Data.projectId,
                        version = BuildVersion.GameVersion,
                        versionCode = BuildVersion.VersionCode,
                        buildUUID = BuildVersion.Data.scmCommitId,
                        releaseStage = BuildVersion.GetEnvironment().ToString()
                    }
                );
            }
            else
            {
                GameObject bugsnagObject = new GameObject("Bugsnag");
                // DontDestroyOnLoad keeps the SDK's GameObject alive across scene loads.
                GameObject.DontDestroyOnLoad(bugsnagObject);

                Bugsnag.createBugsnagInstance(bugsnagObject, "YOUR_BUGSNAG_API_KEY");
                // Only the user id is real; email and name are sent as "Not Collected".
                Bugsnag.SetUser(_userService.UserId, "Not Collected", "Not Collected");
                Bugsnag.NotifyLevel = Bugsnag.LogSeverity.Error;
                Bugsnag.ReleaseStage = BuildVersion.GetEnvironment().ToString();
            }
        }

        public void Tick()
        {
            // The queue is drained while holding a lock on this instance; each report becomes its
            // own POST with a UTF-8 JSON body, and the loop moves on after Send without waiting
            // for a response.
            lock (this)
            {
                while (_reports.Count > 0)
                {
                    var report = _reports.Dequeue();
                    string json = JsonConvert.SerializeObject(report);

                    HTTPRequest request = new HTTPRequest(APIURL, HTTPMethods.Post);
                    request.RawData = System.Text.Encoding.UTF8.GetBytes(json);
                    request.Send();
                }
            }
        }
    }
}
