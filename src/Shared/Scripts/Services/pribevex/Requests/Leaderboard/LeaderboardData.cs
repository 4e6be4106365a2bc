/*
 * Serializable shapes of a leaderboard reply: ranked entries plus cursor values for the next and
 * previous pages.
 */
using System;
using System.Collections.Generic;

namespace Shared.Scripts.Services.pribevex.Requests.Leaderboard
{
    public static class LeaderboardData
    {

        [Serializable]
        public class Entry
        {
            public string name;
            public string pid;
            public int score;
            public int rank;
            public string img;
        }

        [Serializable]
        public class ResponseData
        {
            public List<Entry> entries;
            public string next;
            public string prev;

            /// <summary>
            /// A page exists in either direction only when its cursor is non-empty, so both null
            /// and "" mean none.
            /// </summary>
            public bool HasNext
            {
                get { return !string.IsNullOrEmpty(next); }
            }
            
            public bool HasPrev
            {
                get { return !string.IsNullOrEmpty(prev); }
            }
        }
    }
}
