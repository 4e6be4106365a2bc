/*
 * Describes a retryable GET on the leaderboards service for either the friends or the global
 * leaderboard, selected by the type given to the constructor. It sends no parameters and does
 * nothing after the response.
 */
using System;
using System.Collections;
using BestHTTP;
using Shared.Scripts.Services.pribevex.Requests.Leaderboard;

namespace Shared.Scripts.Services.pribevex.Requests
{
    public class LeaderboardRequest : BaseResponseT<LeaderboardData.ResponseData>, IBaseRequest
    {
        /// <summary>
        /// LeaderboardPagedRequest also uses this as its service name.
        /// </summary>
        public static readonly string ServiceName = "leaderboards";
        
        public enum Type
        {
            Friends,
            Global,
        }

        public class InvalidLeaderboard : Exception { }


        private Type type;

        public LeaderboardRequest(Type type)
        {
            this.type = type;
        }

        public void ApplyParameters(HTTPRequest request)
        {
        
        }

        public IEnumerator PostRequestRoutine(HTTPResponse response, INBSService nbs)
        {
            yield break;
        }

        public string APIPath
        {
            get
            {
                // A value outside the two enum members, such as a cast integer, throws
                // InvalidLeaderboard when the path is read, not at construction.
                switch(type) {
                    case Type.Friends:
                        return "/leaderboard/friends";
                    case Type.Global:
                        return "/leaderboard/global";
                    default:
                        throw new InvalidLeaderboard();
                }
            }
        }
        

        public bool AllowRetry
        {
            get { return true; }
        }

        public string APIService
        {
            get { return ServiceName; }
        }

        public HTTPMethods Method
        {
            get { return HTTPMethods.Get; }
        }

        public URLType UrlType
        {
            get { return URLType.Path; }
        }

        public string Url
        {
            get { return null; }
        }
    }
}
