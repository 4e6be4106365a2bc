/*
 * Builds a draw pile of card references from card collections. It registers a hidden copy of every
 * card in the CardRegistry and repeats that card's reference as many times as its per-player
 * count. Outside the tutorial the pile is shuffled from the seed, trimmed for games under four
 * players, and lost cats are moved out of the end of the pile. Cards are then drawn from the front
 * one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CatGame.Scripts.Logic
{
	public class GameDeck
	{
		public int InitialSize { get; private set; }

		public int CardsRemaining {
			get {
				return _cards.Count;
			}
		}

		public float PercentRemaining {
			get {
				return (float)CardsRemaining / InitialSize;
			}
		}

		public bool IsEmpty {
			get {
				return CardsRemaining == 0;
			}
		}

		List<CardRef> _cards = new List<CardRef> ();

		public GameDeck (CatCardCollection[] collections, CardRegistry cardRegistry, int playerCount, int deckSeed, bool resizeForPlayers)
		{
			foreach (CatCardCollection collection in collections) {
				foreach (CatCardData card in collection.Cards) {
					// Instantiate adds a suffix to the copy's name, so the original name is
					// restored below; copies start inactive.
					CatCardData instance = Object.Instantiate (card);
					instance.gameObject.SetActive (false);
					instance.name = card.name;

					CardRef cardRef = cardRegistry.AddCard (instance);
					int quantity = card.CountPerDeck (playerCount);
					// Every copy of a card in the pile is the same reference.
					_cards.AddRange(Enumerable.Repeat (cardRef,quantity));
				}
			}

			// The tutorial keeps collection order, so its deal is fixed.
			if(!CatGameGlobalSettings.RunTutorial)
			{
				Shuffle( _cards , deckSeed );

				// Two cards are taken off after shuffling, and InitialSize counts the pile after
				// this.
				if( resizeForPlayers && playerCount < 4)
					_cards.RemoveRange(0 , 2);

				ReorderLostCats( playerCount , cardRegistry , deckSeed );
			}
		
			InitialSize = _cards.Count;
		}

		private GameDeck()
		{
		}

		/// <summary>
		/// Walks from the end, swapping each position n with one chosen by random.Range(0, n) from
		/// a generator built from seed, so the same seed and list give the same order.
		/// </summary>
		protected static void Shuffle( IList list ,int seed ) {
			UnityRandom random = new UnityRandom(seed);
			int n = list.Count;
			while ( n > 1 ) {
				n--;

				int k = random.Range(0, n);

				object value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}

		public CardRef DrawCard ()
		{			
			// Precondition: the deck isn't empty, as indexing an empty list throws.
			CardRef card = _cards [0];
			_cards.RemoveAt (0);
			return card;
		}

		public GameDeck Clone() {
			var newDeck = new GameDeck();

			// Copies the list of references, so draws from the clone leave this deck unchanged;
			// the cards themselves are shared.
			newDeck._cards = _cards.ConvertAll(e => e);
			newDeck.InitialSize = InitialSize;
			
			return newDeck;
		}

		void ReorderLostCats( int playerCount, CardRegistry cardRegistry , int seed)
		{
			UnityRandom random = new UnityRandom(seed);

			// DrawCard takes from the front, so the tail is the last playerCount * 6 cards drawn;
			// for example, 2 players and 40 cards give a tail of 12 and a belowTailIndex of 27.
			int tailSize = playerCount * 6;

			if(tailSize > _cards.Count)
				return;

			int belowTailIndex = _cards.Count - tailSize - 1;

			List<int> eligibleIndexes = new List<int>();

			for( int i = 0; i <= belowTailIndex; ++i )
			{
				var card = cardRegistry.GetCard(_cards[i]);
				CatCardItemData data = card.Data.GetComponent<CatCardItemData>();
				if(data == null || data.Type != CatCardItemData.ItemType.lostCat)
					eligibleIndexes.Add(i);
			}

			for( int i = belowTailIndex; i < _cards.Count; ++i)
			{
				var card = cardRegistry.GetCard(_cards[i]);
				CatCardItemData data = card.Data.GetComponent<CatCardItemData>();
				if(data == null || data.Type != CatCardItemData.ItemType.lostCat)
					continue;

				// Each chosen index is removed, so two lost cats never swap into the same
				// position.
				int randomReplacementIndex = eligibleIndexes[random.Range(0, eligibleIndexes.Count - 1)];

				eligibleIndexes.Remove(randomReplacementIndex);

				CardRef tempRef = _cards[randomReplacementIndex];
				_cards[randomReplacementIndex] = _cards[i];
				_cards[i] = tempRef;

				if(CatGameGlobalSettings.GameplayLogs)
					Debug.Log($"Swapping {i} with {randomReplacementIndex}");
			}

		}
	}
}
