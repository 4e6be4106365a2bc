/*
 * Describes a retryable conditional GET of a named config from "/config/" plus the config name,
 * sending the hash of the data already held.
 */
using System.Collections;
using BestHTTP;

namespace Shared.Scripts.Services.pribevex.Requests
{
	public class RemoteConfigRequest : JsonResponse
	{
		public static readonly string ServiceName = "config_service";
		
		public RemoteConfigRequest(string configName, string dataHash)
		{
            ConfigName = configName;
            DataHash = dataHash;
		}

		public string ConfigName { get; private set; }
		public string DataHash { get; private set; }
        public bool NewData { get; private set; }

		public override void ApplyParameters(HTTPRequest request)
		{
			// The known hash goes in an etag header, which lets the server answer 304 when nothing
			// has changed.
			request.AddHeader("etag", DataHash);
		}

		public override IEnumerator PostRequestRoutine(HTTPResponse resp, INBSService nbs)
		{
            // Any status other than 304 Not Modified counts as new data, so error statuses also
            // set NewData.
            NewData = resp.StatusCode != 304;

			yield break;
		}

		public override bool AllowRetry
		{
			get { return true; }
		}


		public override string APIService
		{
			get { return ServiceName; }
		}

		public override string APIPath
		{
			get { return "/config/" + ConfigName; }
		}

		public override HTTPMethods Method
		{
			get { return HTTPMethods.Get; }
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
