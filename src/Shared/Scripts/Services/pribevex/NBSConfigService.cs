/*
 * Keeps the remote "main" config as a JObject cached in PlayerPrefs and answers typed lookups from
 * its "data" object. Loading the service starts a background sync with a 2.5 second timeout and
 * also loads the cached copy right away, so lookups work before the network answers. The sync
 * sends the cached etag. When the server reports new data, the response is saved, reloaded into
 * _currentConfig, and ConfigReceived is raised.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared.Scripts.Services.pribevex.Requests;
using UnityEngine;
using Zenject;

// Client library for NBS "RemoteConfig" service
namespace Shared.Scripts.Services.pribevex
{
    public class NBSConfigService : AsyncService
    {
        [Inject] protected INBSService _nbs;
        [Inject] protected CoroutineRunner _runner;

        /// <summary>
        /// Holds the whole stored response, with its "etag" and "data" fields. It is set to an
        /// empty JObject when nothing is cached.
        /// </summary>
        private JObject _currentConfig;

        // Initialize the config and begin an update - the update happens in the background
        protected override IEnumerator LoadRoutine()
        {
            UnityEngine.Debug.Log("#NBS# Config Service");
            
            SyncConfig(2.5f);
            ReloadConfig();
            yield return null;
        }

        /// <summary>
        /// On a parse failure the warning is logged and the previous value is kept, or an empty
        /// JObject is used if there was none.
        /// </summary>
        void ReloadConfig()
        {
            if (!PlayerPrefs.HasKey(MakeKey("main")))
            {
                _currentConfig = new JObject();
                return;
            }

            try
            {
                var str = PlayerPrefs.GetString(MakeKey("main"), string.Empty);
                _currentConfig    = JObject.Parse(str);
                UnityEngine.Debug.Log("Loaded config with ETag: " + GetDataHash());
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogWarning("Problem decoding remote config: " + e.ToString());
            }

            _currentConfig = _currentConfig != null ? _currentConfig : new JObject();
        }

        public event System.Action ConfigReceived;

        void OnConfigReceived() { if (ConfigReceived != null) ConfigReceived(); }

        private string MakeKey(string configName)
        {
            return "nbs_config_" + configName;
        }

        /// <summary>
        /// The request runs as its own coroutine while this loop polls for a response once per
        /// frame. A timeout of zero or less waits indefinitely, and timing out only stops the
        /// waiting, not the request.
        /// </summary>
        private IEnumerator SyncConfigRoutine(float timeout)
        {
		
            UnityEngine.Debug.Log("Config sync Starting");
            if (!_nbs.ServiceAvailable(RemoteConfigRequest.ServiceName))
            {
                UnityEngine.Debug.LogWarning("Config service not available");
                yield break;
            }
            var configReq = new RemoteConfigRequest("main", GetDataHash());
            _runner.Run(_nbs.JsonRequestRoutine(configReq));

            var startTime = Time.realtimeSinceStartup;
            while (!configReq.HasValidResponse)
            {
                if (timeout > 0.0f && Time.realtimeSinceStartup - startTime > timeout)
                {
                    UnityEngine.Debug.LogWarning("Timing out Config data request");
                    break;
                }
                yield return null;
            }

            if (configReq.HasValidResponse)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    UnityEngine.Debug.Log("#NBS# Config received: " + configReq.Response);
                }

                // When NewData is false, the cached copy is kept and no event is raised.
                if (configReq.NewData)
                {
                    PlayerPrefs.SetString(MakeKey("main"), configReq.Response.ToString());
                    PlayerPrefs.Save();
                    ReloadConfig();
                    OnConfigReceived();
                }
                else
                {
                    UnityEngine.Debug.Log("Config has not changed");
                }
                
            }
            else
            {
                UnityEngine.Debug.LogWarning("Could not retrieve online config: main");
            }
        }


        // Pull down a fresh set of config from the remote server
        public Coroutine SyncConfig(float timeout = 0.0f)
        {
            // Returns the runner's Coroutine so callers can yield until the sync finishes.
            return _runner.Run(SyncConfigRoutine(timeout));
        }

        // Get the current set of config data
        public JToken GetConfigObject()
        {
            if (_currentConfig == null) return new JObject();

            // Returns null when the stored object has no "data" field.
            return _currentConfig["data"];
        }

        // Current ETag for the data in its current state
        public string GetDataHash()
        {
            if (_currentConfig == null) return string.Empty;

            // Returns an empty string when nothing is loaded or the stored object has no etag, so
            // the first sync sends an empty hash.
            return _currentConfig.Value<string>("etag") ?? string.Empty;
        }

        // Get a boolean value, defaultValue if not found
        public bool GetBool(string key, bool defaultValue = false)
        {
            // A missing key gives a null nullable and so the default; GetString, GetInt and
            // GetFloat below work the same way. These methods index _currentConfig directly, so
            // they expect LoadRoutine to have run.
            if (_currentConfig["data"] != null) return _currentConfig["data"].Value<bool?>(key) ?? defaultValue;
            return defaultValue;
        }

        /**
         * Get a string value
         */
        public string GetString(string key, string defaultValue = "")
        {
            if (_currentConfig["data"] != null) return _currentConfig["data"].Value<string>(key) ?? defaultValue;
            return defaultValue;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            if (_currentConfig["data"] != null) return _currentConfig["data"].Value<int?>(key) ?? defaultValue;
            return defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0.0f)
        {
            if (_currentConfig["data"] != null) return _currentConfig["data"].Value<float?>(key) ?? defaultValue;
            return defaultValue;
        }
    }
}
