// Level jobs J20–J28 of shared/JOBS.md (helpers, ads, purchases, stats, leaving, tutorials, messages),
// played through the host's level scenes, then the rules and branches these jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class LevelHelpersAdsAndPanelsTests
{
    /// <summary>
    /// Confirms the shared question box; the ad offers, the menu exit and town upgrades all ask
    /// through it, so tests read its Question text first and then send this click.
    /// </summary>
    const string Yes = "click Canvas/CraftItPanel/Box/Yes";
    /// <summary>
    /// Ends in a slash so a row name can be appended directly, as in Rows + "Miner" or Rows +
    /// "DoubleTap/Count".
    /// </summary>
    const string Rows = "Canvas/IAPPanel/Scroll/Rows/";

    /// <summary>A new game, the first tutorial closed, then world 1 or 2 entered from the menu; returns what was printed.</summary>
    static string Enter(int world = 1, Action setup = null)
    {
        // Fresh runs before setup so that a flag set by setup, such as noAds in the ads-off test,
        // applies to the new game instead of being replaced by it.
        Play.Fresh();
        setup?.Invoke();
        // The World 2 button is forced interactable so the click below goes through whatever state
        // the new game starts it in; world 1 needs no change.
        if (world == 2) { Play.Get<Button>("Canvas/Levels/Worlds/World2/Play").interactable = true; }
        // Tutorial0 is closed before the world button is clicked, and "wait 3" lets the scene
        // switch finish; J23 searches this output from its "Switching Scene" line on.
        return Play.Do("click Canvas/Tutorials/Tutorial0/Close", "click Canvas/Levels/Worlds/World" + world + "/Play", "wait 3");
    }

    static string Text(string path) { return Play.Get<Text>(path).text; }

    /// <summary>
    /// A missing object counts as inactive, so asserting false holds whether a panel was hidden or
    /// removed.
    /// </summary>
    static bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }

    /// <summary>
    /// Returns the live list, not a copy, so reading Special[3] after a click sees the new count;
    /// index 0 holds power crystals and 1 energy crystals, as the Take(2) checks show.
    /// </summary>
    static List<int> Special { get { return GameManagerMy.info.specialResources; } }

    static float Speed(UFMController u)
    {
        // Reads the private instance field curSpeed by reflection; GetField returns null if the
        // field is renamed, and the test then fails with a NullReferenceException. The cast
        // unboxes, so the field must be a float.
        return (float)typeof(UFMController).GetField("curSpeed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(u);
    }

    /// <summary>Upgrades the town one level; waits until the panel queue is empty.</summary>
    static string UpgradeTown()
    {
        // The row path has no index, so the click goes to the first TownRow clone; callers
        // concatenate the returned output to search it for ad lines.
        return Play.Do("click Canvas/MainButtons/TownButton", "wait 1",
            "click Canvas/TownUpgradePanel/Scroll/Rows/TownRow(Clone)/Upgrade", Yes, "wait 2");
    }

    // ------------------------------------------------------------------ jobs

    [Fact]
    public void J20_FlyingMinerRunsItsTargetsAndReturnsHome()
    {
        Enter(1);
        UFMController ufm = UIManager.info.ufm;
        Vector3 home = ufm.transform.position;
        // One stored miner (index 2) makes the shop row spend it and start the run at once, where
        // J21 with none gets an ad offer instead.
        GameManagerMy.info.specialResources[2] = 1;
        // Seeded so the random number of targets repeats from run to run; it must fall between 4
        // and 7.
        UnityEngine.Random.InitState(3);
        Play.Do("click Canvas/MainButtons/ShopButton", "wait 1", "click " + Rows + "Miner");
        int n = ufm.resToMineAmount;
        Assert.True(Gameinfo.info.ufmActive);
        Assert.InRange(n, 4, 7);
        Assert.Equal(n.ToString(), Text("Canvas/Hud/MinerTimer/Left"));

        // Speed before the tap; one tap on a tree must raise it by more than 0.05.
        float slow = Speed(ufm);
        Play.Do("tap Tree");
        Assert.True(Speed(ufm) > slow + 0.05f, "a tap speeds the miner up");

        Play.Do("wait 4");
        Assert.InRange(ufm.curTarget, 1, n - 1);
        // The HUD counts targets left: with n = 5 and curTarget = 2, it shows "3".
        Assert.Equal((n - ufm.curTarget).ToString(), Text("Canvas/Hud/MinerTimer/Left"));
        Play.Do("wait 40");
        Assert.False(Gameinfo.info.ufmActive);
        Assert.Equal(0, ufm.curTarget);
        Assert.False(Active("Canvas/Hud/MinerTimer"));
        // At least one zap per target, and the miner must end within 0.2 units of where it
        // started.
        Assert.True(ufm.lightning.zapCount >= n);
        Assert.True(Vector3.Distance(home, ufm.transform.position) < 0.2f);
    }

    [Fact]
    public void J20_DragonFliesItsRunThroughPlayerControlAndSleeps()
    {
        Enter(2);
        UFMController dragon = UIManager.info.ufm;
        playerControl pc = dragon.GetComponent<playerControl>();
        Quaternion rest = dragon.transform.rotation;
        UnityEngine.Random.InitState(4);
        // No dragon is stored, so the free panel's Miner button asks for an ad first.
        Play.Do("click Canvas/Hud/FreeButton", "wait 1", "click Canvas/FreePanel/Miner");
        Assert.Equal("Watch an advertisement to Wake the Dragon ?", Text("Canvas/CraftItPanel/Box/Question"));
        Play.Do(Yes);
        int n = dragon.resToMineAmount;
        Assert.True(Gameinfo.info.ufmActive);
        Assert.Equal("TakeOff", pc.calls[0]);
        Play.Do("wait 40");
        Assert.False(Gameinfo.info.ufmActive);
        Assert.Equal("Sleep", pc.lastCall);
        // One FlyFlameAttack and one FlyForward per target; Sleep comes last and the rotation must
        // return exactly to its resting value.
        Assert.Equal(n, pc.calls.Count(c => c == "FlyFlameAttack"));
        Assert.Equal(n, pc.calls.Count(c => c == "FlyForward"));
        Assert.Contains("FlyFlameAttackStop", pc.calls);
        Assert.Equal(rest, dragon.transform.rotation);
        Assert.False(Active("Canvas/Hud/MinerTimer"));
    }

    [Fact]
    public void J21_ShopHelpersSpendAStoredOneElseOfferAnAd()
    {
        Enter(1);
        // Index 3 is the stored DoubleTap count; after it is spent, the label becomes an empty
        // string, not "0".
        GameManagerMy.info.specialResources[3] = 1;
        Play.Do("click Canvas/MainButtons/ShopButton", "wait 1");
        Assert.Equal("1", Text(Rows + "DoubleTap/Count"));
        Play.Do("click " + Rows + "DoubleTap");
        Assert.Equal(0, Special[3]);
        Assert.Equal("", Text(Rows + "DoubleTap/Count"));
        // A stored helper gives about 60 s; the range allows for frame time passing after the
        // click.
        Assert.InRange(Gameinfo.info.doubleTap, 59f, 60f);
        Assert.True(Active("Canvas/Hud/DoubleTapTimer"));

        // Index 2 is still 0, so Miner asks for an ad and does not start the run.
        Play.Do("click " + Rows + "Miner");
        Assert.Equal("Watch an advertisement to CALL THE UFM ?", Text("Canvas/CraftItPanel/Box/Question"));
        Assert.False(Gameinfo.info.ufmActive);
    }

    [Fact]
    public void J22_RewardedAdsPayFromEitherSourceAndRefuseASecondMiner()
    {
        Enter(1);
        Play.Do("click Canvas/Hud/FreeButton", "wait 1", "click Canvas/FreePanel/PowerCrystal");
        Assert.Equal("Watch an advertisement for POWER CRYSTAL ?", Text("Canvas/CraftItPanel/Box/Question"));
        string o = Play.Do(Yes);
        Assert.Contains("Rewarded video ad shown", o);
        // Power crystal granted: counts go from {0, 0} to {1, 0}, and to {1, 1} after the energy
        // ad below.
        Assert.Equal(new[] { 1, 0 }, Special.Take(2));

        // The AdMob video is spent until reloaded: the next ad comes from Unity Ads.
        o = Play.Do("wait 2", "click Canvas/Hud/FreeButton", "wait 1", "click Canvas/FreePanel/EnergyCrystal", Yes);
        Assert.Contains("Unity Ads: ad shown", o);
        Assert.DoesNotContain("Rewarded video ad shown", o);
        Assert.Equal(new[] { 1, 1 }, Special.Take(2));

        o = Play.Do("wait 2", "click Canvas/Hud/FreeButton", "wait 1", "click Canvas/FreePanel/Miner", Yes);
        Assert.True(Gameinfo.info.ufmActive);
        // boughtStuff[4] counts miners called; the second request below is refused while one
        // flies, with no ad shown, so it stays 1.
        Assert.Equal(1, ScoreManagerMy.info.boughtStuff[4]);
        o = Play.Do("click Canvas/Hud/FreeButton", "wait 1", "click Canvas/FreePanel/Miner", Yes);
        Assert.Contains("UFM is already active", Infopanel.info.infoStrings);
        Assert.DoesNotContain("ad shown", o);
        Assert.Equal(1, ScoreManagerMy.info.boughtStuff[4]);
    }

    [Fact]
    public void J23_BannerInLevelsAndInterstitialAfterTheFirstTownUpgrade()
    {
        string o = Enter(1);
        // Only output after the scene switch is searched; Substring throws if the marker is
        // missing, because IndexOf then returns -1.
        Assert.Contains("Banner ad shown", o.Substring(o.IndexOf("Switching Scene")));
        // With a banner showing, MainButtons sits at the BottomBanner anchor; with noAds it sits
        // at BottomReal instead.
        Assert.Equal(Host.Find("Canvas/Anchors/BottomBanner").transform.position, Host.Find("Canvas/MainButtons").transform.position);

        // 20 of each of the first four resources pays for both upgrades.
        for (int i = 0; i < 4; i++) { Gameinfo.info.resAmount[i] = 20; }
        o = UpgradeTown();
        Assert.Equal(1, Gameinfo.info.currentTownLevel);
        Assert.DoesNotContain("Interstitial ad shown", o);
        o = UpgradeTown();
        Assert.Equal(2, Gameinfo.info.currentTownLevel);
        Assert.Contains("Interstitial ad shown", o);
    }

    [Fact]
    public void J24_StorePurchasesAreDeclinedAndRestoreIsNotSupported()
    {
        Enter(1);
        string o = Play.Do("click Canvas/MainButtons/ShopButton", "wait 1",
            "click " + Rows + "Power3", "click " + Rows + "Power15", "click " + Rows + "Energy3",
            "click " + Rows + "Energy15", "click " + Rows + "NoAds", "click " + Rows + "ExtraSlot",
            "click " + Rows + "Restore");
        // Seven rows are clicked: each of the six products logs one OnPurchaseFailed line, and
        // Restore logs the not-supported line instead.
        Assert.Equal(6, o.Split('\n').Count(l => l.StartsWith("OnPurchaseFailed")));
        Assert.Equal(new[] { 0, 0 }, Special.Take(2));
        Assert.False(GameManagerMy.info.noAds);
        Assert.Equal(0, ScoreManagerMy.info.boughtStuff[0]);
        // boughtStuff[0] counts extra slots bought; with none, maxTools stays 2.
        Assert.Equal(2, Gameinfo.info.maxTools);
        Assert.Equal("0", Text("Canvas/IAPPanel/Crystals/Power"));
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", o);
    }

    [Fact]
    public void J25_StatsPanelCountsTapsPerResourceAndTool()
    {
        Enter(1);
        Gameinfo.info.activeTools.Add(0); // an axe that always yields
        // The three tool lists are parallel, so each needs one entry for the same tool: a one-hour
        // timer and upgrade 40.
        Gameinfo.info.activeToolsTimers.Add(3600);
        Gameinfo.info.activeToolsUpgrades.Add(40);
        // The three taps are followed by "wait 3" so the tokens are counted before the panel
        // opens.
        Play.Do("tap Tree", "tap Tree", "tap Tree", "wait 3", "click Canvas/Hud/StatsButton", "wait 1");
        const string res = "Canvas/StatsPanel/Resources/", tools = "Canvas/StatsPanel/Tools/";
        Assert.Equal("Wood", Text(res + "Scroll/Rows/StatRow(Clone)[1]/Icon/Name"));
        // Row [1] is Wood with all 3 taps and row [2] has 0; the header total adds the rows up to
        // 3.
        Assert.Equal("3", Text(res + "Scroll/Rows/StatRow(Clone)[1]/Count"));
        Assert.Equal("0", Text(res + "Scroll/Rows/StatRow(Clone)[2]/Count"));
        Assert.Equal("3", Text(res + "Header/Total/Value"));

        // A fourth tap, then Next switches the panel from resources to tools: the axe row and the
        // tools total both reach 4.
        Play.Do("tap Tree", "wait 0.5", "click " + res + "Header/Next");
        Assert.Equal("4", Text(res + "Header/Total/Value"));
        Assert.Equal("Axe", Text(tools + "Scroll/Rows/StatRow(Clone)[0]/Icon/Name"));
        Assert.Equal("4", Text(tools + "Scroll/Rows/StatRow(Clone)[0]/Count"));
        Assert.Equal("0", Text(tools + "Scroll/Rows/StatRow(Clone)[1]/Count"));
        Assert.Equal("4", Text(tools + "Header/Total/Value"));
    }

    [Fact]
    public void J26_BackToTheMenuSavesPostsTheScoreAndFlagsRateUsAfterADay()
    {
        using TimeServer time = new TimeServer(new DateTime(2024, 5, 10, 12, 0, 0, DateTimeKind.Utc));
        Enter(1);
        Play.Do("tap Tree", "tap Cave", "wait 1");
        // Exactly 86400 s, a full day, before lastTimePlaying; the rate-us test uses 86399 and
        // expects the flag to stay false.
        ScoreManagerMy.info.boughtStuff[3] = Gameinfo.info.lastTimePlaying - 86400;
        // The save is deleted so that File.Exists below proves leaving wrote it.
        File.Delete(Gameinfo.SaveFilePath(0));
        Play.Do("click Canvas/Hud/MenuButton");
        Assert.Equal("Go to Main Menu ?", Text("Canvas/CraftItPanel/Box/Question"));
        Play.Do(Yes);
        Assert.True(File.Exists(Gameinfo.SaveFilePath(0)));
        Assert.Contains(PlayGamesPlatform.Instance.ReportedScores, s => s.Value == 2);
        Assert.True(GameManagerMy.info.showRateUsAtStartMenu);
        Play.Do("wait 3");
        // After "wait 3" the menu shows the saved mark on World 1 and, with the flag set,
        // Tutorial7.
        Assert.True(Active("Canvas/Levels/Worlds/World1/Saved"));
        Assert.True(Active("Canvas/Tutorials/Tutorial7"));
    }

    [Fact]
    public void J27_TutorialsQueueWhileOneIsOpenAndSevenSeenReportAnAchievement()
    {
        Enter(1);
        Assert.True(Active("Canvas/Tutorials/Tutorial1"));
        Play.Do("click Canvas/MainButtons/LootButton", "wait 1");
        // Loot queues Tutorial2, but it waits while Tutorial1 is open.
        Assert.False(Active("Canvas/Tutorials/Tutorial2"));
        // Four seen marks are set directly so the achievement unlocks when Tutorial2 closes, not
        // when Tutorial1 does.
        GameManagerMy.info.tutorialsSeen.AddRange(new[] { 3, 6, 7, 9 });

        Play.Do("click Canvas/Tutorials/Tutorial1/OK");
        Assert.Contains(1, GameManagerMy.info.tutorialsSeen);
        Assert.True(Active("Canvas/Tutorials/Tutorial2"));
        string id = PlayGames.info.achievements[20];
        Assert.DoesNotContain(id, PlayGamesPlatform.Instance.UnlockedAchievements);

        Play.Do("click Canvas/Tutorials/Tutorial2/OK", "click Canvas/MainButtons/LootButton", "wait 2",
            "click Canvas/MainButtons/LootButton", "wait 1");
        Assert.Contains(2, GameManagerMy.info.tutorialsSeen);
        Assert.False(Active("Canvas/Tutorials/Tutorial2"));
        Assert.False(TutorialManager.info.showing);
        // Single also proves that the repeated Loot clicks did not report the achievement twice.
        Assert.Single(PlayGamesPlatform.Instance.UnlockedAchievements, id);

        // A tutorial queued again while it shows is dropped when it closes; the next one shows.
        Play.Do("click Canvas/MainButtons/ToolsButton", "wait 1", "click Canvas/MainButtons/ToolsButton", "wait 2",
            "click Canvas/MainButtons/ToolsButton", "wait 1", "click Canvas/MainButtons/TownButton", "wait 1",
            "click Canvas/Tutorials/Tutorial4/OK");
        Assert.True(Active("Canvas/Tutorials/Tutorial5"));
    }

    [Fact]
    public void J28_MessagesAreTypedOutQueuedOnceAndSkippable()
    {
        Enter(1);
        // Town level 1 makes the next-cost list show its rows: [0] is Stone and [1] is Wood.
        Gameinfo.info.currentTownLevel = 1;
        Play.Do("click Canvas/Hud/NextTownCost/Toggle", "wait 0.1");
        const string row = "click Canvas/Hud/NextTownCost/Rows/NextCostRow(Clone)";
        // Row [0] is clicked twice, yet Stone is queued once, ahead of Wood.
        Play.Do(row + "[0]", row + "[0]", row + "[1]");
        Text t = Play.Get<Text>("Canvas/Info/InfoText");
        Assert.Equal(new[] { "Stone", "Wood" }, Infopanel.info.infoStrings);
        Assert.InRange(t.text.Length, 1, 4);
        // xUnit's StartsWith takes the expected prefix first, so this checks that the typed text
        // is a prefix of "Stone" (for example "Sto").
        Assert.StartsWith(t.text, "Stone");
        Play.Do("wait 0.5");
        Assert.Equal("Stone", t.text);

        // Skip drops the message being typed and starts typing the next one from its first letter.
        Play.Do("click Canvas/Info/Skip");
        Assert.Equal(new[] { "Wood" }, Infopanel.info.infoStrings);
        Assert.InRange(t.text.Length, 1, 2);
        Assert.StartsWith(t.text, "Wood");
        Play.Do("wait 5");
        Assert.Empty(Infopanel.info.infoStrings);
        Assert.Equal("", t.text);
        Assert.False(Active("Canvas/Info/InfoBG"));
        // Once the queue has emptied, the same message can be queued again.
        Play.Do(row + "[0]");
        Assert.Equal(new[] { "Stone" }, Infopanel.info.infoStrings);
    }

    // ------------------------------------------------------------------ rules these jobs rest on

    /// <summary>A store product id as IAP names it.</summary>
    static string ProductId(string field)
    {
        // Reads a private static string field of IAP by name; a missing field makes GetField
        // return null, and the call then throws.
        return (string)typeof(IAP).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    [Fact]
    public void PaidPurchasesGrantTheirGoodsAndTheExtraSlotWidensTheToolsPanel()
    {
        Enter(1);
        IAP store = Play.Get<IAP>("Store");
        Play.Do("click Canvas/MainButtons/ShopButton", "wait 1");
        // kItem2 grants three power crystals, and the shop's crystal label updates to "3".
        store.ProcessPurchase(new PurchaseEventArgs(new Product(ProductId("kItem2"))));
        Assert.Equal(new[] { 3, 0 }, Special.Take(2));
        Assert.Equal("3", Text("Canvas/IAPPanel/Crystals/Power"));

        // kItem1 sets noAds, hides its row and moves MainButtons from the banner anchor to
        // BottomReal.
        store.ProcessPurchase(new PurchaseEventArgs(new Product(ProductId("kItem1"))));
        Assert.True(GameManagerMy.info.noAds);
        Assert.False(Active(Rows + "NoAds"));
        Assert.Equal(Host.Find("Canvas/Anchors/BottomReal").transform.position, Host.Find("Canvas/MainButtons").transform.position);

        store.ProcessPurchase(new PurchaseEventArgs(new Product(ProductId("kItem6"))));
        Assert.Equal(1, ScoreManagerMy.info.boughtStuff[0]);
        Assert.Equal(3, Gameinfo.info.maxTools);
        Assert.False(Active(Rows + "ExtraSlot"));
        // The extra slot raises maxTools from 2 to 3, but the tools panel keeps its old size until
        // it is next opened.
        Assert.NotEqual(new Vector2(1270, 640), Play.Get<RectTransform>("Canvas/ActiveItemPanel").sizeDelta);
        Play.Do("click Canvas/MainButtons/ToolsButton", "wait 1");
        Assert.Equal(new Vector2(1270, 640), Play.Get<RectTransform>("Canvas/ActiveItemPanel").sizeDelta);
        Assert.Equal(new Vector2(1181, 450), Play.Get<RectTransform>("Canvas/ActiveItemPanel/Body").sizeDelta);
    }

    [Fact]
    public void RewardedAdPaysOncePerViewThoughBothAdMobHandlersHearIt()
    {
        Enter(1);
        // "wait 2" first gives the previous ad source time to reload before the next offer.
        string[] ad = { "wait 2", "click Canvas/Hud/FreeButton", "wait 1", "click Canvas/FreePanel/DoubleTap", Yes };
        string o = Play.Do(ad);
        Assert.Contains("Rewarded video ad shown", o);
        Assert.Contains("You just got 1 Reward!", o); // the second handler set heard it too
        Assert.Equal(1, ScoreManagerMy.info.boughtStuff[5]);
        // An ad gives about 30 s of DoubleTap, half of a stored helper's 60 s; boughtStuff[5]
        // counts these views.
        Assert.InRange(Gameinfo.info.doubleTap, 29f, 30f);

        Play.Do(ad); // Unity Ads, while AdMob reloads
        o = Play.Do(ad);
        Assert.Contains("Rewarded video ad shown", o);
        // Three views give a count of exactly 3: each view pays once, even when AdMob reports it
        // to both handler sets.
        Assert.Equal(3, ScoreManagerMy.info.boughtStuff[5]);
    }

    [Fact]
    public void RateUsFlagNeedsAFullDayOfPlayAndAnUnseenPrompt()
    {
        using TimeServer time = new TimeServer(new DateTime(2024, 5, 10, 12, 0, 0, DateTimeKind.Utc));
        Enter(1);
        // One second short of a day, so the flag stays false.
        ScoreManagerMy.info.boughtStuff[3] = Gameinfo.info.lastTimePlaying - 86399;
        Play.Do("click Canvas/Hud/MenuButton", Yes, "wait 3");
        Assert.False(GameManagerMy.info.showRateUsAtStartMenu);

        Play.Do("click Canvas/Levels/Worlds/World1/Play", "wait 3");
        // Here five days have passed, but Tutorial7 is already marked seen, so the flag still
        // stays false.
        GameManagerMy.info.tutorialsSeen.Add(7);
        ScoreManagerMy.info.boughtStuff[3] = Gameinfo.info.lastTimePlaying - 5 * 86400;
        Play.Do("click Canvas/Hud/MenuButton", Yes, "wait 3");
        Assert.False(GameManagerMy.info.showRateUsAtStartMenu);
    }

    [Fact]
    public void MinerKeepsAStoredHelperWhileFlyingAndWithToolsAlsoMinesCaveAndWater()
    {
        Enter(1);
        Gameinfo.info.activeTools.AddRange(new[] { 1, 2 }); // pickaxe and bucket that always yield
        Gameinfo.info.activeToolsTimers.AddRange(new[] { 3600, 3600 });
        Gameinfo.info.activeToolsUpgrades.AddRange(new[] { 40, 40 });
        // Set as it stands before the miner is called.
        UIManager.info.ufmResToGive = 20;
        GameManagerMy.info.specialResources[2] = 2;
        UnityEngine.Random.InitState(7);
        // Two stored miners; the second click comes while the first is flying, so only one is
        // spent (2 to 1) and the label shows "1".
        Play.Do("click Canvas/MainButtons/ShopButton", "wait 1", "click " + Rows + "Miner", "click " + Rows + "Miner");
        Assert.Equal(1, Special[2]);
        Assert.Equal("1", Text(Rows + "Miner/Count"));

        // 120 s lets the run end; tapScores[0] is read per resource, with 0 for water and 2 or 3
        // for stone or iron.
        Play.Do("wait 120");
        Assert.False(Gameinfo.info.ufmActive);
        List<int> taps = ScoreManagerMy.info.tapScores[0];
        Assert.True(taps[0] > 0, "water");
        Assert.True(taps[2] + taps[3] > 0, "stone or iron");
    }

    [Fact]
    public void AdsOffWithNoAdsAndASpentInterstitialReloadsBeforeShowing()
    {
        Enter(1);
        for (int i = 0; i < 4; i++) { Gameinfo.info.resAmount[i] = 20; }
        UpgradeTown();
        UpgradeTown();
        // The third upgrade shows an interstitial too, after the one spent on the second upgrade.
        string o = UpgradeTown();
        Assert.Equal(3, Gameinfo.info.currentTownLevel);
        Assert.Contains("Interstitial ad shown", o);

        o = Enter(1, () => GameManagerMy.info.noAds = true);
        // With noAds there is no banner line at all, and MainButtons sits at BottomReal.
        Assert.DoesNotContain("Banner ad", o.Substring(o.IndexOf("Switching Scene")));
        Assert.Equal(Host.Find("Canvas/Anchors/BottomReal").transform.position, Host.Find("Canvas/MainButtons").transform.position);
        for (int i = 0; i < 4; i++) { Gameinfo.info.resAmount[i] = 20; }
        // Two upgrades bring the town to level 2, the level that showed an interstitial before,
        // and still none shows.
        o = UpgradeTown() + UpgradeTown();
        Assert.Equal(2, Gameinfo.info.currentTownLevel);
        Assert.DoesNotContain("Interstitial", o);
    }

    [Fact]
    public void TutorialQueuedTwiceShowsOnceAndFreesTheScreen()
    {
        Enter(1);
        // Loot is clicked three times while Tutorial1 is open, queueing Tutorial2 more than once;
        // closing Tutorial1 then shows it.
        Play.Do("click Canvas/MainButtons/LootButton", "wait 1", "click Canvas/MainButtons/LootButton", "wait 4",
            "click Canvas/MainButtons/LootButton", "click Canvas/Tutorials/Tutorial1/OK");
        Assert.True(Active("Canvas/Tutorials/Tutorial2"));
        Play.Do("click Canvas/Tutorials/Tutorial2/OK");
        Assert.False(Active("Canvas/Tutorials/Tutorial2"));
        Assert.False(TutorialManager.info.showing);
        // Closing Tutorial2 leaves nothing queued: showing is false and the blocking overlay is
        // hidden.
        Assert.False(Active("Canvas/Tutorials/TutorialBlock"));
    }
}
