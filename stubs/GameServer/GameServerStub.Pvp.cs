// Stand-in for the game's server, for tests: seeding and reading a player's PvP board entry of a round and its
// reward claim (SERVICES.md A.2 zach_rank_submit1 / zach_rank_reward_exit / zach_reward_get). Players are named
// by their social id (the game's KakaoID).
using System.Collections.Generic;

namespace GameServer
{
    public static partial class GameServerStub
    {
        /// <summary>Gives the player the score in the PvP round dayCode (as zach_rank_submit1 does).</summary>
        public static void SeedPvpScore(string playerId, int dayCode, long score)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty) ?? NewUser();
                Bind(user, playerId, string.Empty);
                Entry entry = EntryOf(pvpBoards, user, dayCode);
                entry.Score = score;
                entry.Order = ++nextOrder;
            }
        }

        /// <summary>The player's PvP score in the round dayCode, or null when the player has none.</summary>
        public static long? PvpScore(string playerId, int dayCode)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty);
                List<Entry> board;
                if (user == null || !pvpBoards.TryGetValue(dayCode, out board))
                    return null;
                Entry entry = board.Find(e => e.User == user);
                return entry == null ? (long?)null : entry.Score;
            }
        }

        /// <summary>Whether the player has claimed the PvP reward of the round dayCode (zach_reward_get).</summary>
        public static bool PvpRewardClaimed(string playerId, int dayCode)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty);
                return user != null && claims.Contains(ClaimKey("pvp", user, dayCode));
            }
        }
    }
}
