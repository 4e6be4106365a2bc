using CatGame.Scripts.Audio;
using UnityEngine;
using Xunit;
using static CatGame.Scripts.Logic.GameGrid;

/// <summary>
/// The board grid built from its components: cards in a container, the grid's cells filled by hand, sounds from the
/// program's effect service.
/// </summary>
public class BoardUiTests
{
	/// <summary>A grid whose bottom row holds cards at (0,0) and (1,0) and has (2,0) empty.</summary>
	private static (CatGrid grid, CatGridCard left, CatGridCard middle) GridWithEmptyCell()
	{
		TestEngine.Fresh();
		Host.CreateProjectContext();
		var sfx = TestEngine.Resolve<CatSFXService>();
		Assert.True(Engine.RunUntil(() => sfx.Ready.Triggered, 600));
		var grid = new GameObject("CatGrid").AddComponent<CatGrid>();
		grid.Sfx = sfx;
		grid._cards = new CatGridCard[3, 3];
		var container = new GameObject("Cards").transform;
		for (int x = 0; x < 2; x++)
		{
			var card = new GameObject("Card" + x).AddComponent<CatGridCard>();
			card.transform.SetParent(container);
			card.transform.localPosition = CatGrid.CalculateGridPosition(x, 0);
			card.GridX = x;
			grid._cards[x, 0] = card;
		}
		return (grid, grid._cards[0, 0], grid._cards[1, 0]);
	}

	[Fact]
	public void SelectingARowWithAnEmptyCellSelectsItsCards()
	{
		var (grid, left, middle) = GridWithEmptyCell();

		grid.Select(left, ColRow.Row, false);

		Assert.True(left.isSelected && middle.isSelected);
	}

	[Fact]
	public void TakingARowWithAnEmptyCellStacksItsCardsOnTheSelectedOne()
	{
		var (grid, left, middle) = GridWithEmptyCell();

		grid.AnimateTakeCards(middle, ColRow.Row);
		Engine.RunUntil(() => false, 30);

		Assert.Equal(middle.transform.localPosition.x - 10f, left.transform.localPosition.x, 3);
	}
}
