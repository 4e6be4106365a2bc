/*
 * Stands in for the display when no scene is needed. Every method is empty, each coroutine yields
 * a single null frame, and IsTokenMoveEnabled returns false, so ProcessAction never switches token
 * mode. Game state still changes, because the controller updates it before calling the delegate.
 */
using System.Collections;
using System.Collections.Generic;
using CatGame.Scripts.Logic;
using static CatGame.Scripts.Logic.GameGrid;

public class CatGameNullUIDelegate : ICatGameUIDelegate
{
	public void ClearGridSelect()
	{

	}

	public void Tick(float deltaT)
	{
	}

	public IEnumerator RunIntro()
	{
		yield return null;
	}

	public IEnumerator RunOutro()
	{
		yield return null;
	}

	public IEnumerator SpawnCards(GameState gameState, CatCardDataRepository repository, IEnumerable<Spawn> toSpawn)
	{
		yield return null;
	}

	public IEnumerator SpawnStrays(GameState gameState, CatCardDataRepository repository, IEnumerable<GameStrayRow.Spawn> toSpawn)
	{
		yield return null;
	}

	public IEnumerator RunEndGame()
	{
		yield return null;
	}

	public IEnumerator SendToCattery(IEnumerable<GridCoord> cardCoords, int playerIdx)
	{
		yield return null;
	}

	/// <summary>
	/// Ignores its arguments, so SetDelegate works with no scene objects.
	/// </summary>
	public void Mount(GameStateManager gameStateManager, CatGameController controller)
	{
	}

	public IEnumerator MoveCat(ColRow colRow, int colRowIndex)
	{
		yield return null;
	}

	public IEnumerator SetCatTokenInPlay(bool inPlay, bool fromWaterSpray)
	{
		yield return null;
	}

	public IEnumerator StrayToCattery(int strayRowIdx, int playerIdx)
	{
		yield return null;
	}

	public void SetPlayerId(int playerId)
	{
	}

	public void EnableSelectMode(bool enabled)
	{
	}

	public void UpdateDisplay()
	{
	}

	public void EnableTokenMove(bool enabled)
	{
	}

	public bool IsTokenMoveEnabled()
	{
		return false;
	}

	public IEnumerator HighlightInvalidMove(ColRow colRow)
	{
		yield return null;
	}

	public void HighlightBlockedSelection(ColRow colRow)
	{
	}

	public void StopHighlightBlockedSelection()
	{
	}

	public void Deactivate()
	{
	}

	public IEnumerator AutoPlay_ShowHideGridPreview()
	{
		yield return null;
	}

	public IEnumerator AutoPlay_ShowHideCattery()
	{
		yield return null;
	}
}
