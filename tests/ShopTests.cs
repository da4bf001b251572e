// The SHOP scene, reached from the world map as a player does (Go_Shop's tween → onShopGo): unit,
// weapon and skill upgrades, equipping, tabs and the ways out; then the rules they rest on: prices and levels
// from the tables, max levels, and gold short of a price.
using System;
using System.Reflection;
using BraroRa.Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots a fresh run of the program through Game, reaches the world map at a stage, runs
/// an optional seed and sets gold before clicking into SHOP, then drives the UI with host commands.
/// The helpers read and write the program's PlayerPrefs and static data directly: level keys come
/// from GameDataManager's private string arrays by reflection, and stored values are decoded with
/// Descryption before they are compared. Assertions check gold, stored levels, equipped items and
/// the labels the host's show prints. One test starts a second Game for the same player against the
/// kept server to check what the server stored.
/// </summary>
public class ShopTests
{
    /// <summary>A player at the given stage with the given gold, in the shop; seed runs on the world map first.</summary>
    static Game Shop(int stage, int gold, Action seed = null)
    {
        var game = new Game().ToWorld(stage);
        // The seed runs before gold is set, so any gold a seed writes is replaced by the gold
        // argument.
        if (seed != null)
            seed();
        MoneyData.SetValue(gold.ToString());
        game.Run("click btn_Listener1", "wait 5");
        Assert.Equal("SHOP", game.Scene);
        return game;
    }

    /// <summary>A unit ("sUnitType") or skill ("sSkillType") key of GameDataManager, as written there.</summary>
    static string Key(string keys, int index)
    {
        // GetValue needs GameDataManager.inst, so this only works after boot; a name that is not a
        // private instance field leaves field null and the next line throws.
        var field = typeof(GameDataManager).GetField(keys, BindingFlags.Instance | BindingFlags.NonPublic);
        return ((string[])field.GetValue(GameDataManager.inst))[index];
    }

    static void SetLevel(string key, int level)
    {
        // Only the value is passed through Encryption here, while the stage and weapon entries
        // also encrypt their key.
        PlayerPrefs.SetString(key + "Lv", level.ToString().Encryption());
    }

    static int UnitLevel(int unit)
    {
        return int.Parse(CharacterStats.GetLevel(Key("sUnitType", unit)).Descryption());
    }

    static int SkillLevel(int skill)
    {
        return int.Parse(SkillDataStats.GetSkillLevel(Key("sSkillType", skill)).Descryption());
    }

    static string Weapon(string name)
    {
        // A weapon with no entry reads as "-1" (not owned); a freshly bought one reads "0".
        return PlayerPrefs.GetString(name.Encryption(), "-1".Encryption()).Descryption();
    }

    static int Gold
    {
        get { return int.Parse(MoneyData.GetValue()); }
    }

    static bool Shown(string path)
    {
        return HostRunner.Find(path) != null;
    }

    [Fact]
    public void UpgradingTheHeroSpendsGoldAndRaisesItsLevel()
    {
        using var game = Shop(5, 1000);
        game.Run("click PLAYER/go_Button2", "click CharUpgrade/Btn_UPGRADE");
        Assert.Equal(850, Gold);
        // Stored levels count from 0 and the screen from 1: stored 1 is shown as Lv.2, and the 150
        // spent is 1000 − 850.
        Assert.Equal(1, UnitLevel(0));
        string shown = game.Show();
        Assert.Contains("CharUpgrade/Label_CurLevel: Lv.2", shown);
        Assert.Contains("PLAYER/txt_Lv: Lv 2", shown);
    }

    [Fact]
    public void TheHeroLevelBoughtInTheShopIsItsLevelInBattle()
    {
        using var game = Shop(5, 1000);
        // Btn_Start and then ADPopup/Btn_BATTLE start a battle, as in the heart test below, so the
        // upgrade bought just before carries into the fight.
        game.Run("click PLAYER/go_Button2", "click CharUpgrade/Btn_UPGRADE", "click Btn_Start", "wait 1", "click ADPopup/Btn_BATTLE", "wait 10");
        Assert.Contains("_GameUIManager/Label_Player: Lv.2", game.Show());
        Assert.Equal("21", Game.Find<Cross_AngrySkillBtn>().mData.dataAttackDamage.Descryption());     // the rage skill's Lv.2 row
    }

