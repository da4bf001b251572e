// Stand-in for the legacy endless-mode score board the tk2d front end talks to with plain form posts (their
// urls are scene fields; the host's scene content points them at these paths, any host name):
//   POST .../endless_check  name            -> "0" when no player has registered that name, else "1" (IDMaker)
//   POST .../endless_post   name, time      -> "0"; keeps the name's best score (ScoreManager.PostScore)
//   POST .../endless_rank   name            -> the board, one row a line ("rank. name score", best first),
//                                              then a last line with the asker's own row, "-" when unranked
//                                              (ScoreManager.GetScore, shown by RankingManager)
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServer
{
    public static partial class GameServerStub
    {
        /// <summary>Registered endless names in registration order, with their best score.</summary>
        static List<KeyValuePair<string, long>> endless;

        /// <summary>The endless board, best first.</summary>
        public static List<KeyValuePair<string, long>> EndlessBoard
        {
            get { lock (sync) return Ranked(); }
        }

        static List<KeyValuePair<string, long>> Ranked()
        {
            return endless.OrderByDescending(e => e.Value).ToList();
        }

        static bool Endless(Stream net, string name, byte[] body)
        {
            string reply;
            lock (sync)
            {
                string player = FormField(body, "name") ?? string.Empty;
                int at = endless.FindIndex(e => e.Key == player);
                switch (name)
                {
                    case "endless_check":
                        reply = at < 0 ? "0" : "1";
                        break;
                    case "endless_post":
                        long score;
                        if (player.Length == 0 || !long.TryParse(FormField(body, "time"), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
                            return false;
                        if (at < 0)
                            endless.Add(new KeyValuePair<string, long>(player, score));
                        else if (score > endless[at].Value)
                            endless[at] = new KeyValuePair<string, long>(player, score);
                        reply = "0";
                        break;
                    case "endless_rank":
                        var ranked = Ranked();
                        var rows = ranked.Select((e, i) => (i + 1) + ". " + e.Key + " " + e.Value).ToList();
                        int mine = ranked.FindIndex(e => e.Key == player);
                        reply = string.Join("\n", rows) + "\n" + (mine < 0 ? "-" : rows[mine]);
                        break;
                    default:
                        return false;
                }
            }
            Respond(net, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(reply));
            return true;
        }
    }
}
