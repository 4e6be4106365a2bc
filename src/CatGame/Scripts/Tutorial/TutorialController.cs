/*
 * Runs scripted, step-by-step tutorials for the cat card game as Unity coroutines, picking one
 * script from the current game type and marking it finished in PlayerPrefs. Game code reports
 * player and game events through ProcessTutorialAction, which can reject an event with blocker
 * predicates, defer turn ends while pauseTurnTrack is set, advance the turn counter and queue the
 * event. The scripts drive TutorialUI dialogs and highlights, then suspend on Wait helpers, most
 * of which poll that queue each frame and consume matching events. A usual step adds a blocker to
 * freeze grid selection while dialogs show, clears the blockers, and waits for the one action the
 * player is asked to take.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using CatGame.Scripts.Tutorial.Actions;
using UnityEngine;

namespace CatGame.Scripts.Tutorial
{
    using static GameGrid;

    public class TutorialController
    {
        private AmplitudeAnalytics _analytics;
        private TutorialUI _tutorialUI;
        private CatGameController _gameController;
        private GameStateManager _gameState;

        /// <summary>
        /// Counts completed rounds, starting at 1. It is raised only when an unblocked
        /// TurnEndTutorialAction has endAITurn set, so WaitForPlayerTurn and the turn-2 check in
        /// the basic script measure rounds, not single turns.
        /// </summary>
        private int _currentTurn = 1;
        /// <summary>
        /// While true, ProcessTutorialAction holds back every TurnEndTutorialAction instead of
        /// recording it, so the turn counter cannot move while a script is explaining something.
        /// </summary>
        private bool pauseTurnTrack = false;

        /// <summary>
        /// PlayerPrefs keys, one per tutorial script. RunTutorial writes 1 to the matching key only
        /// after its script has run to the end.
        /// </summary>
        public static readonly string TutCompleteKeyBasic = "tut_complete_basic";
        public static readonly string TutCompleteKeyIntermediate = "tut_complete_intermediate";
        public static readonly string TutCompleteKeyFull = "tut_complete_full";
        public static readonly string TutCompleteKeyQuick = "tut_complete_quick";

        /// <summary>
        /// Queue of accepted actions, in arrival order, that the Wait helpers consume. An action
        /// stays here until a GetTriggeredAction or ClearTriggeredActions call removes it.
        /// </summary>
        private List<TutorialAction> _triggeredActions = new List<TutorialAction>();
        /// <summary>
        /// Action types for which only the newest instance is kept in the queue. If the cattery is
        /// opened and then closed before a script looks, only the close remains. The check uses the
        /// exact runtime type.
        /// </summary>
        private Type[] _uniqueActions = {
            typeof(ToggleCatteryTutorialAction),
            typeof(ToggleCatteryPreviewTutorialAction),
            typeof(ToggleGridPreviewTutorialAction),
            typeof(CatterySwitchedTutorialAction),
            typeof(TurnEndTutorialAction),
        };

        /// <summary>
        /// Predicates checked against each incoming action; if any returns true, the action is
        /// rejected and not recorded. ClearActionBlockers removes all of them at once, including
        /// those added by the Wait helpers.
        /// </summary>
        private List<Func<TutorialAction, bool>> _actionBlockers = new List<Func<TutorialAction, bool>>();

        public TutorialController(TutorialUI tutorialUI, CatGameController gameController, GameStateManager gameState, AmplitudeAnalytics analytics)
        {
            _tutorialUI = tutorialUI;
            _gameController = gameController;
            _gameState = gameState;
            _analytics = analytics;
        }

        /// <summary>
        /// Waits for the tutorial UI and border to be built, then stops the game controller from
        /// placing its initial cat token.
        /// </summary>
        public IEnumerator SetupTutorial()
        {
            // setup ui & border
            yield return _tutorialUI.SetupUI();
            _gameController.placeInitialCatToken = false;
        }

        /// <summary>
        /// Selects the script from the runtime type of the configured game type, logs a Start
        /// checkpoint, runs the script to completion, then stores the completion flag and logs End.
        /// Exiting the coroutine before the script ends leaves the key unwritten.
        /// </summary>
        public IEnumerator RunTutorial()
        {
            // wait for ui / border to restore
            yield return new WaitForEndOfFrame();

            Debug.Log("[Tutorial] Running tutorial for " + _gameState.CurrentState.Persistent.Config.gameType);

            IEnumerator tutorialRoutine = null;
            string completeKey = null;
            // Type checks run in order and the first match wins, so a game type matching two
            // branches gets the earlier script.
            if (_gameState.CurrentState.Persistent.Config.gameType is BasicGameType)
            {
                tutorialRoutine = RunBasicTutorial();
                completeKey = TutCompleteKeyBasic;
            }
            else if (_gameState.CurrentState.Persistent.Config.gameType is IntermediateGameType)
            {
                tutorialRoutine = RunIntermediateTutorial();
                completeKey = TutCompleteKeyIntermediate;
            }
            else if (_gameState.CurrentState.Persistent.Config.gameType is FullGameType)
            {
                tutorialRoutine = RunAdvancedTutorial();
                completeKey = TutCompleteKeyFull;
            }
            else if (_gameState.CurrentState.Persistent.Config.gameType is QuickTutorialGameType)
            {
                tutorialRoutine = RunQuickTutorial();
                completeKey = TutCompleteKeyQuick;
            }

            _analytics.LogTutorialCheckpoint(_gameState, "Start");
            yield return tutorialRoutine;
            
            // PlayerPrefs.Save writes the flag to disk at once instead of waiting for a normal
            // application quit.
            PlayerPrefs.SetInt(completeKey, 1);
            PlayerPrefs.Save();
            _analytics.LogTutorialCheckpoint(_gameState, "End");
        }

        private void LogCheckpoint(string checkpoint)
        {
            _analytics.LogTutorialCheckpoint(_gameState, checkpoint);
        }

        /// <summary>
        /// Short script: the player must take row 2, then plays freely until EndGameTutorialAction,
        /// and the commit-score button is highlighted at the end.
        /// </summary>
        private IEnumerator RunQuickTutorial()
        {
            Debug.Log("[Tutorial] Running quick script.");

            // Row/column selections are blocked during the opening delay so the player cannot move
            // before the dialog and highlight show.
            AddActionBlocker<SelectRowColTutorialAction>();
            yield return new WaitForSeconds(1.5f);
            _tutorialUI.ShowDialog();

            _tutorialUI.ShowActionMessage(109, 0.6f);
            _tutorialUI.HighlightGridRowCol(ColRow.Row, 2);
            // The general blocker is removed here; WaitForSelectRowCol then adds its own, which
            // rejects anything except row 2.
            ClearActionBlockers();
            yield return WaitForSelectRowCol(ColRow.Row, 2);

            yield return _tutorialUI.WaitForDialog(110);
            _tutorialUI.HideDialog();
            
            LogCheckpoint("Play to End");
            yield return WaitForAction<EndGameTutorialAction>();
            _tutorialUI.ShowDialog();
            yield return _tutorialUI.WaitForDialog(111);
            _tutorialUI.HideDialog();
            _tutorialUI.HighlightCommitScoreButton();
        }

        /// <summary>
        /// Longest script. It walks through taking a row, feeding a cat in the cattery, card types,
        /// cattery tabs and a special card, with turn ends held back and cattery switching turned
        /// off until the first explanations finish.
        /// </summary>
        private IEnumerator RunBasicTutorial()
        {
            Debug.Log("[Tutorial] Running basic script.");
            _tutorialUI.ShowDialog();

            // The blocker stops grid selection during the opening dialogs, and pauseTurnTrack
            // defers turn ends, so nothing on the board moves until the player is told to act.
            AddActionBlocker<SelectRowColTutorialAction>();
            pauseTurnTrack = true;
            _tutorialUI.SetCatterySwitchingEnabled(false);

            yield return _tutorialUI.WaitForDialogs(1, 2);
            yield return _tutorialUI.WaitForDialogs(106, 107);
            yield return _tutorialUI.WaitForDialog(3);
            _tutorialUI.HighlightGameDeck();
            yield return _tutorialUI.WaitForDialog(4);
            _tutorialUI.StopHighlightGameDeck();
            yield return _tutorialUI.WaitForDialogs(5, 8);

            _tutorialUI.HighlightGridRowCol(ColRow.Row, 2);
            _tutorialUI.ShowActionMessage(9, 0.6f);
            LogCheckpoint("Take First Row");
            // Blockers are cleared just before WaitForSelectCards, which adds its own; the player
            // can only take a row holding all three named cards.
            ClearActionBlockers();
            yield return WaitForSelectCards("Shadow", "Tuna-X1", "Bell");

            // Selection is blocked again right after the forced pick, so the following dialogs
            // play out before any further move.
            AddActionBlocker<SelectRowColTutorialAction>();

            yield return new WaitForSeconds(1);

            _tutorialUI.HighlightFoodCount(CatCardFoodData.FoodType.tuna, false);
            _tutorialUI.HighlightCardCount(CatCardData.CardType.cat);
            _tutorialUI.MoveDialog(0.25f);
            yield return _tutorialUI.WaitForDialogs(10, 11);
            _tutorialUI.StopHighlightFoodCount();
            _tutorialUI.StopHighlightCardCount();

            _tutorialUI.HighlightCatteryScore();
            yield return _tutorialUI.WaitForDialogs(12, 13);
            
            yield return _tutorialUI.WaitForDialog(96);
            _tutorialUI.HighlightCatteryButton();
            _tutorialUI.ShowActionMessage(14, 0.6f);
            LogCheckpoint("Feed Cat");
            // Waits for an open event; a close event that comes first is consumed and ignored by
            // WaitForAction.
            yield return WaitForAction<ToggleCatteryTutorialAction>(catteryAction => catteryAction.isOpen == true);
            _tutorialUI.StopHighlightCatteryButton();
            _tutorialUI.MoveDialog(0.25f);

            yield return _tutorialUI.WaitForDialog(15);
            _tutorialUI.HighlightCatteryCard("Shadow", true);
            _tutorialUI.HighlightFoodCount(CatCardFoodData.FoodType.tuna, true);
            _tutorialUI.ShowActionMessage(16, 0.6f);
            yield return WaitForAction<CatFedTutorialAction>();
            _tutorialUI.StopHighlightFoodCount();
            _tutorialUI.StopHighlightCatteryCards();

            yield return _tutorialUI.WaitForDialog(17);
            _tutorialUI.HighlightCatteryScore();
            yield return _tutorialUI.WaitForDialog(18);
            _tutorialUI.StopHighlightCatteryScore();
            _tutorialUI.HighlightCatteryCard("Shadow", false);
            yield return _tutorialUI.WaitForDialog(19);
            _tutorialUI.StopHighlightCatteryCards();

            yield return _tutorialUI.WaitForDialog(20);

            yield return _tutorialUI.WaitForDialog(97);
            yield return _tutorialUI.WaitForDialogs(21, 22);
            
            _tutorialUI.HighlightCatteryButton();
            _tutorialUI.ShowActionMessage(23, 0.6f);
            // Only a close event moves the script on, so the card-type explanations start with the
            // cattery panel shut.
            yield return WaitForAction<ToggleCatteryTutorialAction>(catteryAction => !catteryAction.isOpen);
            _tutorialUI.StopHighlightCatteryButton();

            // cat card
            LogCheckpoint("Explain Card Types");
            _tutorialUI.MoveDialog(0.08f);
            yield return _tutorialUI.WaitForDialogs(24, 26);
            _tutorialUI.HighlightGridCards(false, "Chicken-X1", "Milk-X1", "Tuna-X1");
            yield return _tutorialUI.WaitForDialog(27);
            _tutorialUI.StopHighlightGridCards();

            _tutorialUI.HighlightGridCards(false, "Chicken-X2");
            yield return _tutorialUI.WaitForDialog(28);
            _tutorialUI.StopHighlightGridCards();

            _tutorialUI.HighlightGridCards(false, "Pumpkin");
            yield return _tutorialUI.WaitForDialog(29);
            _tutorialUI.StopHighlightGridCards();

            _tutorialUI.HighlightGridCards(false, "Wild-X1");
            yield return _tutorialUI.WaitForDialog(30);
            _tutorialUI.StopHighlightGridCards();

            yield return _tutorialUI.WaitForDialog(37);
            _tutorialUI.HideDialog();

            _tutorialUI.SetCatterySwitchingEnabled(true);
            ClearActionBlockers();
            // Turn ends are accepted again here, and the turn counter advances once the opponent's
            // end-of-turn arrives.
            pauseTurnTrack = false;
            while (_currentTurn != 2) yield return null;

            // re-checkpoint turn 1
            ClearTriggeredActions<SelectRowColTutorialAction>();
            // Selection events queued during turn 1 are dropped so they cannot satisfy later
            // waits. Selection is then blocked while the cattery tabs are explained.
            AddActionBlocker<SelectRowColTutorialAction>();
            
            _tutorialUI.ShowDialog();
            _tutorialUI.MoveDialog(0.35f);
            _tutorialUI.ShowActionMessage(39, 0.6f);
            LogCheckpoint("Explain Cattery Tabs");

            yield return new WaitForSeconds(1);

            _tutorialUI.HighlightPlayerTab(1, true);
            // The player must switch to the opponent's cattery (index 1), and later back to index
            // 0, before the script goes on.
            yield return WaitForAction<CatterySwitchedTutorialAction>(catterySwitchedAction => catterySwitchedAction.playerIndex == 1);
            _tutorialUI.StopHighlightPlayerTabs();

            yield return _tutorialUI.WaitForDialog(40);
            _tutorialUI.HighlightCatteryScore();
            yield return _tutorialUI.WaitForDialog(41);
            _tutorialUI.StopHighlightCatteryScore();

            _tutorialUI.HighlightPlayerTab(0, true);
            _tutorialUI.ShowActionMessage(42, 0.6f);
            yield return WaitForAction<CatterySwitchedTutorialAction>(catterySwitchedAction => catterySwitchedAction.playerIndex == 0);
            _tutorialUI.StopHighlightPlayerTabs();
            yield return WaitForGridFocus();

            yield return _tutorialUI.WaitForDialog(45);
            _tutorialUI.HideDialog();
            ClearActionBlockers();

            LogCheckpoint("Play until Special Cat");
            // Play is free until a single draw event contains the card with id "Luna";
            // WaitForCardDraw then also waits for one more round.
            yield return WaitForCardDraw("Luna");
            yield return WaitForGridFocus();
            AddActionBlocker<SelectRowColTutorialAction>();

            // luna - outside of popup
            LogCheckpoint("Explain Special Cat");
            _tutorialUI.ShowDialog();
            yield return _tutorialUI.WaitForDialog(92);
            _tutorialUI.ShowActionMessage(93, 0.6f);
            _tutorialUI.HighlightGridCards(true, "Luna");
            yield return WaitForGridPreviewOpened("Luna");
            _tutorialUI.StopHighlightGridCards();
            yield return _tutorialUI.WaitForDialogs(94, 95);
            _tutorialUI.HideDialog();
            ClearActionBlockers();

            LogCheckpoint("Play to End");
            yield return WaitForAction<EndGameTutorialAction>();

            _tutorialUI.ShowDialog();
            yield return _tutorialUI.WaitForDialogs(87, 89);
            _tutorialUI.HideDialog();
            _tutorialUI.HighlightCommitScoreButton();
        }

        /// <summary>
        /// Waits in turn for three specific cards to be drawn. For each one it pauses turn
        /// tracking, explains the card, makes the player take that card's row and inspect it, then
        /// resumes free play until the deck falls to 20% remaining.
        /// </summary>
        private IEnumerator RunIntermediateTutorial()
        {
            Debug.Log("[Tutorial] Running intermediate script.");
            _tutorialUI.ShowDialog();

            yield return _tutorialUI.WaitForDialogs(98, 99);
            _tutorialUI.HideDialog();

            // toy card
            LogCheckpoint("Wait for Toy");
            yield return WaitForCardDraw("Mouse");
            AddActionBlocker<SelectRowColTutorialAction>();
            yield return WaitForGridFocus();
            // Turn ends are held back only after the grid has focus, keeping the board still while
            // the card is explained.
            pauseTurnTrack = true;

            LogCheckpoint("Explain Toy");
            yield return new WaitForSeconds(1);
            _tutorialUI.ShowDialog();
            _tutorialUI.HighlightGridCards(true, "Mouse");
            yield return _tutorialUI.WaitForDialogs(33, 34);
            _tutorialUI.ShowActionMessage(100, 0.6f);

            // The player may now only take a row that contains the "Mouse" card, enforced by the
            // blocker WaitForSelectCards adds.
            ClearActionBlockers();
            yield return WaitForSelectCards("Mouse");
            _tutorialUI.ShowActionMessage(81, 0.6f);
            // Passes only once the cattery is open and showing player 0's cattery, switching to it
            // if another is shown.
            yield return WaitForCatteryOpened(0);
            _tutorialUI.CatteryScrollToMiddle();
            yield return _tutorialUI.WaitForDialogs(82, 83);
            _tutorialUI.ShowActionMessage(84, 0.6f);
            yield return WaitForCatteryClosed();
            _tutorialUI.HideDialog();
            // Turn tracking resumes so the next WaitForCardDraw can see rounds end.
            pauseTurnTrack = false;

            // min outfit
            LogCheckpoint("Wait for Costume");
            yield return WaitForCardDraw("SuperHero");
            AddActionBlocker<SelectRowColTutorialAction>();
            pauseTurnTrack = true;

            yield return WaitForGridFocus();
            LogCheckpoint("Explain Costume");
            yield return new WaitForSeconds(1);
            _tutorialUI.HighlightGridCards(true, "SuperHero");
            _tutorialUI.ShowDialog();
            yield return _tutorialUI.WaitForDialog(46);
            _tutorialUI.ShowActionMessage(47, 0.6f);

            ClearActionBlockers();
            yield return WaitForSelectCards("SuperHero");
            _tutorialUI.ShowActionMessage(48, 0.6f);
            yield return WaitForCatteryOpened(0);
            _tutorialUI.CatteryScrollToBottom();
            _tutorialUI.HighlightCatteryCard("SuperHero", false);
            yield return _tutorialUI.WaitForDialogs(49, 51);
            _tutorialUI.StopHighlightCatteryCards();
            _tutorialUI.ShowActionMessage(52, 0.6f);
            yield return WaitForCatteryClosed();

            _tutorialUI.HideDialog();
            ClearActionBlockers();
            pauseTurnTrack = false;

            // wtf card
            LogCheckpoint("Wait for Catnip");
            yield return WaitForCardDraw("Catnip");
            AddActionBlocker<SelectRowColTutorialAction>();
            pauseTurnTrack = true;
            yield return WaitForGridFocus();
            LogCheckpoint("Explain Catnip");
            yield return new WaitForSeconds(1);
            _tutorialUI.HighlightGridCards(true, "Catnip");
            _tutorialUI.ShowDialog();
            yield return _tutorialUI.WaitForDialogs(69, 70);
            _tutorialUI.ShowActionMessage(71, 0.6f);
            yield return WaitForGridPreviewOpened("Catnip");
            _tutorialUI.StopHighlightGridCards();

            yield return _tutorialUI.WaitForDialogs(72, 76);
            _tutorialUI.ShowActionMessage(77, 0.6f);
            yield return WaitForGridPreviewClosed();
            _tutorialUI.ShowActionMessage(78, 0.6f);
            _tutorialUI.HighlightGridCards(true, "Catnip");

            ClearActionBlockers();
            yield return WaitForSelectCards("Catnip");

            _tutorialUI.HideDialog();
            pauseTurnTrack = false;

            LogCheckpoint("Play to End");
            // Waits until at most 20% of the grid deck is left, then for one more round, before
            // the closing dialogs.
            yield return WaitForDeckPercent(0.2f);
            yield return WaitForPlayerTurn();
            
            _tutorialUI.ShowDialog();
            yield return _tutorialUI.WaitForDialogs(85, 86);
            _tutorialUI.HideDialog();
        }

        /// <summary>
        /// Covers the cat token, the spray bottle, lost cats and strays. At one point it forces the
        /// AI opponent's next move so the board reaches the state the later dialogs describe.
        /// </summary>
        private IEnumerator RunAdvancedTutorial()
        {
            Debug.Log("[Tutorial] Running advanced script.");
            _tutorialUI.ShowDialog();

            yield return _tutorialUI.WaitForDialog(101);
            _tutorialUI.ShowActionMessage(102, 0.6f);
            // Turn ends are held back from the first selection until the cat token has been
            // explained.
            pauseTurnTrack = true;

            // cat token
            yield return WaitForAction<SelectRowColTutorialAction>();
            // No blocker is active, so the first row or column the player takes of either kind
            // moves the script on.
            yield return WaitForGridFocus();

            LogCheckpoint("Explain Cat Token");
            _tutorialUI.HighlightCatToken(false);
            yield return _tutorialUI.WaitForDialogs(43, 44);
            _tutorialUI.StopHighlightCatToken();
            _tutorialUI.HideDialog();
            pauseTurnTrack = false;

            // spraybottle
            LogCheckpoint("Wait for Spray Bottle");
            yield return WaitForCardDraw("SprayBottle");
            // This is captured before the player selects the card. The forced opponent move below
            // reads its GridY, so it must run after the draw wait.
            GameCard sprayBottleCard = _gameState.CurrentState.Current.Grid.GetCards().Cast<GameCard>().FirstOrDefault(card => card.Data.Id.Id == "SprayBottle");
            // The dialog opens before the grid-focus wait, so the spray bottle explanation can
            // begin as soon as the grid has focus.
            _tutorialUI.ShowDialog();
            yield return WaitForGridFocus();
            LogCheckpoint("Explain Spray Bottle");
            AddActionBlocker<SelectRowColTutorialAction>();
            _tutorialUI.ShowActionMessage(53, 0.6f);
            yield return new WaitForSeconds(1);
            _tutorialUI.HighlightGridCards(true, "SprayBottle");

            ClearActionBlockers();
            yield return WaitForSelectCards("SprayBottle");
            _tutorialUI.HideDialog();

            // opponent places wild card
            yield return WaitForAction<TurnEndTutorialAction>();
            // Picks row index 2 when the spray bottle is at GridY 1, else row 1, so the forced row
            // never equals the spray bottle's GridY; for GridY 0 or 2 it gives row 1.
            var coord = new GridCoord(0, sprayBottleCard.GridY == 1 ? 2 : 1);
            // The forced SelectRowCol is queued on the AI for player 1 after the player's turn has
            // ended, so it applies to the opponent's next move.
            _gameController.GetAIForPlayer(1).AddForcedAction(new SelectRowCol(coord, ColRow.Row));
            yield return WaitForPlayerTurn();
            
            // lost cat
            _tutorialUI.ShowDialog();
            yield return WaitForGridFocus();
            AddActionBlocker<SelectRowColTutorialAction>();
            _tutorialUI.HighlightCatToken(false);
            yield return _tutorialUI.WaitForDialog(54);
            _tutorialUI.StopHighlightCatToken();
            _tutorialUI.HighlightGridCards(false, "LostCat");
            yield return _tutorialUI.WaitForDialog(55);
            _tutorialUI.StopHighlightGridCards();
            _tutorialUI.HighlightCatToken(true);
            yield return _tutorialUI.WaitForDialogs(56, 57);
            _tutorialUI.ShowActionMessage(58, 0.6f);

            // Selection stays blocked here; the script waits only for the water spray action.
            yield return WaitForAction<WaterSprayTutorialAction>();
            _tutorialUI.StopHighlightCatToken();
            _tutorialUI.ShowActionMessage(59, 0.6f);

            ClearActionBlockers();
            _tutorialUI.HighlightGridCards(true, "LostCat", "SprayBottle");
            // The player must take a row or column that holds both the lost cat and the spray
            // bottle.
            yield return WaitForSelectCards("LostCat", "SprayBottle");
            _tutorialUI.HideDialog();

            // wait for lost cat to appear, then explain it
            LogCheckpoint("Wait for Lost Cat");
            // Waits one full round so the opponent can play before the lost cat is explained.
            yield return WaitForPlayerTurn();
            AddActionBlocker<SelectRowColTutorialAction>();

            _tutorialUI.ShowDialog();
            yield return WaitForGridFocus();
            LogCheckpoint("Explain Lost Cat");
            _tutorialUI.MoveDialog(0.25f);
            _tutorialUI.HighlightCardCount(CatCardItemData.ItemType.lostCat);
            yield return _tutorialUI.WaitForDialogs(60, 61);
            _tutorialUI.StopHighlightCardCount();

            _tutorialUI.HighlightStrayRow(false);
            yield return _tutorialUI.WaitForDialogs(62, 63);
            _tutorialUI.StopHighlightStrays();

            _tutorialUI.HighlightStray("Cow", true);
            _tutorialUI.ShowActionMessage(64, 0.6f);
            yield return WaitForGridPreviewOpened("Cow");
            _tutorialUI.StopHighlightStrays();
            _tutorialUI.MoveDialog(1f);

            yield return _tutorialUI.WaitForDialog(65);
            _tutorialUI.ShowActionMessage(66, 0.6f);
            yield return WaitForGridPreviewClosed();

            yield return _tutorialUI.WaitForDialog(67);
            _tutorialUI.ShowActionMessage(68, 0.6f);
            _tutorialUI.HighlightGridCards(true, "LostCat");

            ClearActionBlockers();
            yield return WaitForSelectCards("LostCat");
            _tutorialUI.StopHighlightGridCards();
            
            // let opponent play + draw lost cat
            LogCheckpoint("Collect Stray");
            yield return WaitForPlayerTurn();

            _tutorialUI.ShowDialog();
            yield return WaitForGridFocus();
            AddActionBlocker<SelectRowColTutorialAction>();

            _tutorialUI.MoveDialog(0f);
            // Dialog depth is changed while the stray row is highlighted and restored by
            // ResetDialogDepth once the stray has been picked.
            _tutorialUI.SetDialogDepth(29);
            _tutorialUI.HighlightStrayRow(true);
            yield return _tutorialUI.WaitForDialog(90);
            _tutorialUI.ShowActionMessage(108, 0.6f);

            yield return WaitForAction<SelectStrayCatTutorialAction>();
            _tutorialUI.StopHighlightStrays();

            yield return _tutorialUI.WaitForDialog(103);
            _tutorialUI.HideDialog();
            // Depth is restored and blockers cleared before free play to the end.
            _tutorialUI.ResetDialogDepth();
            ClearActionBlockers();

            LogCheckpoint("Play to End");
            // Waits until at most 10% of the grid deck is left and one more round has ended.
            yield return WaitForDeckPercent(0.1f);
            yield return WaitForPlayerTurn();

            _tutorialUI.ShowDialog();
            yield return _tutorialUI.WaitForDialogs(104, 105);
            _tutorialUI.HideDialog();
            _tutorialUI.HighlightCommitScoreButton();
        }

        #region Wait Methods

        /// <summary>
        /// Accepts only a row/column selection whose cards include every listed id; other
        /// selections are blocked and never queued. With "Shadow", "Tuna-X1" and "Bell", a line
        /// holding just Shadow and Bell is rejected. Earlier queued selections are dropped first so
        /// they cannot count.
        /// </summary>
        private IEnumerator WaitForSelectCards(params string[] cards)
        {
            ClearTriggeredActions<SelectRowColTutorialAction>();
            AddActionBlocker((action) =>
            {
                if (!(action is SelectRowColTutorialAction selectAction)) return false;
                foreach (string requiredCard in cards)
                {
                    // The blocker returns true (reject) as soon as one required id is missing from
                    // the selected cards.
                    if (Array.Find(selectAction.cards, (card) => card.Data.Id.Id == requiredCard) == null) return true;
                }
                return false;
            });
            yield return WaitForAction<SelectRowColTutorialAction>();
            // Clears every blocker, not only the one added above, so the caller must re-add any
            // blocker it still needs.
            ClearActionBlockers();
        }

        /// <summary>
        /// Accepts only a selection of the given kind at the given index; a selection of the other
        /// kind is always blocked.
        /// </summary>
        private IEnumerator WaitForSelectRowCol(ColRow colRow, int idx)
        {
            ClearTriggeredActions<SelectRowColTutorialAction>();
            AddActionBlocker((action) =>
            {
                if (!(action is SelectRowColTutorialAction selectAction)) return false;
                if (selectAction.currentColRow == colRow)
                {
                    // A row is identified by the Y of its start card and a column by its X. For
                    // Row 2, a start card at Y 2 passes and one at Y 1 is blocked.
                    int actualGridPos = colRow == ColRow.Row
                        ? selectAction.startCardPosition.Y
                        : selectAction.startCardPosition.X;
                    return actualGridPos != idx;
                }
                return true;
            });
            yield return WaitForAction<SelectRowColTutorialAction>();
            ClearActionBlockers();
        }

        /// <summary>
        /// Finishes at once if the grid already has focus. Otherwise it shows a prompt and polls
        /// each frame until focus returns.
        /// </summary>
        private IEnumerator WaitForGridFocus()
        {
            if (_tutorialUI.GridHasFocus()) yield break;
            _tutorialUI.ShowActionMessage(201, 0.6f);
            while (!_tutorialUI.GridHasFocus()) yield return null;
        }

        /// <summary>
        /// Waits for one draw event that contains all listed ids together, not spread over several
        /// draws, then waits for one more round.
        /// </summary>
        private IEnumerator WaitForCardDraw(params string[] cards)
        {
            yield return WaitForAction<CardsDrawnTutorialAction>((cardsDrawnEvent) =>
            {
                foreach (string requiredCard in cards)
                {
                    if (Array.Find(cardsDrawnEvent.cards, (card) => card.Data.Id.Id == requiredCard) == null) return false;
                }
                return true;
            });
            // Needs pauseTurnTrack to be false, or the turn counter will not move and this never
            // finishes.
            yield return WaitForPlayerTurn();
        }

        /// <summary>
        /// Close events and previews of other cards are consumed and ignored until the named card's
        /// preview is opened.
        /// </summary>
        private IEnumerator WaitForGridPreviewOpened(string cardID)
        {
            yield return WaitForAction<ToggleGridPreviewTutorialAction>(togglePreviewAction => 
                togglePreviewAction.isOpen && togglePreviewAction.card.Id.Id == cardID);
        }

        /// <summary>
        /// Any preview close passes, whatever card it was for.
        /// </summary>
        private IEnumerator WaitForGridPreviewClosed()
        {
            yield return WaitForAction<ToggleGridPreviewTutorialAction>(togglePreviewAction => 
                !togglePreviewAction.isOpen);
        }

        /// <summary>
        /// Highlights the cattery button while waiting and removes the highlight once a close event
        /// is seen.
        /// </summary>
        private IEnumerator WaitForCatteryClosed()
        {
            _tutorialUI.HighlightCatteryButton();
            yield return WaitForAction<ToggleCatteryTutorialAction>(catteryAction => !catteryAction.isOpen);
            _tutorialUI.StopHighlightCatteryButton();
        }

        /// <summary>
        /// After the open event, the cattery shown is checked; if it isn't the requested player's,
        /// the script also waits for a switch to that index.
        /// </summary>
        private IEnumerator WaitForCatteryOpened(int playerIndex)
        {
            _tutorialUI.HighlightCatteryButton();
            yield return WaitForAction<ToggleCatteryTutorialAction>(catteryAction => catteryAction.isOpen == true);
            _tutorialUI.StopHighlightCatteryButton();
            if (_tutorialUI.GetCurrentCattery() != playerIndex)
            {
                yield return WaitForAction<CatterySwitchedTutorialAction>(switchAction => switchAction.playerIndex == playerIndex);
            }
        }

        /// <summary>
        /// Polls once per frame and ends when PercentRemaining is at or below the given fraction.
        /// With 0.2, it keeps waiting at 0.25 and ends at 0.2.
        /// </summary>
        private IEnumerator WaitForDeckPercent(float percent)
        {
            while (_gameState.CurrentState.Current.GridDeck.PercentRemaining > percent)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Captures the counter on entry and ends when it rises by exactly one. Called while the
        /// counter is 3, it ends when it reaches 4.
        /// </summary>
        private IEnumerator WaitForPlayerTurn()
        {
            int currentTurn = _currentTurn;
            while (_currentTurn != currentTurn + 1) yield return null;
        }

        #endregion

        /// <summary>
        /// Handles each reported action. It returns true only when a blocker rejects the action;
        /// otherwise it returns false, either after queuing the action or after handing the
        /// processor a wait routine.
        /// </summary>
        public bool ProcessTutorialAction(TutorialAction action, TutorialActionProcessor processor)
        {
            // While turn tracking is paused, a turn end is not recorded or counted; the processor
            // instead gets a routine that finishes once pauseTurnTrack is cleared.
            if (pauseTurnTrack && action is TurnEndTutorialAction)
            {
                processor.routine = WaitForResumeTurnTrack();
                return false;
            }

            // Blocked actions are not counted or queued, so no Wait helper can see them.
            if (IsActionBlocked(action)) return true;

            // Only turn ends flagged endAITurn raise the counter, one per round.
            if (action is TurnEndTutorialAction && (action as TurnEndTutorialAction).endAITurn) _currentTurn++;
            // Older queued instances of the same exact type are dropped only for types in
            // _uniqueActions; other types pile up in order.
            _triggeredActions.RemoveAll(triggeredAction => triggeredAction.GetType() == action.GetType() && _uniqueActions.Contains(triggeredAction.GetType()));
            _triggeredActions.Add(action);
            return false;
        }

        /// <summary>
        /// Returns true if any registered blocker matches, checking them in the order they were
        /// added and stopping at the first match.
        /// </summary>
        public bool IsActionBlocked(TutorialAction action)
        {
            foreach (Func<TutorialAction, bool> blocker in _actionBlockers)
            {
                if (blocker.Invoke(action)) return true;
            }
            return false;
        }

        /// <summary>
        /// Polls each frame until pauseTurnTrack is false, logging before and after the wait.
        /// </summary>
        private IEnumerator WaitForResumeTurnTrack()
        {
            Debug.Log("[TUTORIAL] Waiting for resume turn track");
            while (pauseTurnTrack) yield return null;
            Debug.Log("[TUTORIAL] Resumed turn track");
        }

        /// <summary>
        /// Each frame takes and removes the oldest queued action of type T and tests it. An action
        /// that fails the condition is thrown away, so one event is consumed per frame until a
        /// match appears. With a null condition, any action of type T ends the wait.
        /// </summary>
        private IEnumerator WaitForAction<T>(Func<T, bool> condition) where T: TutorialAction
        {
            T action = null;
            while ((action = GetTriggeredAction<T>()) == null || (condition != null && !condition.Invoke(action))) yield return null;
        }


        /// <summary>
        /// Waits for any action of type T, consuming it.
        /// </summary>
        private IEnumerator WaitForAction<T>() where T: TutorialAction
        {
            yield return WaitForAction<T>(null);
        }

        /// <summary>
        /// Finds the first queued action that is T or derives from T, removes it and returns it, or
        /// returns null when there is none.
        /// </summary>
        private T GetTriggeredAction<T>() where T: TutorialAction
        {
            TutorialAction action = _triggeredActions.Find((action) => action is T);
            // When nothing matches, Remove is given null and the queue is unchanged.
            _triggeredActions.Remove(action);
            return action as T;
        }

        /// <summary>
        /// Drops every queued action of type T so that only later events can satisfy a wait.
        /// </summary>
        private void ClearTriggeredActions<T>() where T: TutorialAction
        {
            _triggeredActions.RemoveAll((action) => action is T);
        }

        private void AddActionBlocker(Func<TutorialAction, bool> condition)
        {
            _actionBlockers.Add(condition);
        }

        /// <summary>
        /// Blocks every action of type T until ClearActionBlockers is called.
        /// </summary>
        private void AddActionBlocker<T>() where T: TutorialAction
        {
            AddActionBlocker((requestedAction) => requestedAction is T);
        }

        /// <summary>
        /// Removes all blockers at once; none can be removed alone.
        /// </summary>
        private void ClearActionBlockers()
        {
            _actionBlockers.Clear();
        }
    }
}
