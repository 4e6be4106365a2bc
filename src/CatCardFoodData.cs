/*
 * Component giving a food card its food type and amount, one by default.
 */
using UnityEngine;

public class CatCardFoodData : MonoBehaviour
{
    public enum FoodType
    {
        tuna,
        meat,
        milk,

		wild,

        noof
    }

    public FoodType Type;

    public int Amount = 1;
}
