/*
 * Wraps the Facebook SDK for login, logout and token access. On startup it initializes the SDK and
 * logs out a session whose stored sign-in version is older than the current setting. Login starts
 * a coroutine and returns a signal that fires once the SDK callback arrives.
 */
using Facebook.Unity;
using UnityEngine;
using Zenject;

public class FacebookService : IInitializable
{
    [Inject]
    private CoroutineRunner _runner;

    public void Initialize()
    {
        FB.Init("YOUR_FACEBOOK_APP_ID");

        var loginVersion = CatGameGlobalSettings.FacebookSigninVersion;
        // The default equals the current version, so a missing key never forces logout; stored 1
        // with current 2 does.
        if (IsLoggedIn && loginVersion > PlayerPrefs.GetInt("FacebookSigninVersion", loginVersion))
        {
            Logout();
        }
    }

    protected System.Collections.IEnumerator LoginRoutine(WaitSignalTrigger signal)
    {
        ILoginResult result = null;
        FB.LogInWithReadPermissions(new System.Collections.Generic.List<string>
        {
            "public_profile",
            "email"
        }, res =>
        {
            result = res;
        });

        // Polls once per frame until the callback sets the result; the result is not inspected, so
        // a failed or cancelled login still stores the version and fires the signal.
        while (result == null)
            yield return null;

        PlayerPrefs.SetInt("FacebookSigninVersion", CatGameGlobalSettings.FacebookSigninVersion);
        signal.Trigger();
    }

    public WaitSignal Login()
    {
        var signal = new WaitSignalTrigger();
        _runner.Run(LoginRoutine(signal));

        return signal;
    }

    public void Logout()
    {
        FB.LogOut();
    }

    public bool IsLoggedIn => FB.IsLoggedIn;

    /// <summary>
    /// Empty string while logged out.
    /// </summary>
    public string Token => IsLoggedIn ? AccessToken.CurrentAccessToken.TokenString : string.Empty;
}
