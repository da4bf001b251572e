// Stand-in for the game's server (SERVICES.md A.2-A.5): the commands sent through "galsafen", answered from what
// the server was sent and keeps in memory (users, nicknames, PvP snapshots, boards per DayCode, reward claims,
// receipts, notices). Every reply carries "result" and "failreason"; every command is idempotent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GameServer
{
    public static partial class GameServerStub
    {
        /// <summary>Rows returned in "rankingtop".</summary>
        const int TopCount = 10;

        /// <summary>userdata keys copied into the PvP snapshot, per pvpupdate update_type.</summary>
        static readonly Dictionary<string, string[]> SnapshotKeys = new Dictionary<string, string[]>
        {
            { "unit", new[] { "units" } },
            { "weapon", new[] { "guns", "swords", "use_gun", "use_sword" } },
            { "wave", new[] { "level" } },
        };

        class User
        {
            public long AcctId;
            public string KakaoID = string.Empty;
            public string UDID = string.Empty;
            public Hashtable UserData = new Hashtable();
            public string Nick = string.Empty;
            public string Flag = string.Empty;
            public bool Registered;
            public Hashtable Snapshot = new Hashtable();
            public int Searches;
        }

        class Entry
        {
            public User User;
            public long Score;
            public string Flag;
            public long Order;
        }

        static readonly object sync = new object();
        static List<User> users;
        static Dictionary<string, User> byKakao, byUdid, byNick;
        static HashSet<string> banned;
        static Dictionary<int, List<Entry>> pvpBoards, dragonBoards;
        static HashSet<(string Board, long AcctId, int Day)> claims;
        static HashSet<string> receiptIds;
        static List<Hashtable> receipts;
        static List<Hashtable> notices;
        static long nextAcctId, nextOrder;

        static void ResetState()
        {
            lock (sync)
            {
                users = new List<User>();
                byKakao = new Dictionary<string, User>();
                byUdid = new Dictionary<string, User>();
                byNick = new Dictionary<string, User>();
                banned = new HashSet<string>();
                pvpBoards = new Dictionary<int, List<Entry>>();
                dragonBoards = new Dictionary<int, List<Entry>>();
                claims = new HashSet<(string, long, int)>();
                receiptIds = new HashSet<string>();
                receipts = new List<Hashtable>();
                notices = new List<Hashtable>();
                endless = new List<KeyValuePair<string, long>>();
                nextAcctId = 100001;
                nextOrder = 0;
            }
        }

        /// <summary>Adds a notice (plain text; sent base64url UTF-8) to both login replies. Call after Start.</summary>
        public static void AddNotice(long seq, string title, string message, int? eventImage = null)
        {
            Hashtable notice = new Hashtable();
            notice["seq"] = seq;
            notice["title"] = Base64Url(title);
            notice["message"] = Base64Url(message);
            if (eventImage.HasValue)
                notice["event"] = eventImage.Value;
            lock (sync)
                notices.Add(notice);
        }

        /// <summary>Bans a player by social id (KakaoID), device id (UDID) or account id. Call after Start.</summary>
        public static void Ban(string id)
        {
            lock (sync)
                banned.Add(id);
        }

        /// <summary>The operator's file Start reads; default the file BRARORA_SERVER_FILE names. One setting a line:
        /// "notice SEQ TITLE[ | MESSAGE[ | EVENT]]" (AddNotice) or "ban ID" (Ban); other lines are skipped.</summary>
        public static string OperatorFile { get; set; } = Environment.GetEnvironmentVariable("BRARORA_SERVER_FILE");

        static void ReadOperatorFile()
        {
            if (string.IsNullOrEmpty(OperatorFile) || !System.IO.File.Exists(OperatorFile))
                return;
            foreach (string line in System.IO.File.ReadAllLines(OperatorFile).Select(l => l.Trim()))
            {
                string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 2 && words[0] == "ban")
                    Ban(words[1]);
                else if (words.Length == 3 && words[0] == "notice")
                {
                    string[] fields = words[2].Split('|').Select(f => f.Trim()).ToArray();
                    AddNotice(long.Parse(words[1]), fields[0], fields.Length > 1 ? fields[1] : string.Empty,
                        fields.Length > 2 ? int.Parse(fields[2]) : null);
                }
            }
        }

        /// <summary>The logged receipts, one per orderId, in arrival order.</summary>
        public static List<Hashtable> Receipts
        {
            get { lock (sync) return receipts.Select(r => new Hashtable(r)).ToList(); }
        }

        static Hashtable Dispatch(Hashtable packet)
        {
            string type = Str(packet["type"]);
            string kakao = Str(packet["KakaoID"]);
            string udid = Str(packet["UDID"]);
            if (type == "quitgame")
            {
                User quitter = Find(kakao, udid);
                if (quitter != null)
                    Forget(quitter);
                return Reply(true, string.Empty);
            }
            User user = Find(kakao, udid) ?? NewUser();
            Bind(user, kakao, udid);
            switch (type)
            {
                case "zachlogin": return Login(user, true);
                case "kakaologin": return Login(user, false);
                case "userdata": return SaveUserData(user, packet["userdata"] as Hashtable);
                case "pvpupdate": return PvpUpdate(user, Str(packet["update_type"]));
                case "nick_input": return Nick(user, packet, false);
                case "nick_update": return Nick(user, packet, true);
                case "enterpvp": return EnterPvp(user);
                case "rival_search": return RivalSearch(user, Str(packet["search_type"]));
                case "zach_rank_submit1":
                case "zach_rank_submit": return RankSubmit(user, packet);
                case "zach_dragon_submit": return DragonSubmit(user, packet);
                case "zach_rank_result1": return RankResult(pvpBoards, user, packet);
                case "zach_dragon_result": return RankResult(dragonBoards, user, packet);
                case "zach_rank_reward_exit": return RewardExist("pvp", pvpBoards, user);
                case "zach_dragon_reward_exit": return RewardExist("dragon", dragonBoards, user);
                case "zach_reward_get": return RewardGet("pvp", user, packet);
                case "zach_dragon_reward_get": return RewardGet("dragon", user, packet);
                case "receiptKakao": return Receipt(user, packet);
            }
            return Reply(false, "unknown type");
        }

        static Hashtable Login(User user, bool full)
        {
            if (IsBanned(user))
            {
                Hashtable ban = Reply(false, "banned");
                ban["acctid"] = user.AcctId;
                return ban;
            }
            Hashtable reply = Reply(true, string.Empty);
            reply["acctid"] = user.AcctId;
            reply["notice"] = new ArrayList(notices.Select(n => new Hashtable(n)).ToList());
            if (full)
            {
                reply["userdata"] = new Hashtable(user.UserData);
                reply["RankingRewardExist"] = Unclaimed("pvp", pvpBoards, user);
                reply["DragonRankingRewardExist"] = Unclaimed("dragon", dragonBoards, user);
            }
            return reply;
        }

        static Hashtable SaveUserData(User user, Hashtable data)
        {
            if (data != null)
            {
                foreach (DictionaryEntry entry in data)
                    user.UserData[entry.Key.ToString()] = entry.Value;
            }
            return Reply(true, string.Empty);
        }

        static Hashtable PvpUpdate(User user, string updateType)
        {
            string[] keys;
            if (!SnapshotKeys.TryGetValue(updateType, out keys))
                keys = SnapshotKeys.Values.SelectMany(k => k).ToArray();
            TakeSnapshot(user, keys);
            return Reply(true, string.Empty);
        }

        static void TakeSnapshot(User user, IEnumerable<string> keys)
        {
            foreach (string key in keys)
            {
                if (user.UserData.ContainsKey(key))
                    user.Snapshot[key] = user.UserData[key];
                else
                    user.Snapshot.Remove(key);
            }
        }

        /// <summary>nick_input reserves the nick ("pvp_input"); nick_update also stores it in userdata ("pvp_update").</summary>
        static Hashtable Nick(User user, Hashtable packet, bool update)
        {
            string nick = Str(packet["snick"]);
            string flag = Str(packet["sflag"]);
            User owner;
            if (byNick.TryGetValue(nick, out owner) && owner != user)
                return Reply(false, "duplicate");
            if (user.Nick.Length > 0)
                byNick.Remove(user.Nick);
            byNick[nick] = user;
            user.Nick = nick;
            user.Flag = flag;
            if (!update)
                return Reply(true, "pvp_input");
            user.UserData["nick"] = nick;
            user.UserData["flag"] = flag;
            return Reply(true, "pvp_update");
        }

        /// <summary>Registers the player for PvP and dragon mode, with its nick, flag and a full snapshot.</summary>
        static Hashtable EnterPvp(User user)
        {
            user.Registered = true;
            if (user.Nick.Length > 0)
            {
                user.UserData["nick"] = user.Nick;
                user.UserData["flag"] = user.Flag;
            }
            TakeSnapshot(user, SnapshotKeys.Values.SelectMany(k => k));
            return Reply(true, "pvp_input_complete");
        }

        /// <summary>
        /// Never fails: the registered players other than the asker in turn (search_type "0", a session's first match,
        /// starts the turn again), or a bot built from the asker's own snapshot when nobody else is registered.
        /// </summary>
        static Hashtable RivalSearch(User user, string searchType)
        {
            if (searchType == "0")
                user.Searches = 0;
            List<User> rivals = users.Where(u => u != user && u.Registered && u.Nick.Length > 0).OrderBy(u => u.AcctId).ToList();
            Hashtable rival;
            if (rivals.Count > 0)
            {
                User pick = rivals[user.Searches % rivals.Count];
                rival = RivalData(pick.Snapshot, pick.Nick, FlagOf(pick), pick.AcctId, Str(pick.UserData["record"]));
            }
            else
            {
                Hashtable source = user.Snapshot.Count > 0 ? user.Snapshot : user.UserData;
                rival = RivalData(source, "Rival", FlagOf(user), 0, "0,0,0,0");
            }
            user.Searches++;
            Hashtable reply = Reply(true, string.Empty);
            reply["rival"] = rival;
            return reply;
        }

        static Hashtable RivalData(Hashtable snapshot, string nick, string flag, long acctId, string record)
        {
            Hashtable rival = new Hashtable();
            rival["nick"] = nick;
            rival["flag"] = flag;
            rival["accountid"] = acctId;
            rival["record"] = record.Length > 0 ? record : "0,0,0,0";
            string[,] fields = { { "units", "units" }, { "gun", "use_gun" }, { "sword", "use_sword" }, { "gun_level", "guns" }, { "sword_level", "swords" } };
            for (int i = 0; i < fields.GetLength(0); i++)
            {
                if (snapshot[fields[i, 1]] != null)
                    rival[fields[i, 0]] = snapshot[fields[i, 1]].ToString();
            }
            return rival;
        }

        static string FlagOf(User user)
        {
            if (user.Flag.Length > 0)
                return user.Flag;
            string flag = Str(user.UserData["flag"]);
            return flag.Length > 0 ? flag : "Republic of Korea";
        }

        /// <summary>PvP board: the last score of the round (replaced, not added); the record also becomes userdata "record".</summary>
        static Hashtable RankSubmit(User user, Hashtable packet)
        {
            Entry entry = EntryOf(pvpBoards, user, Day(packet));
            long score = Num(packet["Score"]);
            if (entry.Order == 0 || entry.Score != score)
                entry.Order = ++nextOrder;
            entry.Score = score;
            entry.Flag = Str(packet["flag"]);
            if (packet["record"] != null)
                user.UserData["record"] = Str(packet["record"]);
            return Reply(true, string.Empty);
        }

        /// <summary>Dragon board: the best score of the round.</summary>
        static Hashtable DragonSubmit(User user, Hashtable packet)
        {
            Entry entry = EntryOf(dragonBoards, user, Day(packet));
            long score = Num(packet["Score"]);
            if (entry.Order == 0 || score > entry.Score)
            {
                entry.Order = ++nextOrder;
                entry.Score = score;
            }
            entry.Flag = Str(packet["flag"]);
            return Reply(true, string.Empty);
        }

        static Hashtable RankResult(Dictionary<int, List<Entry>> boards, User user, Hashtable packet)
        {
            List<Entry> ranked = Ranked(boards, Day(packet));
            int mine = ranked.FindIndex(e => e.User == user);
            Hashtable reply = Reply(true, string.Empty);
            reply["myranking"] = mine >= 0 ? (mine + 1).ToString() : "-";
            reply["myscore"] = mine >= 0 ? ranked[mine].Score : 0L;
            ArrayList top = new ArrayList();
            for (int i = 0; i < ranked.Count && i < TopCount; i++)
            {
                Hashtable row = new Hashtable();
                row["nick"] = ranked[i].User.Nick;
                row["flag"] = ranked[i].Flag;
                row["ranking"] = i + 1;
                row["score"] = ranked[i].Score;
                top.Add(row);
            }
            reply["rankingtop"] = top;
            return reply;
        }

        /// <summary>Rounds 1-3 are the round codes C-30, C-20, C-10 (C = the current round); rank -1 = not ranked.</summary>
        static Hashtable RewardExist(string board, Dictionary<int, List<Entry>> boards, User user)
        {
            Hashtable reply = Reply(true, string.Empty);
            int[] days = LastRounds();
            for (int i = 0; i < days.Length; i++)
            {
                reply["round" + (i + 1) + "rank"] = RankOf(boards, days[i], user);
                reply["round" + (i + 1) + "reward"] = claims.Contains(ClaimKey(board, user, days[i])) ? 1 : 0;
            }
            return reply;
        }

        /// <summary>The client grants the reward itself; the server only marks the round claimed.</summary>
        static Hashtable RewardGet(string board, User user, Hashtable packet)
        {
            claims.Add(ClaimKey(board, user, Day(packet)));
            return Reply(true, string.Empty);
        }

        /// <summary>Logs a receipt once per orderId; it cannot revoke a grant (the client granted already).</summary>
        static Hashtable Receipt(User user, Hashtable packet)
        {
            string orderId = Str(packet["orderId"]);
            if (receiptIds.Add(orderId))
            {
                Hashtable receipt = new Hashtable();
                receipt["acctid"] = user.AcctId;
                foreach (string key in new[] { "orderId", "productId", "price", "receipt", "signature" })
                    receipt[key] = Str(packet[key]);
                receipts.Add(receipt);
            }
            return Reply(true, string.Empty);
        }

        static int Unclaimed(string board, Dictionary<int, List<Entry>> boards, User user)
        {
            return LastRounds().Count(day => RankOf(boards, day, user) > 0 && !claims.Contains(ClaimKey(board, user, day)));
        }

        static int[] LastRounds()
        {
            int current = BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow);
            return new[] { current - 30, current - 20, current - 10 };
        }

        static (string, long, int) ClaimKey(string board, User user, int day)
        {
            return (board, user.AcctId, day);
        }

        static Entry EntryOf(Dictionary<int, List<Entry>> boards, User user, int day)
        {
            List<Entry> board;
            if (!boards.TryGetValue(day, out board))
                boards[day] = board = new List<Entry>();
            Entry entry = board.Find(e => e.User == user);
            if (entry == null)
            {
                entry = new Entry { User = user };
                board.Add(entry);
            }
            return entry;
        }

        /// <summary>Highest score first, ties by who reached the score first: unique ranks 1..n.</summary>
        static List<Entry> Ranked(Dictionary<int, List<Entry>> boards, int day)
        {
            List<Entry> board;
            if (!boards.TryGetValue(day, out board))
                return new List<Entry>();
            return board.OrderByDescending(e => e.Score).ThenBy(e => e.Order).ToList();
        }

        static int RankOf(Dictionary<int, List<Entry>> boards, int day, User user)
        {
            int index = Ranked(boards, day).FindIndex(e => e.User == user);
            return index >= 0 ? index + 1 : -1;
        }

        /// <summary>The user by KakaoID when given, else by UDID (a device user not yet bound to another KakaoID).</summary>
        static User Find(string kakao, string udid)
        {
            User user;
            if (kakao.Length > 0 && byKakao.TryGetValue(kakao, out user))
                return user;
            if (udid.Length > 0 && byUdid.TryGetValue(udid, out user) && (kakao.Length == 0 || user.KakaoID.Length == 0))
                return user;
            return null;
        }

        static User NewUser()
        {
            User user = new User { AcctId = nextAcctId++ };
            users.Add(user);
            return user;
        }

        static void Bind(User user, string kakao, string udid)
        {
            if (kakao.Length > 0 && user.KakaoID.Length == 0)
            {
                user.KakaoID = kakao;
                byKakao[kakao] = user;
            }
            if (udid.Length > 0)
            {
                user.UDID = udid;
                byUdid[udid] = user;
            }
        }

        /// <summary>
        /// quitgame: the account is forgotten (a later login starts a new one). The "rejoin block period" answer is
        /// not used: its client branch throws (NetworkManager.OpenWithdrawDurationPopup, SERVICES.md Q2).
        /// </summary>
        static void Forget(User user)
        {
            users.Remove(user);
            foreach (Dictionary<string, User> index in new[] { byKakao, byUdid, byNick })
            {
                foreach (string key in index.Where(p => p.Value == user).Select(p => p.Key).ToList())
                    index.Remove(key);
            }
            foreach (List<Entry> board in pvpBoards.Values.Concat(dragonBoards.Values))
                board.RemoveAll(e => e.User == user);
            claims.RemoveWhere(c => c.AcctId == user.AcctId);
        }

        static bool IsBanned(User user)
        {
            return (user.KakaoID.Length > 0 && banned.Contains(user.KakaoID))
                || (user.UDID.Length > 0 && banned.Contains(user.UDID))
                || banned.Contains(user.AcctId.ToString());
        }

        static Hashtable Reply(bool result, string failreason)
        {
            Hashtable reply = new Hashtable();
            reply["result"] = result;
            reply["failreason"] = failreason;
            return reply;
        }

        static int Day(Hashtable packet)
        {
            return (int)Num(packet["DayCode"]);
        }

        static string Str(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        static long Num(object value)
        {
            long number;
            return long.TryParse(Str(value), out number) ? number : 0;
        }

        static string Base64Url(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
