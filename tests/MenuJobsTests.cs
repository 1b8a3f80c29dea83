// Menu jobs J1–J10 of shared/JOBS.md, played through the host's menu scene (build index 0),
// then a few rules those jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DigitalRuby.RainMaker;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each Fact starts its own game through Play.Fresh or Host.Start, reads the scene through
/// Host.Find paths, and checks the saved state through the GameManagerMy, ScoreManagerMy and
/// TimeHandler singletons. xUnit makes a new instance for each test and disposes it afterwards.
/// </summary>
public class MenuJobsTests : IDisposable
{
    // Time servers live until the test ends and get a moment to go back to waiting for a request:
    // TimeServer (Play.cs) crashes the test run if it is stopped between two requests.
    readonly List<TimeServer> servers = new List<TimeServer>();

    /// <summary>From now on the game's time fetches get this date.</summary>
    void ServeDate(DateTime utc) { servers.Add(new TimeServer(utc)); }

    public void Dispose()
    {
        // The pause is skipped when the test served no date, so those tests end without the delay.
        if (servers.Count > 0) { System.Threading.Thread.Sleep(200); }
        // Each TimeServer.Dispose clears http_proxy and stops its listener.
        servers.ForEach(s => s.Dispose());
    }

    const string Worlds = "Canvas/Levels/Worlds/";
    /// <summary>
    /// Callers append "[i]" to pick the i-th goal row among the same-named clones, for example
    /// Goals + "[4]".
    /// </summary>
    const string Goals = "Canvas/AchievementsPanel/Scroll/Goals/Goal(Clone)";
    /// <summary>
    /// Callers append the day number, so Days + "5" is the fifth day's button.
    /// </summary>
    const string Days = "Canvas/Christmas/Days/Day";

