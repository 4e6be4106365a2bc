/*
 * Scores a fed cat at two points per unit of food it holds and lays out its four food icons by
 * food type. On the cattery card, each icon is enabled when the cat holds that food and pops when
 * its count has risen since the last redraw. On the grid, all four icons show disabled. The
 * dragged-icon and target lookups map a food type straight to its icon slot.
 */
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;
using UnityEngine.UI;


public class Cow : MonoBehaviour, ICatScore, ICatFoodLayout
{
	public int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex)
	{
        //based on amount of food eaten
        if (!card.IsFed())
        {
            return Scoring.UnfedCatScore;
        }

		// Sums every food type the cat holds. For example, 2 tuna and 1 milk make 3 units, which
		// score 6 points.
		int foodEaten = card.GetAllFoodCounts().Sum();

        return foodEaten * 2;
    }

    public void UpdateCatteryFoodDisplay(GameCatteryCard card, Image[] foodImages, FoodIconImageData foodIcons)
    {
        UpdateFoodSprites(card, foodImages, foodIcons, CatCardFoodData.FoodType.tuna);
        UpdateFoodSprites(card, foodImages, foodIcons, CatCardFoodData.FoodType.meat);
        UpdateFoodSprites(card, foodImages, foodIcons, CatCardFoodData.FoodType.milk);
        UpdateFoodSprites(card, foodImages, foodIcons, CatCardFoodData.FoodType.wild);
    }

    public void UpdateGridFoodDisplay(GameCard card, Image[] foodImages, FoodIconImageData foodIcons)
    {
        // Ignores the card, so it needs at least four images, one per food type index.
        for (int i = 0; i < 4; i++)
        {
            foodImages[i].sprite = foodIcons.GetSprite((CatCardFoodData.FoodType)i, FoodIconImageData.Status.Disabled);
            foodImages[i].gameObject.SetActive(true);
        }
    }
    public void UpdateCatteryDraggedIcon(GameCatteryCard card, CatCardFoodData.FoodType foodType, Image[] foodImages, FoodIconImageData foodIcons)
    {
        // The icon is enabled only when more than one unit is held. With exactly one unit it shows
        // disabled.
        FoodIconImageData.Status status = card.GetFoodCount(foodType) > 1 ? FoodIconImageData.Status.Normal : FoodIconImageData.Status.Disabled;
        foodImages[(int)foodType].sprite = foodIcons.GetSprite(foodType, status);
    }
    public int GetCatteryDraggedIconIndex(CatCardFoodData.FoodType foodType)
    {
        return (int)foodType;
	}
    public int GetCatteryFoodTargetIndex(Image[] foodImages, CatCardFoodData.FoodType foodType)
    {
        return (int)foodType;
    }

    /// <summary>
    /// Counts seen at the previous redraw, kept per component instance. They start at zero, so the
    /// first redraw that shows food pops.
    /// </summary>
    int[] lastFoodCounts = new int[4];

    private void UpdateFoodSprites(GameCatteryCard card, Image[] foodImages, FoodIconImageData foodIcons, CatCardFoodData.FoodType foodType)
    {
        FoodIconImageData.Status status = card.GetFoodCount(foodType) > 0 ? FoodIconImageData.Status.Normal : FoodIconImageData.Status.Disabled;
        Sprite sprite = foodIcons.GetSprite(foodType, status);
        foodImages[(int)foodType].sprite = sprite;

        // If the slot has a preview item, it is told which food type it shows.
        CatteryPreviewFoodItem catteryPreviewFoodItem = foodImages[(int)foodType].GetComponent<CatteryPreviewFoodItem>();
        if (catteryPreviewFoodItem != null)
        {
            catteryPreviewFoodItem.foodType = foodType;
        }

        foodImages[(int)foodType].gameObject.SetActive(true);
        
        // Check if value has been modified
        if (card.GetFoodCount(foodType) > lastFoodCounts[(int)foodType])
        {
            UIUtils.TweenPunch(foodImages[(int)foodType].transform, 0.3f, 1.2f);
        }

        // Stored after the check so the next redraw compares against this one. A drop in count
        // updates silently with no pop.
        lastFoodCounts[(int)foodType] = card.GetFoodCount(foodType);
    }
}
