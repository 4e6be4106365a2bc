/*
 * Describes a retryable POST that writes a save string to "/save/" plus pid, "/" and bucket on the
 * cloud_save service, sending the caller's current etag with the data. After the reply,
 * PostRequestRoutine sets Result and fills RemoteData and RemoteEtag according to the status code.
 */
using System.Collections;
using BestHTTP;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Shared.Scripts.Services.pribevex.Requests
{
	public class WriteCloudSaveRequest : JsonResponse
	{
		public enum eResult
		{
			Success,
			Conflict,
			Failed
		}

		public WriteCloudSaveRequest(string bucketName, string localData, string pid, string currentEtag)
		{
			BucketName = bucketName;
			LocalData = localData;
			Pid = pid;
			CurrentETag = currentEtag;
        }

		public eResult Result { get; private set; }
        public string BucketName { get; private set; }

        public string LocalData { get; private set; }

        public string RemoteData { get; private set; }
		public string RemoteEtag { get; private set; }

		public string Pid { get; private set; }
        
        public string CurrentETag { get; private set; }

		public override void ApplyParameters(HTTPRequest request)
		{
			request.AddField("etag", CurrentETag);
			request.AddField("data", LocalData);
		}

		public override IEnumerator PostRequestRoutine(HTTPResponse resp, INBSService nbs)
		{
			// 409 is a conflict, and the server's own etag and data are read from the JSON body.
			if(resp.StatusCode == 409) {
				RemoteEtag = Response.Value<string>("etag");
				RemoteData = Response.Value<string>("data");
				Result = eResult.Conflict;
			}
			else if(resp.StatusCode == 200) {
				RemoteEtag = Response.Value<string>("etag");
				// On 200 the remote copy now equals what was sent, so LocalData is mirrored
				// without reading data from the body.
				RemoteData = LocalData;
				Result = eResult.Success;
			}
			else {
				// Any other status clears RemoteData but leaves RemoteEtag as it was.
				RemoteData = null;
				Result = eResult.Failed;
			}
			
			
			yield break;
		}

		public override bool AllowRetry
		{
			get { return true; }
		}

		public override string APIService
		{
			get { return "cloud_save"; } 
		}

		public override string APIPath
		{
			get { return "/save/"+Pid+"/"+BucketName; }
		}

		public override HTTPMethods Method
		{
			get { return HTTPMethods.Post; }
		}

		public override URLType UrlType
		{
			get { return URLType.Path; }
		}

		public override string Url
		{
			get { return null; }
		}
	}
}
