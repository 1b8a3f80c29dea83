// Level jobs J11–J19 of shared/JOBS.md, played through the host's World 1 scene, then the rules and
// error paths they rest on. Preconditions (resources, tools, crystals) are set on the game's state;
// the step under test always goes through the host (tap, click, wait).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests write straight into game state through G and GM; Tools replaces all three tool lists
/// together, so they stay the same length, which the indexed rows and assertions rely on.
/// </summary>
public class LevelJobsTests
{
    const string Yes = "click Canvas/CraftItPanel/Box/Yes";
    const string Question = "Canvas/CraftItPanel/Box/Question";
    /// <summary>
    /// These row paths are used bare for the first clone, or with "[n]" appended to pick a row by
    /// position, as in CraftRow + "[1]/Craft" for the Sawbot.
    /// </summary>
    const string ToolRow = "Canvas/ActiveItemPanel/Body/Rows/ToolRow(Clone)";
    const string CraftRow = "Canvas/CraftingPanel/Rows/CraftRow(Clone)";
    const string TownRow = "Canvas/TownUpgradePanel/Scroll/Rows/TownRow(Clone)";

    /// <summary>
    /// Expression-bodied, so each use reads the current singleton instead of one captured earlier.
    /// </summary>
    static Gameinfo G => Gameinfo.info;
    static GameManagerMy GM => GameManagerMy.info;
    /// <summary>
    /// List 0 of the score tables, indexed by resource for taps and by tool for tool scores.
    /// </summary>
    static List<int> TapScores => ScoreManagerMy.info.tapScores[0];
    static List<int> ToolScores => ScoreManagerMy.info.toolScores[0];

    /// <summary>
    /// "wait 3" lets the scene load before any tap or click.
    /// </summary>
    static void EnterWorld1() => Play.Do("click Canvas/Levels/Worlds/World1/Play", "wait 3");

    /// <summary>
    /// Unlike the other test class's Enter, no tutorial is closed here before the world is entered.
    /// </summary>
    static void NewLevel()
    {
        Play.Fresh();
        EnterWorld1();
    }

    static string T(string path) => Play.Get<Text>(path).text;

