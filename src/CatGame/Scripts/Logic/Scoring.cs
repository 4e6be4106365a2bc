/*
 * Computes end-of-game scores for each player's cattery and ranks players by them. CalcScore
 * gathers six category results (cats, catnip, toys, costumes, lost cats and leftover food), each a
 * Score and a Count read from GameState.Current for one player index. Toys, costumes and lost cats
 * return an empty result when the game type's config disables them. Costume and leftover-food
 * scoring compare the player with every other player, so they read all players' catteries.
 * CalcPlayerResults runs CalcScore for every player and assigns 1-based positions, and LogCattery
 * formats the same figures into a debug string.
 */
using System.Linq;
using CatGame.Scripts.Logic.Actions;

namespace CatGame.Scripts.Logic
{
    public class Scoring
    {
        public static readonly int UnfedCatScore = -2;
        /// <summary>
        /// Points for one toy set, indexed by the set's size minus one, so a set of 3 toys scores
        /// SetScore[2] = 5.
        /// </summary>
        private static readonly int[] SetScore = new int[] {1, 3, 5, 8, 12};

        public static string GetPositionString(int position, LocalisationService localisation)
        {
            // Builds keys such as results_position_1 for first place; the displayed text comes
            // from the localisation service.
            string key = "results_position_" + position;
            return localisation.GetText(key);
        }

        public static int GetToySetScore(int numSetToys)
        {
            // A set of zero toys scores 0 instead of indexing the table.
            return numSetToys > 0 ? SetScore[numSetToys - 1] : 0;
        }

        public static PlayerScoreDetails CalcScore(GameState gameState, int playerIndex)
        {
            // Cats is computed without catnip because catnip has its own CatNip field, so it is
            // not folded into the Cats figure as well.
            return new PlayerScoreDetails
            {
                Cats = CalcCatsScore(gameState, playerIndex, false),
                CatNip = CalcCatnipScore(gameState, playerIndex),
                Toys = CalcToyScore(gameState, playerIndex),
                Costumes = CalcCostumeScore(gameState, playerIndex),
                LostCats = CalcLostCatScore(gameState, playerIndex),
                LeftOverFood = CalcLeftOverFoodScore(gameState, playerIndex)
            };
        }

        public static PlayerScoreDetails.ScoreCount CalcCatsScore(GameState gameState, int playerIndex,
            bool includeCatNip)
        {
            int result = 0;

            GameCattery cattery = gameState.Current.Players[playerIndex].Cattery;

            int numFedCats = 0;
            foreach (GameCatteryCard cat in cattery.Cats)
            {
                // A cat with an ICatScore component scores by its own rule whether or not it is
                // fed; other cats earn their fedScore when fed and UnfedCatScore (-2) when not.
                ICatScore catScore = cat.Data.GetComponent<ICatScore>();
                if (catScore != null)
                {
                    result += catScore.CalcScore(cat, gameState, playerIndex);
                }
                else
                {
                    result += cat.IsFed() ? cat.CatData.fedScore : UnfedCatScore;
                }

                // Count reports fed cats only, and the same tally is passed to the catnip
                // calculation so it is not recounted there.
                if (cat.IsFed()) numFedCats++;
            }

            if (includeCatNip)
            {
                result += CalcCatnipScore(gameState, playerIndex, numFedCats).Score;
            }

            return new PlayerScoreDetails.ScoreCount
            {
                Score = result,
                Count = numFedCats
            };
        }

        public static PlayerScoreDetails.ScoreCount CalcCatnipScore(GameState gameState, int playerIndex,
                                                                    int numFedCats = -1)
        {
            GameCattery cattery = gameState.Current.Players[playerIndex].Cattery;
            // -1 means the caller has no tally, so fed cats are counted here.
            if (numFedCats == -1)
                numFedCats = cattery.Cats.Count(cat => cat.IsFed());

            int numCatnips = cattery.GetItemCount(CatCardItemData.ItemType.catnip);
            // Catnip tiers: one catnip costs 2, two or three give 1 point per fed cat, and four or
            // more give 2 per fed cat; 4 catnip with 3 fed cats scores 6. With no catnip a default
            // ScoreCount is returned.
            if (numCatnips == 1)
            {
                return new PlayerScoreDetails.ScoreCount
                {
                    Score = -2,
                    Count = numCatnips
                };
            }
            else if (numCatnips >= 2 && numCatnips <= 3)
            {
                return new PlayerScoreDetails.ScoreCount
                {
                    Score = numFedCats,
                    Count = numCatnips
                };
            }
            else if (numCatnips >= 4)
            {
                return new PlayerScoreDetails.ScoreCount
                {
                    Score = numFedCats * 2,
                    Count = numCatnips
                };
            }

            return new PlayerScoreDetails.ScoreCount();
        }


