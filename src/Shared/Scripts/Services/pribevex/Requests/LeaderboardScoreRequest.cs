/*
 * Describes a retryable POST of one player's score details to "/event/levelscore" on the
 * leaderboards service.
 */
using System.Collections;
using BestHTTP;
using CatGame.Scripts.Logic;
using Newtonsoft.Json;
using UnityEngine;

namespace Shared.Scripts.Services.pribevex.Requests
{
	public class LeaderboardScoreRequest : BaseResponseT<LeaderboardScoreRequest.ResponseData>, IBaseRequest
	{
		public LeaderboardScoreRequest(PlayerScoreDetails score)
		{
			Score = score;
		}
		
		public void ApplyParameters(HTTPRequest request)
		{
			// The score object is serialized to JSON with Newtonsoft and sent as a single form
			// field named score.
			request.AddField("score", JsonConvert.SerializeObject(Score));
		}

		public PlayerScoreDetails Score { get; private set; }
		
		
		public IEnumerator PostRequestRoutine(HTTPResponse resp, INBSService nbs)
		{
			yield break;
		}

		public class ResponseData {}

		public bool AllowRetry
		{
			get { return true; }
		}

		public string APIService
		{
			// Written as a literal that matches LeaderboardRequest.ServiceName.
			get { return "leaderboards"; }
		}
		
		public string APIPath
		{
			get { return "/event/levelscore"; }
		}
		
		public HTTPMethods Method
		{
			get { return HTTPMethods.Post; }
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
