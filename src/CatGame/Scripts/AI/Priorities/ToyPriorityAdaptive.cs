/*
 * Grades toy cards in a candidate row or column using every player's toy sets, not just the
 * player's own. A toy earns highPriority for each player with a set of two or more toys that lacks
 * it. Otherwise it earns medPriority if any of the player's own sets lacks it, and lowPriority if
 * none does.
 */
using System;
using System.Collections.Generic;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class ToyPriorityAdaptive : ScaledWeightedPriority
    {
        public ToyPriorityAdaptive(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public ToyPriorityAdaptive(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
            int priority = 0;
            List<List<string>> toySets = cattery.toySets;
            
            foreach (GameCard card in rowColCards)
            {
                CatCardToyData toyData = card.Data.GetComponent<CatCardToyData>();

                if (toyData == null)
                {
                    priority += noPriority;
                    continue;
                }

                bool toyAdded = false;
                for (int p = 0; p < gameState.CurrentState.Persistent.PlayerCount; p++)
                {
                    GameCattery playerCattery = gameState.CurrentState.Current.Players[p].Cattery;
                    foreach (List<string> toySet in playerCattery.toySets)
                    {
                        if (toySet.Count >= 2 && !toySet.Contains(card.Data.Id.Id))
                        {
                            priority += highPriority;
                            toyAdded = true;
                            // break leaves only this player's sets, so the outer loop can add
                            // highPriority once per player. Example: two players each holding a
                            // qualifying set give 2 × highPriority.
                            break;
                        }
                    }
                }
                
                if (!toyAdded) 
                {
                    // With no own toy sets nothing matches here, and the card falls through to
                    // lowPriority.
                    foreach (List<string> toySet in toySets)
                    {
                        if (!toySet.Contains(card.Data.Id.Id))
                        {
                            priority += medPriority;
                            toyAdded = true;
                            break;
                        }
                    }
                }

                if (!toyAdded)
                {
                    priority += lowPriority;
                }
            }

            return priority;
        }
    }
}
