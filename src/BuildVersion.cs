/*
 * Reports build metadata from a JSON manifest that is loaded from Resources on first use of Data
 * and then cached, falling back to defaults built from Application values when the asset is absent
 * or deserializes to null. Patch, VersionCode, Branch, IsPublic and GetEnvironment read the cached
 * manifest on every call, while GameVersion is built once from Patch and kept.
 */
using System;
using BestHTTP.Extensions;
using Newtonsoft.Json;
using UnityEngine;

public class BuildVersion : MonoBehaviour
{
    [Serializable]
    public class Manifest
    {
        public string scmCommitId;
        public string scmBranch;
        public string buildNumber;
        public string buildStartTime;
        public string projectId;
        public string bundleId;
        public string unityVersion;
        public string xcodeVersion;
        public string cloudBuildTargetName;
    }


    public const int Major = 0;
    public const int Minor = 0;

    public static int Patch
    {
        get { return Data.buildNumber.ToInt32(0); }
    }
    
    private static string _gameVersion;
    public static string GameVersion
    {
        get
        {
            if (_gameVersion == null)
            {
                _gameVersion = MakeGameVersionFromPatch(Patch);
            }

            return _gameVersion;
        }
    }

    public static int VersionCode
    {
        // Ten times the patch, so patch 42 gives version code 420.
        get { return Patch * 10; }
    }

    public static string MakeGameVersionFromPatch(int patchVersion)
    {
        // Major and Minor are both zero, so patch 42 formats as "0.0.42".
        return string.Format("{0}.{1}.{2}", Major, Minor, patchVersion);
    }
    
    public static string Platform
    {
        get { return Application.platform.ToString(); }
    }

    public static string Branch
    {
        get
        {
            var b = Data.scmBranch;
            // The release branch maps to an empty string, so public builds show no branch name;
            // any other branch, such as the default "local", is returned as is.
            return b == "release" ? string.Empty : b;
        }
    }

    public static bool IsPublic
    {
        get { return Data.scmBranch == "release"; }
    }

    public enum Environment
    {
        Dev,
        Staging,
        Production
    }
    public static Environment GetEnvironment()
    {
        // Suffixes are compared in lower case, with dev tested before staging: an id ending in
        // "dev" in any case is Dev, one ending in "staging" is Staging, and anything else is
        // Production.
        if (Data.bundleId.ToLower().EndsWith("dev"))
            return Environment.Dev;
        if (Data.bundleId.ToLower().EndsWith("staging"))
            return Environment.Staging;
        return Environment.Production;
    }

    public static Manifest CreateDefault()
    {
        // this is basically a default in case it wasn't found
        return new Manifest
        {
            scmCommitId = "-1",
            scmBranch = "local",
            buildNumber = "1",
            buildStartTime = "-",
            projectId = Application.productName,
            bundleId = Application.identifier,
            unityVersion = Application.unityVersion,
            xcodeVersion = string.Empty,
            cloudBuildTargetName = "local"
        };
    }

    private static Manifest LoadManifest()
    {
        var json = (TextAsset) Resources.Load("UnityCloudBuildManifest.json");
        if (json != null)
        {
            var deserialized = JsonConvert.DeserializeObject<Manifest>(json.text);
            // Text holding the JSON literal null deserializes to null and also falls back to the
            // default.
            if (deserialized != null)
            {
                return deserialized;
            }
        }

        return CreateDefault();
    }
    
    private static Manifest _manifest;
    public static Manifest Data
    {
        get
        {
            if (_manifest == null)
            {
                _manifest = LoadManifest();
            }
            return _manifest;
        }
    }
}