    /// <summary>
    /// A missing object counts as inactive instead of failing, so absent UI can be asserted as
    /// hidden.
    /// </summary>
    static bool Active(string path)
    {
        GameObject go = Host.Find(path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// Play.Get asserts that the path exists before reading its Text component.
    /// </summary>
    static string Text(string path) { return Play.Get<Text>(path).text; }

    static bool Interactable(string path) { return Play.Get<Button>(path).interactable; }

    /// <summary>
    /// Counts matching lines, not occurrences: for "a X\nb\nX X" and "X" the result is 2.
    /// </summary>
    static int Count(string log, string what) { return log.Split('\n').Count(l => l.Contains(what)); }

    /// <summary>What the game printed while the action ran (e.g. a start's first frames).</summary>
    static string Logged(Action action)
    {
        // Play.Restart discards the result of its own "wait 1" command, so only what the game
        // wrote to the console during the action is captured here.
        TextWriter console = Console.Out;
        StringWriter sw = new StringWriter();
        Console.SetOut(sw);
        // The finally block restores the real console even when the action throws, so later output
        // is not lost.
        try { action(); }
        finally { Console.SetOut(console); }
        return sw.ToString();
    }

    /// <summary>
    /// Noon UTC keeps the same calendar day under any offset of up to 11 hours either way.
    /// </summary>
    static DateTime Utc(int year, int month, int day) { return new DateTime(year, month, day, 12, 0, 0, DateTimeKind.Utc); }

    /// <summary>Plays world 1 and goes back to the menu through "Go to Main Menu ?".</summary>
    static string VisitWorld1()
    {
        // Three seconds let each scene load; the Yes on the CraftItPanel box confirms leaving the
        // level. The returned log covers the whole round trip.
        return Play.Do("click " + Worlds + "World1/Play", "wait 3", "click Canvas/Hud/MenuButton", "wait 1",
            "click Canvas/CraftItPanel/Box/Yes", "wait 3");
    }

    [Fact]
    public void J1_FirstRunPlaysSplashSignsInAndShowsTutorial0()
    {
        // Fresh runs inside Logged so the splash line printed during the first frames is captured.
        string log = Logged(() => Play.Fresh());
        Assert.Equal(1, Count(log, "PlayFullScreenMovie: Splash.mp4"));
        Assert.False(Active("Canvas/Splash/Black"));
        Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
        // The version label is the application version with a "v" in front.
        Assert.Equal("v" + Application.version, Text("Canvas/Version"));
        Assert.True(Active("Canvas/Tutorials/Tutorial0"));
        Assert.False(Active("Canvas/Tutorials/Tutorial7"));
        // World 1 costs 0 taps; world 2 is locked at "score / 20"; no saves yet.
        Assert.True(Interactable(Worlds + "World1/Play"));
        Assert.False(Active(Worlds + "World1/Play/Lock"));
        Assert.False(Interactable(Worlds + "World2/Play"));
        // The lock label reads the current score over the 20 needed.
        Assert.Equal("0 / 20", Text(Worlds + "World2/Play/Lock/Text"));
        Assert.False(Active(Worlds + "World1/Saved"));
        Assert.False(Active(Worlds + "World2/Saved"));

        Play.Do("click Canvas/Tutorials/Tutorial0/Close");
        // Closing the tutorial records index 0 as seen.
        Assert.Contains(0, GameManagerMy.info.tutorialsSeen);
        // Back from world 1: no second splash, no tutorial 0, and only world 1 shows its save marker.
        log = VisitWorld1();
        // Build index 0 is the menu scene, so the round trip ended back at the menu.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.DoesNotContain("PlayFullScreenMovie", log);
        Assert.False(Active("Canvas/Tutorials/Tutorial0"));
        Assert.True(Active(Worlds + "World1/Saved"));
        Assert.False(Active(Worlds + "World2/Saved"));
    }

    [Fact]
    public void J2_PlayButtonSetsLevelAndLoadsItsSceneThroughTheLoadingPanel()
    {
        string dir = Play.Fresh();
        // Added on a fresh save, these 20 taps are written when the game quits and reach the 20
        // that world 2 needs after the restart.
        ScoreManagerMy.info.tapScores[0].Add(20); // 20 taps in world 1, kept on the way out
        Play.Do("quit");
        Play.Restart(dir);
        Assert.True(Interactable(Worlds + "World2/Play"));
        Assert.False(Active(Worlds + "World2/Play/Lock"));

        // "show" prints the path followed by its current text, which is what the Loading check
        // reads.
        string log = Play.Do("click " + Worlds + "World2/Play", "show Canvas/Loading/Panel/Text");
        // Levels are counted from zero, so World2's button sets currentLevel to 1.
        Assert.Equal(1, GameManagerMy.info.currentLevel);
        Assert.Contains("Banner ad hidden", log);
        Assert.Contains("Canvas/Loading/Panel/Text: Loading", log);

        log = Play.Do("wait 3");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("New Song Started", log);
        AudioSource[] music = Host.Find("AudioManager").GetComponents<AudioSource>();
        // At least one of the AudioManager sources must be playing a LevelMusic clip.
        Assert.Contains(music, s => s.isPlaying && s.clip.name.StartsWith("LevelMusic"));
    }

    [Fact]
    public void J3_ResetWorldConfirmDeletesItsSaveAndHidesTheMarker()
    {
        Play.Fresh();
        VisitWorld1();
        // World 1's save file is index 0.
        Assert.True(File.Exists(Gameinfo.SaveFilePath(0)));
        Assert.True(Active(Worlds + "World1/Saved"));

        // The shared confirm: "No" on the quit question does nothing, and its action never fires later.
        Play.Do("click Canvas/Quit", "click Canvas/AreYouSure/Panel/No", "wait 2");
        Assert.False(Active("Canvas/AreYouSure/Panel"));
        // Reset opens the same AreYouSure panel, with the world named in the question.
        string log = Play.Do("click " + Worlds + "World1/Saved/Reset", "show Canvas/AreYouSure/Panel/Question");
        Assert.Contains("Reset World 1 ?", log);
        Play.Do("click Canvas/AreYouSure/Panel/Yes", "wait 2");
        // HasQuit staying false shows the earlier "No" left no quit action pending for this Yes.
        Assert.False(Engine.HasQuit);
        Assert.False(File.Exists(Gameinfo.SaveFilePath(0)));
        Assert.False(Active(Worlds + "World1/Saved"));
        Assert.False(Active("Canvas/AreYouSure/Panel"));
    }

    [Fact]
    public void J4_QuitConfirmLeavesAndEveryManagerSaves()
    {
        string dir = Play.Fresh();
        // Base names of the three save files; SaveFile matches the part of a name before its first
        // dot.
        string[] files = { "GameManager", "ScoreManager", "Timer" };
        Play.Do("click Canvas/Tutorials/Tutorial0/Close");
        string log = Play.Do("click Canvas/Quit", "show Canvas/AreYouSure/Panel/Question");
        Assert.Contains("Canvas/AreYouSure/Panel/Question: Leave ", log);
        // On a new folder none of the three exists until the game quits.
        Assert.DoesNotContain(files, f => Play.SaveFile(dir, f) != null);

        Play.Do("click Canvas/AreYouSure/Panel/Yes");
        Assert.True(Engine.HasQuit);
        // The file name is the assertion message, so a failure names the missing save.
        Assert.All(files, f => Assert.True(Play.SaveFile(dir, f) != null, f));
        Play.Restart(dir);
        // After the restart the tutorial flag can only come from the saved GameManager file.
        Assert.Contains(0, GameManagerMy.info.tutorialsSeen);
        Assert.False(Active("Canvas/Tutorials/Tutorial0"));
    }

    [Fact]
    public void J5_MusicAndSoundSwitches()
    {
        Play.Fresh();
        AudioSource[] music = Host.Find("AudioManager").GetComponents<AudioSource>();
        // The click effects play on this separate child source.
        AudioSource effects = Play.Get<AudioSource>("AudioManager/Effects");
        Assert.Contains(music, s => s.isPlaying);

        // One click turns music off, stops every music source and swaps the button sprite to
        // AudioOff.
        Play.Do("click Canvas/Music");
        Assert.False(GameManagerMy.info.musicOn);
        Assert.DoesNotContain(music, s => s.isPlaying);
        Assert.Equal("AudioOff", Play.Get<Image>("Canvas/Music").sprite.name);
        Play.Do("wait 2", "click Canvas/Music");
        Assert.True(GameManagerMy.info.musicOn);
        Assert.Contains(music, s => s.isPlaying);
        Assert.Equal("AudioOn", Play.Get<Image>("Canvas/Music").sprite.name);

        // The sound button's own click effect plays only while sound is on.
        Play.Do("wait 2", "click Canvas/Sound");
        Assert.False(GameManagerMy.info.sfxOn);
        // Turning sound off also silences the button's own click effect.
        Assert.False(effects.isPlaying);
        Assert.Equal("AudioOff", Play.Get<Image>("Canvas/Sound").sprite.name);
        Play.Do("wait 2", "click Canvas/Sound");
        Assert.True(GameManagerMy.info.sfxOn);
        Assert.True(effects.isPlaying);
    }

    [Fact]
    public void J6_AchievementRowsShowProgressAndPayOnce()
    {
        // Four days in a row, each run with internet time.
        string dir = null;
        // Four runs on consecutive dates. Each run after the first quits, which saves the streak,
        // then restarts with the next day's server already listening.
        for (int i = 0; i < 4; i++)
        {
            if (dir != null) { Play.Do("quit"); }
            ServeDate(Utc(2026, 3, 10).AddDays(i));
            if (dir == null) { dir = Play.Fresh(); } else { Play.Restart(dir); }
        }
        // Four consecutive days make a streak of 4.
        Assert.Equal(4, TimeHandler.info.daysInARow);
        Assert.True(Active("Canvas/AchievementsButton"));

        Play.Do("click Canvas/AchievementsButton", "wait 1");
        // The panel builds seven goal rows.
        Assert.Equal(7, Host.Find("Canvas/AchievementsPanel/Scroll/Goals").transform.childCount);
        Assert.Equal("0/200 taps", Text(Goals + "[0]/Progress"));
        Assert.False(Interactable(Goals + "[0]"));
        // Goal 5 needs five days, so at four it stays locked while goal 4 is complete and
        // claimable.
        Assert.Equal("Played 4/5 days in a row", Text(Goals + "[5]/Progress"));
        Assert.False(Interactable(Goals + "[5]"));
        Assert.Equal("Played 4/4 days in a row", Text(Goals + "[4]/Progress"));
        Assert.True(Interactable(Goals + "[4]"));

        int power = GameManagerMy.info.specialResources[0];
        // The second click is refused ("not interactable"), so the reward of 3 is paid once.
        string log = Play.Do("click " + Goals + "[4]", "click " + Goals + "[4]");
        Assert.Contains("not interactable", log);
        Assert.Equal(power + 3, GameManagerMy.info.specialResources[0]);
        Assert.False(Interactable(Goals + "[4]"));
        Assert.Equal("Claimed", Text(Goals + "[4]/Icon/Done/Text"));
        // localAchievements[0][4] is the claimed flag for goal row 4.
        Assert.Equal(1, TimeHandler.info.localAchievements[0][4]);
    }

    [Fact]
    public void J7_DecemberPrizeOfTheDayClaimsOnce()
    {
        // 5 December, so the calendar's day 5 is today.
        ServeDate(Utc(2026, 12, 5));
        Play.Fresh();
        Assert.True(Active("Canvas/SeasonalButton"));
        Assert.True(Interactable("Canvas/SeasonalButton"));

        Play.Do("click Canvas/SeasonalButton", "wait 1");
        // Only today's day is claimable: day 4 is disabled without a lock, and day 6 is still
        // locked.
        Assert.True(Interactable(Days + "5"));
        Assert.False(Active(Days + "5/Lock"));
        Assert.False(Interactable(Days + "4"));
        Assert.False(Interactable(Days + "6"));
        Assert.True(Active(Days + "6/Lock"));

        // Day 5's prize is three power crystals.
        string log = Play.Do("click " + Days + "5", "click " + Days + "5");
        Assert.Contains("not interactable", log);
        Assert.Equal(3, GameManagerMy.info.specialResources[0]);
        // Day 5 is stored at index 4, counting from zero.
        Assert.Equal(1, TimeHandler.info.localAchievements[1][4]);
        // After the panel is closed and reopened, day 5 stays disabled and the crystal count stays
        // at 3.
        Play.Do("click Canvas/Christmas/Close", "wait 2", "click Canvas/SeasonalButton", "wait 1");
        Assert.False(Interactable(Days + "5"));
        Assert.Equal(3, GameManagerMy.info.specialResources[0]);
    }

    [Fact]
    public void J8_MenuWeatherFollowsTheSeasonAndVariesTheRain()
    {
        // The menu reads the season at its start, before this run's time arrives: it is the one saved
        // by the last run with a date.
        ServeDate(Utc(2026, 10, 15));
        // In this first run the date arrives after the menu has read the season, but the run still
        // saves season 2 for the next start.
        string dir = Play.Fresh();
        Assert.Equal(2, ScoreManagerMy.info.boughtStuff[2]);
        Play.Do("quit");
        ServeDate(Utc(2026, 10, 16));
        // Seed 3 fixes Unity's random sequence, so the rain values sampled below repeat from run
        // to run.
        Play.Restart(dir, seed: 3);
        Assert.True(Active("MenuWeather/RainAutumn"));
        Assert.All(new[] { "Spring", "Summer", "Winter" }, s => Assert.False(Active("MenuWeather/Rain" + s)));
        Assert.True(Active("Trees/AutumnTrees"));
        Assert.False(Active("Trees/GreenTrees"));
        Assert.Equal("GroundAutumn", Play.Get<MeshRenderer>("Ground").material.name);
        Assert.Equal("SkyAutumn", Play.Get<MeshRenderer>("Background").material.name);
        // The light colour is entry 2 of dirLightCols, matching season 2.
        Assert.Equal(Play.Get<MainMenuWeather>("MenuWeather").dirLightCols[2], Play.Get<Light>("Directional Light").color);

        RainScript2D rain = Play.Get<RainScript2D>("MenuWeather/RainAutumn");
        Transform fire = Host.Find("FirePit").transform;
        float[] seen = new float[8];
        // Eight samples taken 3 s apart. Each intensity r stays within 0 to 0.95 and sets the
        // fire: r = 0.4 gives a scale of 0.5 × 0.6 = 0.3 and a light and smoke value of 0.6.
        for (int i = 0; i < seen.Length; i++)
        {
            Play.Do("wait 3");
            seen[i] = rain.RainIntensity;
            Assert.InRange(seen[i], 0f, 0.95f);
            Assert.Equal(0.5f * (1f - seen[i]), fire.localScale.x, 4);
            // Smoke and light scale from their start values (1), not from the last change.
            Assert.Equal(1f - seen[i], Play.Get<Light>("FirePit/FireLight").intensity, 4);
            Assert.Equal(1f - seen[i], Play.Get<ParticleSystem>("FirePit/Smoke").main.startSizeMultiplier, 4);
        }
        // Zip pairs each sample with the one before it; the rain must both rise and fall at least
        // once.
        Assert.Contains(seen.Skip(1).Zip(seen), p => p.First > p.Second);
        Assert.Contains(seen.Skip(1).Zip(seen), p => p.First < p.Second);

        // Disabled and enabled again, the rain varies again.
        Host.Find("MenuWeather").SetActive(false);
        Play.Do("wait 1");
        Host.Find("MenuWeather").SetActive(true);
        float before = rain.RainIntensity;
        Play.Do("wait 1");
        Assert.NotEqual(before, rain.RainIntensity);
    }

    [Fact]
    public void J9_PlayGamesSignsInReportsOncePostsScoreAndShowsScreens()
    {
        string dir = Play.Fresh();
        Assert.True(PlayGames.info.playerAuthenticated);
        // The first sign-in unlocks only the welcome achievement.
        Assert.Equal(new[] { GPGSIds.achievement_welcome }, PlayGamesPlatform.Instance.UnlockedAchievements);
        Assert.Contains(0, GameManagerMy.info.achievementsDone);

        // The posted score comes from scores[0], so it is set before the clicks.
        GameManagerMy.info.scores[0] = 42;
        string log = Play.Do("click Canvas/PlayGamesButtons/PostScore", "click Canvas/PlayGamesButtons/Leaderboard",
            "click Canvas/PlayGamesButtons/Achievements");
        // Exactly one score is reported, with the maximum-taps id and 42.
        Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<string, long>(GPGSIds.leaderboard_maximum_taps, 42) },
            PlayGamesPlatform.Instance.ReportedScores);
        // Two of the three clicks print this leaderboard line.
        Assert.Equal(2, Count(log, "Play Games leaderboard: " + GPGSIds.leaderboard_maximum_taps + " 42"));
        Assert.Contains("Play Games achievements: " + GPGSIds.achievement_welcome, log);

        // Next run: signed in again, but the welcome achievement is not reported twice.
        Play.Do("quit");
        Play.Restart(dir);
        Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
        // The unlocked list belongs to the new run; welcome is already in achievementsDone, so it
        // is not reported again.
        Assert.Empty(PlayGamesPlatform.Instance.UnlockedAchievements);
    }

