/*
 * Gives the tutorial a single way to drive its dialog and highlight parts of the game UI. SetupUI
 * must finish as a coroutine before the other calls: it loads the dialog scene, initialises and
 * hides the dialog, waits for localisation and records the dialog camera's starting depth.
 * Messages are looked up by a number appended to a fixed key prefix. The remaining methods pass
 * highlight, scroll and switching requests on to the cattery, grid, stray row and cat token.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Tutorial
{
    public class TutorialUI
    {
        /// <summary>
        /// A message key is this prefix plus the number, so message 5 becomes "tut_msg5".
        /// </summary>
        readonly string _tutorialMsgPrefix = "tut_msg";

        CatGameRoot _catRoot;
        SceneDirector _director;
        LocalisationService _localisation;
        TutorialDialogRoot _tutorialDialog;
        CatteryUI _catteryUI;
        CatGrid _catGrid;
        StrayCatRow _strayRow;
        CatTokenManager _catToken;

        Camera _dialogCamera;
        /// <summary>
        /// Captured in SetupUI so that ResetDialogDepth can undo any SetDialogDepth change.
        /// </summary>
        float _origDialogDepth;

        public TutorialUI(SceneDirector director, LocalisationService localisation, CatGameRoot catRoot, CatteryUI catteryUI, CatGrid catGrid, StrayCatRow strayRow, CatTokenManager catToken)
        {
            _director = director;
            _localisation = localisation;
            _catRoot = catRoot;
            _catteryUI = catteryUI;
            _catGrid = catGrid;
            _strayRow = strayRow;
            _catToken = catToken;
        }

        public IEnumerator SetupUI()
        {
            // Waits for the scene to load and then for its root to be Ready before the root is
            // used.
            var loadComplete = _director.AddNewScene<TutorialDialogRoot>();
            yield return loadComplete;

            yield return loadComplete.Root.Ready;
            _tutorialDialog = loadComplete.Root;
            _tutorialDialog.Init(this);
            // Hidden straight away with zero duration, so the dialog stays off-screen until the
            // tutorial shows it.
            _tutorialDialog.HideDialog(0f);

            // Localisation must be ready before SetDialogMessage can look up any text.
            yield return _localisation.Ready;
            _dialogCamera = _tutorialDialog.GetComponent<Camera>();
            _origDialogDepth = _dialogCamera.depth;
        }

        void SetDialogMessage(int msgNum, float transitionDuration = 0.6f)
        {
            _tutorialDialog.SetText(_localisation.GetText(_tutorialMsgPrefix + msgNum), transitionDuration);
        }

        // For tutorial actions, stays on-screen while action is being performed
        public void ShowActionMessage(int msgNum, float transitionDuration = 0.6f)
        {
            // Unlike WaitForDialog, this does not yield, so the caller goes on at once while the
            // message stays up.
            _tutorialDialog.SetActionMode(true);
            SetDialogMessage(msgNum, transitionDuration);
        }

        public IEnumerator WaitForDialog(int msgNum)
        {
            // Turns action mode off, then the coroutine waits until the dialog's blocking routine
            // ends.
            _tutorialDialog.SetActionMode(false);
            SetDialogMessage(msgNum);
            yield return _tutorialDialog.RunBlockingRoutine();
        }

        public IEnumerator WaitForDialogs(int startMsgNum, int endMsgNum)
        {
            // The range is inclusive: WaitForDialogs(3,5) shows 3, 4 and 5, each waiting in turn.
            // A start greater than the end shows nothing.
            for (var i = startMsgNum; i <= endMsgNum; i++)
                yield return WaitForDialog(i);
        }

        public void MoveDialog(float yPosPercent)
        {
            _tutorialDialog.MoveDialog(yPosPercent);
        }

        public void ShowDialog(float duration = 1f)
        {
            _tutorialDialog.ShowDialog(duration);
        }

        public void HideDialog(float duration = 0.5f)
        {
            _tutorialDialog.HideDialog(duration);
        }

        public void SetDialogDepth(float depth)
        {
            // Works only once SetupUI has set _dialogCamera.
            _dialogCamera.depth = depth;
        }

        public void ResetDialogDepth()
        {
            SetDialogDepth(_origDialogDepth);
        }

        public void PauseGame()
        {
            _catRoot.PauseGame();
        }

        public bool GridHasFocus()
        {
            // The grid counts as focused only when the cattery is hidden and neither the cattery
            // preview nor the grid preview is showing.
            return !_catteryUI.CatteryVisible && !_catteryUI.IsPreviewShown() && !_catGrid.IsPreviewShown();
        }

        public void CatteryScrollToTop()
        {
            _catteryUI.ScrollToTop();
        }

        public void CatteryScrollToBottom()
        {
            _catteryUI.ScrollToBottom();
        }

        public void CatteryScrollToMiddle()
        {
            _catteryUI.ScrollToMiddle();
        }

        public void SetCatterySwitchingEnabled(bool enabled)
        {
            _catteryUI.SetCatterySwitchingEnabled(enabled);
        }

        public int GetCurrentCattery()
        {
            return _catteryUI.PlayerIndex;
        }

        public void HighlightCatteryButton()
        {
            _catteryUI.HighlightCatteryButton();
        }

        public void StopHighlightCatteryButton()
        {
            _catteryUI.StopHighlightCatteryButton();
        }

        public void HighlightCatteryScore()
        {
            _catteryUI.HighlightScore();
        }

        public void StopHighlightCatteryScore()
        {
            _catteryUI.StopHighlightScore();
        }

        public void HighlightCommitScoreButton()
        {
            _catteryUI.HighlightCommitScoreButton();
        }

        public void StopHighlightCommitScoreButton()
        {
            _catteryUI.StopHighlightCommitScoreButton();
        }

        public void HighlightFoodCount(CatCardFoodData.FoodType foodType, bool highlightInteract)
        {
            _catteryUI.HighlightFoodCount(foodType, highlightInteract);
        }

        public void StopHighlightFoodCount()
        {
            _catteryUI.StopHighlightFoodCount();
        }

        public void HighlightCardCount(CatCardData.CardType cardType)
        {
            _catteryUI.HighlightCardCount(cardType);
        }

        public void HighlightCardCount(CatCardItemData.ItemType itemType)
        {
            _catteryUI.HighlightCardCount(itemType);
        }

        public void StopHighlightCardCount()
        {
            _catteryUI.StopHighlightCardCount();
        }

        public void HighlightCatteryCard(string cardID, bool highlightInteract)
        {
            // Cattery card highlights always target index 0.
            _catteryUI.HighlightCard(0, cardID, highlightInteract);
        }

        public void StopHighlightCatteryCards()
        {
            _catteryUI.StopHighlightCards(0);
        }

        public void HighlightPlayerTab(int tabIdx, bool highlightInteract)
        {
            _catteryUI.HighlightPlayerTab(tabIdx, highlightInteract);
        }

        public void StopHighlightPlayerTabs()
        {
            _catteryUI.StopHighlightPlayerTabs();
        }

        public void HighlightGameDeck()
        {
            _catGrid.HighlightDeck();
        }

        public void StopHighlightGameDeck()
        {
            _catGrid.StopHighlightDeck();
        }

        public void HighlightGridRowCol(GameGrid.ColRow colRow, int index)
        {
            _catGrid.HighlightGridRowCol(colRow, index);
        }

        public void HighlightGridCards(bool highlightInteract, params string[] cardIDs)
        {
            CatGridCard card;
            // Scans every cell of the grid's 2D card array, skips empty cells and highlights each
            // card whose id is in cardIDs. With no ids passed, nothing is highlighted.
            var cards = _catGrid._cards;
            var rows = cards.GetLength(0);
            var cols = cards.GetLength(1);
            for (var i = 0; i < rows; i++)
            {
                for (var j = 0; j < cols; j++) 
                {
                    card = cards[i, j];
                    if (card == null)
                        continue;

                    if (cardIDs.Contains(card.CardData.Id.Id))
                        _catGrid.HighlightGridCard(card, highlightInteract);
                }
            }
        }

        public void StopHighlightGridCards()
        {
            _catGrid.StopHighlightGridCards();
        }

        public void HighlightStrayRow(bool highlightInteract)
        {
            _strayRow.HighlightRow(highlightInteract);
        }

        public void HighlightStray(string cardID, bool highlightInteract)
        {
            // Only the first stray with a matching id is highlighted. If none matches, nothing
            // happens.
            foreach (var card in _strayRow._cards)
            {
                if (card.CardData.Id.Id == cardID)
                {
                    _strayRow.HighlightCard(card, highlightInteract);
                    return;
                }
            }
        }

        public void StopHighlightStrays()
        {
            _strayRow.StopHighlightCards();
        }

        public void HighlightCatToken(bool highlightInteract)
        {
            _catToken.HighlightCatToken(highlightInteract);
        }

        public void StopHighlightCatToken()
        {
            _catToken.StopHighlightCatToken();
        }

    }
}
