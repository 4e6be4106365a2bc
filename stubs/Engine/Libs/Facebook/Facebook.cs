// Stand-in for the Facebook SDK for Unity (Facebook.Unity), not available here. A sign-in service is not rebuilt:
// login answers at once with a token made locally from the setting FB_STANDIN_USER (environment variable); when it
// is unset or empty, every login is Cancelled and nobody is logged in.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
    }

    internal class LoginResult : ILoginResult
    {
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        public const string StandInUserSetting = "FB_STANDIN_USER";

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(string appId) { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null,
                                                    FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new LoginResult();
            string user = Environment.GetEnvironmentVariable(StandInUserSetting);
            if (string.IsNullOrEmpty(user))
            {
                result.Cancelled = true;
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken("standin-" + user, user);
            }
            callback?.Invoke(result);
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }
    }
}