    [Fact]
    public void J10_LinkButtonsOpenTheirAddresses()
    {
        Play.Fresh();
        string log = Play.Do("click Canvas/Links/Website", "click Canvas/Links/Tweet", "click Canvas/Links/Privacy",
            "click Canvas/Links/MoreGames");
        // "\r" is removed so the "\n" after the URL checks that the address ends the line on any
        // line-ending convention.
        Assert.Contains("OpenURL: " + MenuScene.WebsiteUrl + "\n", log.Replace("\r", ""));
        // The tweet text is percent-encoded: %0A is a newline and %23 is '#'.
        Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=Check+out+this+clicker+game!%0A%23", log);
        // An encoded Play Store link whose query ends in "id=".
        Assert.Contains("%0Ahttps%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3D", log);
        Assert.Contains("OpenURL: " + MenuScene.PrivacyUrl + "\n", log.Replace("\r", ""));
        Assert.Contains("OpenURL: " + MenuScene.MoreGamesUrl + "\n", log.Replace("\r", ""));
    }

    // ---- rules the menu jobs rest on ----

    [Fact]
    public void SeasonalButton_DimmedInNovember_AndBothButtonsWaitForInternetTime()
    {
        // Device time only: time is set, but neither the seasonal nor the achievements button shows.
        Play.Fresh();
        // With no time server the fetch falls back to device time within these 6 seconds.
        Play.Do("wait 6");
        Assert.True(TimeHandler.info.timeIsSet());
        Assert.False(TimeHandler.info.internetTime);
        Assert.False(Active("Canvas/SeasonalButton"));
        Assert.False(Active("Canvas/AchievementsButton"));

        ServeDate(Utc(2026, 11, 20));
        Play.Fresh();
        Assert.True(Active("Canvas/SeasonalButton"));
        Assert.True(Active("Canvas/AchievementsButton"));
        // From 20 November to 1 December is 11 days.
        Assert.Equal("11 More Days !", Text("Canvas/SeasonalButton/Days"));
        // Half alpha dims the button; it is also not interactable, so no panel opens.
        Assert.Equal(0.5f, Play.Get<Image>("Canvas/SeasonalButton").color.a, 3);
        Assert.Contains("not interactable", Play.Do("click Canvas/SeasonalButton"));
        Assert.False(Active("Canvas/Christmas"));
    }

