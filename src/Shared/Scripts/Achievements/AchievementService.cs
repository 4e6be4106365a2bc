/*
 * Loads, tracks and saves achievement progress. LoadRoutine loads the definitions from an asset
 * bundle, builds AchievementServiceData from them, merges saved progress from PlayerPrefs, opens
 * the notification scene, notifies each achievement and starts a cloud sync. When an achievement
 * is earned, a notification is queued, data is saved locally and to the cloud, and the event is
 * logged to analytics. Callers find new progress by comparing each current state with a
 * last-viewed copy, and ResetLastState marks an achievement as viewed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Shared.Scripts.Services.pribevex;
using System;
using System.Collections;

namespace Shared.Scripts.Achievements
{
	public class AchievementService : AsyncService,IDisposable
    {
		[Inject] AssetBundleService _assetBundles;
		[Inject] SceneDirector		_director;
		[Inject] AmplitudeAnalytics _analytics;
		[Inject] LocalisationService _localisation;
		[Inject] NBSCloudSaveService _cloudSave;
		[Inject] CoroutineRunner _coroutine;

		private AchievementNotificationRoot _notifications;

		/// <summary>
		/// Created in LoadRoutine. The queries below read it, so they are only usable after
		/// loading.
		/// </summary>
		private AchievementServiceData _achievementData = null;

		/// <summary>
		/// Localisation keys are these prefixes followed by the achievement ID.
		/// </summary>
		private const string achievement_name_prefix = "achievement_name_";
		private const string achievement_info_prefix = "achievement_info_";

	    protected override IEnumerator LoadRoutine()
	    {
			var assetLoad = _assetBundles.LoadAssetAsync<GameObject>("achievements", "AchievementRepo");
		    yield return assetLoad;
		   
			var achievementRepo = assetLoad.Asset.GetComponent<AchievementRepo>(); 
			
			_achievementData = new AchievementServiceData();
			// The definitions must be loaded before saved data is merged, because merging only
			// updates achievements already in the list. Saved entries with no matching definition
			// are skipped.
			_achievementData.LoadRepo(achievementRepo);

			LoadAchievements();

			// Load notification scene
			var loadComplete = _director.AddNewScene<AchievementNotificationRoot>();
			yield return loadComplete;
			yield return loadComplete.Root.Ready;

			_notifications = loadComplete.Root;

			// Calling DontDestroyOnLoad on the root component keeps its GameObject across scene
			// loads.
			UnityEngine.Object.DontDestroyOnLoad(_notifications);

			// Notify achievements that they are loaded
			foreach(var achievement in _achievementData.GetAchievements()){
				// Runs after saved progress has been merged, so overrides see the restored state.
				achievement.currentState.OnAchievementsLoaded(this);
			}
                  
			CloudSync();
	    }

		#region Disposable

		public void Dispose()
		{
			Debug.Log("Disposing Achievements Service");

			SaveAchievements();
			_achievementData.Dispose();
		}

		#endregion

		#region public

	    public AchievementStateData GetAchievement(string ID)
	    {
			return _achievementData.GetAchievement(ID);
	    }

		public List<AchievementStateData> GetAchievements()
		{
			return _achievementData.GetAchievements();
		}

		public string GetLocalisedName(string achievementID)
		{
			return _localisation.GetText(achievement_name_prefix + achievementID);
		}

		public string GetLocalisedDescription(string achievementID)
		{
			var result = _localisation.GetText(achievement_info_prefix + achievementID);

			var achievement = GetAchievement(achievementID).currentState;
			// Reflection looks for a field named targetCount on the concrete achievement class,
			// public or not. Achievements without one keep their text unchanged.
			var targetCountField = achievement.GetType().GetField("targetCount",System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Static|System.Reflection.BindingFlags.Public);

			// Replace the {n} keyword with the target number of an achievemnet, if there is one
			if(targetCountField != null)
			{
				var value = targetCountField.GetValue(achievement);
				// For example, text "Win {n} games" with targetCount 10 becomes "Win 10 games".
				result = result.Replace("{n}",value.ToString());
			}

			return result;
		}

		public void ResetLastState(string achievementID, bool writePrefs = true)
		{
			_achievementData.ResetLastState(achievementID);

			// With writePrefs false nothing is saved; the change stays in memory until the next
			// SaveAchievements.
			if(writePrefs)
			{
				SaveAchievements();
			}
		}

		public void ResetLastStates()
		{
			_achievementData.ResetLastStates();
			SaveAchievements();
		}

		public bool HasNewProgress()
		{
			var achievements = _achievementData.GetAchievements();

			foreach(var achievement in achievements)
			{			
				if(HasNewProgress(achievement))
				{
					return true;
				}
			}

			return false;
		}

		public bool HasNewProgress(AchievementStateData achievement)
		{
			// CompareTo returns true when the states match, so the negation means progress since
			// last viewed. For countable data a different count also counts as new progress.
			return !achievement.currentState.Data.CompareTo(achievement.lastViewedState.Data);
		}

		public List<AchievementStateData> GetNewlyEarnedAchievements()
		{
			var achievements = new List<AchievementStateData>();

			var allAchievements = _achievementData.GetAchievements();

			foreach(var achievement in allAchievements)
			{
				// Keeps only achievements that changed since last viewed and are now complete;
				// progress on incomplete ones is left out.
				if(HasNewProgress(achievement) && achievement.currentState.Data.IsComplete)
				{
					achievements.Add(achievement);
				}
			}

			return achievements;
		}

		public float GetUnlockedPercent()
		{		
			var countedAchievements = _achievementData.GetAchievements().Where((achievement)=>
				{
					return achievement.currentState.includeInUnlockCount;
				}).ToList();

			// Counted as a float so the division is fractional: 3 complete out of 12 counted gives
			// 0.25.
			float unlockedCount = countedAchievements.Count((achievement)=> achievement.currentState.Data.IsComplete);

			return unlockedCount / countedAchievements.Count;
		}

		#endregion
		#region protected

		public void AchievementEarned(Achievement achievement)
		{
			Debug.Log("Achievement earned " + GetLocalisedName(achievement.achievementID) + " - " + achievement.achievementID);

			// Needs LoadRoutine to have finished, because _notifications is set there.
			_notifications.DisplayUnlock(achievement.achievementID);

			SaveAchievements();

			_analytics.LogAchievementEarned(achievement.achievementID);
	    }

		#endregion
		#region private

		/// <summary>
		/// PlayerPrefs key under which the whole AchievementServiceData JSON is stored locally.
		/// </summary>
		private readonly string AchievementDataKey = "achievement_data";

		#region data syncing

		public void SaveAchievements()
	    {			
			// CloudSync only starts a coroutine. The local write happens within this call.
			CloudSync();
	        SaveToLocal();
	    }

		private void SaveToLocal() 
		{			
			// Serialises the current and last-viewed data of every achievement. The Achievement
			// components themselves are excluded with JsonIgnore.
			var data = _achievementData.ToJSON();
            
			PlayerPrefs.SetString(AchievementDataKey, data);
	        PlayerPrefs.Save();            
		}

		private void LoadAchievements()
	    {						
			if(PlayerPrefs.HasKey(AchievementDataKey))
			{				
				if(CatGameGlobalSettings.AchievementLogs)
				{
					Debug.Log("Loading achievement data.");
				}

				var data = PlayerPrefs.GetString(AchievementDataKey);
				// FromJSON merges into the definitions already loaded, so progress only rises:
				// completion is OR-ed and counts take the maximum.
				_achievementData.FromJSON(data);
			}
		}

		#endregion
		#region cloud syncing

		private void CloudSync()
		{
			_coroutine.Run(CloudSyncRoutine());
		}

		private IEnumerator CloudSyncRoutine()
		{
            // Passes the local JSON, together with MergeHandler, to the cloud save service for the
            // achievements bucket.
            var data = _achievementData.ToJSON();
			yield return _cloudSave.SyncBucket(MergeHandler,
	            "achievements",
	            data);
		}

		private IEnumerator MergeHandler(NBSCloudSaveService.MergeBucketResult result, string remote, string local)
		{
			// Merge remote values into the local data, then resave the file
			_achievementData.FromJSON(remote);

			SaveToLocal();

			var data = _achievementData.ToJSON();
			
			result.Complete(data);

			yield break;
		}

		#endregion

		#endregion
    }
}
