/*
 * Runs the program's backend services against the local server from the shared fixture. The tests
 * cover device sign-up and login, a second start on the same device, leaderboard paging,
 * cloud-save conflicts and merging, config sync with etags, and Facebook linking. Start builds the
 * project context, lets the container inject a probe object, and runs frames until all four
 * services report Ready. Await runs any yieldable through the coroutine runner and runs frames
 * until it finishes. Call bypasses the client and sends raw HTTP, so a test can act as another
 * device or read the server's state directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using CatGame.Scripts.Logic;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared.Scripts.Services;
using Shared.Scripts.Services.pribevex;
using Shared.Scripts.Services.pribevex.Requests;
using Shared.Scripts.Services.pribevex.Requests.Leaderboard;
using Shared.Scripts.Social.Leaderboards;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>The online jobs against the running NBS stand-in, with the services started as the program starts them.</summary>
[Collection("nbs")]
public class BackendTests
{
	// Frames are not paced, while the server answers in wall-clock time: waits for a reply allow many frames.
	private const int Frames = 200000;
	/// <summary>
	/// One client is shared by all tests; Call uses its synchronous Send.
	/// </summary>
	private static readonly HttpClient Http = new HttpClient();
	private readonly string _url;

	public BackendTests(NbsServerFixture server)
	{
		// The fixture's base address; Call appends "/api/" and the path to it.
		_url = server.Url;
	}

	/// <summary>A scene object's view of the services: the container fills its [Inject] fields.</summary>
	public class Services : MonoBehaviour
	{
		[Inject] public INBSService Nbs;
		[Inject] public NBSUserService User;
		[Inject] public NBSConfigService Config;
		[Inject] public NBSCloudSaveService CloudSave;
		[Inject] public Shared.Scripts.Services.FacebookService Facebook;
		[Inject] public CoroutineRunner Runner;
		[Inject] public LocalisationService Localisation;
	}

	/// <summary>A program start on the device whose PlayerPrefs live in dir (null: a new device); frames until the
	/// backend services are ready.</summary>
	private static Services Start(string dir = null)
	{
		// A null dir means a new device with empty PlayerPrefs; a given dir starts again from that
		// device's saved data.
		if (dir == null)
		{
			TestEngine.Fresh();
		}
		else
		{
			TestEngine.UseData(dir);
		}
		Host.CreateProjectContext();
		var probe = new GameObject("Services");
		// The template stays inactive; the container injects the copy it instantiates, filling the
		// probe's service fields.
		probe.SetActive(false);
		probe.AddComponent<Services>();
		var s = ProjectContext.Instance.Container.InstantiatePrefab(probe, null).GetComponent<Services>();
		// Every service's Ready signal must fire; if any never fires within Frames frames, the
		// start fails.
		Assert.True(Engine.RunUntil(() => s.Nbs.Ready.Triggered && s.User.Ready.Triggered && s.Config.Ready.Triggered && s.CloudSave.Ready.Triggered, Frames));
		return s;
	}

	private static void Await(Services s, object yieldable)
	{
		bool done = false;
		// The flag is set only after the yieldable completes inside the runner, so the test runs
		// frames until then.
		s.Runner.Run(After(yieldable, () => done = true));
		Assert.True(Engine.RunUntil(() => done, Frames));
	}

	private static IEnumerator After(object yieldable, Action then)
	{
		yield return yieldable;
		then();
	}

	/// <summary>A direct call, as another client of the server would make it.</summary>
	private (int Status, JObject Body) Call(string path, string token, params (string, string)[] form)
	{
		// Any form fields make the call a POST with a url-encoded body, otherwise a GET; for
		// example, Call("user/me/", token) is a GET to the base URL plus /api/user/me/.
		var msg = new HttpRequestMessage(form.Length > 0 ? HttpMethod.Post : HttpMethod.Get, _url + "/api/" + path);
		if (form.Length > 0)
		{
			msg.Content = new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
		}
		if (token != null)
		{
			// The raw token goes into Authorization with no scheme; TryAddWithoutValidation lets
			// it through unparsed.
			msg.Headers.TryAddWithoutValidation("Authorization", token);
		}
		var resp = Http.Send(msg);
		var text = resp.Content.ReadAsStringAsync().Result;
		// An empty body becomes an empty JObject, so callers can read fields without a null check.
		return ((int)resp.StatusCode, text.Length > 0 ? JObject.Parse(text) : new JObject());
	}

	private string DeviceLogin(string did, string password)
	{
		// A password grant with the did as username; the server registers any did it does not
		// know, so a fresh did always gets a token.
		var login = Call("auth/auth", null, ("grant_type", "password"), ("client_id", "catgame"), ("client_secret", "catgame"), ("username", did), ("password", password));
		Assert.Equal(200, login.Status);
		return (string)login.Body["token"];
	}

	private static PlayerScoreDetails Score(int cats, int toys)
	{
		// Each category counts once with the given score; only cats and toys are non-zero.
		PlayerScoreDetails.ScoreCount Count(int score) => new PlayerScoreDetails.ScoreCount { Score = score, Count = 1 };
		return new PlayerScoreDetails { Cats = Count(cats), Toys = Count(toys), Costumes = Count(0), LostCats = Count(0), LeftOverFood = Count(0), CatNip = Count(0) };
	}

	[Fact]
	public void StartUpSignsTheDeviceUpLogsInAndLoadsTheProfile()
	{
		var s = Start();

		// The stored token is JSON holding both token and pid; the same pid must also be in
		// PlayerPrefs and be confirmed by the server.
		var token = JObject.Parse(PlayerPrefs.GetString("_nbs_token"));
		Assert.False(string.IsNullOrEmpty(s.Nbs.PlayerId));
		Assert.Equal(s.Nbs.PlayerId, (string)token["pid"]);
		Assert.Equal(s.Nbs.PlayerId, PlayerPrefs.GetString("pid"));
		var me = Call("user/me/", (string)token["token"]);
		Assert.Equal(200, me.Status);
		Assert.Equal(s.Nbs.PlayerId, (string)me.Body["pid"]);
		Assert.Equal(NBSUserService.UserData.Type.Anonymous, s.User.UserType);
		// An anonymous profile shows the localised name_you text rather than a name from the
		// server.
		Assert.Equal(s.Localisation.GetText("name_you"), s.User.UserName);
		Assert.True(PlayerPrefs.HasKey("nbs_user_service:user_data"));
	}

	[Fact]
	public void ANextStartLogsInAsTheSamePlayerOnTheSameDevice()
	{
		var dir = TestEngine.Fresh();
		var first = Start(dir);
		string pid = first.Nbs.PlayerId, device = PlayerPrefs.GetString("device_id");
		Assert.False(string.IsNullOrEmpty(pid));

		// Same dir: the stored device id and password must log back in as the same pid, not sign
		// up again.
		var next = Start(dir);

		Assert.Equal(pid, next.Nbs.PlayerId);
		Assert.Equal(device, PlayerPrefs.GetString("device_id"));
	}

	[Fact]
	public void ARankedScoreShowsInTheGlobalLeaderboardPagesInRankOrder()
	{
		// Enough other players for more than one page.
		for (int i = 0; i < 21; i++)
		{
			var token = DeviceLogin(Guid.NewGuid().ToString("N"), "pw");
			// i * 7 % 50 spreads the scores from 0 to 49; for example, i = 3 gives 21 and i = 8
			// gives 6.
			Assert.Equal(200, Call("leaderboards/event/levelscore", token, ("score", "{\"Score\":" + (i * 7 % 50) + "}")).Status);
		}
		var s = Start();
		var request = new LeaderboardScoreRequest(Score(30, 7));
		// The request's Response is replaced when the reply arrives; comparing against this
		// reference detects that.
		var sent = request.Response;

		s.Nbs.RunRequest<LeaderboardScoreRequest>(request);
		Assert.True(Engine.RunUntil(() => request.Response != sent, Frames));

		var entries = new List<LeaderboardData.Entry>();
		int pages = 0;
		// Pages are followed through CreateNextDataSource until it returns null, which happens
		// once the server gives no next URL.
		for (var page = LeaderboardPageDataSource.CreateWithPage(s.Nbs, 0); page != null; page = page.CreateNextDataSource())
		{
			Await(s, page.LoadDataRoutine());
			Assert.NotEmpty(page.Entries);
			entries.AddRange(page.Entries);
			pages++;
		}
		Assert.True(pages > 1);
		Assert.Equal(entries.Count, entries.Select(e => e.pid).Distinct().Count());
		// 30 cats plus 7 toys makes 37, the total the server sums from the categories' Score
		// fields.
		Assert.Equal(37, entries.Single(e => e.pid == s.Nbs.PlayerId).score);
		// Entries read page by page must already be in rank order and hold each player only once.
		Assert.Equal(entries.OrderBy(e => e.rank).Select(e => e.pid), entries.Select(e => e.pid));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ACloudSaveConflictMergesThroughTheHandlerAndSavesAgain(bool mergeSucceeds)
	{
		var dir = TestEngine.Fresh();
		var s = Start(dir);
		var merges = new List<(string Online, string Local)>();
		// Records each conflict and merges local fields over online ones; Complete sends the
		// merged text, while Cancel gives the merge up.
		IEnumerator Merge(NBSCloudSaveService.MergeBucketResult result, string online, string local)
		{
			merges.Add((online, local));
			var merged = JObject.Parse(online);
			merged.Merge(JObject.Parse(local));
			if (mergeSucceeds)
			{
				result.Complete(merged.ToString(Formatting.None));
			}
			else
			{
				result.Cancel();
			}
			yield break;
		}
		var saved = s.CloudSave.SyncBucket(Merge, "progress", "{\"a\":1}");
		Await(s, saved);
		Assert.Equal(NBSCloudSaveService.SyncBucketResult.Status.Success, saved.Result);
		// The first write to a new bucket meets no conflict, so the handler is never called.
		Assert.Empty(merges);

		// Another device of this player saves first.
		string pid = s.Nbs.PlayerId, token = DeviceLogin(PlayerPrefs.GetString("device_id"), PlayerPrefs.GetString("device_password"));
		// A wrong etag draws a 409 that carries the current etag; the next write reuses that etag
		// to overwrite the bucket with {"b":2}.
		var stale = Call("cloud_save/save/" + pid + "/progress", token, ("etag", "old"), ("data", "{}"));
		Assert.Equal(409, stale.Status);
		Assert.Equal(200, Call("cloud_save/save/" + pid + "/progress", token, ("etag", (string)stale.Body["etag"]), ("data", "{\"b\":2}")).Status);

		// This start still holds the etag from writing {"a":1}, so its save meets a 409 and the
		// handler gets online {"b":2} and local {"a":3}.
		s = Start(dir);
		var synced = s.CloudSave.SyncBucket(Merge, "progress", "{\"a\":3}");
		Await(s, synced);

		Assert.Equal(new[] { ("{\"b\":2}", "{\"a\":3}") }, merges);
		Assert.Equal(mergeSucceeds ? NBSCloudSaveService.SyncBucketResult.Status.Success : NBSCloudSaveService.SyncBucketResult.Status.Fail, synced.Result);
		var onServer = Call("cloud_save/save/" + pid + "/progress", token, ("etag", "old"), ("data", "{}"));
		// A deliberately stale etag reads back what is stored: the merged {"b":2,"a":3}, or
		// {"b":2} untouched when the merge was cancelled.
		Assert.Equal(mergeSucceeds ? "{\"b\":2,\"a\":3}" : "{\"b\":2}", (string)onServer.Body["data"]);
	}

	[Fact]
	public void ASecondSaveMadeWhileTheFirstIsSendingIsSentWithTheFirstsETag()
	{
		var s = Start();
		var merges = 0;
		IEnumerator Merge(NBSCloudSaveService.MergeBucketResult result, string online, string local)
		{
			merges++;
			result.Cancel();
			yield break;
		}
		var first = s.CloudSave.SyncBucket(Merge, "progress", "{\"a\":1}");
		var second = s.CloudSave.SyncBucket(Merge, "progress", "{\"a\":2}");
		// The first write comes back within the second's 30 s delay (no game time passes meanwhile).
		Assert.True(Engine.RunUntil(() => first.Result != NBSCloudSaveService.SyncBucketResult.Status.InProgress, Frames, 0f));
		Await(s, second);

		// No merge means the second save carried the etag returned by the first write, not the
		// stale one from before it.
		Assert.Equal(0, merges);
		Assert.Equal(NBSCloudSaveService.SyncBucketResult.Status.Success, second.Result);
	}

	[Fact]
	public void SyncConfigStoresTheConfigAndASecondSyncAnswered304KeepsIt()
	{
		var s = Start();
		// The start-up sync stores the config.
		Assert.True(Engine.RunUntil(() => PlayerPrefs.HasKey("nbs_config_main"), Frames));
		var stored = PlayerPrefs.GetString("nbs_config_main");
		var etag = s.Config.GetDataHash();
		Assert.NotEqual("", etag);
		Assert.True(s.Config.GetBool("CatGame_EnableTutorial"));
		var log = new List<string>();
		Application.logMessageReceived += (text, trace, type) => log.Add(text);

		// This sync sends the stored hash as its etag, and the server answers 304 for an unchanged
		// config.
		Await(s, s.Config.SyncConfig());

		Assert.Contains("Config has not changed", log);
		Assert.Equal(stored, PlayerPrefs.GetString("nbs_config_main"));
		Assert.Equal(etag, s.Config.GetDataHash());
		Assert.True(s.Config.GetBool("CatGame_EnableTutorial"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FacebookSignInLinksThePlayerAndTheProfileBecomesFacebook(bool signsIn)
	{
		var s = Start();
		var user = Guid.NewGuid().ToString("N");
		// The environment setting decides whether authentication yields a user with this id; null
		// makes the sign-in fail.
		Environment.SetEnvironmentVariable(FB.StandInUserSetting, signsIn ? user : null);
		try
		{
			var signal = s.Facebook.Authenticate();
			Await(s, signal);

			Assert.Equal(signsIn ? SocialAuthResult.eStatus.Success : SocialAuthResult.eStatus.Fail, signal.Result.Status);
			// Linking reaches the server after the auth signal, so the Facebook user type is
			// waited for only when sign-in succeeds.
			Assert.True(!signsIn || Engine.RunUntil(() => s.User.UserType == NBSUserService.UserData.Type.Facebook, Frames));
			Assert.Equal(signsIn ? NBSUserService.UserData.Type.Facebook : NBSUserService.UserData.Type.Anonymous, s.User.UserType);
			var me = Call("user/me/", (string)JObject.Parse(PlayerPrefs.GetString("_nbs_token"))["token"]);
			Assert.Equal(signsIn ? "facebook" : "anonymous", (string)me.Body["type"]);
			if (signsIn)
			{
				// The name the server made for the linked identity must be the one the profile
				// shows.
				Assert.Equal((string)me.Body["name"], s.User.UserName);
			}
		}
		finally
		{
			// The setting is cleared and FB logged out even when an assert fails, so later tests
			// start signed out.
			Environment.SetEnvironmentVariable(FB.StandInUserSetting, null);
			FB.LogOut();
		}
	}
}
