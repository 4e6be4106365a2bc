/*
 * Shared counting for achievements that progress when the human player takes cards; subclasses
 * only decide, through IsMatch, which cards count. Progress comes from actions only, and events
 * are ignored. A row or column pick counts every matching card in that line of the grid, and a
 * stray pick counts the chosen stray. The total is added to the saved count, capped at
 * targetCount.
 */
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using UnityEngine;

namespace CatGame.Scripts.Achievements {

    public abstract class CollectableCatGameAchievement : CountableCatGameAchievement {

        protected CollectableCatGameAchievement() {}

        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            // Turns taken by an AI player add nothing unless AutoPlay is on.
            if (gameState.CurrentState.Current.IsAI(gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID) && !CatGameGlobalSettings.AutoPlay) { return false; }
            // With singleGame set, progress restarts at the start of each game, so the target has
            // to be reached within one game.
            if (singleGame && triggerAction is StartGame) {
                CountableData.currentCount = 0;
            }
            var matchCount = 0;
            if (triggerAction is SelectRowCol selectRowCol) {
                // A row is identified by the start card's Y and a column by its X.
                var pos     = selectRowCol.CurrentColRow == GameGrid.ColRow.Row ? selectRowCol.StartCardPosition.Y : selectRowCol.StartCardPosition.X;
                var cards   = gameState.CurrentState.Current.Grid.GetCards(selectRowCol.CurrentColRow, pos);
                foreach (var card in cards) {
                    if (IsMatch(card)) {
                        if (card.Data.Type == CatCardData.CardType.food) {
                            // Food cards add their Amount, so a matching food card worth 2 counts
                            // as two.
                            matchCount += card.Data.GetComponent<CatCardFoodData>().Amount;
                        }
                        else {
                            matchCount++;
                        }
                    }
                }
            }
            
            if (triggerAction is SelectStrayCat selectStray) {
                var gameCard = gameState.CurrentState.Current.Strays._row[selectStray.RowIdx];
                if (IsMatch(gameCard)) {
                    matchCount++;
                }
            }
            
            if (matchCount == 0) { return false; }
            
            // Example: count 3, target 5, and a row holding matching food worth 2 and 1 gives 3
            // more; Min(6, 5) stores 5 and the achievement completes.
            CountableData.currentCount = Mathf.Min(CountableData.currentCount + matchCount, targetCount);
            Debug.Log($"Incrementing {achievementID}: {CountableData.currentCount}/{targetCount}");
            Data.IsComplete            = CountableData.currentCount >= targetCount;
            return Data.IsComplete;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            return false;
        }

        protected abstract bool IsMatch(GameCard card);
    }
        
}
