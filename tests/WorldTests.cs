// The world map (WORLD) and what it opens: hearts, the daily reward, notices and server settings, the next
// stage, Dragon mode, the PVP lobby, the shops, rankings, options, account deletion, exit and the nickname.
using System;
using System.Collections;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the world map, driven through a Game harness. Each test starts a Game, reaches the
/// WORLD scene at a given stage with ToWorld, and sends clicks, key presses and waits to Run as
/// script strings. It then checks PlayerPrefs, the heart profile stored on the device, singletons
/// such as GameDataManager and HeartData, and the text that Show reports. Restart tests close one
/// Game and open another with the same player id and data path, passing keepServer, to see what
/// survives. GameServerStub.AddNotice seeds the server notices the map reads as text or settings,
/// and Dispose clears a static flag after each test.
/// </summary>
public class WorldTests : IDisposable
{
    // ---- helpers ----

    /// <summary>A new player whose device holds these hearts (refill due in nextMinutes, unlimited for unlimitedMinutes).</summary>
    static void Hearts(int life, double nextMinutes, double unlimitedMinutes = 0)
    {
        // Writes straight to device storage, so it must run before ToWorld for the map to load
        // these values; a negative nextMinutes puts the refill time in the past so refills are
        // already due when the map opens.
        UserHeartProfile profile = new UserHeartProfile();
        profile["life"] = life;
        profile.next_life_time = DateTime.Now.AddMinutes(nextMinutes);
        // Without an unlimited period the field gets the default DateTime rather than a future
        // time; note this value is in UTC while next_life_time above is local time.
        profile.unlimited_heart = unlimitedMinutes > 0 ? DateTime.UtcNow.AddMinutes(unlimitedMinutes) : new DateTime();
        UserProfileUtils.WriteHeartOnDevice(profile);
    }

    static int HeartsOnDevice
    {
        // Reads the saved profile back from the device rather than HeartData's in-memory count, so
        // a test can tell what was saved apart from what is shown.
        get { return UserProfileUtils.ReadHeartProfileFromDevice()["life"]; }
    }

    /// <summary>Types a nick into the open nick popup and submits it.</summary>
    static void SubmitNick(Game game, string typed)
    {
        // Typing adds to the text already in the field: with "Zach" still there, typing "2"
        // submits "Zach2". The one-second wait lets the server's answer arrive before the test
        // asserts.
        game.Run("type Nickname " + typed, "click Nick_Popup/InitButton", "wait 1");
    }

