/*
 * Holds each achievement as a pair of live component copies: the current state and the last-viewed
 * state. LoadRepo instantiates both from the repo's definitions and points the serialisable Data
 * fields at the copies' Data objects, so ToJSON writes progress but skips the components. Loading
 * JSON never replaces entries. It parses into a separate instance, then merges each entry into the
 * loaded achievement with the same ID. A binder limits the types the JSON may name to the
 * achievement data types.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

namespace Shared.Scripts.Achievements
{
	[Serializable]
    public class AchievementStateData
    {
        [JsonIgnore]
		public Achievement currentState;
        [JsonIgnore]
		public Achievement lastViewedState;

        /// <summary>
        /// Set in LoadRepo to the same objects as currentState.Data and lastViewedState.Data, so
        /// merging into these updates the components.
        /// </summary>
        public AchievementData currentStateData;
        public AchievementData lastViewedStateData;

		public void Merge(AchievementStateData otherState)
		{			
			currentStateData.Merge(otherState.currentStateData);
			// Saved data may lack a last-viewed state; then only current progress is merged.
			if(otherState.lastViewedStateData != null)
			{
				lastViewedStateData.Merge(otherState.lastViewedStateData);
			}
		}
    }

    [Serializable]
    public class AchievementServiceData : IDisposable
    {     
        [JsonProperty]
        private List<AchievementStateData> _achievements = new List<AchievementStateData>();

		public void Dispose()
		{
			foreach(var achievement in _achievements)
			{
				// DestroyImmediate removes the objects at once instead of at the end of the frame.
				UnityEngine.Object.DestroyImmediate(achievement.currentState.gameObject);

				if(achievement.lastViewedState != null)
					UnityEngine.Object.DestroyImmediate(achievement.lastViewedState.gameObject);
			}
		}

		public List<AchievementStateData> GetAchievements()
		{
			return _achievements;
		}

		public AchievementStateData GetAchievement(string ID)
		{
			// Linear search by ID. Returns null when no achievement matches.
			return _achievements.Find((achievement)=> achievement.currentStateData.achievementID == ID);
		}

		public void ResetLastState(AchievementStateData achievementState)
		{
			// The merge keeps the higher completion and count, so the viewed copy catches up to
			// the current one. This clears new progress whenever the viewed copy was not already
			// ahead.
			achievementState.lastViewedState.Data.Merge(achievementState.currentState.Data);
		}

		public void ResetLastState(string achievementID)
		{
			ResetLastState(GetAchievement(achievementID));
		}

		public void ResetLastStates()
		{
			foreach(var stateData in _achievements)
			{				
				ResetLastState(stateData);
			}
		}

        public void LoadRepo(AchievementRepo repo)
        {           
	        foreach (var achievement in repo.achievements)
			{
				// Initialize achievement
				var persistentAchievement = UnityEngine.Object.Instantiate(achievement);
				UnityEngine.Object.DontDestroyOnLoad(persistentAchievement.gameObject);
				persistentAchievement.gameObject.SetActive(false);
				// The ID is the definition's object name, so renaming a definition separates it
				// from progress saved under the old name.
				persistentAchievement.Data.achievementID = achievement.name;

				// Cloning the current copy gives the viewed copy the same type and settings. Reset
				// then clears its progress.
				Achievement viewedAchievement = UnityEngine.Object.Instantiate(persistentAchievement);
				viewedAchievement.Data.achievementID = persistentAchievement.achievementID;
				viewedAchievement.Reset();
				UnityEngine.Object.DontDestroyOnLoad(viewedAchievement);
				viewedAchievement.gameObject.SetActive(false);

				var stateData = new AchievementStateData();
				stateData.currentStateData = persistentAchievement.Data;
				stateData.lastViewedStateData = viewedAchievement.Data;

				stateData.currentState = persistentAchievement;
				stateData.lastViewedState = viewedAchievement;

				_achievements.Add(stateData);
			}
        }

		#region Serialization

		public string ToJSON()
		{			
			var settings = new JsonSerializerSettings() 
			{ 
				TypeNameHandling = TypeNameHandling.All
			};

			return JsonConvert.SerializeObject(this, settings);
		}

		public void FromJSON(string json)
		{					
			// Merges rather than replaces, so loading never lowers progress already in memory.
			Merge(CreateDataFromJSON(json));
		}

		public void Merge(AchievementServiceData otherData)
		{			
			foreach(var achievement in _achievements)
			{				
				var otherAchievement = otherData.GetAchievement(achievement.currentStateData.achievementID);

				// Entries in the JSON with no matching loaded achievement are ignored. Loaded
				// achievements missing from the JSON keep their state.
				if(otherAchievement == null)
				{					
					continue;
				}

				achievement.Merge(otherAchievement);
			}
		}

		public void Merge(string json)
		{
			Merge(CreateDataFromJSON(json));
		}

		public static AchievementServiceData CreateDataFromJSON(string json)
		{
			var settings = new JsonSerializerSettings() 
			{ 
				TypeNameHandling = TypeNameHandling.All,
				SerializationBinder = new AchievementTypesBinder()
			};

			// Type names in the JSON decide which data classes are built, such as
			// CountableAchievementData. The binder throws JsonSerializationException for any other
			// type.
			return JsonConvert.DeserializeObject<AchievementServiceData>(json, settings);
		}

		public static string MergeData(string dataA, string dataB)
		{
			// Merges two JSON strings without touching the live components: A's entries take B's
			// progress, and the merged A is written back as JSON.
			var achievementDataA = CreateDataFromJSON(dataA);
			var achievementDataB = CreateDataFromJSON(dataB);

			achievementDataA.Merge(achievementDataB);

			return achievementDataA.ToJSON();
		}

		// Binds only the types that ToJSON writes; any other type named in the data is refused.
		private class AchievementTypesBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				var type = base.BindToType(assemblyName, typeName);
				// Types are compared exactly, so AchievementData subclasses other than
				// CountableAchievementData are refused too.
				if(type != typeof(AchievementServiceData) && type != typeof(List<AchievementStateData>) && type != typeof(AchievementStateData)
					&& type != typeof(AchievementData) && type != typeof(CountableAchievementData))
					throw new JsonSerializationException("Type not allowed in achievement data: " + typeName);
				return type;
			}
		}
		#endregion
	}
}
