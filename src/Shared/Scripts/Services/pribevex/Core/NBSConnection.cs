/*
 * Handles device authentication against the NBS backend. NBSToken and DeviceCredentials hold the
 * token and device login, both kept in PlayerPrefs, and NBSOAuth uses them to obtain a token by an
 * OAuth-style form POST and to sign outgoing requests. SignRequestRoutine logs in when no usable
 * token is held, choosing the password grant if device credentials exist and the
 * client-credentials grant otherwise, then sets an Authorization header and records the outcome in
 * an NBSOAuthSignResponse. LoadCredentials should run before the first SignRequestRoutine, since
 * until then credentials are null and only the client-credentials path is tried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using BestHTTP;
using UnityEngine;
using Newtonsoft.Json;

namespace Shared.Scripts.Services.pribevex.Core
{
    [Serializable]
    public class NBSToken
    {
        public string pid = string.Empty;
        public string token = string.Empty;

        /// <summary>
        /// A token string alone is enough for signing requests; IsValidPrivate also needs a pid.
        /// </summary>
        public bool IsValidPublic
        {
            get { return !String.IsNullOrEmpty(token); }
        }

        public bool IsValidPrivate
        {
            get { return !(String.IsNullOrEmpty(pid) || String.IsNullOrEmpty(token)); }
        }

        public static NBSToken LoadToken()
        {
            Debug.Log("Loading token");
            string json = PlayerPrefs.GetString("_nbs_token", String.Empty);

            // With nothing stored the JSON is empty; whether parsing then throws or returns null,
            // the result falls back to a new empty token.
            NBSToken token = null;
            try
            {
                token = JsonConvert.DeserializeObject<NBSToken>(json);
            }
            catch (Exception)
            {
            }
            token = token ?? new NBSToken();

            return token;
        }

        public void Save()
        {
            // Saved under the same "_nbs_token" key that LoadToken reads.
            string json = JsonConvert.SerializeObject(this);
            PlayerPrefs.SetString("_nbs_token", json);
        }
    }

    [Serializable]
    public class DeviceCredentials
    {
        private string deviceid = String.Empty;
        private string password = String.Empty;

        public string DeviceId { get { return deviceid; } }
        public string Password { get { return password; } }

        public bool IsValid
        {
            get { return !(String.IsNullOrEmpty(deviceid) || String.IsNullOrEmpty(password));}
        }

        private static string GenerateRandStr()
        {
            // 24 symbols; bytes below 240 are kept and the rest drawn again, and since 240 is 10
            // times 24 each symbol is equally likely. E.g. byte 100 gives 100 % 24 = 4, the letter
            // 'p'.
            const string alphabet = "acmnpsdfghkqweruxzv23457";
            string randomStr = string.Empty;
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[1];
                // Repeats until 32 symbols are collected, drawing one byte per pass.
                while (randomStr.Length < 32)
                {
                    rng.GetBytes(buffer);
                    if (buffer[0] < 240)
                    {
                        randomStr += alphabet[buffer[0] % alphabet.Length];
                    }
                }
            }

            return randomStr;
        }

        public static DeviceCredentials CreateNew()
        {
            return new DeviceCredentials()
            {
                deviceid = GenerateRandStr(),
                password = GenerateRandStr()
            };
        }

        public static DeviceCredentials LoadCredentials()
        {
            // Missing keys read as empty strings, so IsValid is false until both values have been
            // stored.
            string id = PlayerPrefs.GetString("device_id");
            string devicePassword = PlayerPrefs.GetString("device_password");
            return new DeviceCredentials()
            {
                deviceid = id,
                password = devicePassword
            };
        }
    }

    public class NBSOAuthSignResponse
    {
        public enum eResult
        {
            None,
            Success,
            Fail
        }

        /// <summary>
        /// Stays None until SignRequestRoutine calls Complete or Fail.
        /// </summary>
        public eResult Result { get; private set; }

        public void Complete()
        {
            Result = eResult.Success;
        }

        public void Fail()
        {
            Result = eResult.Fail;
        }
    }

    public class NBSOAuth : INBSOAuth
    {
        private readonly Uri _authUri;
        private readonly string _clientId;
        private readonly string _clientSecret;

        public delegate void dOnLoginHandler();
        /// <summary>
        /// Invoked only after a successful DeviceLoginRoutine.
        /// </summary>
        public dOnLoginHandler OnLoginHandler;

        private DeviceCredentials credentials = null;

        public NBSToken Token { get; private set; }

        private NBSOAuth(Uri authUri, string clientId, string clientSecret)
        {
            _authUri = authUri;
            _clientId = clientId;
            _clientSecret = clientSecret;
        }

        public static NBSOAuth CreateOnline(Uri authUri, string clientId, string clientSecret)
        {
            return new NBSOAuth(authUri, clientId, clientSecret);
        }

        public static NBSOAuth CreateOffline()
        {
            // No endpoint or client values are set.
            return new NBSOAuth(null, null, null);
        }

        public void LoadCredentials()
        {
            credentials = DeviceCredentials.LoadCredentials();
            Token = NBSToken.LoadToken();
        }

        private IEnumerator DeviceClientLoginRoutine()
        {
            HTTPRequest request = new HTTPRequest(_authUri, HTTPMethods.Post);
            request.AddField("grant_type", "client_credentials");
            request.AddField("client_id", _clientId);
            request.AddField("client_secret", _clientSecret);

            yield return request.Send();

            HTTPResponse response = request.Response;

            // A null response means no reply arrived; the token stays unchanged.
            if (response == null)
            {
                Debug.LogWarning("#NBS#Connection error logging into NorvoZo");
            }
            else if (response.StatusCode == 200)
            {
                Debug.Log("#NBS#Device login success");

                // JsonUtility fills the public pid and token fields from the reply body, and the
                // token is persisted at once.
                Token = JsonUtility.FromJson<NBSToken>(request.Response.DataAsText);
                Token.Save();
            }
            else
            {
                Debug.LogWarning("#NBS#Error logging into NorvoZo: " + response.StatusCode + " " + response.DataAsText);
            }
        }

        public IEnumerator DeviceLoginRoutine()
        {
            Debug.Log("#NBS#Starting a device login");

            HTTPRequest request = new HTTPRequest(_authUri, HTTPMethods.Post);
            request.AddField("grant_type", "password");
            request.AddField("client_id", _clientId);
            request.AddField("client_secret", _clientSecret);
            request.AddField("username", credentials.DeviceId);
            request.AddField("password", credentials.Password);

            yield return request.Send();

            HTTPResponse response = request.Response;

            if (response == null)
            {
                Debug.LogWarning("#NBS#Connection error logging into NorvoZo");
            }
            else if (response.StatusCode == 200)
            {
                Token = JsonUtility.FromJson<NBSToken>(request.Response.DataAsText);
                Token.Save();

                if (CatGameGlobalSettings.NBSLogs)
                {
                    Debug.Log("#NBS# Device login success");
                }

                if (OnLoginHandler != null)
                {
                    OnLoginHandler.Invoke();
                }
            }
            else if (CatGameGlobalSettings.NBSLogs)
            {
                // Failed replies are logged only when NBS logs are on; nothing else changes.
                Debug.LogWarning("#NBS# Device login failed");
                Debug.LogWarning("#NBS# " + response.StatusCode);
                Debug.LogWarning("#NBS# " + response.DataAsText);
            }
        }

        public IEnumerator SignRequestRoutine(NBSOAuthSignResponse result, HTTPRequest request)
        {
            if (!HasValidPublicToken)
            {
                if (HasDeviceCredentials)
                {
                    // Device credentials exist, so the password grant is used.
                    yield return DeviceLoginRoutine();
                }
                else
                {
                    yield return DeviceClientLoginRoutine();
                }

                // Re-reads the credentials and the token that a login routine saved in
                // PlayerPrefs, so Token reflects the stored value whether or not this login
                // succeeded.
                LoadCredentials();
            }

            if (!HasValidPublicToken)
            {
                result.Fail();
            }
            else
            {
                // The raw token string is the whole header value.
                request.AddHeader("Authorization", Token.token);
                result.Complete();
            }

            yield return null;
        }

        public void Invalidate()
        {
            // Forces the next SignRequestRoutine to log in again; the copy in PlayerPrefs is left
            // untouched.
            Token = new NBSToken();
        }

        public bool HasValidPublicToken
        {
            get { return Token != null && Token.IsValidPublic; }
        }

        public bool HasValidPrivateToken
        {
            get { return Token != null && Token.IsValidPrivate; }
        }

        public bool HasDeviceCredentials
        {
            get { return credentials != null && credentials.IsValid; }
        }
    }
}
