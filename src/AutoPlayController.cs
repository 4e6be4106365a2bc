/*
 * Runs a full game unattended at five times normal speed. It first drains any queued actions and
 * places the initial cat token, then loops turn by turn while the grid reports full or the grid
 * deck still has cards. Each turn drains queued actions again. The turn then goes to an AI player
 * or hands input to a human. Actions keep running until the current player changes.
 */
using System.Collections;

using UnityEngine;

public class AutoPlayController : CatGameController
{
	public ICurtains<CatCurtainsParams> _curtains;

	public AutoPlayController(ICurtains<CatCurtainsParams> curtains)
	{
		_curtains = curtains;
	}

    public override IEnumerator SetupGame()
    {
        yield return base.SetupGame();
    }

	public override IEnumerator RunGame()
    {
        Debug.Log("Running Game");
		// Multiplies Unity's game clock by five, so anything driven by scaled time runs five times
		// faster.
		Time.timeScale = 5;

        // Actions queued during setup must finish before the first token is placed.
        while (_gameStateManager.HasPendingAction())
		{
			yield return RunAction();
		}

		// place inital cat token
		yield return PlaceInitialCatToken();

		while (_gameStateManager.CurrentState.Current.Grid.Full ||
               _gameStateManager.CurrentState.Current.GridDeck.IsEmpty == false)
		{
            int playerId = _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID;
            Debug.Log("New Turn: " + playerId);
			_delegate.SetPlayerId(playerId);

			while (_gameStateManager.HasPendingAction())
			{
				yield return RunAction();
			}

			// AI turns show and hide the cattery and grid preview before the AI acts, then refresh
			// the display; human turns only enable card selection.
			if (_gameStateManager.CurrentState.Current.IsAI(playerId))
			{
				yield return _delegate.AutoPlay_ShowHideCattery();
                yield return _delegate.AutoPlay_ShowHideGridPreview();
				
				yield return _aiPlayers[playerId].RunAITurn();

                _delegate.UpdateDisplay();
			}
			else
			{
				_delegate.EnableSelectMode(true);
			}

			// The turn ends only when the current player id differs from the one read at its
			// start. Until then it waits a frame at a time for an action to be queued and for the
			// pause to clear, then runs it.
			while (playerId == _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID)
			{
				while (!_gameStateManager.HasPendingAction())
				{
					yield return null;
				}

				while (paused)
				{
					yield return null;
				}

				yield return RunAction();
			}

			yield return null;
		}

        Debug.Log("Game End");
    }
}