    [Fact]
    public void PlayGames_SignInAskedFirstWhenSignedOut_AndAmazonTurnsItOff()
    {
        // Before the splash has run, the leaderboard button signs in instead of opening.
        Host.Start(Path.Combine(Path.GetTempPath(), "tapgame-tests", Guid.NewGuid().ToString("N")), false);
        string log = Play.Do("click Canvas/PlayGamesButtons/Leaderboard");
        Assert.Contains("Login Process", log);
        Assert.DoesNotContain("Play Games leaderboard", log);
        Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
        // After a second, the second click opens the leaderboard.
        log = Play.Do("wait 1", "click Canvas/PlayGamesButtons/Leaderboard");
        Assert.Contains("Play Games leaderboard", log);
        // The splash's sign-in after that reports nothing new.
        Assert.Equal(new[] { GPGSIds.achievement_welcome }, PlayGamesPlatform.Instance.UnlockedAchievements);

        // The Amazon flag hides the Play Games buttons, skips sign-in and unlocks nothing.
        log = Logged(() => Play.Fresh(amazon: true));
        Assert.False(Active("Canvas/PlayGamesButtons"));
        Assert.DoesNotContain("Login Process", log);
        Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
        Assert.Empty(PlayGamesPlatform.Instance.UnlockedAchievements);
        Assert.Empty(GameManagerMy.info.achievementsDone);
    }