    [Fact]
    public void TheTutorialUnitUpgradeIsFreeOnce()
    {
        // With bWeaponUpgrade at 3, the unit upgrade shows FREE with its exit hidden, keeps the
        // 1000 gold, sets freeunit to 1 and resets bWeaponUpgrade to 0.
        using var game = Shop(5, 1000, () => GameDataManager.inst.bWeaponUpgrade = 3);
        game.Run("click UNIT_2/go_Button2");
        Assert.Contains("CharUpgrade/Label_ValueGold: FREE", game.Show());
        Assert.False(Shown("CharUpgrade/Btn_EXIT"));
        game.Run("click CharUpgrade/Btn_UPGRADE");
        Assert.Equal(1000, Gold);
        Assert.Equal(1, UnitLevel(2));
        Assert.Equal(1, PlayerPrefs.GetInt("freeunit"));
        Assert.Equal(0, GameDataManager.inst.bWeaponUpgrade);
    }

    [Fact]
    public void BuyingAndUpgradingWeaponsSpendsGoldAndSavesTheirLevels()
    {
        using var game = Shop(20, 4000);
        // weapon_Gun1 is gun02: buying it takes 4000 to 1000 (price 3000), stores it at "0" and
        // equips it; upgrading gun01 then costs 500.
        game.Run("click weapon_Gun1/go_Target0", "click SHOP_MainPopupManager/Btn_BUY");
        Assert.Equal(1000, Gold);
        Assert.Equal("0", Weapon("gun02"));
        Assert.Equal("gun02", CharacterItem.GetGunData().Descryption());
        game.Run("click weapon_Gun0/go_Target1", "click SHOP_MainPopupManager/Btn_UPGRADE");
        Assert.Equal(500, Gold);
        Assert.Equal("1", Weapon("gun01"));
    }

    [Fact]
    public void EquippingTakesAnOwnedGunOrSwordOnly()
    {
        // With no gold and only sw02 seeded, clicking sw02 equips it, clicking the unowned gun02
        // leaves gun01 equipped, and clicking sw01 switches back.
        using var game = Shop(20, 0, () => PlayerPrefs.SetString("sw02".Encryption(), "0".Encryption()));
        game.Run("click weapon_Sword1");
        Assert.Equal("sw02", CharacterItem.GetSwordData().Descryption());
        game.Run("click weapon_Gun1");
        Assert.Equal("gun01", CharacterItem.GetGunData().Descryption());
        game.Run("click weapon_Sword0");
        Assert.Equal("sw01", CharacterItem.GetSwordData().Descryption());
    }

    [Fact]
    public void BuyingAndUpgradingSkillsSpendsGoldAndRaisesTheirLevels()
    {
        using var game = Shop(5, 2000);
        game.Run("click 2/btn_Shop");
        // At stage 5, clicking the third skill does not bring up its SKILL_3 title.
        Assert.DoesNotContain("Label_titleS: SKILL_3", game.Show());
        // Buying skill 1 costs 1000 (2000 → 1000), stores level 0 and puts it in the right slot;
        // upgrading skill 0 then costs 650 (1000 → 350).
        game.Run("click 1/btn_Shop", "click SHOP_MainPopupManager/Btn_BUYS");
        Assert.Equal(1000, Gold);
        Assert.Equal(0, SkillLevel(1));
        Assert.Equal("1", CharacterItem.GetSkillRight().Descryption());
        game.Run("click 0/btn_Shop", "click SHOP_MainPopupManager/Btn_UPGRADES");
        Assert.Equal(350, Gold);
        Assert.Equal(1, SkillLevel(0));
    }

    [Fact]
    public void TheTwoSkillSlotsReachTheServerWhenTheShopCloses()
    {
        string player;
        // Skill 1 is owned at level 0 with no gold, so the clicks only move slots: after "0" is
        // clicked the skill sits on the left and the right slot is "-1".
        using (var game = Shop(5, 0, () => SetLevel(Key("sSkillType", 1), 0)))
        {
            game.Run("click 1");
            Assert.Equal("1", CharacterItem.GetSkillRight().Descryption());
            game.Run("click 0");
            Assert.Equal("1", CharacterItem.GetSkillLeft().Descryption());
            Assert.Equal("-1", CharacterItem.GetSkillRight().Descryption());
            game.Run("click TopUIManager/btn_Back", "wait 5");
            Assert.Equal("WORLD", game.Scene);
            player = game.PlayerId;
        }
        using var other = new Game(player, keepServer: true);
        other.ToTitle();
        Assert.Equal("1", CharacterItem.GetSkillLeft().Descryption());
        Assert.Equal("-1", CharacterItem.GetSkillRight().Descryption());
    }

