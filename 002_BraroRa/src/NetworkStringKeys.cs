/*
 * Holds the server request names as static readonly strings, grouped by area in nested classes, so
 * code refers to a field instead of retyping the literal. Some values appear in more than one
 * group. The login, friend and message fields of Game hold the same strings as their counterparts
 * in the third group, so either name sends the same request.
 */
using UnityEngine;

public class NetworkStringKeys
{
    /// <summary>
    /// Account-level requests. The two receipt keys are separate values, one of them marked for
    /// iOS.
    /// </summary>
    public class Common
    {
        public static readonly string userdata = "userdata";
        public static readonly string quitgame = "quitgame";
        public static readonly string receipt = "receiptKakao";
        public static readonly string receiptIOS = "receiptIOSKakao";
    }

    public class Game
    {
        public static readonly string login = "kakaologin";
        public static readonly string friendinfo = "kakaofriend";
        public static readonly string getmessage = "getmessage";
        public static readonly string sendmessage = "sendmessage";
        public static readonly string readmessage = "readmessage";
        public static readonly string step64Event = "step64Event";
        public static readonly string bagEvent = "bagEvent";
        public static readonly string backpackEvent = "backpackEvent";
        /// <summary>
        /// Entry check, nickname registration and nickname update are three separate requests.
        /// </summary>
        public static readonly string pvpenter = "enterpvp";           // 입장 체크 서버
        public static readonly string nick_input = "nick_input";       // 닉네임 등록 체크 서버
        public static readonly string nick_update = "nick_update";     // 사용자 정보 수정
        public static readonly string pvpupdate = "pvpupdate";
        public static readonly string rival_search = "rival_search";
        public static readonly string zachlogin = "zachlogin";
    }

    public class Kakao
    {
        public static readonly string kakaologin = "kakaologin";
        public static readonly string kakaofriend = "kakaofriend";
        public static readonly string getmessage = "getmessage";
        public static readonly string sendmessage = "sendmessage";
        public static readonly string readmessage = "readmessage";
        public static readonly string kakaosticon = "Kakaosticon";
    }

    /// <summary>
    /// Ranking requests, grouped as submit, result, reward-exists and reward-get keys for each
    /// ranking.
    /// </summary>
    public class Rank
    {
        public static readonly string rankingresult = "rankingresult";
        public static readonly string rankingrewardinfo = "rankingrewardinfo";
        public static readonly string getrankingreward = "getrankingreward";
        public static readonly string rankingsubmit = "rankingsubmit";
        public static readonly string rankingrewardexist = "rankingrewardexist";
        public static readonly string rankingkakaofriend = "rankingkakaofriend";
        
        /// <summary>
        /// These values use underscores and do not always match their field names, so compare by
        /// value when matching server requests.
        /// </summary>
        public static readonly string zachranksubmit = "zach_rank_submit";
        public static readonly string zachrankresult = "zach_rank_result";
        public static readonly string zachranksubmit1 = "zach_rank_submit1";
        public static readonly string zachrankresult1 = "zach_rank_result1";
        public static readonly string zachrankingrewardexist = "zach_rank_reward_exit";
        public static readonly string zachrewardget = "zach_reward_get";
        
        /// <summary>
        /// A parallel set for the dragon ranking, following the same submit, result and reward
        /// pattern.
        /// </summary>
        public static readonly string zachdragonranksubmit = "zach_dragon_submit";
        public static readonly string zachdragonrankresult = "zach_dragon_result";
        public static readonly string zachdragonrankingrewardexist = "zach_dragon_reward_exit";
        public static readonly string zachdragonrewardget = "zach_dragon_reward_get";
    }
}
