/*
 * Signs the player in with Facebook and exchanges the Facebook access token for a backend login
 * through INBSService. Authenticate starts LoginRoutine on the CoroutineRunner and returns a
 * signal that the routine later triggers with Success or Fail. Initialize logs out a session that
 * was made under an older sign-in version.
 */
using Facebook.Unity;
using Shared.Scripts.Services.pribevex;
using Shared.Scripts.Services.pribevex.Requests;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Shared.Scripts.Services
{
    public class FacebookService : IInitializable, ISocialLoginService
    {
        [Inject] private CoroutineRunner _runner;
        [Inject] private INBSService _nbs;
        [Inject] private NBSUserService _nbsUserService;

        public const string kServiceName = "Facebook";

        public string ServiceName { get { return kServiceName; } }

        public void Initialize()
        {
            FB.Init("YOUR_FACEBOOK_APP_ID");

            int facebookVersion = CatGameGlobalSettings.FacebookSigninVersion;
            // The stored version defaults to the current one, so a missing value never forces a
            // logout; e.g. a current version of 3 with a stored 2 logs out.
            if (IsLoggedIn && facebookVersion > PlayerPrefs.GetInt("FacebookSigninVersion", facebookVersion))
            {
                Logout();
            }
        }

        protected IEnumerator LoginRoutine(WaitSignalTriggerT<SocialAuthResult> signal)
        {
            ILoginResult result = null;
            FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" },
                res => { result = res; }
            );

            // Polls each frame until the Facebook SDK callback hands back a result.
            while (result == null)
            {
                yield return null;
            }

            // Records the sign-in version that Initialize compares against on the next start.
            PlayerPrefs.SetInt("FacebookSigninVersion", CatGameGlobalSettings.FacebookSigninVersion);
            // Token is read after the login callback and is empty if the SDK reports no logged-in
            // user.
            FBLoginRequest fbLogin = new FBLoginRequest(Token);
            yield return _nbs.RequestRoutine(fbLogin);
            if (!fbLogin.Success)
            {
                signal.Trigger(new SocialAuthResult(SocialAuthResult.eStatus.Fail));
                yield break;
            }

            // The user data is refreshed only after the backend accepts the login.
            _nbsUserService.Refresh();
            signal.Trigger(new SocialAuthResult(SocialAuthResult.eStatus.Success));
        }

        public void Logout()
        {
            FB.LogOut();
        }

        public bool IsLoggedIn { get { return FB.IsLoggedIn; } }
        public string Token
        {
            get
            {
                if (IsLoggedIn)
                {
                    return AccessToken.CurrentAccessToken.TokenString;
                }

                return string.Empty;
            }
        }

        public bool IsAvailable { get { return true; } }

        public WaitSignalT<SocialAuthResult> Authenticate()
        {
            WaitSignalTriggerT<SocialAuthResult> authSignal = new WaitSignalTriggerT<SocialAuthResult>();
            // The signal is returned at once; callers wait on it rather than on this method.
            _runner.Run(LoginRoutine(authSignal));

            return authSignal;
        }
    }
}
