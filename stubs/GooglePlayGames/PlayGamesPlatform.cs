// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): Activate makes it
// Social's active platform; sign-in succeeds with a local user "Player"; achievement unlocks,
// increments and scores are recorded (read-only collections below) and logged; the achievements
// and leaderboard screens print what is recorded. Cleared on Engine.Resetting.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    // Present so that `using GooglePlayGames.BasicApi;` compiles; nothing in the game uses it.
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        static PlayGamesPlatform()
        {
            Engine.Resetting += () => { instance = null; DebugLogEnabled = false; };
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        readonly LocalUser user = new LocalUser();
        readonly List<string> unlocked = new List<string>();
        readonly Dictionary<string, int> increments = new Dictionary<string, int>();
        readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();

        // Every unlock reported, in order (repeats kept, so a test can see an achievement was reported once).
        public IReadOnlyList<string> UnlockedAchievements { get { return unlocked; } }
        // Total steps reported per incremental achievement.
        public IReadOnlyDictionary<string, int> AchievementIncrements { get { return increments; } }
        // Every score reported, in order: leaderboard id and score.
        public IReadOnlyList<KeyValuePair<string, long>> ReportedScores { get { return scores; } }

        public ILocalUser localUser { get { return user; } }

        public bool IsAuthenticated() { return user.authenticated; }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if (!Report(callback))
                return;
            unlocked.Add(achievementId);
            Debug.Log("Play Games: achievement unlocked: " + achievementId);
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (progress >= 100)
                UnlockAchievement(achievementId, callback);
            else if (Report(callback))
            {
                Debug.Log("Play Games: achievement revealed: " + achievementId);
                callback?.Invoke(true);
            }
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            if (!Report(callback))
                return;
            int total;
            increments.TryGetValue(achievementId, out total);
            increments[achievementId] = total + steps;
            Debug.Log("Play Games: achievement " + achievementId + " incremented by " + steps);
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Report(callback))
                return;
            scores.Add(new KeyValuePair<string, long>(board, score));
            Debug.Log("Play Games: score " + score + " posted to " + board);
            callback?.Invoke(true);
        }

        public void ShowAchievementsUI()
        {
            string shown = string.Join(", ", unlocked.Distinct()
                .Concat(increments.Select(i => i.Key + " +" + i.Value)));
            Debug.Log("Play Games achievements: " + (shown.Length > 0 ? shown : "none"));
        }

        public void ShowLeaderboardUI()
        {
            string shown = string.Join(", ", scores.GroupBy(s => s.Key).Select(g => g.Key + " " + g.Max(s => s.Value)));
            Debug.Log("Play Games leaderboard: " + (shown.Length > 0 ? shown : "none"));
        }

        // A report from a signed-out player fails, as the service would.
        bool Report(Action<bool> callback)
        {
            if (user.authenticated)
                return true;
            Debug.Log("Play Games: not signed in; report ignored");
            callback?.Invoke(false);
            return false;
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get { return authenticated ? "Player" : ""; } }

            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated)
                {
                    authenticated = true;
                    Debug.Log("Play Games: signed in as Player");
                }
                callback?.Invoke(true);
            }
        }
    }
}
