// PVP (the lobby's bet and rival search, the slot-spin battle, its result and record, give up, the
// ranking and its rewards) and the ending.
using System;
using GameServer;
using UnityEngine;
using Xunit;

public class PvpTests
{
    // ---- helpers ----

    static GameDataManager Data
    {
        // PVP state is read from the GameDataManager singleton, which outlives scene changes, so
        // the same getter works in the lobby, the battle and back on the world map.
        get { return MonoSingleton<GameDataManager>.inst; }
    }

    static int Money
    {
        // Gold is stored as a string, so every read parses it; a value that is not a number would
        // make int.Parse throw FormatException.
        get { return int.Parse(MoneyData.GetValue()); }
    }

    static int Round
    {
        // Scores and rewards on the server are keyed by this day code of the current UTC time; the
        // ranking tests reach earlier rounds by subtracting from it, as Round - 10, Round - 20 and
        // Round - 30.
        get { return BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow); }
    }

    /// <summary>A PVP player (nick set) at stage 5 with 5000 gold, in the PVP lobby opened from the world map;
    /// seed runs on the world map first.</summary>
    static Game Lobby(Game game = null, Action seed = null)
    {
        game = game ?? new Game();
        game.ToWorld(5);
        // The seed runs on the world map before the lobby opens, so a snapshot saved here, as in
        // the rematch test, is in place before the PVP prefs and gold below are set.
        seed?.Invoke();
        PlayerPrefs.SetInt("Pvp_Player", 1);
        PlayerPrefs.SetString("UserNick", "Tester");
        // Gold is set after the seed, so every test's bet arithmetic starts from exactly 5000.
        MoneyData.SetValue("5000");
        game.Run("click btn_GameListener2");
        Assert.True(Game.Find<Pvp_Popup>() != null);
        return game;
    }

    /// <summary>From the lobby into the PVP battle, past the tutorial speech and the countdown.</summary>
    static void Battle(Game game)
    {
        // Six seconds cover the rival search (about four) and the switch to the PVP scene (about
        // two, as the first job test shows); the following 13 cover the tutorial speech and the
        // countdown.
        game.Run("click Pvp_Popup/BattleButton", "wait 6");
        Assert.Equal("PVP", game.Scene);
        game.Run("wait 13");
    }

    /// <summary>Sets the player's hero and five units to their top level (29, 0-based).</summary>
    static void TopUnits()
    {
        foreach (CharacterStats.CHARACTER_ID id in Enum.GetValues(typeof(CharacterStats.CHARACTER_ID)))
            PlayerPrefs.SetString(UnitKey(id) + "Lv", "29".Encryption());
    }

    static string UnitKey(CharacterStats.CHARACTER_ID id)
    {
        // The private static sUnitKey array is read by reflection and indexed by the enum's int
        // value, so its order must match CHARACTER_ID; if the field is renamed, GetField returns
        // null and GetValue throws NullReferenceException.
        var keys = (string[])typeof(CharacterStats).GetField("sUnitKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        return keys[(int)id];
    }

    // ---- jobs ----

    [Fact]
    public void ABetAndARivalSearchSpendAHeartAndTheBetAndStartTheBattle()
    {
        using var game = Lobby();
        // The default bet pays 420, three times the 140 that the later tests charge.
        Assert.Contains("Pvp_Popup/WinMoney: 420", game.Show());
        // Up followed by Down does not return to the start: the reward ends at 390, three times
        // the 130 that is charged below.
        game.Run("click Pvp_Popup/UpButton", "click Pvp_Popup/DownButton");
        Assert.Equal(390, Data.nPVP_Reward);
        // After four seconds the rival is found but the scene has not switched yet; two more
        // seconds reach PVP.
        game.Run("click Pvp_Popup/BattleButton", "wait 4");
        Assert.Equal("Rival", Data.RivalNickName);
        game.Run("wait 2");
        Assert.Equal("PVP", game.Scene);
        Assert.Equal(5000 - 130, Money);
        // The search spends one heart of the five the player starts with.
        Assert.Equal(4, HeartData.HeartNum());
        Assert.Equal(1, Data.nPvpCount);
        Assert.Contains("Label_RivalName: Rival", game.Show());
    }

    [Fact]
    public void TwoSpinsDeploySixUnitsASideEachAndTheSecondComesByItself()
    {
        using var game = Lobby();
        Battle(game);
        // After one spin Label_Count is 1, so one spin is left; the 30-second wait below has no
        // click, which shows the second spin runs by itself.
        game.Run("click Btn_Spin", "wait 25");
        string shown = game.Show();
        Assert.Contains("Label_Count: 1", shown);
        for (int i = 0; i < 6; i++)
        {
            // The label text has two spaces after LV, and these substring matches depend on that
            // exact format.
            Assert.Contains("tMyUnitSelect" + i + "/Level_BAR/Label: LV  1", shown);
            Assert.Contains("tEnemyUnitSelect" + i + "/Level_BAR/Label: LV  1", shown);
        }
        Assert.NotEmpty(Game.Find<PlayerCheck>().listUnits);
        Assert.NotEmpty(Game.Find<EnemyCheck>().listUnits);
        game.Run("wait 30");
        Assert.Contains("Label_Count: 0", game.Show());
    }

    [Fact]
    public void AWinPaysThreeTimesTheBetRecordsItAndSubmitsTheScore()
    {
        using var game = Lobby();
        TopUnits();
        Battle(game);
        // Two speed clicks shorten the battle so it ends within the waits; the second spin is
        // clicked at 16 seconds instead of waiting for it to start by itself.
        game.Run("click btn_Speed", "click btn_Speed", "click Btn_Spin", "wait 16", "click Btn_Spin", "wait 30");
        Assert.Equal(PVP_GAMESTATE.win, Game.Find<PVP_GameInterface>().gameState);
        // The default 140 bet is charged and three times it comes back: 5000 - 140 + 420 = 5280.
        Assert.Equal(5000 - 140 + 420, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("Match"));
        Assert.Equal(1, PlayerPrefs.GetInt("Win"));
        // A single win gives this round a score of 3.
        Assert.Equal(3L, GameServerStub.Score("pvp", game.PlayerId, Round));
        game.Run("click Btn_WinBack", "wait 4");
        Assert.Equal("WORLD", game.Scene);
    }

    [Fact]
    public void GiveUpAsksFirstAndRecordsALoss()
    {
        using var game = Lobby();
        Battle(game);
        game.Run("click Btn_Replay", "click Btn_GiveUp");     // the lose panel and the give-up popup are hidden
        Assert.Equal("PVP", game.Scene);
        Assert.Equal(PVP_GAMESTATE.game, Game.Find<PVP_GameInterface>().gameState);
        // Giving up from the pause menu's quit asks through the same Btn_GiveUp, and only this
        // path leaves the battle.
        game.Run("click btn_Pause", "click btn_Quit", "click Btn_GiveUp", "wait 5");
        Assert.Equal("WORLD", game.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("Lose"));
        // A loss adds 1 to the round score, against 3 for a win.
        Assert.Equal(1L, GameServerStub.Score("pvp", game.PlayerId, Round));
    }

    [Fact]
    public void ALostBattleOffersARematchThatSkipsTheSearch()
    {
        using var game = Lobby(seed: () =>
        {
            TopUnits();
            Data.Save_Units_Info();     // the rival, built from the player's snapshot, has every unit at Lv.30
            foreach (CharacterStats.CHARACTER_ID id in Enum.GetValues(typeof(CharacterStats.CHARACTER_ID)))
                PlayerPrefs.SetString(UnitKey(id) + "Lv", (id == CharacterStats.CHARACTER_ID.CHARACTER_6 ? "19" : "0").Encryption());
        });     // the player's at Lv.1, but Franken's Lv.20 keeps the replay button
        Battle(game);
        // With the player's units far below the rival's, 60 seconds are allowed for the loss.
        game.Run("click btn_Speed", "click btn_Speed", "click Btn_Spin", "wait 16", "click Btn_Spin", "wait 60");
        Assert.Equal(PVP_GAMESTATE.lose, Game.Find<PVP_GameInterface>().gameState);
        // The lose panel's replay opens a lobby whose BattleButton reaches PVP in three seconds,
        // against six with a rival search.
        game.Run("click Btn_Replay", "click goPVP/BattleButton", "wait 3");
        Assert.Equal("PVP", game.Scene);
        Assert.Equal(2, Data.nPvpCount);
        // Both battles charge the 140 bet: 5000 - 280.
        Assert.Equal(5000 - 2 * 140, Money);
        game.Run("wait 13");
        Assert.Equal(PVP_GAMESTATE.game, Game.Find<PVP_GameInterface>().gameState);    // no tutorial speech the second time
    }

    [Fact]
    public void ARankInAPastRoundPaysItsRewardOnce()
    {
        using var game = new Game();
        // Only this player has a score in that round, so they rank first.
        GameServerStub.SeedScore("pvp", game.PlayerId, Round - 10, 7);
        Lobby(game);
        game.Run("click Pvp_Popup/RankButton", "wait 1", "click RewardBtn", "wait 1");
        Assert.Contains("Reward_Popup/RightRank: PVP_RANK : 1", game.Show());
        // RewardBtn1 is checked against Round - 30, where the player has no score: the click must
        // not throw and must mark nothing claimed.
        game.Run("click RewardBtn1", "wait 1");
        Assert.DoesNotContain("Exception", game.Output.ToString());
        Assert.False(GameServerStub.RewardClaimed("pvp", game.PlayerId, Round - 30));
        game.Run("click RewardBtn3", "wait 5");
        // RewardBtn3 pays for Round - 10: the first-rank reward of 500 times the player's stage of
        // 5.
        Assert.Equal(5000 + 5 * 500, Money);
        Assert.True(GameServerStub.RewardClaimed("pvp", game.PlayerId, Round - 10));
        // A second claim after closing the popup pays nothing, because the server already marks
        // the reward claimed.
        game.Run("click RewardOKClose", "click RewardBtn3", "wait 5");
        Assert.Equal(5000 + 5 * 500, Money);
    }

    [Fact]
    public void TheEndingAtStageOneHundredPlaysAndReturnsToTheWorldMap()
    {
        using var game = new Game();
        game.ToWorld(100);
        // At stage 100 the battle button opens the ENDING scene, which returns to WORLD by itself
        // after about 14 seconds.
        game.Run("click btn_GameListener1", "wait 2");
        Assert.Equal("ENDING", game.Scene);
        game.Run("wait 14");
        Assert.Equal("WORLD", game.Scene);
        // After the ending the top bet is the last of the table (index 99), and Up stays there.
        PlayerPrefs.SetInt("Pvp_Player", 1);
        PlayerPrefs.SetString("UserNick", "Tester");
        // 30000 gold covers the 20000 bet that the reward below implies.
        MoneyData.SetValue("30000");
        game.Run("click btn_GameListener2", "click Pvp_Popup/UpButton", "click Pvp_Popup/BattleButton", "wait 6");
        Assert.Equal(20000 * 3, Data.nPVP_Reward);
        Assert.Equal("PVP", game.Scene);
    }

    // ---- rules ----

    [Fact]
    public void TheRoundScoreIsThreeAWinTwoADrawOneALossOverTheRoundsRecord()
    {
        using var game = new Game();
        game.ToTitle();
        PlayerPrefs.SetInt("userdaycode", Round);
        PlayerPrefs.SetInt("Match", 3);
        PlayerPrefs.SetInt("Win", 1);
        PlayerPrefs.SetInt("Draw", 1);
        PlayerPrefs.SetInt("Lose", 1);
        // The Record text holds the same counts as the prefs above, formatted with the localized
        // PVP_RECORD pattern.
        PlayerPrefs.SetString("Record", string.Format(Localization.Get("PVP_RECORD"), 3, 1, 1, 1));
        Lobby(game);
        Battle(game);
        game.Run("click btn_Pause", "click btn_Quit", "click Btn_GiveUp", "wait 5");
        // The order is matches, wins, draws, losses; only the match count and the loss count grow
        // with the give-up.
        Assert.Equal(new[] { 4, 1, 1, 2 }, Data.nRecord);
        Assert.Equal(4, PlayerPrefs.GetInt("Match"));
        Assert.Equal(2, PlayerPrefs.GetInt("Lose"));
        // 3 for the win, 2 for the draw and 1 for each of the two losses gives 7.
        Assert.Equal(3 + 2 + 2L, GameServerStub.Score("pvp", game.PlayerId, Round));
    }

    [Fact]
    public void SecondInARoundPaysTheStageTimesTheSecondRankReward()
    {
        using var game = new Game();
        // A second player with 10 points in the same round puts this player, with 5, in second
        // place.
        GameServerStub.SeedScore("pvp", "first-" + game.PlayerId, Round - 20, 10);
        GameServerStub.SeedScore("pvp", game.PlayerId, Round - 20, 5);
        Lobby(game);
        game.Run("click Pvp_Popup/RankButton", "wait 1", "click RewardBtn", "wait 1");
        Assert.Contains("Reward_Popup/CenterRank: PVP_RANK : 2", game.Show());
        game.Run("click RewardBtn2", "wait 1");
        // The second-rank reward of 300 times stage 5 gives 1500.
        Assert.Equal(5000 + 5 * 300, Money);
    }

    [Fact]
    public void TheNationFlagSurvivesAProgressPushAndAnotherDevice()
    {
        string player, device;
        using (var first = new Game())
        {
            first.ToTitle();
            PlayerPrefs.SetString("flag", "Japan");
            // Setting the stage pushes progress to the server, and the flag set just before must
            // travel with it.
            Game.SetStage(5);
            player = first.PlayerId;
            device = first.DataPath;
        }
        // Same player and same data folder: a restart on this device.
        using (var again = new Game(player, device, keepServer: true))
            again.ToTitle();
        // Without the device path this Game is the same player on a different data folder, so the
        // flag can only come back from the server that keepServer retains.
        using var other = new Game(player, keepServer: true);
        other.ToTitle();
        Assert.Equal("Japan", PlayerPrefs.GetString("flag", string.Empty));
    }
}
