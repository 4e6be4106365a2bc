/*
 * Connects to the backend. It reads the service registry from the configured server, then sets up
 * OAuth, registering a new device when no stored credentials exist, and logs the device in. Every
 * later call goes through APIRequest, which signs the request with the OAuth helper, sends it and,
 * on a 401, invalidates the token and tries once more. RequestRoutine and JsonRequestRoutine build
 * the URL from a service name and path or from a full URL, run that pipeline, and then hand the
 * raw response back to the request object. If discovery finds no services or no auth service, an
 * offline OAuth object is used and no network login is attempted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using BestHTTP;
using Newtonsoft.Json.Linq;
using Shared.Scripts.Services.pribevex.Core;
using Shared.Scripts.Services.pribevex.Requests;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

namespace Shared.Scripts.Services.pribevex
{
    public class NBSService : AsyncService, INBSService
    {
        [Inject] private CoroutineRunner _runner;
        [Inject] private NBSConnectionList _connections;

        /// <summary>
        /// Replaced by discovery; ServiceAvailable and APIPath both read from it.
        /// </summary>
        ServiceRegistry  services = new ServiceRegistry();
        NBSOAuth         _oauth;
        /// <summary>
        /// Because this is a HashSet, a delegate added twice is still called only once per login.
        /// </summary>
        public HashSet<dOnLoginHandler> _loginHandlers = new HashSet<dOnLoginHandler>();

        /// <summary>
        /// Stays empty until LoadRoutine has created the OAuth object.
        /// </summary>
        public string PlayerId => _oauth != null ? _oauth.Token.pid : string.Empty;

        private HTTPRequest CreateRequest(Uri url, HTTPMethods method)
        {
            return new HTTPRequest(url, method);
        }

        NBSConnectionData ConnectionData => _connections.GetDefault();

        public NBSService() { }

        /// <summary>
        /// Builds a 12-character string from RANDOM_STRING_CHARSET using a cryptographic generator.
        /// Each character takes four random bytes as an unsigned integer modulo the 21 charset
        /// characters; for example, a value of 45 picks index 3.
        /// </summary>
        static string GenerateRandString()
        {
            var s = string.Empty;
            using (var rng = new RNGCryptoServiceProvider())
            {
                var buffer = new byte[4];
                for (var i = 0; i < 12; i++)
                {
                    rng.GetBytes(buffer);
                    var index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)RANDOM_STRING_CHARSET.Length);
                    s += RANDOM_STRING_CHARSET[index];
                }
            }
            return s;
        }
        
        /// <summary>
        /// JsonUtility serializes only the public fields of [Serializable] types, which is why the
        /// request and response classes below are declared that way.
        /// </summary>
        private byte[] encodeBody<T>(T toEncode)
        {
            var json = JsonUtility.ToJson(toEncode);
            return System.Text.Encoding.UTF8.GetBytes(json);
        }

        [Serializable]
        class DeviceSignup
        {
            public Device device;

            [Serializable]
            public class Device
            {
                public string did;
                public string password;
            }
        }

        [Serializable]
        class DeviceSignupResponse
        {
            public Data data;

            [Serializable]
            public class Data
            {
                public string did;
                public string pid;
            }
        }

        /// <summary>
        /// Registers a fresh random device id and password with the auth service. Only a 201 reply
        /// stores the player id, device id and password in PlayerPrefs. LoadCredentials runs after
        /// either outcome, and LoadRoutine then checks HasDeviceCredentials again.
        /// </summary>
        IEnumerator DeviceSignupRoutine()
        {
            var deviceId = GenerateRandString();
            var devicePass = GenerateRandString();

            var request = CreateRequest(APIPath("auth", "/devices"), HTTPMethods.Post);
            request.AddHeader("content-type", "application/json");
            request.RawData = encodeBody(new DeviceSignup{device = new DeviceSignup.Device{did = deviceId, password = devicePass}} );
            // The POST goes through APIRequest, so it is signed by the OAuth helper and retried
            // once after a 401.
            yield return APIRequest(request, true);
            var response = request.Response;
            if (response != null && response.StatusCode == 201)
            {
                var deviceData = UnwrapResponseT<DeviceSignupResponse>(response);
                PlayerPrefs.SetString("pid", deviceData.data.pid);
                PlayerPrefs.SetString("device_id", deviceId);
                PlayerPrefs.SetString("device_password", devicePass);
                if (CatGameGlobalSettings.NBSLogs)
                {
                    Debug.Log("#NBS# Device registration complete");
                    Debug.Log("#NBS# PlayerId:   " + deviceData.data.pid);
                    Debug.Log("#NBS# DeviceId:   " + deviceId);
                }
            }
            else
            {
                if (CatGameGlobalSettings.NBSLogs)
                {
                    Debug.Log("#NBS# Device registration failed");
                    Debug.Log("#NBS# " + (response != null ? response.DataAsText : "no response"));
                }
            }

            _oauth.LoadCredentials();
        }
        
        /// <summary>
        /// Builds a URL under the configured server's /api root. Here a failed ValidateServiceURL
        /// only logs, and the Uri is still built.
        /// </summary>
        public Uri RootAPIPath(string path)
        {
            var url = ConnectionData.URL + "/api" + path;
            ValidateServiceURL(url);
            return new Uri(url);
        }

        /// <summary>
        /// This request is not signed; it goes straight to Send. No response leaves the registry as
        /// it was, a 200 replaces it with the parsed JSON, and any other status replaces it with an
        /// empty registry.
        /// </summary>
        IEnumerator ServiceDiscoveryRoutine()
        {
            var request = new HTTPRequest(RootAPIPath("/services/1"), HTTPMethods.Get);
            yield return request.Send();
            var response = request.Response;
            if (response == null)
            {
                Debug.LogWarning("#NBS#Connection error logging into NorvoZo");
                yield break;
            }
            else if (response.StatusCode == 200)
            {
                services = JsonUtility.FromJson<ServiceRegistry>(request.Response.DataAsText);
                foreach (var service in services.services)
                {
                    Debug.Log("#NBS# Name:     " + service.name);
                    Debug.Log("#NBS# URL:   " + service.url);
                    Debug.Log("#NBS# Status:   " + service.Status);
                    Debug.Log("#NBS# Availability:   " + service.PercentAvailable);
                    Debug.Log("#NBS# --------------------------------------------");
                }
            }
            else
            {
                
                services = new ServiceRegistry();
                Debug.LogWarning("#NBS#Error retrieving services: " + response.StatusCode + " " + response.DataAsText);
            }
        }

        static int CountOccurrences(string needle, string haystack)
        {
            return ((haystack.Length - haystack.Replace(needle, string.Empty).Length) / needle.Length);
        }
    
        /// <summary>
        /// Requires exactly one "//" and one "api" in the whole string. A host name that itself
        /// contains "api", such as one starting "api.", combined with an "/api" path fails the
        /// check and logs an error.
        /// </summary>
        bool ValidateServiceURL(string urlStr)
        {
            if (CountOccurrences("//", urlStr) != 1 || CountOccurrences("api", urlStr) != 1)
            {
                Debug.LogError("URL looks invalid: "+urlStr);
                return false;
            }
            return true;
        }

        public bool ServiceAvailable(string service) { return services.ServiceAvailable(service); }


        public Uri FullUri(string urlStr)
        {
            if (!ValidateServiceURL(urlStr)) return null;
            return new Uri(urlStr);
        }
        /// <summary>
        /// Logs when the service is unavailable but still looks it up in the registry. It returns
        /// null only when the built URL fails validation.
        /// </summary>
        public Uri APIPath(string service, string path)
        {
            if (!services.ServiceAvailable(service))
                Debug.LogError("Service not available: "+service);

            var url = services[service].url + path;
            if (!ValidateServiceURL(url))
                return null;

            return new Uri(url);
        }

        /// <summary>
        /// Each branch attaches OnLoginSuccess before calling LoadCredentials. An early yield break
        /// ends loading without a valid token.
        /// </summary>
        protected override IEnumerator LoadRoutine()
        {
            if (CatGameGlobalSettings.NBSLogs)
            {
                Debug.Log("#NBS# Initializing NBS with: ");
                Debug.Log("#NBS# -------------------------------------");
                Debug.Log("#NBS# URL:          " + ConnectionData.URL);
                Debug.Log("#NBS# ClientId:     " + ConnectionData.ClientId);
                Debug.Log("#NBS# -------------------------------------");
            }
            yield return ServiceDiscoveryRoutine();
            
            if (!services.HasServices)
            {
                _oauth = NBSOAuth.CreateOffline();
                _oauth.OnLoginHandler = OnLoginSuccess;
                _oauth.LoadCredentials();
                yield break;
            }
            if (!services.ServiceAvailable("auth"))
            {
                Debug.LogWarning("#NBS# Required service missing: auth");
                _oauth = NBSOAuth.CreateOffline();
                _oauth.OnLoginHandler = OnLoginSuccess;
                _oauth.LoadCredentials();
                yield break;
            }

            // The OAuth endpoint is the auth service's /auth path, using the client id and secret
            // from the default connection.
            _oauth             = NBSOAuth.CreateOnline(APIPath("auth", "/auth"), ConnectionData.ClientId, ConnectionData.ClientSecret);
            _oauth.OnLoginHandler = OnLoginSuccess;
            _oauth.LoadCredentials();
            if (!_oauth.HasDeviceCredentials)
            {
                yield return DeviceSignupRoutine();
            }

            if (!_oauth.HasDeviceCredentials)
            {
                if (CatGameGlobalSettings.NBSLogs)
                {
                    Debug.LogWarning("#NBS# Failed to register new device");
                }

                yield break;
            }

            // Runs only when device credentials exist, either stored earlier or just registered.
            yield return _oauth.DeviceLoginRoutine();
            if (!_oauth.HasValidPrivateToken)
            {
                if (CatGameGlobalSettings.NBSLogs)
                {
                    Debug.Log("#NBS#No valid auth token retrieved during initialization");    
                }
                yield break;
            }

            if (CatGameGlobalSettings.NBSLogs)
            {
                Debug.Log("#NBS#Finished initialising NorvoZo");
            }
        }


        /// <summary>
        /// Handlers are called by OnLoginSuccess, which is given to the OAuth object as its
        /// OnLoginHandler.
        /// </summary>
        public void AddLoginHandler(dOnLoginHandler handler)
        {
            ModestTree.Assert.IsNotNull(handler);
            _loginHandlers.Add(handler);
        }

        public void RemoveLoginHandler(dOnLoginHandler oldHandler)
        {
            ModestTree.Assert.IsNotNull(oldHandler);
            if (_loginHandlers.Contains(oldHandler)) _loginHandlers.Remove(oldHandler);
        }

        /// <summary>
        /// Handlers must not add or remove handlers while they are being called, because changing a
        /// HashSet during foreach throws.
        /// </summary>
        void OnLoginSuccess()
        {
            foreach (var handler in _loginHandlers)
            {
                handler();
            }
        }

        public INBSOAuth OAuth => _oauth;

        /// <summary>
        /// Sends at most twice. Trace: a 401 followed by a 200 invalidates the token, signs again
        /// and sends again. Two 401s end the loop with the second 401 left on request.Response.
        /// With allowRetry false, a 401 still invalidates the token but is not retried.
        /// </summary>
        IEnumerator APIRequest(HTTPRequest request, bool allowRetry)
        {
            var tryCount = 0;
            while (tryCount < 2)
            {
                var signResult = new NBSOAuthSignResponse();
                yield return _oauth.SignRequestRoutine(signResult, request);
                if (signResult.Result == NBSOAuthSignResponse.eResult.Fail)
                {
                    yield break;
                }

                yield return request.Send();
                if (request.Response == null)
                {
                    yield break;
                }

                if (request.Response.StatusCode != 401)
                {
                    yield break;
                }
                
                _oauth.Invalidate();

                if (!allowRetry)
                {
                    yield break;
                }

                tryCount++;
            }
        }


        /// <summary>
        /// Returns null when there is no response or the status is outside 200-299. Otherwise it
        /// returns the body parsed by JsonUtility into responseType.
        /// </summary>
        object UnwrapResponse(HTTPResponse response, Type responseType)
        {
            if (response == null)
            {
                Debug.LogWarning("#NBS#Connection error to NorvoZo");
                return null;
            }
            
            if (CatGameGlobalSettings.NBSRequestLogs)
            {
                Debug.Log(response.DataAsText);
            }

            if (response.StatusCode >= 200 && response.StatusCode < 300)
            {
                return JsonUtility.FromJson(response.DataAsText, responseType);
            }
            Debug.LogWarning("#NBS#API Error NorvoZo: " + response.StatusCode + " " + response.DataAsText);
            return null;
        }

        T UnwrapResponseT<T>(HTTPResponse response) { return (T) UnwrapResponse(response, typeof(T)); }
        
        const string RANDOM_STRING_CHARSET = @"cmnpsdfghkqwrxzv23457";

        /// <summary>
        /// genRequest.BaseResponse must already hold an instance, because its runtime type decides
        /// the type to parse into; after a failed call it is replaced by null. PostRequestRoutine
        /// then receives the raw response, which may be null.
        /// </summary>
        public IEnumerator RequestRoutine<T>(T genRequest) where T : IBaseResponse, IBaseRequest {
            var uri = genRequest.UrlType == URLType.Path ? APIPath(genRequest.APIService, genRequest.APIPath) : FullUri(genRequest.Url);
            Debug.Log("Request: " + uri.AbsoluteUri);
            HTTPRequest req = CreateRequest(uri, genRequest.Method);
            genRequest.ApplyParameters(req);

            yield return APIRequest(req, genRequest.AllowRetry);

            genRequest.BaseResponse = UnwrapResponse(req.Response, genRequest.BaseResponse.GetType());

            yield return genRequest.PostRequestRoutine(req.Response, this);
        }

        /// <summary>
        /// Starts the routine on the runner without returning a handle, so callers learn the
        /// outcome only from the request object.
        /// </summary>
        public void RunRequest<T>(T genRequest) where T : IBaseResponse, IBaseRequest
        {
            _runner.Run(RequestRoutine(genRequest));
        }

        /// <summary>
        /// If there was no response, or the body is not a JSON object, the exception is caught and
        /// Response becomes an empty JObject, so callers never see null.
        /// </summary>
        public IEnumerator JsonRequestRoutine(JsonResponse jsonRequest) {
            var requestUri = jsonRequest.UrlType == URLType.Path ? APIPath(jsonRequest.APIService, jsonRequest.APIPath) : FullUri(jsonRequest.Url);
            HTTPRequest req = CreateRequest(requestUri, jsonRequest.Method);
            jsonRequest.ApplyParameters(req);

            yield return APIRequest(req, jsonRequest.AllowRetry);

            try
            {
                jsonRequest.Response = JObject.Parse(req.Response.DataAsText);
            }
            catch (Exception e)
            {
                Debug.Log("Failed to parse JSON response: " + e);
                jsonRequest.Response = new JObject();
            }

            yield return jsonRequest.PostRequestRoutine(req.Response, this);
        }

        public void RunJsonRequest(JsonResponse jsonRequest)
        {
            _runner.Run(JsonRequestRoutine(jsonRequest));
        }

    }
}
