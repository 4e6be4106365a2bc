/*
 * Scores a cattery cat. An unfed card returns Scoring.UnfedCatScore; a fed card scores one point
 * for each fed cat with the orange colour in its owner's cattery, and that count can include this
 * card itself.
 */
using UnityEngine;

public class Alvin : MonoBehaviour, CatGame.Scripts.Logic.ICatScore
{
    public int CalcScore(CatGame.Scripts.Logic.GameCatteryCard card, CatGame.Scripts.Logic.GameState gameState, int owningPlayerIndex)
    {
        if (!card.IsFed())
        {
            return CatGame.Scripts.Logic.Scoring.UnfedCatScore;
        }

        int bonus = 0;
        foreach (var cat in gameState.Current.Players[owningPlayerIndex].Cattery.Cats)
        {
            if (cat.CatData.colours.Contains(CatCardCatData.Colour.orange) && cat.IsFed())
            {
                ++bonus;
            }
        }

        return bonus;
    }
}
