using System.Collections;
using System.Collections.Generic;
using CatGame.Scripts.Logic;

/// <summary>
/// The display side that CatGameController drives: spawning, moving and highlighting cards.
/// </summary>
public interface ICatGameUIDelegate
{
	void Mount(GameStateManager gameStateManager, CatGameController controller);
	/// <summary>
	/// Members returning IEnumerator hand back a sequence that the caller iterates, for example as
	/// a coroutine.
	/// </summary>
	IEnumerator SpawnCards(GameState gameState, CatCardDataRepository repository, IEnumerable<GameGrid.Spawn> toSpawn);
	IEnumerator SpawnStrays(GameState gameState, CatCardDataRepository repository, IEnumerable<GameStrayRow.Spawn> toSpawn);
	IEnumerator SendToCattery(IEnumerable<GameGrid.GridCoord> cardCoords, int playerIdx);
	IEnumerator StrayToCattery(int strayRowIdx, int playerIdx);
	IEnumerator MoveCat(GameGrid.ColRow colRow, int colRowIndex);
	IEnumerator SetCatTokenInPlay(bool inPlay, bool fromWaterSpray);
	IEnumerator RunEndGame();
	void SetPlayerId(int playerId);
	void EnableSelectMode(bool enabled);
	void EnableTokenMove(bool enabled);
	bool IsTokenMoveEnabled();
	void UpdateDisplay();
	void Tick(float deltaT);
	IEnumerator AutoPlay_ShowHideCattery();
	IEnumerator AutoPlay_ShowHideGridPreview();
	/// <summary>
	/// Paired with StopHighlightBlockedSelection, while HighlightInvalidMove returns a coroutine
	/// instead.
	/// </summary>
	void HighlightBlockedSelection(GameGrid.ColRow colRow);
	void StopHighlightBlockedSelection();
	IEnumerator HighlightInvalidMove(GameGrid.ColRow colRow);
}
