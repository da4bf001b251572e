// The store and the popups every scene shares: purchases ask the billing stand-in, which
// answers unpaid unless a test's own call makes it report them paid; ads; local push; achievements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using GameServer;
using GoogleMobileAds.Api;
using GooglePlayGames;
using Prime31;
using UnityEngine;
using Xunit;

public class StoreTests
{
    static Game World(int stage = 3)
    {
        var game = new Game();
        // StandIn.Reset drops the last run's objects without OnDisable, so their billing listeners are still
        // subscribed to the plug-in's static events: unsubscribe them as their OnDisable would have.
        foreach (var f in typeof(GoogleIABManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                f.SetValue(null, null);
        game.ToWorld(stage);
        // Requests made while reaching the world map are cleared, so Bought sees only the test's
        // own purchases.
        GoogleIAB.Requests.Clear();
        return game;
    }

    /// <summary>The products asked for, by their last name part (heart2, gold7, ...).</summary>
    static string[] Bought
    {
        // Only purchaseProduct requests count, and each keeps the text after its last dot:
        // "purchaseProduct:a.b.heart2" gives "heart2".
        get { return GoogleIAB.Requests.Where(r => r.StartsWith("purchaseProduct:")).Select(r => r.Substring(r.LastIndexOf('.') + 1)).ToArray(); }
    }

    static void Paid(Game game, params string[] lines)
    {
        // The flag is static; finally turns it off even if a step throws, so a failed test cannot
        // leave later purchases paid.
        GoogleIAB.PurchasesSucceed = true;
        try
        {
            game.Run(lines);
        }
        finally
        {
            GoogleIAB.PurchasesSucceed = false;
        }
    }

    static int Money
    {
        get { return int.Parse(MoneyData.GetValue()); }
    }

    static int[] Items
    {
        // Counts for the nine item types ItemType0 to ItemType8, with a missing key read as 0.
        get { return Enumerable.Range(0, 9).Select(i => PlayerPrefs.GetInt("ItemType" + i, 0)).ToArray(); }
    }

    /// <summary>From the world map to the SHOP scene, with the SHOP's offer rotation at the given step.</summary>
    static void ToShop(Game game, int offer)
    {
        // The private static nShowPopup is set by reflection to pick the SHOP's offer: 0 shows the
        // gold package and 1 the full reset popup, as the tests below check.
        typeof(TopUIManager).GetField("nShowPopup", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, offer);
        game.Run("click btn_Listener1", "wait 5");
        Assert.Equal("SHOP", game.Scene);
    }

    static void SeedUpgrades()
    {
        // The shotgun at level 10 (levels 2-10 cost 20820) and the dog at level 3 (levels 2-3 cost 210).
        PlayerPrefs.SetString(";/6Qsk6Lv", "9".Encryption());
        PlayerPrefs.SetString(",?.Lv", "2".Encryption());
    }

    [Fact]
    public void HeartPacksAskBillingForTheButtonsCountAndGrantNothingUnpaid()
    {
        using var game = World();
        // The four buttons, 5, 15, 30 and 50 hearts, ask heart1 to heart4 in click order; unpaid,
        // the hearts stay at 5 and the shop stays open.
        game.Run("click Cross_LifeIcon/Btn_BuyLife", "click LifePopup/Btn_BuyLif5", "click LifePopup/Btn_BuyLif15",
            "click LifePopup/Btn_BuyLif30", "click LifePopup/Btn_BuyLif50", "wait 0.1");
        Assert.Equal(new[] { "heart1", "heart2", "heart3", "heart4" }, Bought);
        Assert.Equal(5, HeartData.HeartNum());
        Assert.True(Game.Find<Cross_LifeShop>() != null);
    }

    [Fact]
    public void AnAdGivesAFreeHeartWhenNoneAreLeft()
    {
        using var game = World();
        // With no hearts left, the ad button grants one heart, sets FreeHeart and closes the shop.
        HeartData.SetHeart(0);
        game.Run("click Cross_LifeIcon/Btn_BuyLife", "click LifePopup/Btn_HeartAD", "wait 0.1");
        Assert.Equal(1, HeartData.HeartNum());
        Assert.Equal(1, PlayerPrefs.GetInt("FreeHeart"));
        Assert.True(Game.Find<Cross_LifeShop>() == null);
    }

    [Fact]
    public void TheBagIconsPopupAsksForTheBagAndKeepsTheLimitUnpaid()
    {
        using var game = World();
        game.Run("click Cross_BagIcon/BuyBag", "click BagPopup/Btn_Buy", "wait 0.1");
        // The bag popup asks heart5, which the grant table below pays as 7 hearts and 7 more to
        // the limit; unpaid, the limit stays at 5 in memory and in prefs.
        Assert.Equal(new[] { "heart5" }, Bought);
        Assert.Equal(5, ProjectParameters.main.lifes_limit);
        Assert.Equal(5, PlayerPrefs.GetInt("lifeMax", 5));
    }

    [Fact]
    public void GoldPacksAskBillingForEachGoldButtonUnpaid()
    {
        using var game = World();
        game.Run("click btn_Listener2", "wait 1.5");
        game.Run(Enumerable.Range(0, 5).Select(i => "click ALL_SHOP_Popup/Btn_Gold" + i)
            .Concat(Enumerable.Range(0, 3).Select(i => "click ALL_SHOP_Popup/Btn_Gold_Event" + i)).Append("wait 0.1").ToArray());
        // There is no gold6: the three event buttons ask gold7 to gold9.
        Assert.Equal(new[] { "gold1", "gold2", "gold3", "gold4", "gold5", "gold7", "gold8", "gold9" }, Bought);
        // Gold on this world map starts at 0, so any grant would show here.
        Assert.Equal(0, Money);
    }

    [Fact]
    public void SkillPacksAskBillingForEachSkillButtonUnpaid()
    {
        using var game = World();
        game.Run("click btn_Listener2", "wait 1.5");
        game.Run(Enumerable.Range(0, 10).Select(i => "click ALL_SHOP_Popup/Btn_Skills" + i).Append("wait 0.1").ToArray());
        Assert.Equal(Enumerable.Range(1, 10).Select(i => "skill" + i), Bought);
        Assert.All(Items, n => Assert.Equal(0, n));
    }

    [Fact]
    public void TheShopsLowGoldOfferAsksForItsPackageAndHidesForADay()
    {
        using var game = World(12);
        // Stage 12 with offer 0 shows the gold package.
        ToShop(game, 0);
        Assert.Equal(Cross_PackagePopup.ePackagePopup.GOLDPACKAGE, Game.Find<Cross_PackagePopup>().ePackageType);
        game.Run("click GoldPackagePopup/Btn_Buy", "wait 0.1", "click GoldPackagePopup/Btn_DontToday");
        Assert.Equal(new[] { "package1" }, Bought);
        Assert.Equal(0, Money);
        Assert.True(Game.Find<Cross_PackagePopup>() == null);
        // Asking for the package again after Btn_DontToday still shows nothing, which is the
        // hiding for a day.
        Game.Find<GameDataManager>().GoldPackageOn();
        Assert.True(Game.Find<Cross_PackagePopup>() == null);
    }

    [Fact]
    public void ThePaidResetsShowTheRefundAndAskBillingUnpaid()
    {
        using var game = World(40);
        SeedUpgrades();
        ToShop(game, 1);
        // The refund total adds the two seeded upgrades: 20820 + 210 = 21030.
        Assert.Contains("ALL_INIT_Popup/Label_TotalMoney: 21,030", game.Show());
        game.Run("click ALL_INIT_Popup/Btn_InitButton", "wait 0.1", "click ALL_INIT_Popup/Btn_Exit");
        game.Run("click btnSkills_Init", "click InitPopup/Btn_InitButton", "wait 0.1");
        // The full reset asks reset4 and the skill reset asks reset1; unpaid, the seeded level
        // stays at 9.
        Assert.Equal(new[] { "reset4", "reset1" }, Bought);
        Assert.Equal(0, Money);
        Assert.Equal("9", PlayerPrefs.GetString(";/6Qsk6Lv", "").Descryption());
    }

    [Fact]
    public void APaidPurchaseIsGrantedConsumedAndItsReceiptLogged()
    {
        using var game = World();
        Paid(game, "click Cross_LifeIcon/Btn_BuyLife", "click LifePopup/Btn_BuyLif15", "wait 0.1");
        // Btn_BuyLif15 asks heart2, which grants 25 hearts: 5 + 25 = 30.
        Assert.Equal(30, HeartData.HeartNum());
        Assert.True(Game.Find<Cross_LifeShop>() == null);
        Assert.Contains("consumeProduct:com.zenlalix.crossroad.heart2", GoogleIAB.Requests);
        var receipt = Assert.Single(GameServerStub.Receipts);
        Assert.Equal("com.zenlalix.crossroad.heart2", receipt["productId"]);
        Assert.Equal("test-signature", receipt["signature"]);
        // The logged receipt must hold the same orderId as the product, signature and receipt JSON
        // sent with it.
        Assert.Contains("\"orderId\":\"" + receipt["orderId"] + "\"", (string)receipt["receipt"]);
    }

    [Fact]
    public void ThePreBattleAdAddsSummonPointsAndClosingItRefundsTheHeart()
    {
        using var game = World();
        // Opening the pre-battle ad popup spends a heart; closing it with EXIT gives it back and
        // stays on WORLD.
        game.Run("click btn_GameListener1", "wait 0.5", "click ADPopup/Btn_EXIT", "wait 1");
        Assert.Equal(5, HeartData.HeartNum());
        Assert.Equal("WORLD", game.Scene);
        game.Run("click btn_GameListener1", "wait 0.5");
        Assert.Equal(4, HeartData.HeartNum());
        game.Run("click ADPopup/Btn_ADSHOW", "wait 0.5", "click ADPopup/Btn_BATTLE", "wait 4");   // Battle waits for the points
        // Watching the ad sets 50 summon points before the battle scene opens.
        Assert.Equal(50f, Game.Find<GameDataManager>().nSetPoint);
        Assert.Equal("_game", game.Scene);
    }

    [Fact]
    public void InterstitialsFollowTheAdmobFlagAndNoad()
    {
        using var game = World();
        // With admob3 set, each resume shows an interstitial.
        PlayerPrefs.SetInt("admob3", 1);
        int shown = InterstitialAd.Shown;
        game.Run("resume");
        Assert.Equal(shown + 1, InterstitialAd.Shown);
        game.Run("wait 0.1", "click Cross_LifeIcon/Btn_BuyLife", "click LifePopup/Btn_BuyLif5", "wait 0.1");
        // The resume after a purchase request shows none.
        game.Run("resume");
        Assert.Equal(shown + 1, InterstitialAd.Shown);
        PlayerPrefs.SetInt("noad", 1);
        game.Run("resume");
        // noad blocks the interstitial, and clearing it brings the next one back.
        Assert.Equal(shown + 1, InterstitialAd.Shown);
        PlayerPrefs.SetInt("noad", 0);
        game.Run("resume");
        Assert.Equal(shown + 2, InterstitialAd.Shown);
    }

    [Fact]
    public void PausingSchedulesTheLocalPushesAndResumingCancelsThem()
    {
        using var game = World();
        // Clears notifications left by earlier tests so the count below is this pause's alone.
        NotificationManager.CancelAll();
        HeartData.SetHeart(3);
        game.Run("wait 1.1");
        game.Run("pause");
        // One pause schedules four pushes: the daily one, two rank pushes and the full-hearts one.
        Assert.Equal(4, NotificationManager.Sent.Count);
        var daily = NotificationManager.Sent.Single(n => n.Message == "PUSH_DAILY");
        // The daily push is due at the next UTC midnight, within five seconds.
        Assert.Equal(DateTime.UtcNow.Date.AddDays(1), DateTime.UtcNow + daily.Delay, TimeSpan.FromSeconds(5));
        Assert.Equal(2, NotificationManager.Sent.Count(n => n.Message == "PUSH_RANK"));
        // Two hearts short with a 20-minute cool time: the next one within 20 minutes, the last 20 after it.
        var full = NotificationManager.Sent.Single(n => n.Message == "PUSH_HEARTFULL");
        Assert.InRange(full.Delay.TotalMinutes, 39, 40);
        game.Run("resume");
        // Resuming cancels every scheduled push.
        Assert.Empty(NotificationManager.Sent);
    }

    [Fact]
    public void APendingAchievementIsResentOnTheWorldMap()
    {
        using var game = new Game();
        game.ToTitle();
        Game.SetStage(3);
        PlayerPrefs.SetInt("GDPR", 1);
        // A pending achievement flag is resent on reaching the world map with 100 progress and
        // then cleared to 0.
        PlayerPrefs.SetInt("achievement3", 1);
        game.Run("click StartButton", "wait 4");
        Assert.Equal("WORLD", game.Scene);
        Assert.Contains(new KeyValuePair<string, double>("YOUR_ACHIEVEMENT_ID_3", 100), ((PlayGamesPlatform)Social.Active).local.ReportedProgress);
        Assert.Equal(0, PlayerPrefs.GetInt("achievement3"));
    }

    // The purchase grant table of GoogleIABEventListener, product by product through the shop's buttons.
    [Fact]
    public void EachPaidProductGrantsItsTableEntry()
    {
        using var game = World();
        // Each entry gives the button, the gold, hearts and life limit it adds, the per-type item
        // counts (null for none) and the SKU it must ask.
        var products = new (string Click, int Gold, int Hearts, int Limit, int[] Items, string Sku)[]
        {
            ("ALL_SHOP_Popup/Btn_Gold0", 25000, 0, 0, null, "gold1"),
            ("ALL_SHOP_Popup/Btn_Gold1", 75000, 0, 0, null, "gold2"),
            ("ALL_SHOP_Popup/Btn_Gold2", 150000, 0, 0, null, "gold3"),
            ("ALL_SHOP_Popup/Btn_Gold3", 300000, 0, 0, null, "gold4"),
            ("ALL_SHOP_Popup/Btn_Gold4", 750000, 0, 0, null, "gold5"),
            ("ALL_SHOP_Popup/Btn_Gold_Event0", 70000, 5, 0, null, "gold7"),
            ("ALL_SHOP_Popup/Btn_Gold_Event1", 150000, 50, 0, null, "gold8"),
            ("ALL_SHOP_Popup/Btn_Gold_Event2", 450000, 100, 0, null, "gold9"),
            ("ALL_SHOP_Popup/Btn_Heart0", 0, 10, 0, null, "heart1"),
            ("ALL_SHOP_Popup/Btn_Heart1", 0, 25, 0, null, "heart2"),
            ("ALL_SHOP_Popup/Btn_Heart2", 0, 100, 0, null, "heart3"),
            ("LifePopup/Btn_BuyLif50", 0, 200, 0, null, "heart4"),
            ("ALL_SHOP_Popup/Btn_Heart_Bag0", 0, 7, 7, null, "heart5"),
            ("ALL_SHOP_Popup/Btn_Heart_Bag1", 0, 10, 10, null, "heart6"),
            ("ALL_SHOP_Popup/Btn_Heart_Bag2", 0, 25, 25, null, "heart7"),
            ("ALL_SHOP_Popup/Btn_Package0", 70000, 5, 0, null, "package1"),
            ("ALL_SHOP_Popup/Btn_Package1", 100000, 20, 0, null, "package2"),
            ("ALL_SHOP_Popup/Btn_Package2", 300000, 10, 10, null, "package3"),
            ("ALL_SHOP_Popup/Btn_Package3", 1000000, 40, 40, null, "package4"),
            ("ALL_SHOP_Popup/Btn_Skills0", 0, 0, 0, new[] { 5, 0, 0, 0, 0, 0, 0, 0, 0 }, "skill1"),
            ("ALL_SHOP_Popup/Btn_Skills8", 0, 0, 0, new[] { 0, 0, 0, 0, 0, 0, 0, 0, 5 }, "skill9"),
            ("ALL_SHOP_Popup/Btn_Skills9", 0, 0, 0, new[] { 5, 5, 5, 5, 5, 5, 5, 5, 5 }, "skill10"),
            ("DirectPackagePopupA/Btn_Buy", 0, 0, 0, new[] { 5, 5, 5, 0, 0, 0, 0, 0, 0 }, "skill11"),
            ("DirectPackagePopupB/Btn_Buy", 0, 0, 0, new[] { 0, 0, 0, 5, 5, 5, 0, 0, 0 }, "skill12"),
            ("DirectPackagePopupC/Btn_Buy", 0, 0, 0, new[] { 0, 0, 0, 0, 0, 0, 5, 5, 5 }, "skill13"),
        };
        GameDataManager data = Game.Find<GameDataManager>();
        foreach (var p in products)
        {
            // Values are taken before every purchase and compared as deltas, so the grants of
            // earlier products in the loop do not matter.
            int gold = Money, hearts = HeartData.HeartNum(), limit = ProjectParameters.main.lifes_limit;
            int[] items = Items;
            if (p.Click.StartsWith("ALL_SHOP"))
                game.Run("click btn_Listener2", "wait 1.5");
            else if (p.Click.StartsWith("LifePopup"))
                game.Run("click Cross_LifeIcon/Btn_BuyLife");
            else
                data.GetType().GetMethod(p.Click.Substring(0, p.Click.IndexOf('/')).Replace("Popup", "") + "On").Invoke(data, null);
            Paid(game, "click " + p.Click, "wait 0.1");
            Assert.Equal(p.Sku, Bought.Last());
            Assert.Equal(gold + p.Gold, Money);
            Assert.Equal(hearts + p.Hearts, HeartData.HeartNum());
            Assert.Equal(limit + p.Limit, ProjectParameters.main.lifes_limit);
            // Item counts are added slot by slot; a null entry adds nine zeros.
            Assert.Equal(items.Zip(p.Items ?? new int[9], (a, b) => a + b), Items);
        }
        // One or more of these purchases also turn ads off.
        Assert.Equal(1, PlayerPrefs.GetInt("noad"));
        // One receipt is logged per paid product, in click order.
        Assert.Equal(products.Select(p => "com.zenlalix.crossroad." + p.Sku), GameServerStub.Receipts.Select(r => (string)r["productId"]));
    }

    [Fact]
    public void TheFullPaidResetRefundsTheUpgradesPlus300000AndResetsThem()
    {
        using var game = World(40);
        SeedUpgrades();
        ToShop(game, 1);
        Paid(game, "click ALL_INIT_Popup/Btn_InitButton", "wait 0.1");
        // The full reset refunds both seeded upgrades, 21030, plus 300000, then sets both levels
        // to 0 and closes its popup.
        Assert.Equal(21030 + 300000, Money);
        Assert.Equal("0", PlayerPrefs.GetString(";/6Qsk6Lv", "").Descryption());
        Assert.Equal("0", PlayerPrefs.GetString(",?.Lv", "").Descryption());
        Assert.True(Game.Find<Cross_AllInitManager>() == null);
    }

    [Fact]
    public void TheShopsPaidResetsRefundTheirUpgradesPlus50000AndResetThem()
    {
        using var game = World();
        SeedUpgrades();
        PlayerPrefs.SetString("gun01".Encryption(), "1".Encryption());    // level 2 costs 500
        ToShop(game, 0);
        Paid(game, "click btnSkills_Init", "click InitPopup/Btn_InitButton", "wait 0.1");
        // Each shop reset refunds only its own category plus 50000, and gold accumulates from 0:
        // 20820 for skills, 210 for units and 500 for weapons.
        Assert.Equal(20820 + 50000, Money);
        Assert.Equal("0", PlayerPrefs.GetString(";/6Qsk6Lv", "").Descryption());
        Paid(game, "click btnUnits_Init", "click InitPopup/Btn_InitButton", "wait 0.1");
        Assert.Equal(20820 + 50000 + 210 + 50000, Money);
        Assert.Equal("0", PlayerPrefs.GetString(",?.Lv", "").Descryption());
        Paid(game, "click btnWeapons_Init", "click InitPopup/Btn_InitButton", "wait 0.1");
        Assert.Equal(20820 + 50000 + 210 + 50000 + 500 + 50000, Money);
        Assert.Equal("0", PlayerPrefs.GetString("gun01".Encryption(), "").Descryption());
        // reset1 to reset3 follow the order of the skill, unit and weapon resets.
        Assert.Equal(new[] { "reset1", "reset2", "reset3" }, Bought);
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingWhenTheLobbyConsumesEveryProduct()
    {
        using var game = World();
        game.Run("click btn_Listener2", "wait 1.5", "click ALL_SHOP_Popup/Btn_Package1", "click ALL_SHOP_Popup/Btn_Gold_Event2", "wait 0.1");
        // Going to SHOP and back to WORLD makes the lobby consume pending products, including the
        // unpaid package2.
        game.Run("click btn_Listener1", "wait 5", "click TopUIManager/btn_Back", "wait 5");
        Assert.Equal("WORLD", game.Scene);
        Assert.Contains("consumeProduct:com.zenlalix.crossroad.package2", GoogleIAB.Requests);
        Assert.Equal(0, Money);
        Assert.Equal(5, HeartData.HeartNum());
        Assert.Equal(0, PlayerPrefs.GetInt("noad"));
        // Consuming unpaid products grants no gold, hearts or noad and logs no receipt.
        Assert.Empty(GameServerStub.Receipts);
    }
}
