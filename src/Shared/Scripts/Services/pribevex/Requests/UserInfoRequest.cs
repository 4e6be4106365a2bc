/*
 * Describes a retryable GET of "/me/" on the user service. It sends no parameters and does nothing
 * after the reply; NBSUserService reads the typed reply through Response.
 */
using System;
using System.Collections;
using BestHTTP;

namespace Shared.Scripts.Services.pribevex.Requests
{
    public class UserInfoRequest : BaseResponseT<UserInfoRequest.ResponseData>, IBaseRequest
    {
        /// <summary>
        /// NBSUserService checks that a service with this name is available before refreshing.
        /// </summary>
        public static readonly string ServiceName = "user";
        public UserInfoRequest()
        {
        }
        public void ApplyParameters(HTTPRequest request)
        {
        }
        public IEnumerator PostRequestRoutine(HTTPResponse resp, INBSService nbs)
        {
            yield break;
        }
        public bool AllowRetry
        {
            get { return true; }
        }
        public string APIService
        {
            get { return ServiceName; }
        }
        public string APIPath
        {
            get { return "/me/"; }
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
        
        [Serializable]
        public class ResponseData
        {
            /// <summary>
            /// NBSUserService maps "facebook" and "googleplay" here to account types and treats any
            /// other value as anonymous.
            /// </summary>
            public string type;
            public string pid;
            public string name;
        }
    }
}
