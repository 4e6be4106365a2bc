/*
 * Base for achievements with a numeric target. Progress is stored in a CountableAchievementData,
 * which the constructor installs so that CountableData, being Data cast with as, is non-null for
 * subclasses.
 */
using Shared.Scripts.Achievements;
using UnityEngine;

namespace CatGame.Scripts.Achievements {

    public abstract class CountableCatGameAchievement : CatGameAchievement {
        [SerializeField] public int targetCount;
        [SerializeField] public bool singleGame;

        [HideInInspector] public CountableAchievementData CountableData => Data as CountableAchievementData;
        
        public CountableCatGameAchievement() {
            Data = new CountableAchievementData();
        }

        public virtual string GetProgressString(AchievementService achievementService) {
            // Example: count 3 and targetCount 10 give "3/10".
            return CountableData.currentCount + "/" + targetCount;
        }
    }

}
