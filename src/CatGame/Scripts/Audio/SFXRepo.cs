/*
 * Defines the cat game's sound vocabulary by binding the shared generic SFXRepo and SFXService to
 * two enums, one for event-level effects and one for raw effects. CatSFXService adds nothing
 * beyond fixing those type arguments.
 */
using UnityEngine;

namespace CatGame.Scripts.Audio
{
    public class CatSFXRepo : Shared.Scripts.Audio.SFXRepo<CatSFXRepo.EventSoundEffect, CatSFXRepo.RawSoundEffect>
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting or removing one
        /// renumbers every later member. Entries marked _Deprecated still hold their positions.
        /// </summary>
        public enum EventSoundEffect
        {
            CardDraw,
            CardsDrawnGrid_Deprecated,
            CardFlip,
            CardPreviewOpened,
            CardPreviewClosed,
            CatAssignedFood,
            CatRemovedFood,
            CatteryOpened,
            CatteryClosed,
            GameLost,
            GameWon,
            GridFlash,
            MenuSelect,
            PickUpCatnip,
            PickUpChicken,
            PickUpMilk,
            PickUpWild,
            PickUpPoster,
            PickUpToy,
            PickUpTuna,
            SelectRowColOne,
            SelectRowColTwo,
            SelectRowColThree,
            SelectCatteryFood,
            UseSprayBottle,
            TakeRow,
            CollectCard,
            PickUpSpray,
            PickUpCat,
            PickUpCostume,
            ButtonPress,
            ResultsItemAccent,
            SceneTransition,
            CatFullyFed,
            ResultsItemTransition,
            AchievementEarned,
            AchievementFill,
            DialogueTransition
        }

        /// <summary>
        /// Also numbered implicitly from 0, but in a different order from EventSoundEffect. For
        /// example, GameLost is 9 there and 8 here, so the two enums cannot be converted by
        /// casting.
        /// </summary>
        public enum RawSoundEffect
        {
            CardDraw,
            CardDrawNine_Deprecated,
            CardFlip,
            CardWiggleNine,
            CatNegative,
            CatPositive,
            CatteryClose,
            CatteryOpen,
            GameLost,
            GameWon,
            MenuSelect,
            PickUpCatnip,
            PickUpChicken,
            PickUpMilk,
            PickUpWild,
            PickUpPoster,
            PickUpToy,
            PickUpTuna,
            PointsDecrease,
            PointsIncrease,
            SelectRowColOne,
            SelectRowColTwo,
            SelectRowColThree,
            SelectCatteryFood,
            SprayBottle,
            TakeRow,
            PickUpSpray,
            ResultsItemAccent,
            CatFullyFed,
            ResultsItemTransition,
            PickUpCostume,
            AchievementUnlocked,
            AchievementFill,
            DialogueSwoosh,
            ShortPing,
            CollectCardAccent
        }
    }

    /// <summary>
    /// Binds the shared service to the same two enums as CatSFXRepo.
    /// </summary>
    public class CatSFXService : Shared.Scripts.Audio.SFXService<CatSFXRepo.EventSoundEffect, CatSFXRepo.RawSoundEffect>
    {
    }
}
