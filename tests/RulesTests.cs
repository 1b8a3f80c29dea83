// Cross-scene jobs J29-J32 through the host's scenes, then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests
{
    static readonly DateTime Day = new DateTime(2025, 7, 14, 8, 30, 0, DateTimeKind.Utc);

    static void Enter(int world) { Play.Do("click Canvas/Levels/Worlds/World" + world + "/Play", "wait 3"); }

    static void Frames(int n) { for (int i = 0; i < n; i++) { Host.Command("wait 0.02"); } }

    /// <summary>Quits, then starts again on the folder with internet time `date` (device time when null).</summary>
    static void Visit(string dir, DateTime? date)
    {
        Play.Do("quit");
        if (date == null) { Play.Restart(dir); return; }
        Served(date.Value, () => Play.Restart(dir));
    }

    /// <summary>Runs `a` with a time server for `date`; lets its thread get back to waiting before it stops.</summary>
    static T Served<T>(DateTime date, Func<T> a)
    {
        using (new TimeServer(date)) { T r = a(); System.Threading.Thread.Sleep(50); return r; }
    }

    static void Served(DateTime date, Action a) { Served(date, () => { a(); return 0; }); }

    static int Secs(DateTime d) { return (int)(d - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }

    static string Text(string path) { return Play.Get<Text>(path).text; }

    static bool Active(string path) { return Host.Find(path).activeInHierarchy; }

    // ------------------------------------------------------------------ jobs

    [Fact]
    public void J29_SavingSurvivesRestart()
    {
        string dir = Served(Day, () => Play.Fresh());
        Play.Do("click Canvas/Tutorials/Tutorial0/Close", "click Canvas/Music");
        Enter(1);
        for (int i = 0; i < 12; i++) { Play.Do("tap Tree", "wait 0.3"); }
        Play.Do("wait 3");
        int wood = Gameinfo.info.resAmount[1];
        Assert.True(wood > 0);
        List<int> taps = new List<int>(ScoreManagerMy.info.tapScores[0]);
        Assert.Equal(wood, taps[1]);
        int ticks = TimeHandler.info.currentTime - Secs(Day);
        Assert.InRange(ticks, 5, 20);

        Visit(dir, Day.AddDays(1));
        Assert.False(GameManagerMy.info.musicOn);
        Assert.Contains(0, GameManagerMy.info.tutorialsSeen);
        Assert.Equal(taps, ScoreManagerMy.info.tapScores[0]);
        Assert.Equal(2, TimeHandler.info.daysInARow);
        Assert.Equal(86400 - ticks, TimeHandler.info.timeAway);
        Assert.True(Active("Canvas/Levels/Worlds/World1/Saved"));
        Assert.False(Active("Canvas/Levels/Worlds/World2/Saved"));
        Enter(1);
        Assert.Equal(wood, Gameinfo.info.resAmount[1]);
        Assert.Equal(new[] { 15, 7, 2025 }, Gameinfo.info.dayMonthYear);

        // A damaged statistics file: fresh lists; the other saves are untouched.
        Play.Do("quit");
        File.WriteAllText(Play.SaveFile(dir, "ScoreManager"), "not a save file at all");
        Play.Restart(dir);
        Assert.Equal(50, ScoreManagerMy.info.tapScores.Count);
        Assert.All(ScoreManagerMy.info.tapScores, l => Assert.Empty(l));
        Assert.Equal(50, ScoreManagerMy.info.boughtStuff.Count);
        Assert.False(GameManagerMy.info.musicOn);
        // (A damaged timer file falls back: TimeHandlerFile_ForeignTypeOrCutFileFallsBackAndIsRewritten.)
    }

    [Fact]
    public void J30_InternetTimeDeviceTimeStreakVisitsSeason()
    {
        string dir = Served(Day, () => Play.Fresh());
        TimeHandler t = TimeHandler.info;
        Assert.True(t.internetTime);
        Assert.Equal((14, 7, 2025, 8, 30), (t.day, t.month, t.year, t.hours, t.minutes));
        Assert.InRange(t.currentTime, Secs(Day), Secs(Day) + 1);
        Assert.Equal(1, ScoreManagerMy.info.boughtStuff[2]); // summer
        Assert.Equal(1, t.visitingTimes[6][13]);
        Assert.Equal(1, t.daysInARow);

        Visit(dir, Day.AddDays(1));
        Visit(dir, Day.AddDays(1).AddHours(2));
        t = TimeHandler.info;
        Assert.Equal(2, t.daysInARow);
        Assert.Equal(2, t.visitingTimes[6][14]);

        // Focus back: the time is fetched again, the visit is not counted twice.
        Served(Day.AddDays(1).AddHours(5), () => Play.Do("focus off", "wait 1", "focus on", "wait 0.1"));
        Assert.Equal(Secs(Day.AddDays(1).AddHours(5)), t.currentTime);
        Assert.Equal(2, t.visitingTimes[6][14]);

        Visit(dir, Day.AddDays(9));
        Assert.Equal(1, TimeHandler.info.daysInARow);

        // Device time, on a device whose zone is not GMT: read in GMT like the Date header.
        Environment.SetEnvironmentVariable("TZ", "Pacific/Kiritimati");
        TimeZoneInfo.ClearCachedData();
        try { Visit(dir, null); }
        finally { Environment.SetEnvironmentVariable("TZ", null); TimeZoneInfo.ClearCachedData(); }
        t = TimeHandler.info;
        DateTime now = DateTime.UtcNow;
        Assert.False(t.internetTime);
        Assert.InRange(t.currentTime, Secs(now) - 10, Secs(now));
        Assert.Equal((now.Day, now.Month, now.Year), (t.day, t.month, t.year));
        Assert.Equal(new[] { 3, 3, 0, 0, 0, 1, 1, 1, 2, 2, 2, 3 }[now.Month - 1], ScoreManagerMy.info.boughtStuff[2]);
        Assert.False(Host.Find("Canvas/AchievementsButton").activeSelf);
    }

    [Fact]
    public void J31_MusicTracksCrossfadeAndEffects()
    {
        Play.Fresh();
        AudioControllerMy am = AudioControllerMy.info;
        AudioSource[] music = am.GetComponents<AudioSource>();
        AudioSource fx = am.transform.GetChild(0).GetComponent<AudioSource>();
        Func<AudioSource> playing = () => music.Single(s => s.isPlaying);
        Assert.StartsWith("MenuMusic", playing().clip.name);

        Play.Do("click Canvas/Music");
        Assert.DoesNotContain(music, s => s.isPlaying);
        Assert.True(fx.isPlaying);
        Assert.Equal("Effect0", fx.clip.name);
        Play.Do("wait 1", "click Canvas/Sound", "click Canvas/Music");
        Assert.False(fx.isPlaying);
        Assert.StartsWith("MenuMusic", playing().clip.name);

        // The level: a level track fades in while the menu track fades out.
        AudioSource menu = playing();
        Enter(1);
        AudioSource level = music.Single(s => s != menu);
        Assert.StartsWith("LevelMusic", level.clip.name);
        Assert.True(level.isPlaying && menu.isPlaying);
        Assert.InRange(menu.volume, 0.1f, 0.9f);
        Play.Do("wait 10");
        Assert.False(menu.isPlaying);
        Assert.Equal(0f, menu.volume);
        Assert.Equal(1f, level.volume);

        // A track that ends is replaced within a second; so is one whose time is up.
        level.Stop();
        Assert.Contains("New Song Started", Play.Do("wait 1.05"));
        Assert.True(menu.isPlaying);
        Assert.StartsWith("LevelMusic", menu.clip.name);
        Assert.InRange(am.playNextTimer, 58, 119);
        am.playNextTimer = 3;
        Assert.DoesNotContain("New Song Started", Play.Do("wait 2.05"));
        Assert.Contains("New Song Started", Play.Do("wait 1.05"));
        Assert.True(level.isPlaying);

        // With both fades off, the old track stops as the new one starts.
        typeof(AudioControllerMy).GetField("fadeDisabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(am, true);
        am.playNextTimer = 1;
        Assert.Contains("New Song Started", Play.Do("wait 1.05"));
        Assert.Same(menu, playing());
    }

    [Fact]
    public void J32_EffectsAndDecoration()
    {
        string dir = Served(new DateTime(2025, 12, 3, 12, 0, 0, DateTimeKind.Utc), () => Play.Fresh());
        // Menu: camera tour, gradient, FPS text, windmill, waving trees, season materials.
        Transform cam = Host.Find("Main Camera").transform;
        Vector3 start = new Vector3(0f, 4.55f, -9.26f);
        Assert.Equal(start, cam.position); // waits 2 s at the start pose
        Play.Do("wait 2");
        Assert.True(Vector3.Distance(cam.position, new Vector3(2f, 4f, -8f)) < Vector3.Distance(start, new Vector3(2f, 4f, -8f)));
        Image bg = Play.Get<Image>("Canvas/Background");
        Color c0 = bg.color;
        Play.Do("wait 1");
        Assert.NotEqual(c0, bg.color);
        Assert.InRange(int.Parse(Text("Canvas/Fps").Replace("FPS ", "")), 45, 52); // 50 frames a second
        Transform blades = Host.Find("Windmill/Blades").transform;
        float y0 = blades.eulerAngles.y;
        Play.Do("wait 0.02");
        Assert.Equal(355.0, ((blades.eulerAngles.y - y0) % 360 + 360) % 360, 2);
        Transform tree = Host.Find("Trees/GreenTrees/Tree1").transform;
        Quaternion r0 = tree.rotation;
        Play.Do("wait 2");
        float tilt = Quaternion.Angle(r0, tree.rotation);
        Assert.InRange(tilt, 0.5f, 10f);
        Assert.DoesNotContain("Exception", Play.Do("wait 25")); // the tour ends back at the start pose and stays there
        Assert.Equal(2, Play.Get<CinematicCamController>("Main Camera").curTarget);
        Assert.True(Vector3.Distance(start, cam.position) < 0.1f);
        Visit(dir, new DateTime(2025, 12, 4, 12, 0, 0, DateTimeKind.Utc)); // the season is read at start
        Assert.Equal("GroundWinter", Host.Find("Ground").GetComponent<MeshRenderer>().material.name);

        // Level: rain varies, a tap's effect goes back to the pool, flares grow and vanish, stats page.
        Enter(1);
        DigitalRuby.RainMaker.RainScript2D rain = Play.Get<DigitalRuby.RainMaker.RainScript2D>("Weather/Rain");
        HashSet<float> rains = new HashSet<float>();
        for (int i = 0; i < 10; i++) { Play.Do("wait 0.5"); rains.Add(rain.RainIntensity); }
        Assert.True(rains.Count > 3);
        Assert.All(rains, v => Assert.InRange(v, 0f, 0.95f));

        Transform pool = Host.Find("Pool").transform;
        Play.Do("tap Tree", "wait 0.5");
        GameObject fxObj = Engine.Roots.First(g => g != null && g.name == "ChipsFX(Clone)");
        Assert.True(fxObj.activeSelf);
        Play.Do("wait 0.6");
        Assert.Same(pool, fxObj.transform.parent);
        Assert.False(fxObj.activeSelf);
        Play.Do("tap Tree");
        Assert.True(fxObj.activeSelf); // reused from the pool

        Transform target = Host.Find("Canvas/Hud").transform;
        Infopanel.info.CreateFlare(target, 3, 1f);
        Transform thrower = target.GetChild(target.childCount - 1);
        Play.Do("wait 1.5");
        Assert.Equal(3, thrower.childCount);
        Assert.True(thrower.GetChild(0).localScale.x > 0.5f);
        Play.Do("wait 5");
        Assert.True(thrower == null);

        // An effect that is not pooled lives for its own timerMax.
        GameObject timed = new GameObject("Timed");
        timed.SetActive(false);
        timed.AddComponent<DestroyAfterSeconds>().timerMax = 2f;
        timed.SetActive(true);
        Play.Do("wait 1.5");
        Assert.True(timed != null);
        Play.Do("wait 1");
        Assert.True(timed == null);

        Play.Do("click Canvas/Hud/StatsButton", "wait 1", "click Canvas/StatsPanel/Resources/Header/Next");
        Assert.True(Active("Canvas/StatsPanel/Tools") && !Active("Canvas/StatsPanel/Resources"));
        Play.Do("click Canvas/StatsPanel/Tools/Header/Previous");
        Assert.True(Active("Canvas/StatsPanel/Resources") && !Active("Canvas/StatsPanel/Tools"));
    }

    // ------------------------------------------------------------------ rules

    static List<T> L<T>(params T[] items) { return new List<T>(items); }

    static List<List<int>> Lists(int n) { return Enumerable.Range(0, n).Select(i => new List<int>()).ToList(); }

    static void Ints(BinaryWriter w, List<int> l)
    {
        w.Write(l == null ? -1 : l.Count);
        if (l != null) { foreach (int x in l) { w.Write(x); } }
    }

    /// <summary>The ScoreManager file as ScoreManagerMy writes it: each list a count (-1 for null) and its items.</summary>
    static byte[] ScoreFile(List<bool> done, List<List<int>> taps, List<List<int>> tools, List<int> bought, int play, int res)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        w.Write(done == null ? -1 : done.Count);
        if (done != null) { foreach (bool b in done) { w.Write(b); } }
        foreach (List<List<int>> nested in new[] { taps, tools })
        {
            w.Write(nested == null ? -1 : nested.Count);
            if (nested != null) { foreach (List<int> l in nested) { Ints(w, l); } }
        }
        Ints(w, bought);
        w.Write(play);
        w.Write(res);
        return m.ToArray();
    }

    static void Restart(string dir, string file, byte[] bytes)
    {
        Play.Do("quit");
        File.WriteAllBytes(Play.SaveFile(dir, file), bytes);
        Play.Restart(dir);
    }

    [Fact]
    public void ScoreManagerFile_RoundTripNullListDamagedCountShortFile()
    {
        string dir = Play.Fresh();
        ScoreManagerMy s = ScoreManagerMy.info;
        s.stuffDone[3] = true;
        s.tapScores[0].AddRange(new[] { 4, 0, 2, 1 });
        s.toolScores[1].Add(7);
        s.boughtStuff[6] = 9;
        s.playTime = 321;
        s.totalResGathered = 45;
        Visit(dir, null);
        s = ScoreManagerMy.info;
        Assert.True(s.stuffDone[3]);
        Assert.Equal(L(4, 0, 2, 1), s.tapScores[0]);
        Assert.Equal(L(7), s.toolScores[1]);
        Assert.Equal((9, 321, 45, 7), (s.boughtStuff[6], s.playTime, s.totalResGathered, s.GetTotalScore()));

        // A null list (count -1) is rebuilt with 50 entries; the lists after it still load.
        List<List<int>> taps = Lists(50);
        taps[1].AddRange(new[] { 5, 6 });
        List<int> bought = Enumerable.Repeat(0, 50).ToList();
        bought[6] = 4;
        byte[] good = ScoreFile(Enumerable.Repeat(false, 50).ToList(), taps, Lists(50), bought, 11, 12);
        Restart(dir, "ScoreManager", ScoreFile(null, taps, null, bought, 11, 12));
        s = ScoreManagerMy.info;
        Assert.Equal(50, s.stuffDone.Count);
        Assert.Equal(50, s.toolScores.Count);
        Assert.Equal(L(5, 6), s.tapScores[1]);
        Assert.Equal((4, 11, 12), (s.boughtStuff[6], s.playTime, s.totalResGathered));

        // A count past the file's length, and a file cut short: fresh lists, nothing half-read.
        byte[] damaged = (byte[])good.Clone();
        BitConverter.GetBytes(int.MaxValue).CopyTo(damaged, 4 + 50);
        byte[] shortFile = good.Take(good.Length - 2).ToArray();
        foreach (byte[] bad in new[] { damaged, shortFile })
        {
            Restart(dir, "ScoreManager", bad);
            s = ScoreManagerMy.info;
            Assert.Empty(s.tapScores[1]);
            Assert.Equal((0, 0, 0), (s.boughtStuff[6], s.playTime, s.totalResGathered));
            Assert.Equal(50, s.tapScores.Count);
        }
    }

    [Serializable]
    public class Intruder
    {
        public static bool Made;
        [OnDeserialized] void Done(StreamingContext c) { Made = true; }
    }

    [Fact]
    public void TimeHandlerFile_ForeignTypeOrCutFileFallsBackAndIsRewritten()
    {
        string dir = Served(Day, () => Play.Fresh());
        Play.Do("quit");
        string timer = Play.SaveFile(dir, "Timer");
        MemoryStream foreign = new MemoryStream();
#pragma warning disable SYSLIB0011
        new BinaryFormatter().Serialize(foreign, new Intruder());
#pragma warning restore SYSLIB0011
        foreach (byte[] bad in new[] { foreign.ToArray(), File.ReadAllBytes(timer).Take(200).ToArray() })
        {
            File.WriteAllBytes(timer, bad);
            Intruder.Made = false;
            Served(Day, () => Play.Restart(dir));
            Assert.False(Intruder.Made);
            Assert.True(TimeHandler.info.timeIsSet());
            Assert.Equal(1, TimeHandler.info.visitingTimes[6][13]); // fresh lists, this visit counted
            Visit(dir, Day.AddDays(1));                              // the fallback was saved and reads back
            Assert.Equal(2, TimeHandler.info.daysInARow);
            Play.Do("quit");
        }
    }

    [Fact]
    public void TimeHandlerStreak_AcrossMonthAndYearEnd()
    {
        // Each visit is a restart with that day's internet time; row 0 starts a new save folder (its first visit: 1).
        (int y, int m, int d, int row)[] visits =
        {
            (2024, 12, 31, 1), (2025, 1, 1, 2),   // over the year's end
            (2025, 1, 31, 1),  (2025, 2, 1, 2),   // a gap starts again; over a month's end
            (2025, 2, 28, 1),  (2025, 3, 1, 2),   // over February's end
            (2028, 2, 28, 0),  (2028, 2, 29, 2), (2028, 3, 1, 3), // a leap year's 29 February
        };
        string dir = null;
        foreach (var v in visits)
        {
            DateTime date = new DateTime(v.y, v.m, v.d, 9, 0, 0, DateTimeKind.Utc);
            if (dir == null || v.row == 0) { dir = Served(date, () => Play.Fresh()); }
            else { Visit(dir, date); }
            Assert.True(Math.Max(v.row, 1) == TimeHandler.info.daysInARow, v + ": " + TimeHandler.info.daysInARow);
        }

        // A timer file from before February had 29 slots gets the 29th.
        TimeHandler.info.visitingTimes[1].RemoveAt(28);
        Visit(dir, new DateTime(2032, 2, 29, 9, 0, 0, DateTimeKind.Utc));
        Assert.Equal(1, TimeHandler.info.visitingTimes[1][28]);
    }

    /// <summary>Runs frames until the prize panel's close button is interactable; returns each row's amounts as shown.</summary>
    static List<List<string>> WatchPayout()
    {
        Transform rows = Host.Find("Canvas/PrizePanel/Rows").transform;
        Button close = Play.Get<Button>("Canvas/PrizePanel/Title/Close");
        List<List<string>> seen = new List<List<string>>();
        for (int f = 0; f < 1000 && !(f > 5 && close.interactable); f++)
        {
            Frames(1);
            for (int i = 0; i < rows.childCount; i++)
            {
                if (seen.Count <= i) { seen.Add(new List<string>()); }
                string t = rows.GetChild(i).GetChild(1).GetComponent<Text>().text;
                if (seen[i].Count == 0 || seen[i].Last() != t) { seen[i].Add(t); }
            }
        }
        Assert.True(close.interactable);
        return seen;
    }

    static string[] Counts(int from, int step, int to)
    {
        List<string> r = new List<string>();
        for (int v = from; v < to; v += step) { r.Add(v.ToString()); }
        r.Add(to.ToString());
        return r.ToArray();
    }

    [Fact]
    public void PrizeManager_MergeStepSizesAndNineEntryCap()
    {
        Play.Fresh();
        Enter(1);
        PrizeManager pm = PrizeManager.info;
        pm.AddToPrize(L(L(2), L(60)));
        pm.AddToPrize(L(L(2, 0, 1, 3), L(39, 20, 21, 100)));
        Assert.Equal(L(2, 0, 1, 3), pm.prize[0]);
        Assert.Equal(L(99, 20, 21, 100), pm.prize[1]);
        pm.GivePrize("a test");
        Assert.Equal("Prize for a test", Text("Canvas/PrizePanel/Title"));
        List<List<string>> seen = WatchPayout();
        Assert.Equal(Counts(19, 19, 99), seen[0]);  // 21..99: a fifth per tick
        Assert.Equal(Counts(1, 1, 20), seen[1]);    // up to 20: one per tick
        Assert.Equal(Counts(4, 4, 21), seen[2]);
        Assert.Equal(Counts(5, 5, 100), seen[3]);   // from 100: a twentieth per tick
        Assert.Equal(L(20, 21, 99, 100), Gameinfo.info.resAmount);
        Assert.Empty(pm.prize[0]);

        // Twelve kinds queued: the first nine are paid. (The level has four resources; give it twelve.)
        Gameinfo g = Gameinfo.info;
        g.resources = Enumerable.Range(0, 12).Select(i => "R" + i).ToArray();
        g.resImgs = new Sprite[12];
        g.resAmount = Enumerable.Repeat(0, 12).ToList();
        pm.AddToPrize(L(Enumerable.Range(0, 12).ToList(), Enumerable.Repeat(2, 12).ToList()));
        pm.GivePrize("twelve");
        Assert.Equal(Enumerable.Range(0, 9), pm.prize[0]);
        Assert.Equal(9, WatchPayout().Count);
        Assert.Equal(Enumerable.Repeat(2, 9).Concat(new[] { 0, 0, 0 }), g.resAmount);
    }

    [Fact]
    public void AchievementManager_ThresholdsAndMultipliers()
    {
        string dir = Served(Day, () => Play.Fresh());
        // Goals set before the panel first wakes: types 0 and 1 taps, 2 helpers, 3 double taps, 4 and 5 days, 6 no ads.
        int[] prizes = { 0, 0, 0, 1, 2, 2, 3, 4, 5, 6, 2, 6, 6, 6, 6, 6, 6, 6, 6, 6, 0, 3 };
        int n = prizes.Length;
        AchievementManager am = Host.Find("Canvas/AchievementsPanel").GetComponent<AchievementManager>();
        am.prizes = prizes;
        am.multiplier = new int[n];
        am.playDaysInRowToUnlock = new int[n];
        am.tapsToUnlock = new int[n];
        am.UFMsToUnlock = new int[n];
        am.doubleTapsToUnlock = new int[n];
        am.UnlockLevelsToUnlock = new int[n];
        am.completeLevelsToUnlock = new int[n];
        ScoreManagerMy.info.boughtStuff[4] = 10; // helpers woken
        ScoreManagerMy.info.boughtStuff[5] = 10; // double taps started
        Play.Do("click Canvas/Tutorials/Tutorial0/Close", "click Canvas/AchievementsButton", "wait 1");

        string row = "Canvas/AchievementsPanel/Scroll/Goals/Goal(Clone)[";
        Func<int, string> progress = i => Text(row + i + "]/Progress");
        string[] expected =
        {
            "0/200 taps", "0/1600 taps", "0/12800 taps", "0/250 taps", "10/5 helpers woken", "10/10 helpers woken",
            "10/5 doubleTaps started", "Played 1/4 days in a row", "Played 1/5 days in a row", "10/50 helpers woken",
            "10/20 helpers woken",
        };
        for (int i = 0; i < expected.Length; i++) { Assert.Equal(expected[i], progress(i)); }
        Assert.Equal("0/102400 taps", progress(20));
        Assert.Equal("10/10 doubleTaps started", progress(21));
        Assert.Equal(new[] { 4, 5, 6, 21 }, Enumerable.Range(0, n).Where(i => Play.Get<Button>(row + i + "]").interactable));
        Assert.Equal((0, 1, 2, 2), (am.multiplier[9], am.multiplier[10], am.multiplier[20], am.multiplier[21]));
        Assert.Equal(("", "*2"), (Text(row + "10]/Icon/Multiplier"), Text(row + "21]/Icon/Multiplier")));

        List<int> special = GameManagerMy.info.specialResources;
        Play.Do("click " + row + "21]", "click " + row + "6]", "click " + row + "5]", "click " + row + "10]");
        Assert.Equal(60 * 2 + 60, special[3]); // the *2 goal grants twice
        Assert.Equal(1, special[2]);
        am.GetPrize(21);
        Assert.Equal(180, special[3]);          // claimed once only
        Assert.True(Active(row + "21]/Icon/Done"));
        Assert.False(Play.Get<Button>(row + "21]").interactable);
    }

    [Fact]
    public void TownManager_CostMarkupAndNextLevelCosts()
    {
        Play.Fresh();
        Enter(1);
        // Own cost plus the unlocked tools' costs, each raised by floor(amount * (level + 1) * 0.5 / (position + 2)).
        (string item, int[] res, int[] amount)[] costs =
        {
            ("TownLevel1/Hut", new[] { 1 }, new[] { 3 }),                     // 1 + axe 1 + pickaxe 1
            ("TownLevel2/Well", new[] { 2, 1 }, new[] { 3, 1 }),              // 2 + 1 markup; bucket 1
            ("TownLevel3/Workshop", new[] { 0, 3, 1, 2 }, new[] { 3, 1, 2, 2 }), // 2 + 1; 1; sawbot 2, 2
            ("TownLevel3/Mill", new[] { 1 }, new[] { 1 }),
        };
        foreach (var c in costs)
        {
            TownItem t = Play.Get<TownItem>("Town/" + c.item);
            Assert.Equal(c.res, t.costRes);
            Assert.Equal(c.amount, t.costAmount);
        }
        TownManager tm = TownManager.info;
        Assert.Equal(3, tm.maxTownlevel);
        Assert.Equal(L(L(1), L(3)), tm.GetNextLevelCost(0));
        Assert.Equal(L(L(2, 1), L(3, 1)), tm.GetNextLevelCost(1));
        Assert.Equal(L(L(0, 3, 1, 2), L(3, 1, 3, 2)), tm.GetNextLevelCost(2)); // the mill's wood added in
        Assert.Null(tm.GetNextLevelCost(3));
        Play.Do("click Canvas/Hud/NextTownCost/Toggle", "wait 0.3");
        Assert.Equal("0/3", Text("Canvas/Hud/NextTownCost/Rows/NextCostRow(Clone)/Amount"));
    }

    [Fact]
    public void UIManagerIdlePayout_CappedByToolTimer()
    {
        Play.Fresh();
        Enter(1);
        Gameinfo g = Gameinfo.info;
        Func<int> woodAndStone = () => g.resAmount[1] + g.resAmount[2];
        // An axe (not a machine) and two sawbots (one tick per 3 s), with 30 s and 12 s left, away more than a day.
        g.activeTools = L(0, 3, 3);
        g.activeToolsTimers = L(100, 30, 12);
        g.activeToolsUpgrades = L(0, 0, 0);
        int before = woodAndStone(), now = g.lastTimePlaying + 90000;
        TimeHandler.info.currentTime = now;
        UIManager.info.SetTheTime();
        WatchPayout();
        Assert.Equal("Prize for 24h, 00m, 00s", Text("Canvas/PrizePanel/Title"));
        Assert.Equal(before + 10, woodAndStone());     // 30 s: 10 ticks; 12 s: 4 ticks, under 5 pays nothing
        Assert.Equal(L(100 - 90000, 30 - 90000, 12 - 90000), g.activeToolsTimers);
        Assert.Equal(now, g.lastTimePlaying);

        // Away less than the timer: paid for the time away.
        g.activeTools = L(3);
        g.activeToolsTimers = L(7200);
        g.activeToolsUpgrades = L(0);
        before = woodAndStone();
        TimeHandler.info.currentTime = g.lastTimePlaying + 45;
        UIManager.info.SetTheTime();
        WatchPayout();
        Assert.Equal("Prize for 00h, 00m, 45s", Text("Canvas/PrizePanel/Title"));
        Assert.Equal(before + 15, woodAndStone());
        Assert.Equal(L(7155), g.activeToolsTimers);
    }

    [Fact]
    public void UIManagerPanels_QueueClosing()
    {
        Play.Fresh();
        Enter(1);
        string craft = "Canvas/CraftingPanel", loot = "Canvas/InventoryPanel";
        // The confirm panel is open at load; opening a panel closes it a second later.
        Play.Do("click Canvas/MainButtons/CraftButton", "wait 1");
        Assert.True(Active(craft));
        Assert.False(Active("Canvas/CraftItPanel"));

        // A panel opened again while closing stays open; its button toggles it shut.
        Play.Do("click Canvas/MainButtons/CraftButton", "wait 0.5", "click Canvas/MainButtons/CraftButton", "wait 2");
        Assert.True(Active(craft));
        Assert.True(Play.Get<Animator>(craft).GetBool("Opened"));
        Play.Do("click Canvas/MainButtons/CraftButton", "wait 1");
        Assert.False(Active(craft));

        // Closing all but none: every open panel goes.
        Play.Do("click Canvas/MainButtons/LootButton", "wait 1");
        UIManager.info.ClosePanelsExept(10000);
        Play.Do("wait 1");
        Assert.False(Active(loot));

        // Reopened while the others close: queued once, it is not closed again by a stale entry.
        Play.Do("click Canvas/MainButtons/TownButton", "wait 0.3", "click Canvas/MainButtons/CraftButton", "wait 0.3",
            "click Canvas/MainButtons/LootButton", "wait 0.3", "click Canvas/MainButtons/TownButton", "wait 10");
        Assert.True(Active("Canvas/TownUpgradePanel"));

        // Two panels queued in one frame, one of them opened again the frame after the other goes:
        // the closing goes on.
        Play.Do("click Canvas/MainButtons/CraftButton", "wait 0.5");
        UIManager.info.OpenPanel(1);
        UIManager.info.OpenPanel(1);
        for (int f = 0; f < 200 && Active(loot); f++) { Frames(1); }
        string log = Play.Do("click Canvas/MainButtons/CraftButton", "wait 1", "click Canvas/MainButtons/CraftButton", "wait 1.5");
        Assert.DoesNotContain("Exception", log);
        Assert.False(Active(craft));
    }
}
