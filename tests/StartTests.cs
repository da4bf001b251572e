// The start: boot, sign-in and login, the table download, the title gates and the way to the world map.
using System.IO;
using BraroRa.Host;
using GameServer;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootLoadsTheTitleWithTheGameData()
    {
        using var game = new Game();
        game.ToTitle();
        GameDataManager data = Game.Find<GameDataManager>();
        Assert.NotNull(data);
        // The Encryption and Descryption extensions must invert each other, since stored values
        // such as unit levels go through them.
        Assert.Equal("0", "0".Encryption().Descryption());
    }

    [Fact]
    public void NewPlayerLogsInAndDownloadsTheNewerTables()
    {
        using var game = new Game();
        game.ToTitle();
        // A new player gets a non-empty AccountID from the login.
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString("AccountID", string.Empty));
        // The version of the _skeldata.txt table is stored under the enemyversion key.
        Assert.Equal(GameServerStub.TableVersions["_skeldata.txt"], PlayerPrefs.GetInt("enemyversion"));
        foreach (string table in GameServerStub.TableVersions.Keys)
            Assert.Equal(File.ReadAllText(Path.Combine(GameServerStub.TableFolder, table)), File.ReadAllText(Path.Combine(game.DataPath, table)));
    }

    [Fact]
    public void StartAcceptsGdprLoadsTheTablesAndOpensTheTutorialBattle()
    {
        using var game = new Game();
        game.ToTitle().Run("click StartButton");
        // A player without consent sees the GDPR popup before anything loads.
        Assert.True(Game.Find<GDPR_Manager>() != null);
        game.Run("click AcceptButton", "wait 4");
        Assert.Equal(1, PlayerPrefs.GetInt("GDPR"));
        // Accepting loads all five stat tables before the tutorial battle scene, _game, opens.
        Assert.True(CharacterStats.isLoad && SkillDataStats.isLoad && EnemyStats.isLoad && RespawnData.isLoad && WeaponData.isLoad);
        Assert.Equal("_game", game.Scene);
    }

    [Fact]
    public void ClosingGdprQuits()
    {
        using var game = new Game();
        game.ToTitle().Run("click StartButton", "click CloseButton");
        Assert.True(StandIn.QuitRequested);
        // Closing the popup asks the app to quit and leaves consent at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("GDPR"));
    }

    [Fact]
    public void TheIntroEndsAtTheGdprGateAndThenTheBattle()
    {
        using var game = new Game();
        game.ToTitle().Run("click IntroButton", "wait 1");
        Assert.True(Game.Find<GameDataManager>().isIntro);
        game.Run("wait 8.5");                                     // the scroll ends, then the intro text
        Assert.NotNull(HostRunner.Find("SkipButton"));
        // Intro is still 0 while the skip button shows, and is set only one second later when the
        // intro ends.
        Assert.Equal(0, PlayerPrefs.GetInt("Intro"));
        game.Run("wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("Intro"));
        Assert.Equal("Title", game.Scene);
        // The intro returns to Title with the GDPR gate already open, so Accept works without
        // clicking Start.
        game.Run("click AcceptButton", "wait 4");
        Assert.Equal("_game", game.Scene);
    }

    [Fact]
    public void ProgressSurvivesARestartAndIsRestoredOnAnotherDevice()
    {
        string player, device;
        using (var first = new Game())
        {
            first.ToTitle();
            Game.SetStage(5);
            player = first.PlayerId;
            device = first.DataPath;
        }
        using (var again = new Game(player, device, keepServer: true))
        {
            again.ToTitle();
            // The stage comes back on the same device after a restart.
            Assert.Equal(5, Game.Stage);
        }
        using var other = new Game(player, keepServer: true);
        other.ToTitle();
        Assert.Equal(5, Game.Stage);
        // With a stage above zero, Start after consent leads to WORLD instead of the tutorial
        // _game scene a new player gets; the stored stage of 5 is shown as WAVE.6.
        other.Run("click StartButton", "click AcceptButton", "wait 4");
        Assert.Equal("WORLD", other.Scene);
        Assert.Contains("Label_WM_Wave: WAVE.6", other.Show());
    }

    [Fact]
    public void ABannedPlayerGetsTheBanPopupAndCannotStart()
    {
        using var game = new Game();
        // The ban is registered before the login, which is where the banned flag is set.
        GameServerStub.Ban(game.PlayerId);
        game.ToTitle();
        Assert.Equal(1, PlayerPrefs.GetInt("banned"));
        Assert.True(Game.Find<Ban_Manager>() != null);
        // Start stays on Title for a banned player.
        game.Run("click StartButton", "wait 2");
        Assert.Equal("Title", game.Scene);
    }

    [Fact]
    public void TheServerReadsItsOperatorsNoticesAndBansFromItsFile()
    {
        string file = Path.Combine(Directory.CreateTempSubdirectory("brarora").FullName, "operator.txt");
        // Lines starting with # are skipped; a notice line holds a number, a title, a bar and the
        // text, or a key:value setting; a ban line names a player id.
        File.WriteAllLines(file, new[] { "# the operator's", "notice 1 Notice | Welcome back to the crossroad, hero!",
            "notice 2 Notice EN | Welcome back to the crossroad, player!", "notice 3 version:121", "ban banned-player" });
        GameServerStub.OperatorFile = file;
        try
        {
            using (var game = new Game())
            {
                game.ToTitle();
                // The English notice is the one whose title carries EN, notice 2.
                Assert.Equal("Welcome back to the crossroad, player!", NoticeManager.sharedInstance.Notice_Info_English());
                // The version:121 notice sets the update flag.
                Assert.Equal(1, PlayerPrefs.GetInt("update"));
                // The ban line names another id, so this player stays unbanned.
                Assert.Equal(0, PlayerPrefs.GetInt("banned"));
            }
            using var banned = new Game("banned-player", keepServer: true);
            banned.ToTitle();
            Assert.Equal(1, PlayerPrefs.GetInt("banned"));
        }
        finally
        {
            // OperatorFile is static, so it is cleared in finally to keep this file out of later
            // tests even when an assert fails.
            GameServerStub.OperatorFile = null;
        }
    }

    [Fact]
    public void WorldMapAppliesTheServerSettingsFromNotices()
    {
        using var game = new Game();
        // The heartcool:15 setting arrives as a notice and is applied once the world map opens.
        GameServerStub.AddNotice(1, "heartcool:15", "");
        game.ToTitle();
        Game.SetStage(2);
        // Consent is set ahead so Start goes straight to the world map.
        PlayerPrefs.SetInt("GDPR", 1);
        game.Run("click StartButton", "wait 4");
        Assert.Equal("WORLD", game.Scene);
        Assert.Equal(15, Game.Find<GameDataManager>().HeartCoolTime);
    }
}
