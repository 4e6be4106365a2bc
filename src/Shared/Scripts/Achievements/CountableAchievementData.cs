/*
 * Achievement progress that also carries a count. Reset zeroes the count, and Merge keeps the
 * higher of the two counts on top of the base merge. When the other side is countable, CompareTo
 * also requires equal counts.
 */
using UnityEngine;

namespace Shared.Scripts.Achievements
{
	[System.Serializable]
	public class CountableAchievementData : AchievementData
	{
		public int currentCount;

		public override void Reset()
		{
			IsComplete = false;
			currentCount = 0;
		}

		public override void Merge(AchievementData data)
		{			
			base.Merge(data);

			var countableData = data as CountableAchievementData;
			// For example, a local count of 4 and a remote count of 7 merge to 7.
			currentCount = Mathf.Max(currentCount, countableData.currentCount); 
		}

		public override bool CompareTo (AchievementData otherData)
		{
			var countableData = otherData as CountableAchievementData;

			if(countableData == null)
				return base.CompareTo (otherData);
			
			return currentCount == countableData.currentCount && base.CompareTo (otherData);
		}
	}
}
