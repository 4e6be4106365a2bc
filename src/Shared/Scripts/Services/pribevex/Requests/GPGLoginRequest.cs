/*
 * Describes a POST to "/me/gpg" that sends an auth code with confirm_switch set to "true", is
 * never retried and goes under the service name this class declares.
 */
using System;
using System.Collections;
using BestHTTP;
using UnityEngine;

namespace Shared.Scripts.Services.pribevex.Requests
{
	public class GPGLoginRequest : BaseResponseT<GPGLoginRequest.ResponseData>, IBaseRequest
	{

        public static readonly string ServiceName = "facebook";

        public GPGLoginRequest(string authCode)
		{
			this.authCode = authCode;
		}

		public bool Success { get; private set; }

		/// <summary>
		/// Sent as the auth_code form field.
		/// </summary>
		public string authCode { get; private set; }

		public void ApplyParameters(HTTPRequest request)
		{
			request.AddField("auth_code", authCode.ToString());
			request.AddField("confirm_switch", "true");
		}

		public IEnumerator PostRequestRoutine(HTTPResponse resp, INBSService nbs)
		{
			// Status 200 or 401 sets Success, and 401 also invalidates the OAuth state held by
			// nbs; a null response or any other status leaves Success false.
			if(resp != null) {
				if(resp.StatusCode == 401) {
					nbs.OAuth.Invalidate();
				}
				Success = resp.StatusCode == 401 || resp.StatusCode == 200;
			}
			yield break;
		}

		public string APIService
		{
			get { return ServiceName; }
		}

        public string APIPath
        {
            get { return "/me/gpg"; }
        }

		public HTTPMethods Method
		{
			get { return HTTPMethods.Post; }
		}

		public bool AllowRetry
		{
			get { return false; }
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
            public ResponseData()
            {
                
            }           
        }
	}
}
