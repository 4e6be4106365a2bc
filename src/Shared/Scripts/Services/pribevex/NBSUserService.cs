/*
 * Holds the current player's account type and display name, cached in PlayerPrefs as JSON and
 * refreshed from the user service. On load it restores the cache or builds an anonymous record.
 * Then, if the user service is available, it fetches fresh data and registers a login handler that
 * fetches again. Each refresh overwrites _userData and the cache together, and the refreshing flag
 * stops a second refresh from starting while one is running.
 */
using System.Collections;
using Shared.Scripts.Services.pribevex.Requests;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Shared.Scripts.Services.pribevex
{
    public class NBSUserService : AsyncService
    {
        [Inject] protected INBSService _nbs;
        [Inject] protected CoroutineRunner _runner;
        [Inject] protected LocalisationService _localisation;

        private UserData _userData;

        private UserData userData
        {
            // Builds an anonymous record on first use, so UserName and UserType never read from a
            // null object.
            get { return _userData ?? (_userData = CreateAnonymous()); }
        }

        private UserData CreateAnonymous()
        {
            return new UserData
            {
                type = UserData.Type.Anonymous,
                name = _localisation.GetText("name_you")
            };
        }

        /// <summary>
        /// Maps the server's type string; anything other than the two known values, null included,
        /// is logged and falls back to Anonymous.
        /// </summary>
        private UserData.Type GetUserType(string type)
        {
            switch(type) {
                case "facebook":
                    return UserData.Type.Facebook;
                
                case "googleplay":
                    return UserData.Type.GooglePlay;
            }
            
            Debug.Log("Unknown user type: " + type);
            return UserData.Type.Anonymous;
        }

        
        public UserData UserDataFromResponse(UserInfoRequest.ResponseData response)
        {
            if(response == null) {
                return CreateAnonymous();
            }

            var type = GetUserType(response.type);
            // The server name is kept only for a non-anonymous account with a non-empty name; for
            // example, type "facebook" with name "" yields Facebook with the localised "name_you"
            // text.
            var validDefaultName = type != UserData.Type.Anonymous && !string.IsNullOrEmpty(response.name);
            var name = (validDefaultName ? response.name : _localisation.GetText("name_you"));
            
            return new UserData
            {
                type = type,
                name = name
            };
        }

        protected override IEnumerator LoadRoutine()
        {
            Debug.Log("#NBS# User Service");
            var userDataString = PlayerPrefs.GetString("nbs_user_service:user_data", string.Empty);
            var uData = JsonUtility.FromJson<UserData>(userDataString);
            // When parsing the cached string gives null, a fresh anonymous record is used instead.
            _userData = uData ?? CreateAnonymous();
            
            if(!_nbs.ServiceAvailable(UserInfoRequest.ServiceName)) {
                Debug.LogWarning("User service not available");
                yield break;
            }
            
            // This first refresh runs directly rather than through Refresh, so it does not check
            // the refreshing flag.
            yield return RefreshRoutine();
            _nbs.AddLoginHandler(OnLogin);
            
            yield return null;
        }

        private void OnLogin()
        {
            if(refreshing) {
                return;
            }
            _runner.Run(RefreshRoutine());
        }

        public void Refresh()
        {
            if(refreshing) {
                return;
            }
            _runner.Run(RefreshRoutine());
        }

        private bool refreshing;
        private IEnumerator RefreshRoutine()
        {
            refreshing = true;
            var meRequest = new UserInfoRequest();
            // A null Response becomes an anonymous record in UserDataFromResponse, which is then
            // cached like any other result.
            yield return _runner.Run(_nbs.RequestRoutine(meRequest));
            _userData = UserDataFromResponse(meRequest.Response);
            
            PlayerPrefs.SetString("nbs_user_service:user_data", JsonUtility.ToJson(_userData));
            PlayerPrefs.Save();
            refreshing = false;
        }

        public IEnumerator WaitForRefreshToComplete()
        {
            while(refreshing) {
                yield return null;
            }
        }

        [System.Serializable]
        public class UserData
        {
            public enum Type
            {
                Facebook,
                GooglePlay,
                Anonymous
            };
            
            public Type type;
            public string name;
        }


        public string UserName
        {
            get { return userData.name; }
        }

        public UserData.Type UserType
        {
            get { return userData.type; }
        }
    }
}