    [Fact]
    public void TheTabChosenStaysAfterLeavingTheShop()
    {
        using var game = Shop(5, 0);
        game.Run("click toggleWeapon");
        Assert.Equal(1, GameDataManager.inst.SHOP_TYPE);
        // A second click on toggleSkill leaves SHOP_TYPE at 2 rather than switching it off, and
        // the chosen tab is still selected after going to the world map and back.
        game.Run("click toggleSkill", "click toggleSkill");
        Assert.Equal(2, GameDataManager.inst.SHOP_TYPE);
        Assert.False(Game.Find<SHOP_MainPopupManager>().toggleWeapon.value);
        game.Run("click TopUIManager/btn_Back", "wait 5");
        Assert.Equal("WORLD", game.Scene);
        game.Run("click btn_Listener1", "wait 5");
        Assert.Equal("SHOP", game.Scene);
        Assert.True(Game.Find<SHOP_MainPopupManager>().toggleSkill.value);
        Assert.False(Game.Find<SHOP_MainPopupManager>().toggleUnit.value);
    }

    [Fact]
    public void TheShopOpensTheGoldShopPvpAndDragonRankAndPlaysForAHeart()
    {
        using var game = Shop(5, 0);
        game.Run("click TopUIManager/btn_CoinShop");
        Assert.NotNull(Game.Find<Cross_AllShopManager>());
        game.Run("click btn_Dragon", "send Nickname Insert tester", "click goNick/InitButton", "wait 1");   // no nick yet
        Assert.NotNull(Game.Find<Dragon_Rank_Popup>());
        game.Run("click btn_Pvp", "wait 1");
        Assert.NotNull(Game.Find<Pvp_Popup>());
        // The battle started from the shop moves to the _game scene and costs one heart.
        int hearts = HeartData.HeartNum();
        game.Run("click Btn_Start", "wait 1", "click ADPopup/Btn_BATTLE", "wait 5");
        Assert.Equal("_game", game.Scene);
        Assert.Equal(hearts - 1, HeartData.HeartNum());
    }

    [Fact]
    public void TheShopsPvpAndDragonRanksPayAPastRoundsFirstPlaceOnce()
    {
        using var game = new Game();
        // The scores are seeded in a round ten rank-mode day codes before today, so that round is
        // over and its first place can be paid.
        int round = BraroRa.Time.GetRankModeDayCode(DateTime.UtcNow) - 10;
        GameServer.GameServerStub.SeedScore("pvp", game.PlayerId, round, 7);
        GameServer.GameServerStub.SeedScore("dragon", game.PlayerId, round, 100);
        game.ToWorld(5);
        // Gold is zeroed after ToWorld, so the only gold afterwards is what the rank rewards pay.
        PlayerPrefs.SetInt("Pvp_Player", 1);
        PlayerPrefs.SetString("UserNick", "tester");
        MoneyData.SetValue("0");
        game.Run("click btn_Listener1", "wait 5");
        game.Run("click btn_Pvp", "wait 1", "click goPVP/RankButton", "wait 1");
        Assert.Contains("goRank/myNick: tester", game.Show());
        game.Run("click goRank/RewardBtn", "wait 1");
        Assert.Contains("goReward/RightRank: PVP_RANK : 1", game.Show());
        game.Run("click goReward/RewardBtn3", "wait 5");
        // The PVP first-place reward pays 5 × 500 = 2500.
        Assert.Equal(5 * 500, Gold);
        game.Run("click goReward/RewardOKClose", "click goReward/CloseButton", "click btn_Dragon", "wait 1", "click goDragonRank/RewardBtn", "wait 1");    // the PVP reward leaves the Dragon mark
        // The Dragon reward is claimed once, and RewardBtn3 is clicked again after closing, but
        // gold only rises to 2 × 2500 = 5000, so the second click pays nothing.
        game.Run("click goDragonReward/RewardBtn3", "wait 5", "click goDragonReward/RewardOKClose", "click goDragonReward/RewardBtn3", "wait 5");
        Assert.Equal(2 * 5 * 500, Gold);
    }

