/*
 * Wraps a card's data for grid use. It caches the card's cat component and stores its grid
 * coordinate, which GridX and GridY read.
 */
using UnityEngine;


namespace CatGame.Scripts.Logic
{
    public class GameCard
    {
        public CatCardData Data;
        public CatCardCatData CatData;
        public GameGrid.GridCoord Coord;
    
        public GameCard(CatCardData cardData)
        {
            Data = cardData;
            CatData = cardData.GetComponent<CatCardCatData>();
        }

        /// <summary>
        /// True only when the card has a cat component.
        /// </summary>
        public bool IsCat => CatData != null;

        public int GetFoodRequirement(CatCardFoodData.FoodType food)
        {
            // CatData is read directly here, so call this only when IsCat is true.
            return CatData.GetFoodRequirement(food);
        }

        public int GridX => Coord.X;
        public int GridY => Coord.Y;
    }
}
