/*
 * Gives a fed cat 7 points when its owner has strictly more fed cats than every other player, and
 * 3 otherwise. An unfed cat gets the unfed score.
 */
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;


public class Hemingway : MonoBehaviour, ICatScore
{
	public int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex)
	{
		if(!card.IsFed())
		{
			return Scoring.UnfedCatScore;
		}
		
		int[] fedCatCounts = new int[gameState.Persistent.PlayerCount];

        for (int i = 0; i < fedCatCounts.Length; i++)
        {
            foreach (GameCatteryCard otherCard in gameState.Current.Players[i].Cattery.Cats)
            {
                if (otherCard.IsFed())
                {
                    fedCatCounts[i]++;
                }
            }
        }

        int highestCount = fedCatCounts.Max();
        // A shared lead does not count. For example, with counts {4, 4, 2}, the owner's 4 equals
        // the maximum but two players have it, so the score is 3.
        if (fedCatCounts[owningPlayerIndex] == highestCount && fedCatCounts.Count(count => count == highestCount)==1)
        {
            return 7; // Maximum points for being in the lead
        }
        else
        {
            return 3; // Default points when not in the sole lead
        }
    }
}
