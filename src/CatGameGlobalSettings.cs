/*
 * Process-wide game settings held as mutable static fields: debug switches, AI test options,
 * tutorial flags, minimum versions, and per-area log and analytics toggles. Any code can read or
 * overwrite them at any time, and nothing here resets them. The installer binds a remote config
 * service typed on this class. CatCardData.CountPerDeck reads UseSmallDeck and RunTutorial to
 * force one copy per card. The static constructor runs before the first use of any member, so that
 * first use also turns on DOTween's smoothed delta time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;

using Shared.Scripts;
using Shared.Scripts.Services;
using Shared.Scripts.Achievements;

using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;

public class CatGameGlobalSettings
{
    public static readonly string RemotePrefix = "CatGame_";

    public static bool EnableSaveGames = false;
	public static bool EnableAnimations;
	public static bool UseSmallDeck;
    public static int  specificSeed = -1;

    public static bool AITest;
    public static bool RunAIAdvisor;
    /// <summary>
    /// AI test options default to no UI, waiting for input, 500 games and 2 players.
    /// </summary>
    public static bool AITestNoUI = true;
    public static bool AIWaitForInput = true;
    public static int  NumAIGames = 500;
    public static int  NumAIPlayers = 2;
    public static bool AutoPlay;
    public static bool EnableTutorial = true;
    public static bool RunTutorial;
    public static bool FirstRunTutorialEnabled;

	public static int LowestMajorVersion;
	public static int LowestMinorVersion;

    public static int FacebookSigninVersion;

    public static bool ForceScoreSubmission;

    public static bool AchievementLogs;
    public static bool RemoteSettingsLogs;
    public static bool ServiceManagerLogs;
    public static bool SceneManagerLogs;
    public static bool LocalisationLogs;
    public static bool AnalyticsLogs;
    public static bool AudioLogs;
    public static bool FrameRateLogs;
    public static bool CrashReportLogging;
    public static bool AssetBundleLogging;
    public static bool NBSRequestLogs = true;
    public static bool NBSLogs = true;
    public static bool GameplayLogs;

    public static bool AnyAnalytics = true;
    public static bool TutorialAnalytics = true;
    public static bool GameFlowAnalytics = true;
    public static bool GameCompleteAnalytics = true;
    public static bool AchievementAnalytics = true;

	/// <summary>
	/// Runs once per app domain, before any static field of this class is first read.
	/// </summary>
	static CatGameGlobalSettings()
	{
		DOTween.useSmoothDeltaTime = true;
	}
}
