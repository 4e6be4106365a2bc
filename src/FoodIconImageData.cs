/*
 * Holds one sprite array per food type and returns a sprite chosen by type and status. The
 * status's numeric value is used as the index into that type's array.
 */
using System;
using UnityEngine;

public class FoodIconImageData : MonoBehaviour
{
    public enum Status
    {
        Disabled = 0,
        Normal = 1,
        Satisfied = 2,
        Wild = 3
    }

    [Header("Tuna Icons")]
    public Sprite[] tunaIcons;

    [Header("Meat Icons")]
    public Sprite[] meatIcons;

    [Header("Milk Icons")]
    public Sprite[] milkIcons;

    [Header("Wild Icons")]
    public Sprite[] wildIcons;

    [Space]
    public Sprite anyFoodIcon;

    public Sprite GetSprite(CatCardFoodData.FoodType type, Status status)
    {
        Sprite[] icons;
        switch (type)
        {
            case CatCardFoodData.FoodType.tuna:
                icons = tunaIcons;
                break;

            case CatCardFoodData.FoodType.meat:
                icons = meatIcons;
                break;

            case CatCardFoodData.FoodType.milk:
                icons = milkIcons;
                break;

            case CatCardFoodData.FoodType.wild:
                icons = wildIcons;
                break;

            default:
                // A food type outside the four handled cases throws instead of returning a sprite.
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        // Each array needs at least four sprites in the order Disabled, Normal, Satisfied, Wild.
        // For example, Satisfied (2) reads the third entry, and a shorter array throws
        // IndexOutOfRangeException.
        return icons[(int)status];
    }
}
