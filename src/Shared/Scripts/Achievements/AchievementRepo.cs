using UnityEngine;

namespace Shared.Scripts.Achievements
{
	/// <summary>
	/// Asset that defines all of the achievements in the game. It is bundled with the assetbundle services.
	/// </summary>
	public class AchievementRepo : MonoBehaviour
	{
		public Achievement[] achievements;
	}
}