        public static PlayerScoreDetails.ScoreCount CalcToyScore(GameState gameState, int playerIndex)
        {
            PlayerScoreDetails.ScoreCount res = new PlayerScoreDetails.ScoreCount();
            // With toys disabled the player gets a default result rather than a toy score.
            if (!gameState.Persistent.Config.gameType.toysEnabled)
                return res;

            GameCattery cattery = gameState.Current.Players[playerIndex].Cattery;
            // Count totals toys over all sets while Score adds each set's table value; sets of 2
            // and 3 give Count 5 and Score 3 + 5 = 8.
            foreach (var toySet in cattery.toySets)
            {
                res.Count += toySet.Count;
                res.Score += GetToySetScore(toySet.Count);
            }

            return res;
        }

        public static PlayerScoreDetails.ScoreCount CalcCostumeScore(GameState gameState, int playerIndex)
        {
            PlayerScoreDetails.ScoreCount res = new PlayerScoreDetails.ScoreCount();
            if (!gameState.Persistent.Config.gameType.costumesEnabled)
                return res;

            // Every player's costume count is gathered because the bonus goes to whoever has the
            // most.
            int[] costumeCounts = new int[gameState.Current.Players.Length];
            for (int i = 0; i < gameState.Current.Players.Length; i++)
            {
                GamePlayer player = gameState.Current.Players[i];
                costumeCounts[i] = player.Cattery.GetCardCount(CatCardData.CardType.costume);
            }

            int playerCostumeCount = costumeCounts[playerIndex];
            res.Count = playerCostumeCount;

            // No costumes costs 2 points even when every player has none, since this branch is
            // checked before the most-costumes test.
            if (playerCostumeCount == 0)
            {
                res.Score -= 2;
            }
            else if (playerCostumeCount == costumeCounts.Max())
            {
                // Players tied for most split 6 points with integer division: counts [2, 2, 1]
                // give each leader 3, three tied leaders get 2 each, and five would get 1 each.
                int numWithMost = costumeCounts.Count(costumeCount => costumeCount == playerCostumeCount);
                res.Score += 6 / numWithMost;
            }

            return res;
        }

        public static PlayerScoreDetails.ScoreCount CalcLostCatScore(GameState gameState, int playerIndex)
        {
            PlayerScoreDetails.ScoreCount res = new PlayerScoreDetails.ScoreCount();
            if (!gameState.Persistent.Config.gameType.straysEnabled)
                return res;

            GameCattery cattery = gameState.Current.Players[playerIndex].Cattery;
            int numLostCats = cattery.GetItemCount(CatCardItemData.ItemType.lostCat);
            res.Count = numLostCats;
            // Lost cats score in pairs, one point per cat with any odd one left out: 5 lost cats
            // give 4.
            res.Score = numLostCats - (numLostCats % 2);
            return res;
        }

        public static PlayerScoreDetails.ScoreCount CalcLeftOverFoodScore(GameState gameState, int playerIndex)
        {
            int[] foodCounts = new int[gameState.Current.Players.Length];
            for (int i = 0; i < gameState.Current.Players.Length; i++)
            {
                GameCattery cattery = gameState.Current.Players[i].Cattery;
                // Leftover food is the cattery's unused counters plus food still on cats that were
                // never fed; food on fed cats is not counted.
                foodCounts[i] = cattery.foodCounters.Sum();
                foreach (var catCard in cattery.Cats)
                {
                    if (!catCard.IsFed())
                    {
                        // Reads food type values 0 to 3 from each unfed cat.
                        for (int foodType = 0; foodType < 4; foodType++)
                        {
                            foodCounts[i] += catCard.GetFoodCount((CatCardFoodData.FoodType) foodType);
                        }
                    }
                }
            }

            PlayerScoreDetails.ScoreCount scoreCount = new PlayerScoreDetails.ScoreCount
            {
                Count = foodCounts[playerIndex],
            };

            // The -2 penalty hits every player whose total equals the highest, ties included, but
            // not when that highest total is 0: counts [3, 3, 1] penalise the first two players.
            if (foodCounts[playerIndex] > 0 && foodCounts[playerIndex] >= foodCounts.Max())
                scoreCount.Score = -2;

            return scoreCount;
        }

