// The legacy tk2d front end in `_main` (reached from the boot through Logo's animation event GoMain) and the
// jobs under every scene: localisation, day codes, the back button, music and sound, the cheats, SecureData.
using System;
using System.Linq;
using BraroRa;
using BraroRa.Host;
using GameServer;
using UnityEngine;
using Xunit;

public class LegacyTests
{
    /// <summary>From the boot to the legacy menu: Logo's animation event on the boot scene's first frame.</summary>
    static Game ToMain(Game game)
    {
        // The short wait lets the boot scene run its first frame before GoMain is sent as Logo's
        // animation event, and the one-second wait covers the load of `_main`.
        game.Run("wait 0.02", "send Logo GoMain", "wait 1");
        Assert.Equal("_main", game.Scene);
        return game;
    }

    static T On<T>(string path) where T : Component
    {
        // Single throws unless the object at the path has exactly one component of type T, so a
        // missing or doubled component fails the test right here.
        return HostRunner.Find(path).GetComponents<Component>().OfType<T>().Single();
    }

    static AudioSource Music()
    {
        // Find returns null when no BgmManager exists, so calling this outside a scene that has
        // one fails with a null reference, not with a failed assertion.
        return Game.Find<BgmManager>().GetComponent<AudioSource>();
    }

    [Fact]
    public void TheMenuSlidesToTheOptionsShowsTheCreditsLinksTheCommunityAndPlayGoesToTheShop()
    {
        using var game = ToMain(new Game());
        // The three-second waits let the menu slide finish: the options panel moves to y 0 and
        // pushes the main panel up to 41, and going back returns the options panel to -41.
        game.Run("click btn_Option", "wait 3");
        Assert.Equal(41f, HostRunner.Find("go_Main").transform.position.y);
        Assert.Equal(0f, HostRunner.Find("go_Option").transform.position.y);
        game.Run("click MenuController/btn_Back", "wait 3");
        Assert.Equal(-41f, HostRunner.Find("go_Option").transform.position.y);
        game.Run("click btn_Credit");
        Assert.NotNull(Game.Find<Credit>());
        game.Run("click btn_CreditBack", "click btn_Community");
        Assert.Null(Game.Find<Credit>());
        Assert.Contains("http://www.zenlalix.com", StandIn.OpenedUrls);
        // A stage above zero sends Play to the shop, while the next test shows that a fresh save
        // at stage 0 goes straight to battle.
        Game.SetStage(3);
        game.Run("click btn_Play", "wait 1");
        Assert.Equal("SHOP", game.Scene);
    }

    [Fact]
    public void PlayAtStageZeroStartsTheBattle()
    {
        using var game = ToMain(new Game());
        game.Run("click btn_Play", "wait 10");
        Assert.Equal("_game", game.Scene);
        Assert.Equal(GAMESTATE.game, Game.Find<GameInterface>().gameState);
    }

    [Fact]
    public void TheOpeningIntroStopsTheMenuMusicPlaysThroughAndIsMarkedSeen()
    {
        using var game = ToMain(new Game());
        // Ten seconds in, the intro is still running and has stopped the menu music; the further
        // 70 seconds let it play to its end without a tap.
        game.Run("click btn_Intro", "wait 10");
        Assert.NotNull(Game.Find<OpenningManager>());
        Assert.False(Music().isPlaying);
        game.Run("wait 70");
        Assert.Null(Game.Find<OpenningManager>());
        Assert.NotNull(Game.Find<MenuController>());
        Assert.Equal(1, PlayerPrefs.GetInt("intro"));
        Assert.True(Music().isPlaying);
        Assert.Equal(VolumeManager.volume_MUSIC, Music().volume);
    }

    [Fact]
    public void ResetWipesTheSavedProgress()
    {
        using var game = ToMain(new Game());
        Game.SetStage(7);
        // Once reset, Stage falls back to its "0" default, and the stage key must be gone rather
        // than overwritten, since the "-" default comes back.
        game.Run("click btn_ResetGame", "click ResetPopup/btn_YES");
        Assert.Null(Game.Find<ResetPopup>());
        Assert.Equal(0, Game.Stage);
        Assert.Equal("-", PlayerPrefs.GetString("stage".Encryption(), "-"));
    }

