/*
 * Sends gameplay analytics events to Amplitude. LoadRoutine decides once whether logging is on.
 * When it is, it initialises the client with an environment-specific key and the injected user's
 * id, then sends a session start event. Every Log method goes through the two LogEvent overloads,
 * which drop events while logging is off, and each specialised logger first checks its own global
 * settings flag before it builds a property dictionary. LogGameComplete scores all players and
 * sends one result event per AI difficulty level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using CatGame.Scripts.Logic;

public class AmplitudeAnalytics : AsyncService, IAnalytics, IApplicationSuspendHandler
{
  /// <summary>
  /// Starts true and is cleared only by LoadRoutine, which does so before the client is assigned.
  /// </summary>
  bool loggingEnabled = true;

  [Inject]
  private UserService _userService;

  private Amplitude _amplitude;

  private float _suspendTime;

  /// <summary>
  /// Measured in minutes, because OnResume divides the elapsed seconds by 60 before comparing; 15
  /// here means a suspension of at least 900 seconds.
  /// </summary>
  float _sessionSuspendTime = 15f;

  private static string APIKey
  {
    get
    {
      // Any environment other than Staging or Dev, including Production, falls through to the
      // production key.
      var environment = BuildVersion.GetEnvironment();
      switch(environment)
      {
	      case BuildVersion.Environment.Staging:
		      return "<AMPLITUDE_STAGING_API_KEY>";
	      case BuildVersion.Environment.Dev:
		      return "<AMPLITUDE_DEV_API_KEY>";
	      case BuildVersion.Environment.Production:
	      default:
		      return "<AMPLITUDE_PRODUCTION_API_KEY>";
      }
    }
  }

  protected override IEnumerator LoadRoutine()
  {
	// AI test runs, auto play and the global analytics switch-off each disable logging and leave
	// the client uninitialised.
	if (CatGameGlobalSettings.AITest || CatGameGlobalSettings.AutoPlay || !CatGameGlobalSettings.AnyAnalytics)
	{
		loggingEnabled = false;
		yield break;
	}
    if (CatGameGlobalSettings.AnalyticsLogs)
    {
      Debug.Log("Initialising Amplitude");
    }
    _amplitude = Amplitude.Instance;
    _amplitude.init(APIKey, _userService.UserId);
    LogEvent("session_start");
    yield return null;
  }

  public string SessionID => string.Empty;

  public void LogEvent( string eventName )
  {
	  if (!loggingEnabled)
	  {
		  return;
	  }
    _amplitude.logEvent(eventName);
  }

  public void LogEvent(string eventName,IDictionary<string,object> props)
  {
	  if (!loggingEnabled)
	  {
		  return;
	  }
    _amplitude.logEvent( eventName, props );
  }

    public ulong GetSessionID()
    {
        return 0;
    }

    public void OnSuspend()
    {
      _suspendTime = Time.time;
    }

    public void OnResume()
    {
			var diff = Time.time - _suspendTime;
	    	var diffInMinutes = diff / 60.0f;
	    	if (diffInMinutes >= _sessionSuspendTime)
	    	{
	    	}
    }

    public void LogAchievementEarned( string achievementID )
    {
	    if (!CatGameGlobalSettings.AchievementAnalytics)
	    {
		    return;
	    }
	    var dict = new Dictionary<string, object>();
	    dict.Add( "achievement_id", achievementID );
	    LogEvent("achievement_earned",dict);
    }

		public void LogTutorialCheckpoint(GameStateManager gameStateManager, string checkpoint) 
		{
			if (!CatGameGlobalSettings.TutorialAnalytics)
			{
				return;
			}
			// Defaults to "Basic" when the game type matches none of the three checked types; a
			// FullGameType config, for example, reports "Full".
			GameConfig config = gameStateManager.CurrentState.Persistent.Config;
			string tutorialType = "Basic";
			if (config.gameType is IntermediateGameType) { tutorialType = "Intermediate"; }
			else if (config.gameType is FullGameType) { tutorialType = "Full"; }
			else if (config.gameType is QuickTutorialGameType) { tutorialType = "Quick"; }
			var dict = new Dictionary<string, object>();
			dict.Add( "game_type", tutorialType );
			dict.Add( "checkpoint", checkpoint );
			LogEvent("tutorial_checkpoint", dict);
		}

		public void LogGameCheckpoint(GameStateManager gameStateManager, string checkpoint) 
		{
			if (!CatGameGlobalSettings.GameFlowAnalytics)
			{
				return;
			}
			GameConfig config = gameStateManager.CurrentState.Persistent.Config;
			// Tutorial games send no game checkpoint here and are covered by LogTutorialCheckpoint
			// instead.
			if (config.IsTutorial) 
			{ 
				return; 
			}
			var dict = new Dictionary<string, object>();
			dict.Add( "game_type", config.gameType );
			dict.Add( "num_players", config.PlayerCount );
			dict.Add( "is_ranked", config.Ranked );
			dict.Add( "checkpoint", checkpoint );
			// Joins the deck seed and user id with an underscore, so seed 42 and user "u1" give
			// "42_u1" and all checkpoints from one game by one user share an id.
			dict.Add( "funnel_id", gameStateManager.CurrentState.Persistent.GridDeckSeed + "_" + _userService.UserId );
			LogEvent("game_checkpoint", dict);
		}

		public void LogGameComplete(GameStateManager gameStateManager)
		{
			if (!CatGameGlobalSettings.GameCompleteAnalytics)
			{
				return;
			}
			var dict = new Dictionary<string, object>();

			// Holds one score per player, indexed by player; scoresSorted holds the same entries
			// ordered from highest to lowest score.
			PlayerScoreDetails[] scores = new PlayerScoreDetails[gameStateManager.CurrentState.Persistent.PlayerCount];
			for (int player = 0; player < gameStateManager.CurrentState.Persistent.PlayerCount; player++) { scores[player] = Scoring.CalcScore(gameStateManager.CurrentState, player); }
			var scoresSorted = scores.OrderByDescending(score => score.Score).ToArray();

			for (int playerIdx = 0; playerIdx < gameStateManager.CurrentState.Persistent.PlayerCount; playerIdx++) 
			{
				if (!gameStateManager.CurrentState.Current.IsAI(playerIdx))
				{
					continue;
				}
				//Dont log if there are multiple AI's at the same level
				GamePlayerConfig playerConfig = gameStateManager.CurrentState.Persistent.Config.Players[playerIdx];
				// Set when another AI of the same difficulty outranks this one, either by a higher
				// score or by an equal score at a lower index, so only the top AI of each
				// difficulty is logged. Example: Hard AIs at indices 1 and 3 scoring 10 and 12 log
				// only index 3, while scores of 10 and 10 log only index 1.
				bool higherPriority = false;
				for(int i = 0; i < scores.Length; i++)
				{
					if (i != playerIdx)
					{
						GamePlayerConfig possibleConfig = gameStateManager.CurrentState.Persistent.Config.Players[i];
						if (possibleConfig.type == GameConfig.PlayerType.AI && possibleConfig.difficulty == playerConfig.difficulty)
						{
							if (scores[i].Score > scores[playerIdx].Score)
							{
								higherPriority = true;
							}
							else if (scores[i].Score == scores[playerIdx].Score) 
							{
								higherPriority = i < playerIdx;
							}
							if (higherPriority)
							{
								break;
							}
						}
					}
				}
				if(higherPriority)
				{
					continue;
				}
				
				
				// Zero for the highest score; players later in the sorted order get larger
				// positions.
				int position = Array.IndexOf( scoresSorted, scores[playerIdx] );
				// A draw means the same score appears more than once in the array; it takes
				// precedence over won and lost.
				bool wasTie = scores.Count( score => score.Score == scores[playerIdx].Score ) > 1;
				// The tie check counts every player, human or AI, so sharing last place also
				// reports drew: scores 8, 8 and 15 give drew for either player on 8.
				String result = String.Empty;
				if( wasTie ) 
				{ 
					result = "drew"; 
				}
				else if( position == 0 ) 
				{ 
					result = "won"; 
				}
				else 
				{ 
					result = "lost"; 
				}
				// The dictionary is reused for each AI, and clearing it first keeps Dictionary.Add
				// from throwing on keys left over from the previous event.
				dict.Clear();
				dict.Add("game_seed", gameStateManager.CurrentState.Persistent.GridDeckSeed);
				dict.Add("num_players", gameStateManager.CurrentState.Persistent.PlayerCount);
				dict.Add("difficulty", playerConfig.difficulty.ToString());
				dict.Add("position", position);
				dict.Add("result", result);
				LogEvent( "ai_result", dict);
			}
		}
}
