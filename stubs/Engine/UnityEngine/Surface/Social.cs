// Stand-in for UnityEngine's Social API and UnityEngine.SocialPlatforms (engine not available here): no sign-in service, so authentication answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
    }
}
