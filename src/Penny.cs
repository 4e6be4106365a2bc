/*
 * Gives a fed cat one point for each toy card of any type that has been added to its owner's
 * cattery.
 */
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;


public class Penny : MonoBehaviour, ICatScore
{
	public int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex)
	{
		if(!card.IsFed())
		{
			return Scoring.UnfedCatScore;
		}

        return gameState.Current.Players[owningPlayerIndex].Cattery.toyCounters.Sum();
    }
}
