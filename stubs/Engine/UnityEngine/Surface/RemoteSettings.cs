// Stand-in for UnityEngine.RemoteSettings (engine not available here): no remote settings service, so an update request does nothing.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static void ForceUpdate() { }
    }
}
