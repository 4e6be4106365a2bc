/*
 * Describes a retryable GET against the leaderboards service for one global leaderboard page,
 * chosen by page number, by player id or by a full URL. Instances come from the three static
 * factories. Each factory sets type and the one field that its mode uses. The public constructor
 * leaves type at PlayerId with no id set.
 */
using System;
using System.Collections;
using BestHTTP;
using Shared.Scripts.Services.pribevex.Requests.Leaderboard;

namespace Shared.Scripts.Services.pribevex.Requests
{
    public class LeaderboardPagedRequest : BaseResponseT<LeaderboardData.ResponseData>, IBaseRequest
    {
        public enum Type
        {
            PlayerId,
            PageNumber,
            Url
        }

        private Type type;

        public class InvalidLeaderboard : Exception { }

        private string _url;
        private string _playerId;
        private int _pageNumber;
        
        public LeaderboardPagedRequest()
        {
           
        }
        

        public void ApplyParameters(HTTPRequest request)
        {
        
        }

        public IEnumerator PostRequestRoutine(HTTPResponse response, INBSService nbs)
        {
            yield break;
        }
        

        public static LeaderboardPagedRequest RequestPage(int page)
        {
            return new LeaderboardPagedRequest()
            {
                type = Type.PageNumber,
                _pageNumber = page
            };
        }
        
        public static LeaderboardPagedRequest RequestPageForUserId(string playerId)
        {
            return new LeaderboardPagedRequest()
            {
                type = Type.PlayerId,
                _playerId = playerId
            };
        }
        
        public static LeaderboardPagedRequest RequestUrl(string url)
        {
            return new LeaderboardPagedRequest()
            {
                type = Type.Url,
                _url = url
            };
        }

        
        /// <summary>
        /// Only Url mode reports a full URL; the other two modes build a path on the service.
        /// </summary>
        public URLType UrlType
        {
            get { return type == Type.Url ? URLType.Url : URLType.Path; }
        }


        public string Url
        {
            get { return _url; }
        }


        /// <summary>
        /// For example, RequestPage(3) gives "/leaderboard/global?page=3", and RequestPageForUserId
        /// appends the id as given, without escaping. Url mode reaches the default branch and
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public string APIPath
        {
            get
            {
                switch(type) {
                    case Type.PlayerId:
                        return "/leaderboard/global?player_id=" + _playerId;
                    case Type.PageNumber:
                        return "/leaderboard/global?page=" + _pageNumber;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        

        public bool AllowRetry
        {
            get { return true; }
        }

        public string APIService
        {
            // Shares the service name declared by LeaderboardRequest.
            get { return LeaderboardRequest.ServiceName; }
        }


        public HTTPMethods Method
        {
            get { return HTTPMethods.Get; }
        }
    }
}