    [Fact]
    public void AFreeIdIsRegisteredWithTheEndlessScoreAndTheRankingShowsIt()
    {
        using var game = ToMain(new Game());
        // The semicolon makes the input reject the name: the field is cleared and the warning text
        // appears in the show output.
        game.Run("type IDMaker/input_Text my;id");
        Assert.Equal(string.Empty, On<tk2dUITextInput>("IDMaker/input_Text").Text);
        Assert.Contains("words that can not be", game.Show());

        // The first OK only raises go_Warning as a confirmation step and sends nothing to the
        // board; the second OK saves USERID, closes the maker and posts the name with score 0.
        game.Run("type IDMaker/input_Text zach", "click IDMaker/btn_OK", "wait 0.1");
        Assert.True(HostRunner.Find("IDMaker/go_Warning") != null);
        Assert.Empty(GameServerStub.EndlessBoard);
        game.Run("click IDMaker/btn_OK", "wait 0.1");
        Assert.Equal("zach", PlayerPrefs.GetString("USERID", ""));
        Assert.Null(Game.Find<IDMaker>());
        Assert.Equal(0, GameServerStub.EndlessBoard.Single(e => e.Key == "zach").Value);     // no endless run yet

        game.Run("click btn_Ranking", "wait 0.1");
        string shown = game.Show();
        Assert.Contains("go_Rank/txt_Rank: 1. zach 0", shown);
        Assert.Contains("go_Rank/txt_MyRank: 1. zach 0", shown);
    }