        private static PlayerResultData CalcResultsForPlayer(GameState gameState, int playerIdx)
        {
            string playerName = gameState.Persistent.Config.Players[playerIdx].playerName;
            // Position 0 is a placeholder; CalcPlayerResults sets the real rank after sorting.
            return new PlayerResultData(0, playerName, CalcScore(gameState, playerIdx), playerIdx,
                gameState.Current.Players[playerIdx].Cattery);
        }

        public static PlayerResultData[] CalcPlayerResults(GameState gameState)
        {
            PlayerResultData[] results = new PlayerResultData[gameState.Persistent.PlayerCount];
            for (int i = 0; i < results.Length; i++)
            {
                results[i] = CalcResultsForPlayer(gameState, i);
            }

            // OrderByDescending is a stable sort, so tied scores keep player-index order and still
            // receive distinct consecutive positions.
            PlayerResultData[] ordered = results.OrderByDescending(p => p.score.Score).ToArray();
            for (int i = 0; i < ordered.Length; i++)
            {
                ordered[i].position = i + 1;
            }

            return ordered;
        }

        public static string LogCattery(GameState gameState, int playerIndex)
        {
            // Builds a multi-line debug text: the full breakdown, then the cat score with catnip
            // included, then per-cat, toy-set, costume, catnip and remaining-food details.
            GameCattery cattery = gameState.Current.Players[playerIndex].Cattery;
            string logStr = string.Empty;
            logStr += string.Format("Player {0} cattery ({1}):", playerIndex + 1,
                CalcScore(gameState, playerIndex));
            logStr += string.Format("\nCats ({0}):", CalcCatsScore(gameState, playerIndex, true));
            foreach (GameCatteryCard cat in cattery.Cats)
            {
                float score = 0;
                ICatScore catScore = cat.Data.GetComponent<ICatScore>();
                if (catScore != null)
                {
                    score = catScore.CalcScore(cat, gameState, playerIndex);
                }
                else
                {
                    score = cat.CatData.fedScore;
                }

                // F marks a fed cat and X an unfed one; R lists tuna, meat and milk requirements,
                // and the F(...) food list follows only for fed cats that have an effect or hold
                // wild food.
                logStr += string.Format("\n\t{0} ({1}) {2}  ", cat.Data.Id.Id, score, cat.IsFed() ? "F" : "X");
                logStr += string.Format("\tR({0}, {1}, {2})", cat.GetFoodRequirement(CatCardFoodData.FoodType.tuna),
                    cat.GetFoodRequirement(CatCardFoodData.FoodType.meat), cat.GetFoodRequirement(CatCardFoodData.FoodType.milk));
                if (cat.IsFed() && (cat.CatData.hasEffect || cat.GetFoodCount(CatCardFoodData.FoodType.wild) != 0))
                    logStr += string.Format(", F({0}, {1}, {2}, {3})", cat.GetFoodCount(CatCardFoodData.FoodType.tuna),
                        cat.GetFoodCount(CatCardFoodData.FoodType.meat), cat.GetFoodCount(CatCardFoodData.FoodType.milk),
                        cat.GetFoodCount(CatCardFoodData.FoodType.wild));
            }

            logStr += string.Format("\nToys {1} sets - ({0})", CalcToyScore(gameState, playerIndex),
                cattery.toySets.Count);
            for (int i = 0; i < cattery.toySets.Count; i++)
            {
                logStr += string.Format("\n\tSet {0}: {1} ({2}):", i + 1, cattery.toySets[i].Count,
                    GetToySetScore(cattery.toySets[i].Count));
            }

            logStr += string.Format("\nCostumes {1} - ({0})", CalcCostumeScore(gameState, playerIndex),
                cattery.GetCardCount(CatCardData.CardType.costume));
            logStr += string.Format("\nCatnip {0}", cattery.GetItemCount(CatCardItemData.ItemType.catnip));
            logStr += string.Format("\nFood Remaining t{0}, c{1}, m{2}, w{3}", cattery.GetFoodCount(CatCardFoodData.FoodType.tuna), 
                cattery.GetFoodCount(CatCardFoodData.FoodType.meat), cattery.GetFoodCount(CatCardFoodData.FoodType.milk),
                cattery.GetFoodCount(CatCardFoodData.FoodType.wild));
            logStr += "\n ";
            return logStr;
        }
    }
}
