using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The candy ring's locked sugar boxes and rings, the mini store they open and the main
/// store behind it. Billing answers unpaid and no ad is shown; only the tests report a watched ad,
/// a purchase or a restore.
/// </summary>
public class StoreTests : Play
{
    const string ToBelt = "wait 5.5\ntap CandyRing/Step1/UI/PlayBtn\nwait 3.5";
    const string Belt = "CandyRing/Step2/UI/SugarBelt/ItemBox/Items/";
    const string Mini = "Canvas/ShopCanvas/MiniStore(Clone)";
    const string Main = "Canvas/ShopCanvas/MainStore(Clone)";

    static void Do(string commands)
    {
        foreach (string line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)) Player.Command(line);
    }

    /// <summary>The app started again with the prefs it saved (Player.Boot would clear them).</summary>
    static void Restart(string scene)
    {
        Host.Reset();
        Start(scene);
    }

    static string[] Locked() => GameObject.Find(Belt.TrimEnd('/')).transform.Cast<Transform>()
        .Where(t => t.Find("[LOCK]") != null).Select(t => t.name).ToArray();

    static int Stores => GameObject.Find("Canvas/ShopCanvas").transform.childCount;
    static int Purchases => Host.Lines.Count(l => l.StartsWith("[billing] purchase"));
    static string Sugar => UnityEngine.Object.FindObjectOfType<CandyRing.CandyRing>().sugarName;

    [Fact]
    public void ALockedSugarBoxOpensTheMiniStoreAndAWatchedAdUnlocksItForADay()
    {
        Start("CandyRing");
        Do(ToBelt);
        Assert.Equal(new[] { "2", "4" }, Locked());
        Player.Tap(Belt + "2");
        Host.Frame();
        var store = Find<MiniStoreUI>(Mini);
        Assert.True(StoreUI.showing);
        Assert.Contains("in", store.GetComponent<Animator>().triggers);
        Assert.Null(GameObject.Find(Mini + "/BtnBuyDeco"));
        Assert.Equal("1", Sugar);

        // No ad is ready, so the store stays; the ad network's report of a watched ad unlocks the box.
        Player.Tap(Mini + "/BtnGetitFree");
        Assert.True(Printed("[ads] rewarded: no ad shown"));
        Assert.True(store != null);
        PluginManager.Instance.ReportRewardWatched("reward");
        Host.Frame();
        Assert.True(store == null);
        Assert.Equal(new[] { "4" }, Locked());
        Player.Tap(Belt + "2");
        Assert.Equal("2", Sugar);
        NoErrors();

        // Started again within the day, the box is still free; a day after the ad it is locked again.
        Restart("CandyRing");
        Do(ToBelt);
        Assert.Equal(new[] { "4" }, Locked());
        PlayerPrefs.SetString("eCandyRingSugarBox_2", DateTime.Now.AddHours(-24.1).Ticks.ToString());
        Restart("CandyRing");
        Do(ToBelt);
        Assert.Equal(new[] { "2", "4" }, Locked());
        NoErrors();
    }

    [Fact]
    public void TheStoresAnswerUnpaidUntilAReportedPurchaseUnlocksEveryPackForGood()
    {
        Start("CandyRing");
        Do(ToBelt);
        Player.Tap(Belt + "2");
        Player.Tap(Mini + "/BtnBuyFull");
        Player.Tap(Mini + "/BtnBuyTools");
        Assert.Equal(2, Purchases);
        Assert.NotNull(GameObject.Find(Mini));
        Assert.Equal(new[] { "2", "4" }, Locked());

        // The main-shop button swaps the mini store for the main store after half a second.
        var mini = GameObject.Find(Mini);
        Player.Tap(Mini + "/BtnMainShop");
        Assert.Contains("out", mini.GetComponent<Animator>().triggers);
        Do("wait 0.6");
        Assert.True(mini == null);
        Assert.NotNull(Find<MainStoreUI>(Main));
        Assert.True(StoreUI.showing);
        Player.Tap(Main + "/BtnBuyDeco");
        Player.Tap(Main + "/BtnNoADs");
        Assert.Equal(4, Purchases);

        // Off Android every pack's id is empty: a reported purchase of it buys them all.
        PluginManager.Instance.ReportPurchase("");
        Host.Frame();
        Assert.Equal(0, Stores);
        Assert.False(StoreUI.showing);
        Assert.Empty(Locked());
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
        Player.Tap(Belt + "4");
        Assert.Equal("4", Sugar);
        NoErrors();

        Restart("Home");
        Player.Tap("Canvas/BtnStore");
        foreach (string button in new[] { "BtnBuyFull", "BtnBuyTools", "BtnBuyDeco", "BtnNoADs" }) Player.Tap(Main + "/" + button);
        Assert.Equal(4, Host.Lines.Count(l => l == "[alert] You have already purchased this package."));
        Assert.Equal(0, Purchases);
        Start("CandyRing");
        Do(ToBelt);
        Assert.Empty(Locked());
        NoErrors();
    }

    [Fact]
    public void OneStoreAtATimeClosesAndARestoreWithNothingOwnedKeepsTheLocks()
    {
        Start("CandyRing");
        Do(ToBelt);
        Player.Tap(Belt + "2");
        Player.Tap(Belt + "4");
        Assert.Equal(1, Stores);
        Player.Tap(Mini + "/BtnClose");
        Assert.Equal(0, Stores);
        Assert.False(StoreUI.showing);
        Assert.True(DragAndScale.usefull);
        Assert.Equal(new[] { "2", "4" }, Locked());
        Assert.Equal("1", Sugar);

        Player.Tap(Belt + "4");
        Player.Tap(Mini + "/BtnRestore");
        Assert.True(Printed("[billing] restore: nothing owned"));
        Assert.NotNull(GameObject.Find(Mini));
        // The store's query reports nothing owned: the store closes and the boxes stay locked.
        PluginManager.Instance.ReportRestore();
        Host.Frame();
        Assert.Equal(0, Stores);
        Assert.Equal(new[] { "2", "4" }, Locked());

        // An open store covers the screen: a second tap on the store button does not reach it.
        Start("Home");
        Player.Tap("Canvas/BtnStore");
        Player.Tap("Canvas/BtnStore");
        Assert.Equal(1, Stores);
        // An ad watched while the main store, which has no item, is open closes it and frees dragging.
        PluginManager.Instance.ReportRewardWatched("reward");
        Host.Frame();
        Assert.Equal(0, Stores);
        Assert.True(DragAndScale.usefull);
        NoErrors();
    }

    [Fact]
    public void ALockedRingGoesToTheInterstitialAdAndStaysLockedWhenNoneIsShown()
    {
        Start("CandyRing");
        foreach (string segment in CandyRingTests.Steps.Take(5)) Do(segment);
        Do("tap Canvas/NextBtn\nwait 3.5");
        const string rings = "CandyRing/Step6/UI/RingBelt/ItemBox/Items/";
        Player.Tap(rings + "2");
        Host.Frame();
        Assert.True(Printed("[ads] interstitial: no ad shown"));
        Assert.Equal(0, Stores);
        Assert.False(StoreUI.showing);
        Assert.NotNull(GameObject.Find(rings + "2/[LOCK]"));
        Assert.Null(GameObject.Find("CandyRing/Step6/ring"));
        Assert.False(Printed("[billing]"));
        NoErrors();
    }
}
