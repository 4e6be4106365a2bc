/*
 * Gives a fed cat two points for each fed black cat in its owner's cattery, counting itself if it
 * is black. An unfed cat gets the unfed score.
 */
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;


public class Eliot : MonoBehaviour, ICatScore
{
	public int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex)
	{
		if(!card.IsFed())
		{
			return Scoring.UnfedCatScore;
		}
		
		int counter = 0;
		foreach (GameCatteryCard otherCard in gameState.Current.Players[owningPlayerIndex].Cattery.Cats)
		{
			if (otherCard.CatData.colours.Contains(CatCardCatData.Colour.black) && otherCard.IsFed())
			{
				counter += 2;
			}
		}

		return counter;
	}
}