    [Fact]
    public void AfterATapSkipsTheIntroTheOptionSlidersSetTheMusicAndSoundVolumes()
    {
        using var game = ToMain(new Game());
        // The music slider is set before the intro, and a single Mouse0 tap skips it, so the
        // returning menu music must take the slider's 0.3.
        game.Run("slide VolumeController/scrMusic 0.3", "click btn_Intro", "key Mouse0", "wait 0.1");
        Assert.Null(Game.Find<OpenningManager>());
        Assert.Equal(0.3f, Music().volume);     // the menu music comes back at the slider's volume
        game.Run("slide VolumeController/scrSound 0.6");
        Assert.Equal(0.6f, Game.Find<MenuController>().GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void TheWorldMusicAndTheBattleMusicPlayAtTheMusicVolume()
    {
        using var game = new Game().ToWorld(2);
        Assert.True(Music().isPlaying);
        Assert.Equal(1f, Music().volume);
        // Listener 1 opens the stage panel, and the eight-second wait covers the battle scene load
        // before its own music source is checked.
        game.Run("click btn_GameListener1", "wait 1", "click Btn_BATTLE", "wait 8");
        Assert.Equal("_game", game.Scene);
        AudioSource battle = Game.Find<StageBGMManager>().GetComponent<AudioSource>();
        Assert.True(battle.isPlaying);
        Assert.Equal(1f, battle.volume);
    }

    [Fact]
    public void TheCreditsSecretTapsGrantMoneyLifeAndTheLastStage()
    {
        using var game = ToMain(new Game());
        // The hidden sequence is btn_0, btn_1, btn_2, btn_3, btn_3: after the first four taps
        // money is still 0, and only the fifth grants the cheat.
        game.Run("click btn_Credit", "click go_Credit/btn_0", "click go_Credit/btn_1", "click go_Credit/btn_2", "click go_Credit/btn_3");
        Assert.Equal("0", MoneyData.GetValue());
        game.Run("click go_Credit/btn_3");
        Assert.Equal("1000000", MoneyData.GetValue());
        Assert.Equal("10", LifeData.GetValue());
        Assert.Equal(100, Game.Stage);
    }

    [Fact]
    public void TheBackButtonClosesTheOpenPopupsThenOpensAndClosesTheExitPopupOnTheWorldMap()
    {
        using var game = new Game().ToWorld(2);
        GameDataManager data = Game.Find<GameDataManager>();
        // Popups opened on entering the world add back actions, and each Escape closes the latest
        // one. The cap of five stops the loop if an action never removes itself.
        for (int i = 0; i < 5 && data.BackButtonAction.Count > 0; i++)
            game.Run("key Escape");
        Assert.False(data.EXIT_Popup.activeSelf);
        game.Run("key Escape");
        Assert.True(data.EXIT_Popup.activeSelf);
        game.Run("key Escape");
        Assert.False(data.EXIT_Popup.activeSelf);
        Assert.Empty(data.BackButtonAction);
    }

    [Fact]
    public void TheBackButtonRunsTheLatestActionFirstAndNothingWhileLoading()
    {
        using var game = new Game().ToWorld(2);
        GameDataManager data = Game.Find<GameDataManager>();
        string ran = "";
        // With first, second and first added, the expected "21" means the repeated add did not
        // make first the latest. Escape runs second; after second is removed, first runs; with
        // pf_Loading active, nothing runs.
        Action first = () => ran += "1", second = () => ran += "2";
        data.BackButtonEventAdd(first);
        data.BackButtonEventAdd(second);
        data.BackButtonEventAdd(first);
        game.Run("key Escape");
        data.BackButtonEventRemove(second);
        game.Run("key Escape");
        data.pf_Loading.SetActive(true);
        game.Run("key Escape");
        Assert.Equal("21", ran);
    }

    [Fact]
    public void ANewRankRoundClearsThePvpRecordOnce()
    {
        using var game = new Game().ToWorld(2);
        int round = BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow);
        // Going ten rounds back makes the stored round stale, so opening listener 2 stores the
        // current round and clears Win. A second visit in the same round keeps Win at 1.
        PlayerPrefs.SetInt("userdaycode", round - 10);
        PlayerPrefs.SetInt("Win", 3);
        game.Run("click btn_GameListener2", "wait 1");
        Assert.Equal(round, PlayerPrefs.GetInt("userdaycode"));
        Assert.Equal(0, PlayerPrefs.GetInt("Win"));
        PlayerPrefs.SetInt("Win", 1);
        game.Run("click btn_GameListener2", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("Win"));
    }

    [Fact]
    public void TheLanguageComesFromTheSystemOrACode()
    {
        // With no code the system language is used, which gives English in this host. An unknown
        // code such as "xx" also falls back to English, and Korean file names take the "_kr"
        // suffix.
        Lang.Initialize();
        Assert.Equal((int)ELanguageType.English, Lang.GetCurLang());
        Assert.Equal("eng", Lang.LangStr());
        Lang.Initialize("kor");
        Assert.Equal("kor", Lang.LangStr());
        Assert.Equal("title_kr.png", Lang.GetFileName("title", ".png"));
        Lang.Initialize("xx");
        Assert.Equal((int)ELanguageType.English, Lang.GetCurLang());
    }

    [Fact]
    public void TheCurseFilterMasksEveryCurseInAnyCase()
    {
        // The whole word that contains a curse is masked, in any case, while punctuation stays:
        // "Dick," becomes "****," and the nine letters of "beachDICK" become nine stars.
        string text = "You Dick, beachDICK";
        Assert.True(Lang.CheckCurse(ref text));
        Assert.Equal("You ****, *********", text);
        string clean = "hello";
        Assert.False(Lang.CheckCurse(ref clean));
        Assert.Equal("hello", clean);
    }

    [Fact]
    public void DayCodesCountHalfDayRoundsSince2001()
    {
        // The day code counts whole days, and the rank code adds 20 per day plus 10 from noon on.
        // Day 2 at 11:59 gives 2*20 = 40, at noon 40+10 = 50, and at the next midnight 3*20 = 60.
        Assert.Equal(2, BraroRa.Time.GetDayCode(new DateTime(2001, 1, 3, 23, 0, 0)));
        Assert.Equal(40, BraroRa.Time.GetRankModeDayCode(new DateTime(2001, 1, 3, 11, 59, 0)));
        Assert.Equal(50, BraroRa.Time.GetRankModeDayCode(new DateTime(2001, 1, 3, 12, 0, 0)));
        Assert.Equal(60, BraroRa.Time.GetRankModeDayCode(new DateTime(2001, 1, 4)));
        Assert.Equal(new DateTime(2001, 1, 3), BraroRa.Time.GetDateFromRankModeDayCode(50));
        Assert.Equal(new DateTime(2001, 1, 3), BraroRa.Time.GetDateFromDayCode(2));
    }

    [Fact]
    public void SecureDataTakesOverTheOldSlotsAndKeepsThemMaskedAcrossSaves()
    {
        using var game = new Game();
        PlayerPrefs.SetInt("Ruby", 7);
        PlayerPrefs.SetInt("Money", 500);
        var data = new SecureData();
        // Building SecureData moves the plain Ruby and Money slots into itself and deletes them,
        // so the defaults come back: -1 + 0 = -1.
        Assert.Equal(-1, PlayerPrefs.GetInt("Ruby", -1) + PlayerPrefs.GetInt("Money", 0));
        data.GainDataNum(SecureDataType.eMoney, 250);
        // Update saves the gained amount, so a new SecureData reads 500+250 = 750.
        // SetDataToDefault then saves the starting values, 11 ruby and 3000 money.
        data.Update();
        Assert.Equal(7, data.GetDataNum(SecureDataType.eRuby));
        Assert.Equal(750, data.GetDataNum(SecureDataType.eMoney));
        var again = new SecureData();
        Assert.Equal(7, again.GetDataNum(SecureDataType.eRuby));
        Assert.Equal(750, again.GetDataNum(SecureDataType.eMoney));
        again.SetDataToDefault();
        Assert.Equal(11, new SecureData().GetDataNum(SecureDataType.eRuby));
        Assert.Equal(3000, new SecureData().GetDataNum(SecureDataType.eMoney));
    }
}
