/*
 * Gives a fed cat one point for each fed white cat in its owner's cattery, counting itself if it
 * is white. An unfed cat gets the unfed score.
 */
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;


public class Dinah : MonoBehaviour, ICatScore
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
			if (otherCard.CatData.colours.Contains(CatCardCatData.Colour.white) && otherCard.IsFed())
			{
				counter++;
			}
		}

		return counter;
	}
}
