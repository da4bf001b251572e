// The story battle (_game) with its tutorial, Dragon mode (DRAGON), and the rules they rest on.
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class BattleTests
{
    // ---- helpers ----

    /// <summary>From the boot through the world map into the battle of the stage (or DRAGON), past the
    /// pre-battle popup and the countdown.</summary>
    static Game Battle(int stage, bool dragon = false, Action before = null, Action<string> server = null)
    {
        // The server hook gets the new game's player id before the title is reached, so scores or
        // values it seeds are on the server stub before the game first talks to it.
        var game = new Game();
        server?.Invoke(game.PlayerId);
        game.ToTitle();
        PlayerPrefs.SetString("UserNick", "tester");
        // The before hook runs after the nickname is saved and ahead of the world map, so
        // PlayerPrefs it sets (speed, deaths, equipped skills) are in place when the battle scene
        // reads them.
        before?.Invoke();
        game.ToWorld(stage);
        // World-map button 0 opens the Dragon run and button 1 the story stage; the one-second
        // wait lets the pre-battle popup come up before its battle button is clicked.
        game.Run(dragon ? "click btn_GameListener0" : "click btn_GameListener1", "wait 1", "click Btn_BATTLE");
        // Interface is looked up anew on each poll and is null until the battle scene's
        // GameInterface exists, hence the null check ahead of the state.
        Until(game, () => Interface != null && Interface.gameState == GAMESTATE.game, 12);
        Assert.Equal(dragon ? "DRAGON" : "_game", game.Scene);
        return game;
    }

    static GameInterface Interface => Game.Find<GameInterface>();
    static GameDataManager Data => MonoSingleton<GameDataManager>.inst;
    static Player Hero => Interface.managerPlayer;

    /// <summary>Steps the game until the condition holds (fails after that many seconds of frames).</summary>
    static void Until(Game game, Func<bool> condition, float seconds)
    {
        // The condition is checked before any wait, so one that already holds returns at once;
        // otherwise the game steps in waits of 0.1 and fails once the count of those steps reaches
        // the given seconds, e.g. about 50 waits for 5.
        for (float t = 0; !condition(); t += 0.1f)
        {
            Assert.True(t < seconds, "timed out");
            game.Run("wait 0.1");
        }
    }

    static T[] Live<T>() where T : Component
    {
        // Only objects active in the hierarchy count, so pooled enemies waiting inactive under
        // their parent are left out.
        return StandIn.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
    }

    /// <summary>GameDataManager's key of a unit (0 hero, 1 dog .. 5 franken, 6 castle), as written there.</summary>
    static string UnitKey(int index)
    {
        // The key table is the private instance field sUnitType read by reflection; if that field
        // is renamed, GetField returns null and the next line throws.
        var keys = typeof(GameDataManager).GetField("sUnitType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        return ((string[])keys.GetValue(Data))[index];
    }

    static bool Active(string name)
    {
        // True whenever HostRunner.Find returns an object of that name.
        return BraroRa.Host.HostRunner.Find(name) != null;
    }

    // ---- jobs ----

    [Fact]
    public void BattleSetupLoadsTheWaveOfTheStageAndCountsDown()
    {
        using var game = new Game();
        game.ToWorld(3);
        // Clicking through by hand instead of with Battle leaves two seconds in the battle, which
        // is still inside the countdown, so the state is not yet game.
        game.Run("click btn_GameListener1", "wait 1", "click Btn_BATTLE", "wait 2");
        Assert.Equal("_game", game.Scene);
        Assert.NotEqual(GAMESTATE.game, Interface.gameState);
        Until(game, () => Active("go_CountDown"), 5);
        Until(game, () => Interface.gameState == GAMESTATE.game, 5);
        // ToWorld(3) plays the stage whose wave label reads WAVE 4: the label is one above the
        // stage index.
        Assert.Contains("EnemyRespawner/txt_Wave: WAVE 4", game.Show());
        // Stage 3's wave (Skeleton_00*2 Skeleton_01*2 SkelArcher_00*2): a pool of each, spawned one by one.
        Transform enemies = Interface.managerEnemyRespawner.parent_Enemy;
        // Sorting by name makes the check independent of the order in which the pools were
        // created.
        var pools = Enumerable.Range(0, enemies.childCount).Select(i => enemies.GetChild(i).name).OrderBy(n => n);
        Assert.Equal(new[] { "SkelArcher_00(Clone)", "SkelArcher_00(Clone)", "Skeleton_00(Clone)", "Skeleton_00(Clone)", "Skeleton_01(Clone)", "Skeleton_01(Clone)" }, pools);
        // The six pooled enemies exist under parent_Enemy but none is active yet; they come out
        // one at a time afterwards.
        Assert.Empty(Live<SkeletonData>());
        Until(game, () => Live<SkeletonData>().Length == 1, 5);
        Assert.Equal("Skeleton_00(Clone)", Live<SkeletonData>()[0].name);
        Assert.Equal(1, PlayerPrefs.GetInt("GameShopInfo"));
    }

    [Fact]
    public void TheHeroWalksOnTheMoveButtonsAndKeysAndAttacksWhatComesInRange()
    {
        using var game = Battle(1);
        float x = Hero.transform.position.x;
        game.Run("press MoveRight", "wait 0.5", "release MoveRight");
        Assert.True(Hero.transform.position.x > x + 5);
        x = Hero.transform.position.x;
        // A single key frame of A is enough to move the hero left of where the walk right ended.
        game.Run("key A");
        Assert.True(Hero.transform.position.x < x);
        // An enemy's current iHP below its decoded max HP shows the hero's attack has landed; the
        // max is stored encoded and needs Descryption before parsing.
        Until(game, () => Live<SkeletonData>().Any(e => int.Parse(e.iHP) < int.Parse(e.mData.dataMaxHP.Descryption())), 30);
    }

    [Fact]
    public void AutoPlayIsSavedAndWalksTheHeroToTheEnemy()
    {
        using var game = Battle(6);
        float x = Hero.transform.position.x;
        game.Run("click Btn_Auto", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("GameAuto"));
        Assert.True(MonoSingleton<_GameUIManager>.inst.isAuto);
        Assert.True(Hero.transform.position.x > x + 5);
        game.Run("click Btn_Auto");
        Assert.Equal(0, PlayerPrefs.GetInt("GameAuto"));
        x = Hero.transform.position.x;
        game.Run("wait 1");
        // With auto play off and no input the hero stands still, so the x position after a second
        // must be exactly the same.
        Assert.Equal(x, Hero.transform.position.x);
    }

    [Fact]
    public void GameSpeedCyclesX1X2X4()
    {
        using var game = Battle(2);
        Assert.Equal(1f, Time.timeScale);
        game.Run("click btn_Speed");
        // The x2 step is a timeScale of 1.3 and is saved as nSpeedNum 2; x4 is 1.6, and a third
        // click returns to 1 with nSpeedNum 1.
        Assert.Equal(1.3f, Time.timeScale);
        Assert.Equal(2, PlayerPrefs.GetInt("nSpeedNum"));
        Assert.Contains("_GameUIManager/text_Speed: x2", game.Show());
        game.Run("click btn_Speed");
        Assert.Equal(1.6f, Time.timeScale);
        game.Run("click btn_Speed");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("nSpeedNum"));
    }

    [Fact]
    public void EachUnitIsSummonedForItsPointsFromAFullGauge()
    {
        // Starting with nSpeedNum 4 puts the battle at x4 (timeScale 1.6), so the gauges and
        // points fill faster.
        using var game = Battle(2, before: () => PlayerPrefs.SetInt("nSpeedNum", 4));
        var summons = new (string button, Type unit, int cost)[]
        {
            ("Dog", typeof(PlayerDog), 10), ("Mummy", typeof(PlayerMummy), 20), ("Archer", typeof(PlayerArcher), 25),
            ("Healer", typeof(PlayerHealer), 30), ("Franken", typeof(PlayerFranken), 50),
        };
        foreach (var (button, unit, cost) in summons)
        {
            // A summon needs more than its cost, so the loop waits for cost + 1, e.g. more than 51
            // points for the franken at 50, then one more tenth of a second.
            Until(game, () => PointTimer.GetPoint() > cost + 1, 40);
            game.Run("wait 0.1");
            float before = PointTimer.GetPoint();
            game.Run("click " + button + "/btn_Gauge");
            Assert.Contains(Live<CharacterData>(), c => c.GetType() == unit);
            // Points keep regenerating during the click, so the spend is checked within half a
            // point: before 60.2 and a dog at 10 must leave 49.7 to 50.7.
            Assert.InRange(PointTimer.GetPoint(), before - cost - 0.5f, before - cost + 0.5f);
            float after = PointTimer.GetPoint();
            game.Run("click " + button + "/btn_Gauge");
            // The summon's gauge is now empty, so a second click right away spends nothing.
            Assert.InRange(PointTimer.GetPoint(), after - 0.5f, after + 0.5f);
        }
    }

    [Fact]
    public void EachEquippedSkillCastsFromAFullGaugeThenFromAnItem()
    {
        using var game = Battle(2, before: () =>
        {
            // The left slot gets skill 2 and the right slot skill 1, both stored encoded, and one
            // Tornade item is granted for the left skill's second cast.
            CharacterItem.SetSkillLeftEquip("2".Encryption());
            CharacterItem.SetSkillRightEquip("1".Encryption());
            Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Tornade, 1);
        });
        SkillManager skills = MonoSingleton<SkillManager>.inst;
        game.Run("click Skill_Left");
        Assert.True(skills.skills[2].gameObject.activeSelf);
        // The first cast comes from the full gauge, which drops to about zero.
        Assert.True(skills.Skill_Left.GetComponent<UIProgressBar>().value < 0.01f);
        Until(game, () => !skills.skills[2].gameObject.activeSelf && Hero.state != CharacterData.ANIMSTATE.skill, 10);
        game.Run("click Skill_Left");
        Assert.True(skills.skills[2].gameObject.activeSelf);
        // With the gauge empty, the second cast uses up the one item, leaving ItemType2 at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("ItemType2"));
        Until(game, () => !skills.skills[2].gameObject.activeSelf && Hero.state != CharacterData.ANIMSTATE.skill, 10);
        game.Run("click Skill_Left");
        // Gauge and items are both spent now, so the third click casts nothing.
        Assert.False(skills.skills[2].gameObject.activeSelf);
        game.Run("click Skill_Right");
        // The right skill has its own full gauge and casts at once.
        Assert.True(skills.skills[1].gameObject.activeSelf);
    }

    [Fact]
    public void TheRageSkillSpendsTheDeathsAndChargesThroughTheEnemies()
    {
        // Three saved deaths fill the rage counter to 3/3, which the rage button needs.
        using var game = Battle(12, before: () => PlayerPrefs.SetInt("nDieCount", 3));
        Assert.Contains("Cross_AngrySkillBtn/Label_DieCount: 3/3", game.Show());
        // The rage is cast only once an enemy has come within x 100, so its charge has something
        // to hit.
        Until(game, () => Live<SkeletonData>().Any(e => e.transform.position.x < 100f), 30);
        SkeletonData enemy = Live<SkeletonData>().First(e => e.transform.position.x < 100f);
        int hp = int.Parse(enemy.iHP);
        game.Run("click Btn_AngrySkill");
        Assert.True(Active("Spine_Angry"));
        // Casting spends every saved death.
        Assert.Equal(0, PlayerPrefs.GetInt("nDieCount"));
        game.Run("wait 1");
        Assert.True(hp - int.Parse(enemy.iHP) >= 60);      // twice a tenth of the hero's 300 HP (a shot is 16)
        game.Run("wait 0.6", "click Btn_AngrySkill");
        // 1.6 s after the cast the rage effect is gone, and with no deaths left a second click
        // does not bring it back.
        Assert.False(BraroRa.Host.HostRunner.Find("Spine_Angry") != null);
    }

    [Fact]
    public void DropsArePickedUpByTheHeroAndPointsRegenerate()
    {
        using var game = Battle(5);
        float points = PointTimer.GetPoint();
        game.Run("wait 1");
        Assert.InRange(PointTimer.GetPoint() - points, 2.8f, 3.2f);     // 3 points a second
        // Seeding Random fixes which drops appear and their type, so each run plays the same way.
        UnityEngine.Random.InitState(5);
        Until(game, () => Live<ItemManager>().Any(), 60);
        ItemManager drop = Live<ItemManager>()[0];
        game.Run("wait 0.5");
        int prize = int.Parse(Data.clearPrize.Descryption());
        points = PointTimer.GetPoint();
        // The hero walks toward the drop on whichever side it lies, until the drop's collider is
        // switched off by the pickup.
        game.Run(drop.transform.position.x > Hero.transform.position.x ? "press MoveRight" : "press MoveLeft");
        Until(game, () => !drop.GetComponent<Collider>().enabled, 5);
        // Both releases are sent because only one of the two keys was pressed.
        game.Run("release MoveRight", "release MoveLeft");
        if (drop.type == ItemManager.TYPE.coin)
            Assert.True(int.Parse(Data.clearPrize.Descryption()) > prize);
        else
            Assert.True(PointTimer.GetPoint() >= Math.Min(points + 5f, 125f));
        Until(game, () => !drop.gameObject.activeSelf, 5);
    }

    [Fact]
    public void TheInBattleShopPausesTheBattleAndReappliesUpgradesOnClose()
    {
        using var game = Battle(2);
        game.Run("click GameInterface/Btn_Shop");
        // The shop holds the battle in the loading state while it is open.
        Assert.Equal(GAMESTATE.loading, Interface.gameState);
        Assert.True(Interface.goShopPopup.activeSelf);
        // The stored level is one below the shown one: an encoded 1 reads as Lv.2, and closing the
        // shop applies it to the summon button.
        PlayerPrefs.SetString(UnitKey(1) + "Lv", "1".Encryption());     // the dog bought up to Lv.2 in the shop
        game.Run("click Btn_ShopClose");
        Assert.Equal(GAMESTATE.game, Interface.gameState);
        Assert.False(Interface.goShopPopup.activeSelf);
        Assert.Contains("Dog/txt_Level: Lv.2", game.Show());
    }

    [Fact]
    public void PauseFreezesResumeRestoresRetryCostsAHeartQuitGoesToTheWorld()
    {
        using var game = Battle(2);
        game.Run("click btn_Pause");
        // Pause sets timeScale to 0 and resume restores the x1 speed of 1.
        Assert.Equal(0f, Time.timeScale);
        game.Run("click btn_UnPause");
        Assert.Equal(1f, Time.timeScale);
        // More than 31 points is enough for the healer, which costs 30.
        Until(game, () => PointTimer.GetPoint() > 31f, 20);
        game.Run("click Healer/btn_Gauge");                                 // a healer on the field as the battle is left
        Assert.Single(Live<PlayerHealer>());
        int hearts = HeartData.HeartNum();
        GameInterface before = Interface;
        game.Run("click btn_Pause", "click btn_ReGame", "wait 1", "click Btn_BATTLE");
        // Waiting for a GameInterface other than the old one keeps the check from passing on the
        // battle that was left.
        Until(game, () => Interface != null && Interface != before && Interface.gameState == GAMESTATE.game, 12);
        Assert.Equal(hearts - 1, HeartData.HeartNum());
        game.Run("click btn_Pause", "click btn_Quit", "wait 4");
        Assert.Equal("WORLD", game.Scene);
    }

    /// <summary>Plays the stage until the result screen is up.</summary>
    static void Win(Game game)
    {
        // The win state comes first; the win panel appears later, so both are waited for.
        Until(game, () => Interface.gameState == GAMESTATE.win, 90);
        Until(game, () => Interface.managerEnemyRespawner.go_Win.activeSelf, 15);
    }

    [Fact]
    public void KillingTheWavePaysThePrizeUnlocksAndSavesTheNextStage()
    {
        using var game = Battle(3, before: () => PlayerPrefs.SetInt("nSpeedNum", 4));
        int money = int.Parse(MoneyData.GetValue());
        int hearts = HeartData.HeartNum();
        Win(game);
        // The expected gold is the old amount plus 160 plus the prize gathered during the battle,
        // which is read after the win.
        Assert.Equal(money + 160 + int.Parse(Data.clearPrize.Descryption()), int.Parse(MoneyData.GetValue()));
        Assert.Equal(4, Game.Stage);
        game.Run("wait 1");
        // The server stub receives the new level only about a second after the win.
        Assert.Equal(4L, Convert.ToInt64(GameServerStub.UserValue(game.PlayerId, "level")));
        Assert.Equal(hearts + 1, HeartData.HeartNum());
        // Clearing stage 3 opens both the skill-unlock and the Dragon popups and unlocks skill 1
        // on the right and Dragon mode.
        Assert.True(Active("SkillOpenPopup") && Active("DragonPopup"));
        Assert.Equal("1".Encryption(), CharacterItem.GetSkillRight());
        Assert.True(Data.bDragon);
        game.Run("click Btn_SkPopupExit", "click Btn_DragonPopupExit");
        Assert.False(Active("SkillOpenPopup") || Active("DragonPopup"));
    }

    [Fact]
    public void WinningTheLastStoryBattlePlaysTheEndingAndReturnsToTheWorld()
    {
        using var game = Battle(99, before: () => PlayerPrefs.SetInt("nSpeedNum", 4));
        Until(game, () =>
        {
            // Each poll hits every active enemy and archer for 1000000, so the last stage is won
            // without playing it.
            foreach (var enemy in Live<SkeletonData>()) enemy.SendMessage("Hit", 1000000);
            foreach (var archer in Live<SkelArcherData>()) archer.SendMessage("Hit", 1000000);
            return Interface.gameState == GAMESTATE.win;
        }, 120);
        Until(game, () => game.Scene == "WORLD", 60);
        // The world's stage moves past the last story battle, from 99 to 100.
        Assert.Equal(100, Game.Stage);
    }

    [Fact]
    public void TheRewardBoxGrantsTheStagesReward()
    {
        using var game = Battle(2, before: () => PlayerPrefs.SetInt("nSpeedNum", 4));
        Win(game);
        Assert.True(Active("RewardOpenPopup"));
        int money = int.Parse(MoneyData.GetValue());
        game.Run("click Btn_GetReward", "wait 1.5");
        // The box pays after 1.5 s; stage index 2 is the stage shown as 3.
        Assert.Equal(money + 500, int.Parse(MoneyData.GetValue()));       // stage 3's box: 500 gold
        Assert.True(Active("go_RewardObject1"));
        game.Run("wait 2.5");
        Assert.False(Active("RewardOpenPopup"));
        game.Run("click btn_Quit", "wait 4");
        Assert.Equal("WORLD", game.Scene);                                  // the weapon-upgrade hint sends it there
    }

    [Fact]
    public void NextStageCostsAHeartAndStartsTheNextBattle()
    {
        using var game = Battle(1);
        // More than 51 points covers the franken's cost of 50.
        Until(game, () => PointTimer.GetPoint() > 51f, 30);
        game.Run("click Franken/btn_Gauge");                                // a franken on the field as the battle is left
        Win(game);
        // The franken summoned earlier is still on the field after the win.
        Assert.Single(Live<PlayerFranken>());
        int hearts = HeartData.HeartNum();
        game.Run("click btn_Play", "wait 1", "click Btn_BATTLE");
        Until(game, () => Interface != null && Interface.gameState == GAMESTATE.game, 12);
        Assert.Equal(2, Game.Stage);
        Assert.Equal(hearts - 1, HeartData.HeartNum());
        // The next battle is stage index 2, whose label reads WAVE 3.
        Assert.Contains("EnemyRespawner/txt_Wave: WAVE 3", game.Show());
    }

    [Fact]
    public void ALostBattleOpensTheLosePopupToRetryForAHeartOrGoToTheWorld()
    {
        // Stage 41 at x4 is one the hero alone loses within the time allowed.
        using var game = Battle(41, before: () => PlayerPrefs.SetInt("nSpeedNum", 4));
        Until(game, () => Interface.gameState == GAMESTATE.lose, 90);
        Until(game, () => !Hero.gameObject.activeSelf, 10);
        // A single loss sets the failure, death and most-deaths counters to 1, and the stage does
        // not advance.
        Assert.Equal(1, PlayerPrefs.GetInt("ContinueFail"));
        Assert.Equal(1, PlayerPrefs.GetInt("nDieCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("nMaxDieCount"));
        Assert.Equal(41, Game.Stage);
        Assert.True(Active("go_bloodPopup"));
        // The lost battle offers no resume button.
        Assert.False(Active("btn_UnPause"));
        int hearts = HeartData.HeartNum();
        game.Run("click btn_ReGame", "wait 1");
        // The bonus grows with losses in a row: +75 after one, +125 after two.
        Assert.Contains("ADPopup/Label_UpPoint: +75", game.Show());     // the pre-battle bonus after one loss
        game.Run("click Btn_BATTLE");
        Until(game, () => Interface != null && Interface.gameState == GAMESTATE.game, 12);
        Assert.Equal(hearts - 1, HeartData.HeartNum());
        // The hero behind the castle: the enemies bring the castle down.
        game.Run("press MoveLeft");
        // Walking left keeps the hero away from the enemies, so the castle falls while the hero is
        // still up.
        Until(game, () => Interface.gameState == GAMESTATE.lose, 90);
        Assert.True(Hero.gameObject.activeSelf);
        Assert.True(Active("go_bloodPopup"));
        // The world-map button opens the pre-battle popup, which shows the bonus after the second
        // loss.
        game.Run("click btn_Quit", "wait 4", "click btn_GameListener1", "wait 1");
        Assert.Equal("WORLD", game.Scene);
        Assert.Contains("ADPopup/Label_UpPoint: +125", game.Show());
    }

    /// <summary>
    /// The ranking round is keyed by a day code taken from UTC now; Today - 10 names an earlier
    /// round.
    /// </summary>
    static int Today => BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow);

    /// <summary>A Dragon run at a high stage, at x4, until its game-over popup is up.</summary>
    static Game DragonGameOver(bool freezach, Action<string> server = null)
    {
        var game = Battle(90, true, () =>
        {
            PlayerPrefs.SetInt("nSpeedNum", 4);
            // With freezach 0 the game-over popup has no retry button; with 1 it does.
            PlayerPrefs.SetInt("freezach", freezach ? 1 : 0);
        }, server);
        Until(game, () => Active("goDragonGameOver"), 90);
        return game;
    }

    [Fact]
    public void TheDragonRunPlaysItsWaveThenDragonsAndTimesTheRun()
    {
        using var game = Battle(5, true, () => PlayerPrefs.SetInt("nSpeedNum", 4));
        // Stage 5 plays wave 9 once (10 enemies), then dragons from a pool of five.
        Transform enemies = Interface.managerEnemyRespawner.parent_Enemy;
        // The 15 children are the wave's 10 enemies and a pool of 5 dragons.
        Assert.Equal(15, enemies.childCount);
        Assert.Equal(5, Enumerable.Range(0, 15).Count(i => enemies.GetChild(i).name == "Skeleton_Dragon(Clone)"));
        game.Run("wait 5");
        // Five seconds at x4 add about 5 x 1.6 = 8 s to the Dragon time.
        Assert.InRange(Data.fDragonTime, 7f, 9f);                           // 5 s at x4 (1.6)
        // The label pads the whole seconds to two digits, so at 8 s it reads 0:00:08; this form
        // holds only below 10 s.
        Assert.Contains("EnemyRespawner/txt_Wave: 0:00:0" + (int)Data.fDragonTime, game.Show());
        Until(game, () => Live<Skeleton_Dragon>().Any(), 60);
    }

    [Fact]
    public void DragonGameOverShowsAndSubmitsTheScore()
    {
        using var game = DragonGameOver(false);
        // The score is ten times the Dragon time, truncated; "###,#" groups thousands, so 1234
        // shows as 1,234.
        long score = (long)(Data.fDragonTime * 10f);
        Assert.Contains("GameInterface/Label_DragonPoint: " + score.ToString("###,#"), game.Show());
        Assert.Equal(GAMESTATE.lose, Interface.gameState);
        game.Run("wait 1");
        // The score reaches the server stub about a second after the game over, filed under
        // today's round.
        Assert.Equal(score, GameServerStub.Score("dragon", game.PlayerId, Today));
        Assert.Equal(4, Data.bWeaponUpgrade);
        Assert.False(Active("btn_DragonReGame"));
        game.Run("click btn_DragonWorld", "wait 4");
        Assert.Equal("WORLD", game.Scene);
    }

    [Fact]
    public void TheRankPopupRetriesTheDragonRunForAHeart()
    {
        using var game = DragonGameOver(true);
        game.Run("click btn_DragonReGame", "wait 1");
        Assert.True(Active("go_DragonRank"));
        int hearts = HeartData.HeartNum();
        game.Run("click Go_Dragon", "wait 1", "click Btn_BATTLE");
        Until(game, () => Interface != null && Interface.gameState == GAMESTATE.game, 12);
        Assert.Equal("DRAGON", game.Scene);
        Assert.Equal(hearts - 1, HeartData.HeartNum());
    }

    [Fact]
    public void ARankingRewardIsClaimedOnce()
    {
        // A score of 100 is seeded into an older round before the game starts, which makes a
        // reward claimable.
        using var game = DragonGameOver(true, player => GameServerStub.SeedScore("dragon", player, Today - 10, 100));
        game.Run("click btn_DragonReGame", "wait 1");
        Assert.True(Active("RewardBtn"));
        game.Run("click RewardBtn", "wait 1");
        Assert.True(Active("goReward"));
        int money = int.Parse(MoneyData.GetValue());
        game.Run("click RewardBtn1", "wait 1");     // an unranked round pays nothing
        // The unranked round's button must not raise an exception in the host's output.
        Assert.DoesNotContain("Exception", game.Output.ToString());
        game.Run("click RewardBtn3", "wait 1");
        // The stage that is first in a round pays stage x 500: 90 x 500 = 45000 gold.
        Assert.Equal(money + 90 * 500, int.Parse(MoneyData.GetValue()));    // first of the round: stage x 500
        Assert.True(GameServerStub.RewardClaimed("dragon", game.PlayerId, Today - 10));
        game.Run("click RewardBtn3");
        // The claim is marked on the server, so a second click pays nothing more.
        Assert.Equal(money + 90 * 500, int.Parse(MoneyData.GetValue()));
    }

    [Fact]
    public void ANewPlayerPlaysTheTutorialThroughItsPageWinsItAndPlaysStage1FromTheWorld()
    {
        using var game = new Game();
        // A new player goes from the title straight into the tutorial battle after accepting the
        // terms.
        game.ToTitle().Run("click StartButton", "click AcceptButton", "wait 4");
        Until(game, () => Interface != null && Interface.gameState == GAMESTATE.game, 12);
        Assert.Equal(0, Data.Tutorial_State);
        game.Run("press MoveRight", "wait 2", "release MoveRight");
        Assert.Equal(1, Data.Tutorial_State);
        game.Run("click btn_Next", "click btn_Next", "click btn_Next");    // the page moves 1 and 2 on, not 3
        Assert.Equal(3, Data.Tutorial_State);
        game.Run("press MoveLeft", "wait 2", "release MoveLeft");
        Assert.Equal(4, Data.Tutorial_State);
        // The tutorial stops time while a lesson is open.
        Assert.Equal(0f, Time.timeScale);
        game.Run("click btn_Next", "click btn_Next", "click btn_Next");
        Assert.Equal(7, Data.Tutorial_State);
        // When the lesson closes, the tutorial plays at 1.3.
        Assert.Equal(1.3f, Time.timeScale);
        Until(game, () => Data.Tutorial_State == 8, 15);                   // the wave's first skeleton is shot
        Assert.Equal(0f, Time.timeScale);
        game.Run("click btn_Next", "click btn_Next", "press MoveRight", "wait 2", "release MoveRight");
        Until(game, () => Data.Tutorial_State == 50, 5);                  // one the hero walked past hits the castle
        Assert.Equal(11, Data.Tutorial_State_Backup);                      // after the hero's first blow
        // Through the tutorial's hits the castle stays at 600, the same HP that stage 1 loses at.
        Assert.Equal(600, Game.Find<PlayerGateManager>().hp);              // the castle cannot fall in the tutorial
        game.Run("click btn_Next", "click btn_Next", "click btn_Next", "click Skill_Left");
        Assert.Equal(14, Data.Tutorial_State);
        game.Run("click btn_Next", "click btn_Next", "click btn_Next");
        Assert.Equal(18, Data.Tutorial_State);
        Assert.Contains("Dog/Message/Label: TUTORIAL_UNIT6", game.Show());
        foreach (string unit in new[] { "Dog", "Mummy", "Archer" })
            game.Run("click " + unit + "/btn_Gauge", "click btn_Next", "click btn_Next");
        Assert.NotEmpty(Live<PlayerArcher>());                              // summoned in its lesson (25 on)
        game.Run("click btn_Next", "click btn_Next", "click btn_Next");
        Assert.Equal(36, Data.Tutorial_State);
        Win(game);
        Assert.Null(Game.Find<TutorialManager>());                         // the page ended the tutorial at 36
        // The tutorial win leaves the world at stage 1.
        Assert.Equal(1, Game.Stage);
        Assert.True(Active("PvpPopup") && Active("RewardOpenPopup"));
        Assert.Contains("go_Win/Label_Reward: TUTORIAL_COMPLETE", game.Show());
        game.Run("click Btn_GetReward", "wait 1.5");
        // The tutorial reward gives unlimited hearts until a time still ahead.
        Assert.True(HeartData.GetUnlimitedHeart() > DateTime.UtcNow);
        game.Run("click Btn_PvpPopupExit", "click btn_Quit", "wait 4");
        Assert.Equal("WORLD", game.Scene);
        game.Run("click btn_GameListener1", "wait 1", "click Btn_BATTLE");
        Until(game, () => Interface != null && Interface.gameState == GAMESTATE.game, 12);
        // Stage 1, played from the world, spawns its wave with no tutorial steps.
        Until(game, () => Live<SkeletonData>().Length > 0, 10);             // stage 1's wave starts by itself
    }

    [Fact]
    public void TheStoryOfTheStagePlaysOnceAndTheNewMonsterIsIntroduced()
    {
        using var game = new Game();
        game.ToWorld(30);
        game.Run("click btn_GameListener1", "wait 1", "click Btn_BATTLE");
        Until(game, () => Game.Find<Cross_Story>() != null, 5);
        // The story number is one above the stage index, like the wave label: ToWorld(30) plays
        // story 31.
        Assert.Equal(31, PlayerPrefs.GetInt("StoryNum"));
        Assert.True(Active("go_Story31"));
        // The exit button does nothing until its handler is set, so the click waits for onClick.
        Until(game, () => Game.Find<Cross_Story>().Btn_StoryExit.onClick != null, 5);
        game.Run("click Btn_StoryExit");
        Assert.Null(Game.Find<Cross_Story>());
        Until(game, () => Interface.gameState == GAMESTATE.game, 6);
        Cross_NewMonster intro = Game.Find<Cross_NewMonster>();
        // Stage 31's new enemy is entry 8 of the intro's monster list.
        Assert.True(intro.go_Monster[8].activeSelf);                       // stage 31's new enemy
        Assert.Contains("NewMonster/Label_Info_Text: WAVE_31", game.Show());
        game.Run("wait 7.5");                                              // the intro hides once played
        Assert.Null(Game.Find<Cross_NewMonster>());
    }

    // ---- rules ----

    [Fact]
    public void AnArrowTakesTheHerosShotDamageAndAKillPaysAShareOfItsPoints()
    {
        using var game = Battle(1);
        SkeletonData enemy = null;
        Until(game, () => (enemy = Live<SkeletonData>().FirstOrDefault()) != null, 10);
        int hp = int.Parse(enemy.iHP);
        Until(game, () => int.Parse(enemy.iHP) < hp, 30);
        // A Lv.1 hero's shot of 12 plus 4 for gun01 makes 16 per arrow.
        Assert.Equal(hp - (12 + 4), int.Parse(enemy.iHP));                 // Lv.1 hero shot 12 + gun01 4
        int prize = int.Parse(Data.clearPrize.Descryption());
        Until(game, () => enemy.state == SkeletonData.ANIMSTATE.die, 30);
        // The kill adds Mathf.RoundToInt of 5% of 10 to the battle prize.
        Assert.Equal(prize + Mathf.RoundToInt(10 * 0.05f), int.Parse(Data.clearPrize.Descryption()));
        Until(game, () => !enemy.gameObject.activeSelf, 10);
    }

    [Fact]
    public void TheCastleFallingLosesTheStageAndTheLostStageCannotBePaused()
    {
        using var game = Battle(1);
        PlayerGateManager gate = Game.Find<PlayerGateManager>();
        // Only the castle's full 600 HP loses the stage: 599 leaves it standing, and 1 more ends
        // it.
        game.Run("send PlayerGateManager Hit 599");
        Assert.Equal(GAMESTATE.game, Interface.gameState);
        game.Run("send PlayerGateManager Hit 1");
        Assert.Equal(GAMESTATE.lose, Interface.gameState);
        Assert.Equal(1, PlayerPrefs.GetInt("ContinueFail"));
        Assert.Equal(1, PlayerPrefs.GetInt("nDieCount"));
        Assert.True(Hero.eff_Blood.isCastleDestroy);
        game.Run("click btn_Pause");
        // A lost stage ignores the pause button.
        Assert.False(Active("go_Pause"));
    }

    [Fact]
    public void ASkillRefillsOverItsCooldownAndAnEmptyGaugeWithoutItemsCastsNothing()
    {
        using var game = Battle(2);
        SkillManager skills = MonoSingleton<SkillManager>.inst;
        UIProgressBar gauge = skills.Skill_Left.GetComponent<UIProgressBar>();
        game.Run("click Skill_Left");
        Assert.True(gauge.value < 0.01f);
        game.Run("wait 10");
        // The shotgun's Lv.1 cooldown is 20 s, so after 10 s the gauge is about half full.
        Assert.InRange(gauge.value, 0.45f, 0.55f);                           // shotgun Lv.1: 20 s
        Assert.Single(StandIn.SceneObjects(), go => go.name == "go_ShotGun(Clone)");    // one blast, with no target yet
        Until(game, () => !skills.skills[0].gameObject.activeSelf || Hero.state != CharacterData.ANIMSTATE.shot, 5);
        // The skill object is switched off by hand so the next click meets an empty gauge and no
        // item.
        skills.skills[0].gameObject.SetActive(false);
        game.Run("click Skill_Left");
        Assert.False(skills.skills[0].gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("ItemType0"));
        game.Run("wait 10.5");
        // After 20.5 s in all the gauge is full again.
        Assert.Equal(1f, gauge.value);
        game.Run("click Skill_Left");
        Assert.True(skills.skills[0].gameObject.activeSelf);
    }

    [Fact]
    public void ASummonNeedsMoreThanItsCostAndRefillsInItsTimeAfterShopVisits()
    {
        using var game = Battle(2);
        RespawnButton dog = Game.Find<RespawnButton>();
        Assert.Equal("Dog", dog.name);
        game.Run("click GameInterface/Btn_Shop", "click Btn_ShopClose", "click GameInterface/Btn_Shop", "click Btn_ShopClose");
        // Two shop visits leave the dog's refill at 3 s less 0.1 s for its Lv.1, that is 2.9 s.
        Assert.Equal(3f - 0.1f, dog.fDelay, 3);                             // 3 s, less 0.1 s for the dog's Lv.1
        // More than 10 points covers the dog's cost of 10.
        Until(game, () => PointTimer.GetPoint() > 10f, 10);
        game.Run("click Dog/btn_Gauge");
        Assert.Single(Live<PlayerDog>());
        Assert.True(dog.pgb_Gauge.value < 0.01f);
        game.Run("wait 2.8");
        Assert.True(dog.pgb_Gauge.value < 1f);
        game.Run("wait 0.2");
        // 3.0 s is past the 2.9 s refill; Math.Min clamps the value to 1 in case it goes past
        // full.
        Assert.Equal(1f, Math.Min(dog.pgb_Gauge.value, 1f));
    }
}
