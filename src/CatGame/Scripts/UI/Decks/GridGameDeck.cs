/*
 * Counts the grid deck's remaining cards and can slide the deck in from a fixed spot to its
 * laid-out position.
 */
using CatGame.Scripts.Logic;
using DG.Tweening;
using UnityEngine;

namespace CatGame.Scripts.UI.Decks
{
    public class GridGameDeck : GameDeckUI
    {
        public void RunIntro()
        {
            var rt = transform as RectTransform;
            // The current layout position is saved before the jump to (50, 160) so the tween can
            // return to it.
            var pos = rt.anchoredPosition;
            var newPos = new Vector2(50, 160);
            GetComponent<RectTransform>().anchoredPosition = newPos;
            // After a 0.3 s delay the deck moves back over 0.4 s.
            GetComponent<RectTransform>().DOAnchorPos(pos, 0.4f).SetDelay(0.3f);
        }

        protected override string GetCounter()
        {
            return _gameStateManager.CurrentState.Current.GridDeck.CardsRemaining.ToString();
        }
    }
}
