/*
 * Puts two wild food into its cattery's pool when the card is added, and does nothing on feeding
 * or food removal.
 */
using CatGame.Scripts.Logic;
using UnityEngine;


public class Moonbeam : MonoBehaviour, ICatCardEventHandler
{
	public void OnAddedToCattery(GameCatteryCard card, GameCattery cattery)
	{
		cattery.AddFood(CatCardFoodData.FoodType.wild, 2);
	}

	public void OnFoodAssigned(GameCatteryCard card, GameCattery cattery, CatCardFoodData.FoodType foodType)
	{
	}

	public void OnFoodRemoved(GameCatteryCard card, GameCattery cattery)
	{
	}
}
