/*
 * Gives a fed cat four points for each complete set of the three colours among the fed cats in its
 * owner's cattery.
 */
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;


public class LeVarPurrton : MonoBehaviour, ICatScore
{
	public int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex)
	{
		if(!card.IsFed())
		{
			return Scoring.UnfedCatScore;
		}
		
		int[] colorCounts = new int[3]; // 3 colors

        foreach (GameCatteryCard otherCard in gameState.Current.Players[owningPlayerIndex].Cattery.Cats)
        {
            if (otherCard.IsFed())
            {
				foreach(CatCardCatData.Colour colour in otherCard.CatData.colours)
				{
					colorCounts[(int)colour]++;
				}
            }
        }

        // The rarest colour limits the number of sets. For example, counts of 3, 2 and 5 give a
        // minimum of 2, so 8 points. A cat with several colours adds to each of them.
        return colorCounts.Min() * 4;
    }
}
