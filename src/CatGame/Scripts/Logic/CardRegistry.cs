/*
 * Stores cards in an append-only list and hands out a CardRef holding each card's position, which
 * GetCard later looks up. Adding the same card twice yields two different refs.
 */
using System.Collections.Generic;

namespace CatGame.Scripts.Logic
{
    public class CardRegistry
    {
        private readonly List<GameCard> _cards = new List<GameCard>();
        

        public GameCard GetCard(CardRef cardId)
        {
            return _cards[cardId.Index];
        }

        public CardRef AddCard(GameCard card)
        {
            _cards.Add(card);
            return new CardRef(_cards.Count - 1);
        }
        public CardRef AddCard(CatCardData cardData)
        {
            GameCard card = new GameCard(cardData);
            return AddCard(card);
        }
    }
}