    [Fact]
    public void Tutorial7_RateUsShownAfterTutorial0_AndOnlyOnce()
    {
        string dir = Play.Fresh();
        // The flag is set in memory and saved by the quit that follows.
        GameManagerMy.info.showRateUsAtStartMenu = true;
        Play.Do("quit");
        Play.Restart(dir);
        // Tutorial 0 comes first while it is unseen.
        Assert.True(Active("Canvas/Tutorials/Tutorial0"));
        Assert.False(Active("Canvas/Tutorials/Tutorial7"));

        // Closing tutorial 0 does not bring up tutorial 7 in the same run; the next start does.
        Play.Do("click Canvas/Tutorials/Tutorial0/Close", "wait 1");
        Assert.False(Active("Canvas/Tutorials/Tutorial7"));
        Play.Do("quit");
        Play.Restart(dir);
        Assert.True(Active("Canvas/Tutorials/Tutorial7"));
        string log = Play.Do("click Canvas/Tutorials/Tutorial7/Rate");
        // Rate opens RateUrl and records tutorial 7 as seen.
        Assert.Contains("OpenURL: " + MenuScene.RateUrl, log);
        Assert.Contains(7, GameManagerMy.info.tutorialsSeen);

        Play.Do("quit");
        Play.Restart(dir);
        // Being marked as seen keeps tutorial 7 from showing on later starts.
        Assert.False(Active("Canvas/Tutorials/Tutorial7"));
    }
}
