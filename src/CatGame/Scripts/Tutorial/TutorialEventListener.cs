/*
 * Turns game actions and game events into tutorial actions and passes them to the tutorial
 * controller. The constructor pushes the listener onto the game controller's action handlers and
 * subscribes to the static GameEventHandler event. ProcessAction lets the tutorial block an action
 * and hands its routine back to the game's processor. CanQueueAction asks the controller whether
 * the converted action is blocked.
 */
using System;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using CatGame.Scripts.Tutorial.Actions;

namespace CatGame.Scripts.Tutorial
{
    public class TutorialEventListener : IGameActionHandler
    {
        TutorialController _tutorialController;
        GameStateManager _gameState;

        public TutorialEventListener(TutorialController tutorialController, GameStateManager gameState, CatGameController gameController)
        {
            _tutorialController = tutorialController;
            _gameState = gameState;

            gameController.actionHandlers.Push(this);
            GameEventHandler.eventHandlers += ProcessEvent;
        }

        public bool ProcessAction(GameAction action, GameActionProcessor processor)
        {
            var tutorialAction = ConvertAction(action);
            // An action with no tutorial equivalent returns false and is not blocked.
            if (tutorialAction == null) return false;

            var tutorialProcessor = new TutorialActionProcessor();
            var blockAction = _tutorialController.ProcessTutorialAction(tutorialAction, tutorialProcessor);
            // The routine the tutorial put on its own processor is copied onto the game's
            // processor, so the caller can run it.
            processor.routine = tutorialProcessor.routine;

            return blockAction;
        }

        public bool CanQueueAction(GameAction action)
        {
            var tutorialAction = ConvertAction(action);
            // ConvertAction may return null here, and that null goes to IsActionBlocked unchanged.
            return !_tutorialController.IsActionBlocked(tutorialAction);
        }

        /// <summary>
        /// Handles four action types and adds the game state the tutorial needs: the cards of the
        /// chosen row or column, the stray at the chosen index, or whether the current player is
        /// AI. Any other action yields null.
        /// </summary>
        TutorialAction ConvertAction(GameAction action)
        {
            TutorialAction tutorialAction = null;
            // Convert action to tutorial action
            if (action is SelectRowCol)
            {
                var selectRowCol = action as SelectRowCol;
                // A row is indexed by the start card's Y and a column by its X. For example,
                // choosing the row through a card at (2,3) fetches the cards of row 3.
                var rowColIdx = selectRowCol.CurrentColRow == GameGrid.ColRow.Row ? 
                    selectRowCol.StartCardPosition.Y :
                    selectRowCol.StartCardPosition.X;
                var cards = _gameState.CurrentState.Current.Grid.GetCards(selectRowCol.CurrentColRow, rowColIdx);
                var fromAI = _gameState.CurrentState.Current.IsAI(_gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID);
                tutorialAction = new SelectRowColTutorialAction(selectRowCol, cards, fromAI);
            }
            if (action is SelectStrayCat)
            {
                var selectStray = action as SelectStrayCat;
                // RowIdx indexes the stray row's backing array directly.
                var stray =_gameState.CurrentState.Current.Strays._row[selectStray.RowIdx];
                tutorialAction = new SelectStrayCatTutorialAction(selectStray, stray);
            }
            if (action is WaterSpray)
            {
                tutorialAction = new WaterSprayTutorialAction(action as WaterSpray);
            }
            if (action is TurnEnd)
            {
                var fromAI = _gameState.CurrentState.Current.IsAI(_gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID);
                tutorialAction = new TurnEndTutorialAction { endAITurn = fromAI };
            }

            return tutorialAction;
        }

        /// <summary>
        /// Events become tutorial actions that run with a fresh processor. The blocking result and
        /// the routine are thrown away, so events can only inform the tutorial and never block
        /// anything.
        /// </summary>
        void ProcessEvent(GameEvent gameEvent)
        {
            TutorialAction tutorialAction = null;
            // Convert game event to tutorial action
            if (gameEvent is ToggleCatteryGameEvent)
                tutorialAction = new ToggleCatteryTutorialAction { isOpen = (gameEvent as ToggleCatteryGameEvent).isOpen };
            else if (gameEvent is ToggleCatteryPreviewEvent)
                tutorialAction = new ToggleCatteryPreviewTutorialAction(gameEvent as ToggleCatteryPreviewEvent);
            else if (gameEvent is ToggleGridPreviewEvent)
                tutorialAction = new ToggleGridPreviewTutorialAction(gameEvent as ToggleGridPreviewEvent);
            else if (gameEvent is CatFedEvent)
                tutorialAction = new CatFedTutorialAction(gameEvent as CatFedEvent);
            else if (gameEvent is CatterySwitchedEvent)
                tutorialAction = new CatterySwitchedTutorialAction(gameEvent as CatterySwitchedEvent);
            else if (gameEvent is EndGameEvent)
                tutorialAction = new EndGameTutorialAction();
            else if (gameEvent is CardsDrawnEvent)
                tutorialAction = new CardsDrawnTutorialAction(gameEvent as CardsDrawnEvent);

            if (tutorialAction != null)
                _tutorialController.ProcessTutorialAction(tutorialAction, new TutorialActionProcessor());
        }
    }
}
