/*
 * Shows how many cards are left in a deck. The label refreshes every frame once Mount has supplied
 * the game state. Subclasses choose which deck to count through GetCounter, and a card can be
 * snapped onto the deck's position and scale.
 */
using CatGame.Scripts.Logic;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace CatGame.Scripts.UI.Decks
{
    public abstract class GameDeckUI : MonoBehaviour
    {
        [SerializeField, Required] private TextMeshProUGUI _cardCount = null;

        protected GameStateManager _gameStateManager = null;

        protected abstract string GetCounter();

        public void Mount(GameStateManager gameStateManager)
        {
            _gameStateManager = gameStateManager;
        }

        private void Update()
        {
            // Until Mount is called the label keeps whatever text it had, and GetCounter is never
            // reached with a null state.
            if (_gameStateManager != null)
            {
                _cardCount.text = GetCounter();
            }
        }

        public void SetCardTransformOnDeck(CatGridCard card)
        {
            card.transform.position = transform.position;
            card.transform.localScale = transform.localScale;
        }
    }
}
