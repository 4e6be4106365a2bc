/*
 * Tracks the food placed on one card in a player's cattery, with a count per food type in a
 * four-slot array indexed by the enum value. AssignFood, RemoveFood and SetFood each change the
 * counts and then re-run DistributeWild, which spreads wild food over the types still short of
 * their requirement. IsFull, IsFed and the slot-index helpers read those counts together with the
 * cat's requirements. Slot indexes lay each type's required slots end to end in enum order.
 */
using System;
using System.Linq;
using UnityEngine;

namespace CatGame.Scripts.Logic
{
	public class GameCatteryCard
	{
		public CatCardData Data;
		public CatCardCatData CatData;
		/// <summary>
		/// Wild food is counted at its own enum index; _wildFoodAssignment records how many of
		/// those wild units cover each other type's shortfall.
		/// </summary>
		readonly int[] _foodCount = new int[4];
		readonly int[] _wildFoodAssignment = new int[4];
		/// <summary>
		/// Stays -1 until the first successful AssignFood, then holds the slot index that unit went
		/// into.
		/// </summary>
		int _lastFedIndex = -1;

		public GameCatteryCard (CatCardData data, CatCardCatData catData)
		{
			Data = data;
			CatData = catData;
		}

		public bool IsCat {
			get {
				return CatData != null;
			}
		}

		public virtual bool AssignFood (CatCardFoodData.FoodType food)
		{
			if (CatData == null) {
				return false;
			}

			if (!AcceptsFood (food)) {
				return false;
			}

			if (IsFull (food)) {
				return false;
			}

			// The slot is picked before the count goes up, because GetFirstEmptyIndexOf offsets by
			// the current count: with requirements 2 and 1 for the first two types and one unit of
			// the second, the next unit of the second type lands at 2 + 1 = 3.
			if (food == CatCardFoodData.FoodType.wild) {
				_lastFedIndex = GetFirstEmptyIndex();
			} else {
				_lastFedIndex = GetFirstEmptyIndexOf(food);
			}

			_foodCount [(int)food]++;
			DistributeWild ();

			return true;
		}

		public virtual void RemoveFood (CatCardFoodData.FoodType food, int amount = 1)
		{
			// Clamped at zero, so removing more than is present leaves 0 rather than a negative
			// count.
			_foodCount [(int)food] = Mathf.Max (_foodCount [(int)food] - amount, 0);
			DistributeWild ();
		}

		public void SetFood (CatCardFoodData.FoodType food, int amount)
		{
			_foodCount [(int)food] = amount;
			DistributeWild ();
		}

		public bool IsFull (CatCardFoodData.FoodType food, bool includeWild = true)
		{
			// Wild counts as full once every other type is full, since wild only fills shortfalls.
			if (food == CatCardFoodData.FoodType.wild) {
				if (!CatData.acceptsWild) {
					return true;
				}

				for (int a = 0; a < _foodCount.Length; a++) {
					if (a == (int)CatCardFoodData.FoodType.wild) { continue; }
					if (!IsFull((CatCardFoodData.FoodType)a)) {
						return false;
					}
				}
				return true;
			}

			if (CatData.hasNoRequirements) {
				return false;
			}

			// With includeWild, wild units assigned to this type count: requirement 2, one unit
			// plus one wild assigned gives 2 >= 2, so it is full.
			if (includeWild)
				return GetFoodCount (food) + GetWildFoodAssigned (food) >= GetFoodRequirement (food);

			return GetFoodCount (food) >= GetFoodRequirement (food);
		}

		public virtual bool AcceptsFood (CatCardFoodData.FoodType food)
		{
			if (food == CatCardFoodData.FoodType.wild) {
				return CatData.acceptsWild;
			}

			return GetFoodRequirement (food) > 0 || CatData.hasNoRequirements;
		}