    [Fact]
    public void PricesAndLevelsComeFromTheTableRowOfTheNextLevel()
    {
        using var game = Shop(5, 5000, () =>
        {
            SetLevel(Key("sUnitType", 0), 4);
            SetLevel(Key("sSkillType", 1), 1);
            PlayerPrefs.SetString("gun01".Encryption(), "2".Encryption());
        });
        // Stored unit level 4 shows a price of 220, and one upgrade takes 5000 to 4780 and stores
        // level 5.
        Assert.Contains("PLAYER/txt_Price: 220", game.Show());
        game.Run("click PLAYER/go_Button2", "click CharUpgrade/Btn_UPGRADE");
        Assert.Equal(4780, Gold);
        Assert.Equal(5, UnitLevel(0));
        game.Run("click weapon_Gun0/go_Target1");
        string weapon = game.Show();
        // gun01 stored at 2 shows its next shot as 8 for 1120 gold, and skill 1 stored at 1 shows
        // next level 3 with 7 hits for 1690.
        Assert.Contains("SHOP_MainPopupManager/Label_NextShot: 8", weapon);
        Assert.Contains("SHOP_MainPopupManager/Label_ValueGold: 1120", weapon);
        game.Run("click 1/btn_Shop");
        string skill = game.Show();
        Assert.Contains("Label_NextLevelS: 3", skill);
        Assert.Contains("Label_NextHitCountS: 7", skill);
        Assert.Contains("Label_ValueGoldS: 1690", skill);
    }

    [Fact]
    public void MaxLevelsLeaveNoUpgrade()
    {
        using var game = Shop(5, 50000, () =>
        {
            // The seeds sit one step below the unit and weapon maximums: unit 1 goes from 28 to 29
            // and gun01 from 3 to 4, while skill 0 at 9 already shows MAX.
            SetLevel(Key("sUnitType", 1), 28);
            SetLevel(Key("sSkillType", 0), 9);
            PlayerPrefs.SetString("gun01".Encryption(), "3".Encryption());
        });
        game.Run("click 0/btn_Shop");
        Assert.Contains("Label_NextLevelS: MAX", game.Show());
        Assert.True(Shown("SHOP_MainPopupManager/Btn_MAXS") && !Shown("SHOP_MainPopupManager/Btn_UPGRADES"));
        game.Run("click UNIT_1/go_Button2", "click CharUpgrade/Btn_UPGRADE");
        Assert.Equal(29, UnitLevel(1));
        Assert.True(Shown("CharUpgrade/Btn_MAX") && !Shown("CharUpgrade/Btn_UPGRADE"));
        Assert.Contains("CharUpgrade/Label_NextAtk: MAX", game.Show());
        // At max the unit row shows go_Button3 instead of go_Button2, and the weapon loses its
        // price label and its go_Target1 upgrade button.
        Assert.True(Shown("UNIT_1/go_Button3") && !Shown("UNIT_1/go_Button2"));
        game.Run("click weapon_Gun0/go_Target1", "click SHOP_MainPopupManager/Btn_UPGRADE");
        Assert.Equal("4", Weapon("gun01"));
        Assert.True(Shown("SHOP_MainPopupManager/Btn_MAX") && !Shown("SHOP_MainPopupManager/Btn_UPGRADE"));
        Assert.DoesNotContain("SHOP_MainPopupManager/Label_ValueGold:", game.Show());
        Assert.False(Shown("weapon_Gun0/go_Target1"));
    }

    [Fact]
    public void GoldShortOfThePriceOpensTheGoldShopAndChangesNothing()
    {
        // 100 gold is below every price tried, so each attempt opens the gold shop, closed with
        // ALL_SHOP_Popup/Btn_EXIT, and afterwards gold, unit level, sw01 and skill 1 are all
        // unchanged.
        using var game = Shop(5, 100);
        game.Run("click PLAYER/go_Button2", "click CharUpgrade/Btn_UPGRADE");
        Assert.NotNull(Game.Find<Cross_AllShopManager>());
        game.Run("click ALL_SHOP_Popup/Btn_EXIT", "click weapon_Sword0/go_Target1", "click SHOP_MainPopupManager/Btn_UPGRADE");
        Assert.NotNull(Game.Find<Cross_AllShopManager>());
        game.Run("click ALL_SHOP_Popup/Btn_EXIT", "click 1/btn_Shop", "click SHOP_MainPopupManager/Btn_BUYS");
        Assert.NotNull(Game.Find<Cross_AllShopManager>());
        Assert.Equal(100, Gold);
        Assert.Equal(0, UnitLevel(0));
        Assert.Equal("0", Weapon("sw01"));
        Assert.Equal(-1, SkillLevel(1));
    }
}
