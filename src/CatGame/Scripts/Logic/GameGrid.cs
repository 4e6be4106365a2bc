/*
 * Keeps a 3 by 3 board of cards indexed [x, y], filled from a deck through the card registry.
 * SpawnNewCards fills empty cells in x-then-y order until the board is full or the deck runs out.
 * GridToCattery moves chosen cards into a cattery and empties their cells. The lookups read the
 * board without changing it.
 */
using System;
using System.Collections.Generic;

namespace CatGame.Scripts.Logic
{
	public class GameGrid
	{
		public enum ColRow
		{
			None,
			Col,
			Row
		}

		[Serializable]
		public struct GridCoord
		{
			public int X;
			public int Y;

			public GridCoord (int x, int y)
			{
				X = x;
				Y = y;
			}
		}

		public class Spawn
		{
			public CardRef card;
			public GridCoord coord;
		}

		readonly GameDeck _deck;
		readonly CardRegistry _registry;
		readonly GameCard[,] _cards;

		public GameGrid (GameDeck deck, CardRegistry registry)
		{
			_deck = deck;
			_registry = registry;
			_cards = new GameCard[3, 3];
		}

		public GameCard GetCard (int x, int y)
		{
			return _cards [x, y];
		}

		public GameCard[,] GetCards()
		{
			return _cards;
		}

		public GameCard[] GetCards (ColRow colRow, int colRowIdx)
		{
			GameCard[] cards = new GameCard[3];
			for (int i = 0; i < 3; i++) {
				// Col fixes x and varies y, while Row and None both fix y; for example, Col with
				// index 1 returns (1,0), (1,1) and (1,2).
				cards[i] = _cards[colRow == ColRow.Col ? colRowIdx : i, colRow == ColRow.Col ? i : colRowIdx];
			}
			return cards;
		}

		public GameCard GetCardById( CardDataId id )
		{
			for (int x = 0; x < 3; ++x) 
			{
				for (int y = 0; y < 3; ++y) 
				{
					// Empty cells are skipped, and the first match in x-then-y order is returned.
					if(_cards[x,y] == null) continue;
					if(_cards[x,y].Data.Id == id)
						return _cards[x,y];
				}
			}
			return null;
		}

		Spawn SpawnCard ()
		{
			var emptyCoord = GetEmptyGridCoord();

			CardRef card = _deck.DrawCard();
			GameCard data = _registry.GetCard(card);
			// Value throws when no cell is empty, so callers must check Full first, as
			// SpawnNewCards does.
			data.Coord = emptyCoord.Value;
			_cards [data.GridX, data.GridY] = data;
			
			return new Spawn() { card = card, 
				coord = data.Coord
			};
		}

		public List<Spawn> SpawnNewCards ()
		{
			var list = new List<Spawn> ();
			// This can return fewer spawns than there are empty cells when the deck runs out,
			// leaving those cells null.
			while (!Full && !_deck.IsEmpty) {
				list.Add (SpawnCard ());
			}
			return list;
		}

		public void GridToCattery( GridCoord[] cats , GameCattery cattery)
		{
			foreach (GridCoord coord in cats) {
				GameCard card = _cards[coord.X,coord.Y];
				cattery.AddCard(card);
				// Cleared cells are refilled by the next SpawnNewCards.
				_cards[coord.X,coord.Y] = null;
			}
		}

		public bool Full {
			get {
				for (int x = 0; x < 3; ++x) {
					for (int y = 0; y < 3; ++y) {
						if (_cards [x, y] == null) {
							return false;
						}
					}
				}
				return true;
			}
		}

		GridCoord? GetEmptyGridCoord ()
		{
			for (int x = 0; x < 3; ++x) {
				for (int y = 0; y < 3; ++y) {
					if (_cards [x, y] == null) {
						return new GridCoord () { X = x, Y = y};
					}
				}
			}
			return null;
		}
	}
}
