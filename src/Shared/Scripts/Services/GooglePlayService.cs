/*
 * Signs the player in with Google Play Games and trades a server auth code for a backend login
 * through INBSService. Initialize configures and activates the Play Games platform, after which
 * Unity's Social API goes through it. Authenticate runs AuthenticateRoutine on the CoroutineRunner
 * and returns a signal that is triggered once with Success or Fail.
 */
using Shared.Scripts.Services.pribevex;
using Shared.Scripts.Services.pribevex.Requests;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace Shared.Scripts.Services
{
    public class GooglePlayService : IInitializable, IGooglePlayService, ISocialLoginService
    {
        [Inject] private CoroutineRunner _runner;
        [Inject] private INBSService _nbs;
        [Inject] private NBSUserService _nbsUserService;

        public const string kServiceName = "GooglePlay";

        public bool IsAvailable { get { return true; } }
        /// <summary>
        /// Set to true only by a successful AuthenticateRoutine.
        /// </summary>
        public bool IsLoggedIn { get; private set; }

        public string ServiceName { get { return kServiceName; } }

        public void Initialize()
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .AddOauthScope("profile")
                .RequestServerAuthCode(false)
                .Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate makes Play Games the active Social platform, so the Social.localUser call
            // in AuthenticateRoutine reaches it.
            PlayGamesPlatform.Activate();
        }

        public WaitSignalT<SocialAuthResult> Authenticate()
        {
            WaitSignalTriggerT<SocialAuthResult> authSignal = new WaitSignalTriggerT<SocialAuthResult>();
            _runner.Run(AuthenticateRoutine(authSignal));

            return authSignal;
        }

        public int tokenFetchCounter = 0;
        private IEnumerator AuthenticateRoutine(WaitSignalTriggerT<SocialAuthResult> signal)
        {
            bool waitingForAuth = true;
            bool authResult = false;

            UnityEngine.Social.localUser.Authenticate((success) =>
            {
                waitingForAuth = false;
                authResult = success;
            });

            // Waits frame by frame for the callback that reports the sign-in outcome.
            while (waitingForAuth)
            {
                yield return null;
            }

            if (authResult == false)
            {
                signal.Trigger(new SocialAuthResult(SocialAuthResult.eStatus.Fail));
                yield break;
            }

            // Waits one second after sign-in before fetching the auth code.
            yield return new WaitForSeconds(1f);
            
            string serverAuthCode = string.Empty;
            // With tokenFetchCounter at 0 the code is read at once from the platform; any other
            // value requests a fresh code and polls until its callback fires.
            if (tokenFetchCounter == 0)
            {
                serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
                
            }
            else
            {
                bool waiting = true;
                PlayGamesPlatform.Instance.GetAnotherServerAuthCode(true, authCode =>
                {
                    serverAuthCode = authCode;
                    waiting = false;
                });
                while (waiting)
                {
                    yield return null;
                }
            }

            // Only null counts as a failed fetch; an empty code is still sent to the backend.
            if (serverAuthCode == null)
            {
                signal.Trigger(new SocialAuthResult(SocialAuthResult.eStatus.Fail));
                yield break;
            }

            GPGLoginRequest gpgLogin = new GPGLoginRequest(serverAuthCode);
            yield return _nbs.RequestRoutine(gpgLogin);
            if (!gpgLogin.Success)
            {
                signal.Trigger(new SocialAuthResult(SocialAuthResult.eStatus.Fail));
                yield break;
            }

            // The user data refresh and IsLoggedIn happen only after the backend accepts the code.
            _nbsUserService.Refresh();
            IsLoggedIn = true;
            signal.Trigger(new SocialAuthResult(SocialAuthResult.eStatus.Success));
        }
    }
}
