/*
 * Adds one catnip to the cattery when its cat first becomes fed and takes it back on the next food
 * removal. The _isFed flag makes each step run once per fed spell.
 */
using CatGame.Scripts.Logic;
using UnityEngine;


public class Macak : MonoBehaviour, ICatCardEventHandler
{
	private bool _isFed = false;
	
	public void OnAddedToCattery(GameCatteryCard card, GameCattery cattery)
	{
	}

	public void OnFoodAssigned(GameCatteryCard card, GameCattery cattery, CatCardFoodData.FoodType foodType)
	{
		if (_isFed)
		{
			// Only run this logic if the food was JUST assigned to fed status
			return;
		}

		if (card.IsFed())
		{
			cattery.AddItem(CatCardItemData.ItemType.catnip);
			_isFed = true;
		}
	}


	public void OnFoodRemoved(GameCatteryCard card, GameCattery cattery)
	{
		if (!_isFed)
		{
			return;
		}
		
		// RemoveItem throws if no catnip is left to take.
		cattery.RemoveItem(CatCardItemData.ItemType.catnip, 1);
		_isFed = false;
	}
}
