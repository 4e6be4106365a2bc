/*
 * Gives a fed cat two points for each costume card that has been added to its owner's cattery. An
 * unfed cat gets the unfed score.
 */
using CatGame.Scripts.Logic;
using UnityEngine;


public class Zoroaster : MonoBehaviour, ICatScore
{
	public int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex)
	{
		if(!card.IsFed())
		{
			return Scoring.UnfedCatScore;
		}

        int costumeCount = gameState.Current.Players[owningPlayerIndex].Cattery.GetCardCount(CatCardData.CardType.costume);

        return costumeCount * 2;
    }
}
