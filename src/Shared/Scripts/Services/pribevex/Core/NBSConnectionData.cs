/*
 * MonoBehaviour containers for backend connection settings, with NBSConnectionList picking the set
 * that matches the build environment.
 */
using UnityEngine;

namespace Shared.Scripts.Services.pribevex.Core
{
    public class NBSConnectionData : MonoBehaviour
    {
        public string URL;
        public string ClientId;
        public string ClientSecret;
    }

    public class NBSConnectionList : MonoBehaviour
    {
        public NBSConnectionData[] Connections;

        public NBSConnectionData Production;
        public NBSConnectionData Staging;
        public NBSConnectionData Localhost;

        public NBSConnectionData EditorOverride;

        public NBSConnectionData GetDefault()
        {
            // In the editor an assigned EditorOverride takes precedence over the environment.
            if (Application.isEditor && EditorOverride != null)
            {
                if (CatGameGlobalSettings.NBSLogs)
                {
                    Debug.Log("Using editor override for NBSConnectionData");
                }
                return EditorOverride;
            }

            // Dev maps to Localhost; any environment without a case throws
            // ArgumentOutOfRangeException.
            switch (BuildVersion.GetEnvironment())
            {
                case BuildVersion.Environment.Dev:
                    return Localhost;
                case BuildVersion.Environment.Staging:
                    return Staging;
                case BuildVersion.Environment.Production:
                    return Production;
                default: throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