    static bool On(string path)
    {
        GameObject go = Host.Find(path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// Times(3, "tap Tree") gives three copies of the command, passed to Play.Do as one batch.
    /// </summary>
    static string[] Times(int n, string command) => Enumerable.Repeat(command, n).ToArray();

    /// <summary>Makes these items the active tools, each with the given power upgrade and a 1 h timer.</summary>
    static void Tools(int upgrade, params int[] items)
    {
        // New lists each call, so earlier tools are replaced, not added to: Tools(40, 1, 2) gives
        // tools [1, 2], timers [3600, 3600] and upgrades [40, 40].
        G.activeTools = new List<int>(items);
        G.activeToolsTimers = items.Select(i => 3600).ToList();
        G.activeToolsUpgrades = items.Select(i => upgrade).ToList();
    }

    /// <summary>Crafts a Sawbot (the machine) through the crafting panel, given its costs.</summary>
    static void CraftSawbot()
    {
        // Only item 3 is unlocked, so the bare CraftRow path is the Sawbot's row; the 2 wood and 2
        // stone are added on top of what is already held.
        G.itemsUnlocked = new List<int> { 3 };
        G.resAmount[1] += 2;
        G.resAmount[2] += 2;
        Play.Do("click Canvas/MainButtons/CraftButton", "wait 1", "click " + CraftRow + "/Craft", Yes, "wait 2");
        Assert.Contains(3, G.activeTools);
    }

    // ------------------------------------------------------------------ jobs

    [Fact]
    public void J11_TappingTreeCaveAndWaterYieldsIntoChestAndScores()
    {
        NewLevel();
        // Score snapshot before any tap; the check below compares against it.
        int[] scores = GM.scores.ToArray();
        Transform tree = Host.Find("Forest/Grove/Tree").transform;
        UnityEngine.Random.InitState(4);

        Play.Do("tap Tree");
        Assert.True(tree.eulerAngles != Vector3.zero, "the tapped tree nudges");
        Assert.True(On("TapFX(Clone)") && On("ChipsFX(Clone)"), "tap effects spawn");
        // Eleven more taps make twelve in all.
        Play.Do(Times(11, "tap Tree"));
        int wood = TapScores[1];
        Assert.InRange(wood, 1, 8);                    // bare hands: about 30% of 12 taps
        // Bare-hand yields count only in TapScores, never under a tool.
        Assert.Equal(0, ToolScores.Sum());

        Tools(40, 1, 2);                               // pickaxe and bucket at power 100
        // At power 100 the cave and the lake each yield exactly once; "wait 3" lets the chest open
        // and the tokens be counted.
        Play.Do("tap Cave", "tap Water", "wait 3");
        Assert.True(Host.Find("Chest/Lid").GetComponent<Animator>().GetBool("Opened"), "the chest opens for the tokens");
        Assert.Equal(wood, G.resAmount[1]);
        Assert.Equal(1, G.resAmount[0]);
        Assert.Equal(1, G.resAmount[2] + G.resAmount[3]);
        // Tool scores are indexed by item: axe 0, pickaxe 1, bucket 2, Sawbot 3, so the pickaxe
        // and bucket each count one.
        Assert.Equal(new[] { 0, 1, 1, 0 }, ToolScores);
        // Water, wood and one of stone or iron are now unlocked.
        Assert.Equal(3, G.resUnlockOrder.Count);
        Assert.True(On("Canvas/MainButtons/LootButton/Badge"), "a first unit marks the Loot badge");
        Assert.Equal(new[] { scores[0] + 14, scores[1] + 1, scores[2] + 12, scores[3] + 1 }, GM.scores.Take(4));
        Assert.NotNull(Host.Find("Pool/Wood(Clone)"));  // counted tokens and spent effects go back to the pool
        Assert.NotNull(Host.Find("Pool/TapFX(Clone)"));
        Assert.True(tree.eulerAngles == Vector3.zero, "the nudge ends at the start rotation");

        Play.Do("wait 3");
        // Three more seconds and the chest lid closes again.
        Assert.False(Host.Find("Chest/Lid").GetComponent<Animator>().GetBool("Opened"));
    }

    [Fact]
    public void J12_TapsTurnUpCrystalsAndTappingOneAddsIt()
    {
        NewLevel();
        UnityEngine.Random.InitState(1);
        GameObject crystal = null;
        // Water is tapped up to 40 times, stopping at the first crystal of either kind.
        for (int i = 0; i < 40 && crystal == null; i++)
        {
            Play.Do("tap Water");
            crystal = Host.Find("PowerCrystal(Clone)") ?? Host.Find("EnergyCrystal(Clone)");
        }
        Assert.True(crystal != null, "no crystal turned up in 40 taps");
        // The crystal's type indexes specialResources: 0 for power, 1 for energy.
        int type = crystal.GetComponent<CrystalMy>().type;
        int had = GM.specialResources[type];

        Play.Do("tap " + crystal.name);
        Assert.Equal(had + 1, GM.specialResources[type]);
        // Unity's overloaded == makes a destroyed object equal null, so this checks that the
        // crystal was removed.
        Assert.True(crystal == null, "the tapped crystal is removed");
    }

    [Fact]
    public void J13_InventoryListsUnlockedResourcesInOrderWithLiveAmountsAndNewMarksOnce()
    {
        NewLevel();
        const string rows = "Canvas/InventoryPanel/Scroll/Rows/LootRow(Clone)";
        G.resAmount[2] = 4;
        G.resAmount[1] = 7;
        // Stone (2) was unlocked before Wood (1), so the rows must follow unlock order, not
        // resource index.
        G.resUnlockOrder = new List<int> { 2, 1 };
        G.newResUnlocked = new List<int> { 2, 1 };

        Play.Do("click Canvas/MainButtons/LootButton", "wait 1");
        Assert.Equal(new[] { "Stone", "Wood" }, new[] { T(rows + "[0]/Icon/Name"), T(rows + "[1]/Icon/Name") });
        Assert.Equal(new[] { "4", "7" }, new[] { T(rows + "[0]/Amount"), T(rows + "[1]/Amount") });
        Assert.True(On(rows + "[0]/Icon/New") && On(rows + "[1]/Icon/New"));
        // Opening the panel shows the new marks and clears the list in the same step, which also
        // hides the Loot badge.
        Assert.Empty(G.newResUnlocked);
        Assert.False(On("Canvas/MainButtons/LootButton/Badge"));
        Assert.Null(Host.Find(rows + "[2]"));

        G.resAmount[1] = 9;
        Play.Do("wait 0.5");
        // Within 0.5 s the open panel picks up the changed amount.
        Assert.Equal("9", T(rows + "[1]/Amount"));

        Play.Do("click Canvas/InventoryPanel/Close", "wait 2", "click Canvas/MainButtons/LootButton", "wait 1");
        Assert.False(On(rows + "[0]/Icon/New") || On(rows + "[1]/Icon/New"), "new marks show once");
    }

    [Fact]
    public void J14_CraftingPaysTheCostAndActivatesTheToolOrPlacesTheMachine()
    {
        NewLevel();
        // Axe (0) and Sawbot (3) are unlocked; the Sawbot's second cost reads 2.
        G.itemsUnlocked = new List<int> { 0, 3 };
        G.resAmount[1] = 3;
        G.resAmount[2] = 2;

        Play.Do("click Canvas/MainButtons/CraftButton", "wait 1");
        Assert.Equal("Axe", T(CraftRow + "[0]/Name"));
        Assert.Equal("Sawbot", T(CraftRow + "[1]/Name"));
        Assert.Equal("2", T(CraftRow + "[1]/Costs/Cost(Clone)[1]/Amount"));

        Play.Do("click " + CraftRow + "[0]/Craft");
        Assert.Equal("Craft Axe ?", T(Question));
        Play.Do(Yes, "wait 0.1");
        Assert.Equal(new[] { 0 }, G.activeTools);
        Assert.Equal(new[] { 3600 }, G.activeToolsTimers);
        Assert.Equal(new[] { 0 }, G.activeToolsUpgrades);
        // The axe costs 1 wood (3 to 2) and starts with a one-hour timer and no upgrade.
        Assert.Equal(2, G.resAmount[1]);

        Play.Do("click Canvas/MainButtons/CraftButton", "wait 1", "click " + CraftRow + "[1]/Craft", Yes, "wait 0.1");
        Assert.Equal(new[] { 0, 3 }, G.activeTools);
        // The Sawbot takes 2 wood and 2 stone, leaving both at 0, and its machine is placed at
        // Holder1.
        Assert.Equal(new[] { 0, 0 }, new[] { G.resAmount[1], G.resAmount[2] });
        Assert.NotNull(Host.Find("Machines/Holder1/Slot/Sawbot(Clone)"));
        Assert.Equal(Color.red, Play.Get<Text>(CraftRow + "[0]/Costs/Cost(Clone)/Amount").color);
        // With no wood left, the axe's cost turns red and its Craft button is disabled.
        Assert.False(Play.Get<Button>(CraftRow + "[0]/Craft").interactable);
    }

    [Fact]
    public void J15_ActiveToolRowsUpgradeWithCrystalsAndDestroyRemovesTheMachine()
    {
        NewLevel();
        CraftSawbot();
        GM.specialResources[0] = 1;
        GM.specialResources[1] = 1;

        Play.Do("click Canvas/MainButtons/ToolsButton", "wait 1");
        Assert.Equal("Sawbot", T(ToolRow + "/Name"));
        Assert.Equal("50", T(ToolRow + "/Power/Value"));
        Assert.Equal("3", T(ToolRow + "/Power/PerSec/Value"));
        Assert.Equal("01h 00m", T(ToolRow + "/Timer/Time"));
        Assert.Equal("1", T("Canvas/ActiveItemPanel/Header/PowerCrystals"));

        // AddPower spends a power crystal, taking the upgrade to 1 and power from 50 to 51;
        // AddTime spends an energy crystal and adds 1800 s: 3600 + 1800 = 5400, shown as 01h 30m.
        Play.Do("click " + ToolRow + "/Upgrades/AddPower", "click " + ToolRow + "/Upgrades/AddTime", "wait 0.3");
        Assert.Equal("51", T(ToolRow + "/Power/Value"));
        Assert.Equal("01h 30m", T(ToolRow + "/Timer/Time"));
        Assert.Equal(new[] { 1 }, G.activeToolsUpgrades);
        Assert.Equal(new[] { 5400 }, G.activeToolsTimers);
        Assert.Equal(new[] { 0, 0 }, GM.specialResources.Take(2));

        Play.Do("click " + ToolRow + "/Upgrades/AddPower");
        // No power crystal is left, so the offer to buy some appears, and the upgrade stays 1.
        Assert.Equal("Not enough POWER CRYSTALS. Would you like to get some?", T(Question));
        Play.Do(Yes, "wait 1");
        Assert.True(On("Canvas/IAPPanel"), "the shop opens");
        Assert.Equal(new[] { 1 }, G.activeToolsUpgrades);

        Play.Do("click Canvas/MainButtons/ToolsButton", "wait 1", "click " + ToolRow + "/Destroy");
        Assert.Equal("Destroy Sawbot ?", T(Question));
        Play.Do(Yes, "wait 0.1");
        Assert.Empty(G.activeTools);
        Assert.Empty(G.activeToolsTimers);
        Assert.Null(Host.Find(ToolRow));
        // Destroy removes the tool's list entries, its row and its placed machine.
        Assert.Null(Host.Find("Machines/Holder1/Slot/Sawbot(Clone)"));

        // A timer near the cap goes up to a whole day, shown as 24 hours.
        Tools(0, 2, 1, 2);
        // 85000 + 1800 = 86800, capped to 86400; maxTools 3 lets the third row exist.
        G.activeToolsTimers[2] = 85000;
        GM.specialResources[1] = 1;
        G.maxTools = 3;
        Play.Do("click Canvas/MainButtons/ToolsButton", "wait 1", "click " + ToolRow + "[2]/Upgrades/AddTime", "wait 0.3");
        Assert.Equal(86400, G.activeToolsTimers[2]);
        Assert.Equal("24h 00m", T(ToolRow + "[2]/Timer/Time"));

        // Back to two slots with three tools, none of them item 0: the first one goes.
        G.maxTools = 2;
        Play.Do("wait 0.3");
        // [2, 1, 2] becomes [1, 2].
        Assert.Equal(new[] { 1, 2 }, G.activeTools);
    }

    [Fact]
    public void J16_TownUpgradesPayUnlockBuildAndTheLastCompletesTheWorld()
    {
        NewLevel();
        Play.Do("click Canvas/Hud/NextTownCost/Toggle", "wait 0.3");
        // The next level costs 3 wood and none is held.
        Assert.Equal("0/3", T("Canvas/Hud/NextTownCost/Rows/NextCostRow(Clone)/Amount"));
        G.resAmount[1] = 3;

        Play.Do("click Canvas/MainButtons/TownButton", "wait 1");
        Assert.Equal("3", T(TownRow + "[0]/Costs/Cost(Clone)/Amount"));
        // Green because the 3 wood held meets the cost; the next row stays locked.
        Assert.Equal(Color.green, Play.Get<Text>(TownRow + "[0]/Costs/Cost(Clone)/Amount").color);
        Assert.True(On(TownRow + "[1]/Locked"));
        Play.Do("click " + TownRow + "[0]/Upgrade");
        Assert.Equal("Upgrade Town to level 1 ?", T(Question));
        Play.Do(Yes, "wait 0.3");
        Assert.Equal(0, G.resAmount[1]);
        Assert.Equal(new[] { 0, 1 }, G.itemsUnlocked);
        Assert.Equal(1, G.currentTownLevel);
        Assert.True(On("Town/TownLevel1") && !On("Town/TownLevel2"));
        Assert.True(On("PowerCrystal(Clone)") || On("EnergyCrystal(Clone)"), "an upgrade spawns a crystal");
        // The cost list now shows level 2, again starting from 0 of 3.
        Assert.Equal("0/3", T("Canvas/Hud/NextTownCost/Rows/NextCostRow(Clone)[0]/Amount"));

        G.resAmount = new List<int> { 3, 4, 5, 1 };    // levels 2 and 3 together
        string log = "";
        for (int level = 2; level <= 3; level++)
        {
            // Each round starts with "wait 2" before the Town panel is opened again.
            log += Play.Do("wait 2", "click Canvas/MainButtons/TownButton", "wait 1", "click " + TownRow + "/Upgrade", Yes, "wait 0.3");
            Assert.Equal(level, G.currentTownLevel);
        }
        Assert.Equal(new[] { 0, 1, 2, 3 }, G.itemsUnlocked);
        Assert.Equal(new[] { 0, 0, 0, 0 }, G.resAmount);
        // All four items are unlocked, every resource is spent, the world is complete and the next
        // is open; the Town button and the cost rows go away.
        Assert.True(GM.levelsUnlocked[1] && GM.levelsCompleted[0], "the world is complete and the next unlocked");
        Assert.False(On("Canvas/MainButtons/TownButton"));
        Assert.True(On("Town/TownLevel3/Mill"));
        Assert.Null(Host.Find("Canvas/Hud/NextTownCost/Rows/NextCostRow(Clone)"));

        // Sixteen seconds let the mill drop resources.
        log += Play.Do("wait 16");
        Assert.True(G.resAmount[1] + G.resAmount[2] > 0, "the mill drops resources");
        Assert.DoesNotContain("Exception", log); // no cost is polled past the last level
    }

    [Fact]
    public void J17_PlacedMachineTurnsFiresAndCollects()
    {
        NewLevel();
        CraftSawbot();
        Transform machine = Host.Find("Machines/Holder1/Slot/Sawbot(Clone)").transform;
        int[] res = G.resAmount.ToArray();
        UnityEngine.Random.InitState(3);

        bool spark = false;
        int zaps = 0;
        // Forty polls of 0.05 s, about 2 s in all, catch any spark and the highest zap count on
        // any bolt.
        for (int i = 0; i < 40; i++)
        {
            Play.Do("wait 0.05");
            spark |= On("Machines/Holder1/Slot/Sawbot(Clone)/Turret/Spark(Clone)");
            GameObject bolt = Host.Find("Bolt(Clone)");
            // The bolt's first child carries the LightningBoltScript; Math.Max keeps the highest
            // zapCount seen across polls.
            if (bolt != null) { zaps = System.Math.Max(zaps, bolt.transform.GetChild(0).GetComponent<DigitalRuby.LightningBolt.LightningBoltScript>().zapCount); }
        }
        Assert.True(machine.eulerAngles != Vector3.zero, "the machine turns to a target");
        Assert.True(spark, "the turret fires, its shot under it");
        Assert.True(zaps > 0, "a bolt flies with its lightning");

        Play.Do("wait 20");
        Assert.True(TapScores[1] > 0 && TapScores[2] > 0, "the machine collects wood from the trees and stone from the cave");
        // No hand taps happen here, so every wood and stone token counted came from the Sawbot
        // (tool 3).
        Assert.Equal(ToolScores[3], TapScores[1] + TapScores[2]);
        Assert.True(G.resAmount[1] + G.resAmount[2] > res[1] + res[2]);
    }

    [Fact]
    public void J18_TimeAwayPaysMachinesThroughThePrizePanel()
    {
        NewLevel();
        Tools(0, 3);                                    // a Sawbot, saved on the way out
        // Leave through the menu, spend 120 s there after the menu loads, then re-enter to get the
        // prize panel.
        Play.Do("click Canvas/Hud/MenuButton", Yes, "wait 3", "wait 120", "click Canvas/Levels/Worlds/World1/Play");

        const string close = "Canvas/PrizePanel/Title/Close", first = "Canvas/PrizePanel/Rows/PrizeRow(Clone)[0]";
        var seen = new HashSet<string>();
        // Polls up to 400 × 0.02 s = 8 s until Close is active and interactable, collecting the
        // distinct amounts shown in row 0.
        for (int i = 0; i < 400 && !(On(close) && Play.Get<Button>(close).interactable); i++)
        {
            Play.Do("wait 0.02");
            if (On(first)) { seen.Add(T(first + "/Amount")); }
        }
        // The 120 s away plus the 3 s menu wait reads as 00h, 02m.
        Assert.StartsWith("Prize for 00h, 02m, ", T("Canvas/PrizePanel/Title"));
        // The timer lost the time away: 3600 minus 120 to 130 s.
        Assert.InRange(G.activeToolsTimers[0], 3600 - 130, 3600 - 120);
        Assert.True(seen.Count > 3, "the amount counts up");
        int paid = 0;
        for (int i = 0; Host.Find("Canvas/PrizePanel/Rows/PrizeRow(Clone)[" + i + "]") != null; i++)
        {
            string row = "Canvas/PrizePanel/Rows/PrizeRow(Clone)[" + i + "]";
            // Each row's resource index is found by its displayed name in G.resources.
            int r = System.Array.IndexOf(G.resources, T(row + "/Icon/Name"));
            int amount = int.Parse(T(row + "/Amount"));
            Assert.Contains(r, new[] { 1, 2 });
            // the machine may also have collected a token or two meanwhile (counted in tapScores)
            Assert.InRange(G.resAmount[r] - amount, 0, TapScores[r]);
            paid += amount;
        }
        Assert.InRange(paid, 10, 40);                   // 40 ticks of 3 s, taken 1 to 3 at a time, at least 1 each

        Play.Do("click Canvas/PrizePanel/Title/Close", "wait 0.5");
        Assert.False(On("Canvas/PrizePanel"));
    }

    [Fact]
    public void J19_DoubleTapCountsDownRollsTwicePerTapThenEnds()
    {
        NewLevel();
        Tools(40, 0);                                   // an axe at power 100: every roll yields
        // One stored DoubleTap; the timer starts near 60 and reads 55 to 58 after the 2 s wait.
        GM.specialResources[3] = 1;
        Play.Do("click Canvas/MainButtons/ShopButton", "wait 1", "click Canvas/IAPPanel/Scroll/Rows/DoubleTap", "wait 2");
        Assert.True(On("Canvas/Hud/DoubleTapTimer"));
        Assert.InRange(int.Parse(T("Canvas/Hud/DoubleTapTimer/Time")), 55, 58);

        Play.Do("tap Tree", "wait 0.2");
        Assert.Equal(2, TapScores[1]);
        // One tap rolls twice, giving 2 wood, both counted under the axe.
        Assert.Equal(2, ToolScores[0]);

        Play.Do("wait 60");
        Assert.False(On("Canvas/Hud/DoubleTapTimer"));
        Assert.Equal(0f, G.doubleTap);
        Play.Do("tap Tree", "wait 0.2");
        // Once the timer runs out, a tap yields once more, taking wood from 2 to 3.
        Assert.Equal(3, TapScores[1]);
    }

    // ------------------------------------------------------------------ rules the jobs rest on

    [Fact]
    public void TapRolls_BareHandsOnlyOnTreesAt30Percent_ToolsByPowerPlusUpgrade()
    {
        NewLevel();
        UnityEngine.Random.InitState(7);
        Play.Do(Times(200, "tap Tree"));
        Assert.InRange(TapScores[1], 40, 80);          // bare hands: 30% of 200
        Play.Do(Times(30, "tap Cave").Concat(Times(30, "tap Water")).ToArray());
        Assert.Equal(0, TapScores[0] + TapScores[2] + TapScores[3]);   // no bare hands in the cave or the lake

        Tools(0, 0);                                   // an axe at power 60: the tool's roll replaces bare hands
        int wood = TapScores[1];
        Play.Do(Times(200, "tap Tree"));
        // 200 taps at 60% expect about 120.
        Assert.InRange(ToolScores[0], 100, 140);
        // All wood gained after the tool arrives comes from the axe's rolls, added to the
        // bare-hand count.
        Assert.Equal(wood + ToolScores[0], TapScores[1]);

        G.activeToolsUpgrades[0] = 40;                 // 60 + 40: every roll yields, once
        int axe = ToolScores[0];
        Play.Do(Times(20, "tap Tree"));
        // Exactly 20: one yield per tap.
        Assert.Equal(axe + 20, ToolScores[0]);
        Assert.Equal(wood + ToolScores[0], TapScores[1]);
    }

    [Fact]
    public void Crafting_RefusedWithTooFewResourcesOrNoFreeSlot_NothingPaidAndSaid()
    {
        NewLevel();
        G.itemsUnlocked = new List<int> { 0, 1 };     // axe and pickaxe, 1 wood each
        // With no wood, Craft is not interactable, and Play.Do reports the refused click in its
        // output.
        Assert.Contains("not interactable", Play.Do("click Canvas/MainButtons/CraftButton", "wait 1", "click " + CraftRow + "[0]/Craft"));

        G.resAmount[1] = 1;
        Play.Do("wait 0.1", "click " + CraftRow + "[0]/Craft");
        // The question opened while wood was held; taking it away before Yes makes the craft
        // refused, with nothing paid.
        G.resAmount[1] = 0;                            // spent before confirming
        Play.Do(Yes, "wait 0.6");
        Assert.Equal("Not enough resources", T("Canvas/Info/InfoText"));
        Assert.Empty(G.activeTools);
        Assert.Equal(0, G.resAmount[1]);

        Tools(0, 1, 2);                                // both slots taken
        G.resAmount[1] = 1;
        // Both slots are full, so the craft is refused, the tools stay [1, 2] and the one wood is
        // kept.
        Play.Do("wait 4", "click Canvas/MainButtons/CraftButton", "wait 1", "click " + CraftRow + "[0]/Craft", Yes, "wait 0.6");
        Assert.Equal("No free tool slot", T("Canvas/Info/InfoText"));
        Assert.Equal(new[] { 1, 2 }, G.activeTools);
        Assert.Equal(1, G.resAmount[1]);
    }

    [Fact]
    public void ToolUpgrades_StopAtPower100AndATimerOfOneDay_WithoutSpendingMore()
    {
        NewLevel();
        // Upgrade 39 is power 99 on the axe; the first AddPower reaches 40 (power 100) and the
        // second is refused.
        Tools(39, 0);
        G.activeToolsTimers[0] = 84600;
        GM.specialResources[0] = 3;
        GM.specialResources[1] = 3;
        string power = "click " + ToolRow + "/Upgrades/AddPower", time = "click " + ToolRow + "/Upgrades/AddTime";

        Play.Do("click Canvas/MainButtons/ToolsButton", "wait 1", power, power, time, time, "wait 0.3");
        Assert.Equal(new[] { 40 }, G.activeToolsUpgrades);
        Assert.Equal("100", T(ToolRow + "/Power/Value"));
        Assert.Equal(new[] { 86400 }, G.activeToolsTimers);   // 84600 + 30 min is a day; the next is refused
        // One crystal of each kind is spent (3 to 2); the refused clicks cost nothing.
        Assert.Equal(new[] { 2, 2 }, GM.specialResources.Take(2));
    }

    [Fact]
    public void DestroyingTheFirstOfTwoTools_KeepsTheOtherToolsPowerAndTimerInItsRow()
    {
        NewLevel();
        Tools(0, 0, 2);
        // Set after Tools: the axe gets upgrade 5 and 30 min, the bucket upgrade 7 and 2 h.
        G.activeToolsUpgrades = new List<int> { 5, 7 };
        G.activeToolsTimers = new List<int> { 1800, 7200 };
        GM.specialResources[0] = 1;

        Play.Do("click Canvas/MainButtons/ToolsButton", "wait 1", "click " + ToolRow + "[0]/Destroy", Yes, "wait 0.3");
        Assert.Equal(new[] { 2 }, G.activeTools);
        Assert.Equal(new[] { 7 }, G.activeToolsUpgrades);
        Assert.Equal(new[] { 7200 }, G.activeToolsTimers);
        // The bucket keeps its own values: 60 + 7 = 67 power and 7200 s shown as 02h 00m.
        Assert.Equal(new[] { "Bucket", "67", "02h 00m" }, new[] { T(ToolRow + "/Name"), T(ToolRow + "/Power/Value"), T(ToolRow + "/Timer/Time") });

        Play.Do("click " + ToolRow + "/Upgrades/AddPower");
        Assert.Equal(new[] { 8 }, G.activeToolsUpgrades);
        // The single power crystal goes to the remaining bucket row: upgrade 8, power 68.
        Assert.Equal("68", T(ToolRow + "/Power/Value"));
    }

    [Fact]
    public void TownUpgrade_RefusedWhenCostsFallShortBeforeConfirming_AndTheCostListHidesAgain()
    {
        NewLevel();
        G.resAmount[1] = 2;
        Assert.Contains("not interactable", Play.Do("click Canvas/MainButtons/TownButton", "wait 1", "click " + TownRow + "[0]/Upgrade"));
        // 2 wood is short of the 3 needed, so Upgrade is not interactable and the cost shows red.
        Assert.Equal(Color.red, Play.Get<Text>(TownRow + "[0]/Costs/Cost(Clone)/Amount").color);

        G.resAmount[1] = 3;
        Play.Do("wait 0.1", "click " + TownRow + "[0]/Upgrade");
        // The question opened while 3 wood was held; with 2 at Yes, the upgrade is refused and
        // nothing is paid or unlocked.
        G.resAmount[1] = 2;                            // spent before confirming
        Play.Do(Yes, "wait 0.3");
        Assert.Equal(0, G.currentTownLevel);
        Assert.Equal(2, G.resAmount[1]);
        Assert.Empty(G.itemsUnlocked);
        Assert.False(On("Town/TownLevel1"));

        Play.Do("click Canvas/Hud/NextTownCost/Toggle");
        Assert.NotNull(Host.Find("Canvas/Hud/NextTownCost/Rows/NextCostRow(Clone)"));
        Play.Do("click Canvas/Hud/NextTownCost/Toggle");
        // The second Toggle removes the cost rows the first one built.
        Assert.Null(Host.Find("Canvas/Hud/NextTownCost/Rows/NextCostRow(Clone)"));
    }
}
