/*
 * Holds three stray-cat slots filled from the stray deck through the card registry. SpawnCard
 * fills the first empty slot, ReplaceEmpty repeats it until all three are filled, and RowToCattery
 * moves one slot's card into a cattery.
 */
using System.Collections.Generic;
using System.Linq;
namespace CatGame.Scripts.Logic
{
	public class GameStrayRow
	{
		public class Spawn
		{
			public CardRef card;
			public int idx;
		}

		private readonly GameDeck _strayDeck;
		private readonly CardRegistry _registry;
		public readonly GameCard[] _row;

		public GameStrayRow (GameDeck strayDeck, CardRegistry registry)
		{
			_strayDeck = strayDeck;
			_registry = registry;
			_row = new GameCard[3];
		}
		
		public GameCard GetCardById( CardDataId id )
		{
			for (int x = 0; x < 3; ++x) 
			{
				if(_row[x] == null) continue;
				if(_row[x].Data.Id == id)
					return _row[x];
				
			}
			return null;
		}

		public void RowToCattery( int idx , GameCattery cattery)
		{
			cattery.AddCard(_row[idx]);
			_row[idx] = null;
		}

		public Spawn SpawnCard ()
		{
			for (int i = 0 ; i < 3 ; i++) {

				if(_row[i] != null) { continue; }

				CardRef card = _strayDeck.DrawCard();
				GameCard data = _registry.GetCard(card);

				// The slot index becomes X, with Y fixed at 0.
				data.Coord = new GameGrid.GridCoord(){ X = i , Y=0 };
				_row[i] = data;
			
				return new Spawn() { card = card, 
					idx = i
				};

			}

			// Null means every slot was already full.
			return null;
		}

		public IEnumerable<Spawn> ReplaceEmpty()
		{
			var list = new List<Spawn> ();
			// There is no deck check, so the stray deck must hold a card for each empty slot;
			// drawing from an empty deck throws.
			while (!Full) {
				list.Add (SpawnCard ());
			}
			return list;
		}

		public bool Full {
			get {
				return _row.All(e => e != null);
			}
		}

		public bool Empty {
			get {
				return _row.All(e => e == null);
			}
		}
		
	}
}
