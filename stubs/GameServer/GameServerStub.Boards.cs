// Stand-in for the game's server, for tests: seeding and reading a player's entry of a round on the PvP
// ("pvp": zach_rank_submit1 / zach_rank_reward_exit / zach_reward_get) or the dragon ("dragon":
// zach_dragon_submit / zach_dragon_reward_exit / zach_dragon_reward_get) board and its reward claim
// (SERVICES.md A.2), and a value of the player's userdata. Players are named by their social id (the game's
// KakaoID).
using System.Collections.Generic;

namespace GameServer
{
    public static partial class GameServerStub
    {
        static Dictionary<int, List<Entry>> Board(string board)
        {
            return board == "pvp" ? pvpBoards : dragonBoards;
        }

        /// <summary>Gives the player the score in the round dayCode of the board (as its submit does).</summary>
        public static void SeedScore(string board, string playerId, int dayCode, long score)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty) ?? NewUser();
                Bind(user, playerId, string.Empty);
                Entry entry = EntryOf(Board(board), user, dayCode);
                entry.Score = score;
                entry.Order = ++nextOrder;
            }
        }

        /// <summary>The player's score in the round dayCode of the board, or null when the player has none.</summary>
        public static long? Score(string board, string playerId, int dayCode)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty);
                List<Entry> entries;
                if (user == null || !Board(board).TryGetValue(dayCode, out entries))
                    return null;
                Entry entry = entries.Find(e => e.User == user);
                return entry == null ? (long?)null : entry.Score;
            }
        }

        /// <summary>Whether the player has claimed the reward of the round dayCode of the board.</summary>
        public static bool RewardClaimed(string board, string playerId, int dayCode)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty);
                return user != null && claims.Contains(ClaimKey(board, user, dayCode));
            }
        }

        /// <summary>A value of the player's userdata as the server keeps it (null when unset).</summary>
        public static object UserValue(string playerId, string key)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty);
                return user == null ? null : user.UserData[key];
            }
        }
    }
}
