/*
 * Base component for one achievement. The inspector holds its icon and whether it counts toward
 * the unlock percentage, and Data holds the progress that is saved, reset and merged. ToJSON and
 * FromJSON serialise the whole component with type names. FromJSON merges the parsed copy's Data
 * into this one instead of replacing it. Subclasses can override the OnAchievementsLoaded hook.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Shared.Scripts.Achievements
{
	public abstract class Achievement : MonoBehaviour
	{
	    public Sprite Icon;

		[SerializeField]
		public bool includeInUnlockCount = true;

		[HideInInspector]
		public AchievementData Data = new AchievementData();

		[HideInInspector]
		public string achievementID
		{
			get
			{
				return Data.achievementID;
			}
		}

		public virtual void OnAchievementsLoaded(AchievementService achievementService)
		{
		}
	 
		public void Reset()
		{			
			Data.Reset();
		}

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
			var settings = new JsonSerializerSettings()
			{ 
				TypeNameHandling = TypeNameHandling.All
			};
			var other = JsonConvert.DeserializeObject<Achievement>(json, settings);
	        
			Merge(other);
		}

		public void Merge(Achievement other)
		{
			Data.Merge(other.Data);
		}
	}
}
