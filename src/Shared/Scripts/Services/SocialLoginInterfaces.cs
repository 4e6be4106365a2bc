namespace Shared.Scripts.Services
{
    /// <summary>
    /// A social sign-in (Facebook, Google Play) that SocialLoginService lists and hands out by type.
    /// </summary>
    public interface ISocialLoginService
    {
        string ServiceName { get; }
    }

    public interface IGooglePlayService : ISocialLoginService
    {
        bool IsLoggedIn { get; }
        WaitSignalT<SocialAuthResult> Authenticate();
    }
}