		public bool IsFed ()
		{
			// A fedRequirement of -1 or less turns off this total-count shortcut; otherwise, for
			// example, a fedRequirement of 3 is met by any three units of any types, wild
			// included.
			if (CatData.fedRequirement > -1) {
				if (GetAllFoodCounts ().Sum () >= CatData.fedRequirement) {
					return true;
				}
			}

			// The wild entry is checked too, and it is full only when the other types are full or
			// wild isn't accepted.
			for (int a = 0; a < _foodCount.Length; a++) {
				if (!IsFull((CatCardFoodData.FoodType)a)) {
					return false;
				}
			}
			return true;
		}

		#region Accessors

		void DistributeWild ()
		{
			// When disabled, this returns before clearing, so earlier assignments stay as they
			// were.
			if (!CatData.assignWildFood)
				return;
			
			int wildCount = _foodCount [(int)CatCardFoodData.FoodType.wild];
			Array.Clear (_wildFoodAssignment, 0, _wildFoodAssignment.Length);

			for (int a = 0; a < _foodCount.Length; a++) {
				if (wildCount <= 0) {
					break;
				}

				// Types are filled in enum order, so earlier types take wild first: with
				// requirements 2 and 1, counts 1 and 0, two wild units give one to each; with only
				// one wild unit, the first type gets it and the second stays short.
				int deficiency = GetFoodRequirement ((CatCardFoodData.FoodType)a) - _foodCount [a];
				if (deficiency <= 0) {
					continue;
				}
				if (wildCount >= deficiency) {
					_wildFoodAssignment [a] += deficiency;
					wildCount -= deficiency;
				} else {
					_wildFoodAssignment [a] += wildCount;
					wildCount = 0;
				}
			}
		}

		public int GetFoodRequirement (CatCardFoodData.FoodType food)
		{
			return CatData.GetFoodRequirement (food);
		}

		public int GetTotalFoodRequirementCount ()
		{
			return CatData.GetTotalFoodRequirementCount ();
		}

		public int GetFoodCount (CatCardFoodData.FoodType food)
		{
			return _foodCount [(int)food];
		}

		public int[] GetAllFoodCounts()
		{
			// Returns the live array, not a copy; writing to it changes the counts without
			// redistributing wild.
			return _foodCount;
		}

		public int GetWildFoodAssigned (CatCardFoodData.FoodType food)
		{
			return _wildFoodAssignment [(int)food];
		}

		public float GetFedPercentage ()
		{
			// Guards against division by zero for cats with no requirement.
			if (GetTotalFoodRequirementCount () == 0) {
				return 0;
			}
			// Wild units are in the sum, so 3 units against a total requirement of 4 gives 0.75.
			return (float)_foodCount.Sum () / GetTotalFoodRequirementCount ();
		}

		public float GetFedAmount ()
		{
			if (GetTotalFoodRequirementCount () == 0) {
				return 0;
			}
			return _foodCount.Sum ();
		}

		public int GetFirstIndexOf (CatCardFoodData.FoodType food)
		{
			int totalRequirement = 0;
			// Sums the requirements of every enum value declared before food; for example,
			// requirements 2 and 1 make the third type start at slot 3.
			foreach (CatCardFoodData.FoodType type in Enum.GetValues(typeof(CatCardFoodData.FoodType))) {
				if (food == type) {
					break;
				}
				totalRequirement += GetFoodRequirement(type);
			}
			return totalRequirement;
		}

		public int GetFirstEmptyIndexOf (CatCardFoodData.FoodType food)
		{
			int firstIndex = GetFirstIndexOf (food);
			int emptyOffset = GetFoodCount (food);

			return firstIndex + emptyOffset;
		}

		public int GetFirstEmptyIndex ()
		{
			// Walks all four types in enum order and returns the next slot of the first type that
			// isn't full, or -1 when all are full.
			for (int a = 0; a < 4; a++) {
				CatCardFoodData.FoodType food = (CatCardFoodData.FoodType)a;
				if (!IsFull (food)) {
					return GetFirstEmptyIndexOf (food);
				}
			}

			return -1;
		}

		public int GetLastFedIndexOf (CatCardFoodData.FoodType food)
		{
			return GetFirstEmptyIndexOf(food) - 1;
		}

		public int GetLastFedIndex() {
			return _lastFedIndex;
		}

		#endregion
	}
}
