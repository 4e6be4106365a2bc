/*
 * Saved progress for one achievement. Merge takes the other ID and stays complete once either side
 * is complete. CompareTo returns true when both completion flags match.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Shared.Scripts.Achievements
{
	[System.Serializable]
	public class AchievementData
	{
		public string achievementID;

		public bool IsComplete;

		public virtual void Reset()
		{
			IsComplete = false;	
		}

		public virtual void Merge(AchievementData data)
		{			
			achievementID = data.achievementID;
			IsComplete = IsComplete || data.IsComplete;
		}

		public virtual bool CompareTo(AchievementData otherData)
		{
			return IsComplete == otherData.IsComplete;			
		}
	}
}
