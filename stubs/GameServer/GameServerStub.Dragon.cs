// Stand-in for the game's server, for tests: seeding and reading a player's dragon board entry of a round and
// its reward claim (SERVICES.md A.2 zach_dragon_submit / zach_dragon_reward_exit / zach_dragon_reward_get), and
// a value of the player's userdata. Players are named by their social id (the game's KakaoID).
using System.Collections.Generic;

namespace GameServer
{
    public static partial class GameServerStub
    {
        /// <summary>Gives the player the score in the dragon round dayCode (as zach_dragon_submit does).</summary>
        public static void SeedDragonScore(string playerId, int dayCode, long score)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty) ?? NewUser();
                Bind(user, playerId, string.Empty);
                Entry entry = EntryOf(dragonBoards, user, dayCode);
                entry.Score = score;
                entry.Order = ++nextOrder;
            }
        }

        /// <summary>The player's dragon score in the round dayCode, or null when the player has none.</summary>
        public static long? DragonScore(string playerId, int dayCode)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty);
                List<Entry> board;
                if (user == null || !dragonBoards.TryGetValue(dayCode, out board))
                    return null;
                Entry entry = board.Find(e => e.User == user);
                return entry == null ? (long?)null : entry.Score;
            }
        }

        /// <summary>Whether the player has claimed the dragon reward of the round dayCode (zach_dragon_reward_get).</summary>
        public static bool DragonRewardClaimed(string playerId, int dayCode)
        {
            lock (sync)
            {
                User user = Find(playerId, string.Empty);
                return user != null && claims.Contains(ClaimKey("dragon", user, dayCode));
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
