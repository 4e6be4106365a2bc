/*
 * Describes backend service availability as deserialized data and answers whether a named service
 * may be used. ServiceInfo turns its status text into an eStatus and a 0 to 1 availability, and
 * ServiceRegistry looks services up by name, rolling a random number for partially available ones.
 */
using System.Linq;
using BestHTTP;

namespace Shared.Scripts.Services.pribevex.Core
{
    [System.Serializable]
    public class ServiceInfo
    {
        [System.Serializable]
        public enum eStatus
        {
            unknown,
            unavailable,
            partial,
            available
        }

        public string status;
        public string name;
        public string url;
        public float percent_available;

        public float PercentAvailable
        {
            get
            {
                // Unknown status gives 0 and available gives 1; only partial uses the stored
                // percent_available.
                switch (Status)
                {
                    case eStatus.unavailable:
                        return 0f;
                    case eStatus.partial:
                        return percent_available;
                    case eStatus.available:
                        return 1f;
                    default:
                        return 0f;
                }
            }
        }

        public eStatus Status
        {
            get
            {
                switch (status)
                {
                    case "unavailable":
                        return eStatus.unavailable;
                    case "partial":
                        return eStatus.partial;
                    case "available":
                        return eStatus.available;
                    // Any text other than the three known values, including an empty string, is
                    // unknown.
                    default:
                        return eStatus.unknown;
                }
            }
        }
    }

    [System.Serializable]
    public class ServiceRegistry
    {
        /// <summary>
        /// Starts empty, so HasServices is false until data is loaded.
        /// </summary>
        public ServiceInfo[] services = new ServiceInfo[0];

        public bool HasServices
        {
            get { return services.Length > 0; }
        }

        public bool ServiceAvailable(string serviceName)
        {
            var anyMatches = services.Any(s => s.name == serviceName);
            if (!anyMatches)
            {
                return false;
            }

            var service = this[serviceName];
            if (service.Status == ServiceInfo.eStatus.unavailable || service.Status == ServiceInfo.eStatus.unavailable)
            {
                return false;
            }

            if (service.Status == ServiceInfo.eStatus.partial)
            {
                // Each call rolls anew; with percent_available 0.25 about one call in four returns
                // true.
                return UnityEngine.Random.Range(0f, 1f) < service.percent_available;
            }

            // Available and unknown statuses both reach this line and count as available.
            return true;
        }

        public ServiceInfo this[string serviceName]
        {
            get
            {
                // The first service with a matching name wins; with no match, a new placeholder
                // with an empty status, and so an unknown one, is returned instead of null.
                foreach (ServiceInfo service in services)
                {
                    if (service.name == serviceName)
                    {
                        return service;
                    }
                }
                return new ServiceInfo
                {
                    name = serviceName,
                    url = string.Empty,
                    status = string.Empty,
                    percent_available = 0
                };
            }
        }
    }
}