    /// <summary>Sends a score for this round as the battle scenes do.</summary>
    static void Submit(Game game, string type, long score)
    {
        // The day code comes from the current UTC time, so the score lands on today's board; the
        // type string passed in picks which board receives it.
        Hashtable packet = NetworkManager.CreatePacket(type);
        packet["GameType"] = 1;
        packet["DayCode"] = BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow);
        packet["Score"] = score;
        packet["flag"] = "Japan";
        // The half-second wait gives the stub server time to store the score before a ranking
        // popup asks for the board.
        MonoSingleton<NetworkManager>.inst.StartProcess(new NetworkManager.NetworkProcess("galsafen", packet));
        game.Run("wait 0.5");
    }

    static bool Active(GameObject go)
    {
        // Uses activeInHierarchy, not activeSelf, so a popup whose parent is inactive counts as
        // hidden.
        return go.activeInHierarchy;
    }

    // The unlimited-heart flag is static in HeartData; a test that sets it leaves none behind.
    public void Dispose()
    {
        // The field is private, so only reflection reaches it; the target is null because the
        // field is static.
        typeof(HeartData).GetField("bUnlimited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    // ---- hearts ----

    [Fact]
    public void HeartsAreKeptOnTheDeviceAcrossARestart()
    {
        string player, device;
        using (var first = new Game())
        {
            // From a new player's hearts, one click of the next-stage button leaves 4 on the
            // device.
            first.ToWorld(2).Run("click btn_GameListener1", "wait 0.2");
            Assert.Equal(4, HeartsOnDevice);
            player = first.PlayerId;
            device = first.DataPath;
        }
        // Same player id and data path, with the server kept, so the 4 must be reloaded from the
        // device file.
        using var again = new Game(player, device, keepServer: true);
        again.ToWorld(2);
        Assert.Equal(4, HeartData.HeartNum());
        Assert.Contains("HeartData/HeartCountText: 4", again.Show());
    }

    [Fact]
    public void HeartsRefillOnePerServerCoolTime()
    {
        using var game = new Game();
        // With a 15-minute cool time and refills due since 50 minutes ago, refills fall at -50,
        // -35, -20 and -5 minutes, giving 4 hearts. The next one is due at +10, hence the range 9
        // to 10 below.
        GameServerStub.AddNotice(1, "heartcool:15", "");
        Hearts(0, -50);
        game.ToWorld(2).Run("wait 0.1");
        Assert.Equal(4, HeartData.HeartNum());
        double next = (HeartData.local_heart_profile.next_life_time - DateTime.Now).TotalMinutes;
        Assert.InRange(next, 9, 10);
    }

    [Fact]
    public void RefillStopsAtTheLimitTheBagRaises()
    {
        using var game = new Game();
        // One heart with a refill 500 minutes overdue would pass any small cap, so the count stops
        // exactly at the raised limit of 7.
        PlayerPrefs.SetInt("lifeMax", 7);
        Hearts(1, -500);
        game.ToWorld(2).Run("wait 0.1");
        Assert.Equal(7, ProjectParameters.main.lifes_limit);
        Assert.Equal(7, HeartData.HeartNum());
    }

    [Fact]
    public void AnUnlimitedPeriodPlaysWithoutSpending()
    {
        using var game = new Game();
        // Zero hearts, but unlimited for 30 minutes: HeartNum reports 3, the play click opens the
        // ad popup, and the device count stays 0. The timer reads 00:29 because the period began
        // moments earlier.
        Hearts(0, 10, unlimitedMinutes: 30);
        game.ToWorld(2).Run("wait 0.1");
        Assert.True(HeartData.HeartLimitedCheck());
        Assert.Equal(3, HeartData.HeartNum());
        game.Run("click btn_GameListener1", "wait 0.2");
        Assert.True(Active(GameDataManager.inst.ADPopup));
        Assert.Equal(0, HeartsOnDevice);
        Assert.Contains("HeartData/HeartCoolTimeBoard/HeartCoolTimeText: 00:29:", game.Show());
    }

    // ---- daily reward ----

    [Fact]
    public void TheDailyRewardPaysTheDaysGoldOncePerDay()
    {
        using var game = new Game();
        game.ToWorld(2).Run("click DailyPopup/tDayObject0/GET", "wait 0.2");   // the due reward opens by itself
        Assert.Equal("1000", MoneyData.GetValue());
        Assert.Equal(1, PlayerPrefs.GetInt("DayCount"));
        // DailyTime stores the date of the next due claim, tomorrow in UTC, and the popup is gone
        // after the claim.
        Assert.Equal(DateTime.UtcNow.AddDays(1).Date, Convert.ToDateTime(PlayerPrefs.GetString("DailyTime", "")));
        Assert.Null(Game.Find<Cross_DailyManager>());
        // Reopening the popup the same day shows day two's GET button hidden, because the next
        // claim isn't due until DailyTime.
        game.Run("click btn_Listener0", "wait 1.5");
        Cross_DailyManager daily = Game.Find<Cross_DailyManager>();
        Assert.True(Active(daily.Btn_EXIT.gameObject));
        Assert.False(Active(daily.tDayObject[1].Find("GET").gameObject));
    }

    [Fact]
    public void TheSeventhClaimEndsTheCycle()
    {
        using var game = new Game();
        // Six days already claimed, so tDayObject6 is the seventh slot, which pays 20000.
        PlayerPrefs.SetInt("DayCount", 6);
        game.ToWorld(2).Run("click DailyPopup/tDayObject6/GET", "wait 0.2");
        Assert.Equal("20000", MoneyData.GetValue());
        Assert.Equal(7, PlayerPrefs.GetInt("DayCount"));
        PlayerPrefs.SetString("DailyTime", DateTime.UtcNow.Date.ToShortDateString());   // the next day
        // After the seventh claim the cycle restarts at slot 0: 20000 + 1000 = 21000, and DayCount
        // returns to 1.
        game.Run("click btn_Listener0", "wait 1.5", "click DailyPopup/tDayObject0/GET", "wait 0.2");
        Assert.Equal("21000", MoneyData.GetValue());
        Assert.Equal(1, PlayerPrefs.GetInt("DayCount"));
    }

    [Fact]
    public void ALaterClaimShowsAnInterstitialWhenAdmob1IsSet()
    {
        using var game = new Game();
        // FirstDaily marks the first claim as done, so this claim counts as a later one. The
        // counter is static, so it is read before the click and compared after it.
        PlayerPrefs.SetInt("FirstDaily", 1);
        PlayerPrefs.SetInt("admob1", 1);
        game.ToWorld(2);
        int shown = GoogleMobileAds.Api.InterstitialAd.Shown;
        game.Run("click DailyPopup/tDayObject0/GET", "wait 1.5");
        Assert.Equal(shown + 1, GoogleMobileAds.Api.InterstitialAd.Shown);
    }

    // ---- notices and server settings ----

    [Fact]
    public void TheNoticeShowsTheServerTextCanBeHiddenForTodayAndRates()
    {
        string player, device;
        using (var game = new Game())
        {
            // Two notices are seeded; the popup shows the text of the one titled "Notice EN".
            GameServerStub.AddNotice(1, "Notice", "Welcome back to the crossroad, hero!");
            GameServerStub.AddNotice(2, "Notice EN", "Welcome back to the crossroad, player!");
            game.ToWorld(2);
            Assert.Contains("NoticePopup/Notice_Label: Welcome back to the crossroad, player!", game.Show());
            // FightingButton saves review as 1 and opens a store page; DailyCheckButton closes the
            // notice, and the restart below checks it stays hidden that day.
            game.Run("click FightingButton");
            Assert.Equal(1, PlayerPrefs.GetInt("review"));
            Assert.Contains(StandIn.OpenedUrls, url => url.StartsWith("https://play.google.com/store/apps/details"));
            game.Run("click DailyCheckButton");
            Assert.Null(Game.Find<NoticePopup>());
            player = game.PlayerId;
            device = game.DataPath;
        }
        using var again = new Game(player, device, keepServer: true);
        again.ToWorld(2);
        Assert.Null(Game.Find<NoticePopup>());
    }

    [Fact]
    public void TheWorldMapAppliesTheServerSettingsFromItsNoticeCheck()
    {
        using var game = new Game();
        game.ToTitle();
        // The admob fields map in order to admob1 through admob4, and the test checks 1, 2 and 4.
        // LimitHeart:030 becomes UnLimitedHeart 30, and the four rankreward numbers fill
        // nRankReward in order.
        GameServerStub.AddNotice(11, "admob:1,0,0,1", "");
        GameServerStub.AddNotice(12, "LimitHeart:030", "");
        GameServerStub.AddNotice(13, "rankreward:900,500,200,50", "");
        Game.SetStage(2);
        PlayerPrefs.SetInt("GDPR", 1);
        // Four seconds covers the trip from the title into WORLD.
        game.Run("click StartButton", "wait 4");
        Assert.Equal("WORLD", game.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("admob1"));
        Assert.Equal(0, PlayerPrefs.GetInt("admob2"));
        Assert.Equal(1, PlayerPrefs.GetInt("admob4"));
        Assert.Equal(30, GameDataManager.inst.UnLimitedHeart);
        Assert.Equal(new[] { 900, 500, 200, 50 }, GameDataManager.inst.nRankReward);
    }

    // ---- the next stage, Dragon, PVP, shops ----

    [Fact]
    public void PlayingTheNextStageSpendsAHeartAndLoadsTheBattle()
    {
        using var game = new Game();
        game.ToWorld(2).Run("click btn_GameListener1", "wait 0.2");
        Assert.Equal(4, HeartData.HeartNum());
        // The battle scene takes the five-second wait to load.
        game.Run("click Btn_BATTLE", "wait 5");
        Assert.Equal("_game", game.Scene);
    }

    [Fact]
    public void WithoutHeartsPlayingOpensTheLifePopup()
    {
        using var game = new Game();
        // Zero hearts with the next refill 10 minutes away: the life popup opens instead of the ad
        // popup, and the map stays loaded.
        Hearts(0, 10);
        game.ToWorld(2).Run("click btn_GameListener1", "wait 1");
        Assert.True(Active(GameDataManager.inst.LifePopup));
        Assert.False(Active(GameDataManager.inst.ADPopup));
        Assert.Equal("WORLD", game.Scene);
    }

    [Fact]
    public void DragonModeStaysLockedBelowStageFour()
    {
        using var game = new Game();
        // At stage 3 the Dragon button shows only the DRAGON_CANWAVE message and opens no nick
        // popup.
        game.ToWorld(3).Run("click btn_GameListener0");
        Assert.Contains("Message_Popup/newPanel/Message: DRAGON_CANWAVE", game.Show());
        Assert.Null(Game.Find<Nick_Popup>());
    }

    [Fact]
    public void DragonModeAsksForANickThenSpendsAHeartAndLoadsDragon()
    {
        using var game = new Game();
        // At stage 5 the nick popup opens with the Dragon title, and opening it saves today's rank
        // day code as userdaycode.
        game.ToWorld(5).Run("click btn_GameListener0");
        Nick_Popup nick = Game.Find<Nick_Popup>();
        Assert.True(Active(nick.Dragon_Title) && !Active(nick.PVP_Title));
        Assert.Equal(BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow), PlayerPrefs.GetInt("userdaycode"));
        SubmitNick(game, "Slayer");
        Assert.Equal("Slayer", PlayerPrefs.GetString("UserNick", ""));
        Assert.Equal(4, HeartData.HeartNum());
        game.Run("click Btn_BATTLE", "wait 5");
        Assert.Equal("DRAGON", game.Scene);
    }

    [Fact]
    public void ThePvpLobbyResetsTheRecordOnANewDayAndAsksForANickFirst()
    {
        using var game = new Game();
        // A stored day code of 100 differs from today's, so opening the PVP lobby zeroes Match and
        // Win and saves the current code.
        PlayerPrefs.SetInt("Match", 5);
        PlayerPrefs.SetInt("Win", 3);
        PlayerPrefs.SetInt("userdaycode", 100);
        game.ToWorld(1).Run("click btn_GameListener2");
        Assert.Equal(0, PlayerPrefs.GetInt("Match"));
        Assert.Equal(0, PlayerPrefs.GetInt("Win"));
        Assert.Equal(BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow), PlayerPrefs.GetInt("userdaycode"));
        Assert.True(Active(Game.Find<Nick_Popup>().PVP_Title));
        SubmitNick(game, "Zach");
        // Pvp_Player becomes 1 once a nick is accepted, and only then does the PVP popup open.
        Assert.Equal(1, PlayerPrefs.GetInt("Pvp_Player"));
        Assert.NotNull(Game.Find<Pvp_Popup>());
        Assert.Contains("Pvp_Popup/UserNick: Zach", game.Show());
    }

    [Fact]
    public void TheShopButtonLoadsTheShopScene()
    {
        using var game = new Game();
        game.ToWorld(2).Run("click btn_Listener1", "wait 5");
        Assert.Equal("SHOP", game.Scene);
    }

    [Fact]
    public void TheGoldShopButtonOpensTheGoldTab()
    {
        using var game = new Game();
        // The gold button opens the shop popup over the map, with the gold toggle on, instead of
        // loading the SHOP scene.
        game.ToWorld(2).Run("click btn_Listener2", "wait 1.5");
        Cross_AllShopManager shop = Game.Find<Cross_AllShopManager>();
        Assert.NotNull(shop);
        Assert.True(shop.toggleGold.value);
    }

    // ---- rankings ----

    [Fact]
    public void ThePvpRankingShowsTheServersBoard()
    {
        using var game = new Game();
        game.ToWorld(2);
        // The player is alone on the stub server, so the board shows rank 1 and the single
        // submitted score of 7.
        Submit(game, "zach_rank_submit1", 7);
        game.Run("click btn_RankListener1", "wait 1.5");
        string shown = game.Show();
        Assert.Contains("PvpRank_Popup/myRank: 1", shown);
        Assert.Contains("PvpRank_Popup/go_template(Clone)/Score/Score: SCORE : 7", shown);
        Assert.True(GameDataManager.inst.cRankInfoList.ContainsKey(1));
    }

    [Fact]
    public void TheDragonRankingShowsTheServersBoard()
    {
        using var game = new Game();
        game.ToWorld(5);
        // The Dragon board formats scores with a thousands separator, so 1234 shows as "1,234".
        Submit(game, "zach_dragon_submit", 1234);
        game.Run("click btn_RankListener0", "wait 1.5");
        string shown = game.Show();
        Assert.Contains("DragonRank_Popup/myRank: 1", shown);
        Assert.Contains("DragonRank_Popup/go_template(Clone)/Score/Score: SCORE : 1,234", shown);
        Assert.True(GameDataManager.inst.cDragonRankInfoList.ContainsKey(1));
    }

    // ---- options, account deletion, exit ----

    [Fact]
    public void OptionsSaveTheSoundAndOpenGooglePlayAndTheStory()
    {
        using var game = new Game();
        // One click each on BGM and SFX saves both sound settings as 1. The two Google Play
        // buttons record what they show in click order, and the more-apps button writes an android
        // log line to game.Output.
        game.ToWorld(2).Run("click Btn_Option", "click BGM", "click SFX", "click ACHIVEMENT", "click LEADERBOARD", "click Btn_MoreApps_Nutjob");
        Assert.Contains("[android] goDownloadLink com.zenlalix.nutjob.puzzle", game.Output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("BGMSound"));
        Assert.Equal(1, PlayerPrefs.GetInt("EffectSound"));
        Assert.Equal(new[] { "achievements", "leaderboard:YOUR_LEADERBOARD_ID" }, ((GooglePlayGames.PlayGamesPlatform)Social.Active).Shown);
        game.Run("click STORY");
        Cross_WorldMapManager world = Game.Find<Cross_WorldMapManager>();
        Assert.True(Active(world.go_Story));
        game.Run("click Btn_Skip");
        Assert.False(Active(world.go_Story));
    }

    [Fact]
    public void DeletingTheAccountClearsTheDeviceAndQuits()
    {
        using var game = new Game();
        // Confirming INIT clears GDPR and AccountID and requests a quit.
        game.ToWorld(2).Run("click Btn_Option", "click INIT", "click Init_Popup/InitButton", "wait 1");
        Assert.True(StandIn.QuitRequested);
        Assert.Equal(0, PlayerPrefs.GetInt("GDPR"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("AccountID", string.Empty));
    }

    [Fact]
    public void EscapeOnTheWorldMapAsksBeforeExiting()
    {
        using var game = new Game();
        game.ToWorld(2).Run("key Escape", "key Escape");        // closes the daily reward and the notice first
        Assert.Null(Game.Find<NoticePopup>());
        // The third Escape opens the exit popup and the fourth closes it without quitting; a fifth
        // reopens it, and btn_Exit_Ok quits.
        game.Run("key Escape");
        Assert.True(Active(GameDataManager.inst.EXIT_Popup));
        game.Run("key Escape");
        Assert.False(Active(GameDataManager.inst.EXIT_Popup));
        Assert.False(StandIn.QuitRequested);
        game.Run("key Escape", "click btn_Exit_Ok");
        Assert.True(StandIn.QuitRequested);
    }

    // ---- nickname ----

    [Fact]
    public void ANickAndFlagCanBeChangedButATakenNickIsRefused()
    {
        using (var first = new Game())
        {
            // The first player makes a nick through the PVP button at stage 1, then closes the
            // confirmation and reopens the nick popup with Nick_Re. Picking the Japan flag and
            // typing "2" after the old nick gives "Zach2", confirmed by PVP_UPDATE_OK.
            first.ToWorld(1).Run("click btn_GameListener2");
            SubmitNick(first, "Zach");
            first.Run("click Btn_Close_Message1", "click Pvp_Popup/Nick_Re");
            first.Run("click Nick_Popup/Japan");
            SubmitNick(first, "2");
            Assert.Equal("Zach2", PlayerPrefs.GetString("UserNick", ""));
            Assert.Equal("Japan", PlayerPrefs.GetString("flag", ""));
            Assert.Contains("Message_Popup/newPanel/Message: PVP_UPDATE_OK", first.Show());
        }
        // A new player on the kept server tries the first player's nick: the server refuses it
        // with DUPLICATE_NICK, nothing is saved on the device, and the PVP popup does not open.
        using var second = new Game(keepServer: true);
        second.ToWorld(1).Run("click btn_GameListener2");
        SubmitNick(second, "Zach2");
        Assert.Contains("Message_Popup/newPanel/Message: DUPLICATE_NICK", second.Show());
        Assert.Equal(string.Empty, PlayerPrefs.GetString("UserNick", string.Empty));
        Assert.Null(Game.Find<Pvp_Popup>());
    }
}
