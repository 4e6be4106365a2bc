/*
 * Holds one cat card's colours, fed score, per-food requirements and special-rule flags as
 * inspector-set fields. It also reports whether the card carries an extra effect, meaning a
 * scoring component or an event-handler component on the same GameObject. That lookup happens
 * once, on the first read of hasEffect, and the result is cached. Later component changes are
 * therefore not seen.
 */
using System.Collections.Generic;

using UnityEngine;

using CatGame.Scripts.Logic;

public class CatCardCatData : MonoBehaviour
{
    public enum Colour
    {
        black = 0,
        orange,
        white,
        noof
    }

    public List<Colour>		colours;

    public int fedScore;

    [Header("Food Requirements")]
    public int tunaRequirement;
	public int meatRequirement;
	public int milkRequirement;
    public bool hasNoRequirements;

    [Header("Special Rules")]
    public int fedRequirement = -1;
    public bool acceptsWild = true;
    public bool assignWildFood = true;

    public bool hasEffect
    {
		get 
		{ 
            if (!_checkedEffect)
            {
                // This isn't an awesome solution... but it removes a dependency of the card data on the scorer
                // and lets us simply push to this reference
                catScorer = GetComponent<ICatScore>();
                catEventHandler = GetComponent<ICatCardEventHandler>();
                _checkedEffect = true;
            }

            // True if either component was found on the first check; both lookups are cached even
            // when they return null.
            return (catScorer != null) || (catEventHandler != null);
        }
    }
        

    bool _checkedEffect;
    ICatScore catScorer;
	ICatCardEventHandler catEventHandler;

    /// <summary>
    /// Maps a food type to its requirement field; wild, noof and any other value return 0.
    /// </summary>
    public int GetFoodRequirement(CatCardFoodData.FoodType food)
    {
        switch (food)
        {
            case CatCardFoodData.FoodType.tuna: return tunaRequirement;
            case CatCardFoodData.FoodType.meat: return meatRequirement;
            case CatCardFoodData.FoodType.milk: return milkRequirement;
            default: return 0;
        }
    }

    public int GetTotalFoodRequirementCount()
    {
        // Sums only the three named foods, e.g. tuna 2, meat 1, milk 0 gives 3.
        return tunaRequirement + meatRequirement + milkRequirement;
    }
}
