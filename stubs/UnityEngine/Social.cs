// Stand-in for the game engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a
// front for the active social platform. Until one is set (PlayGamesPlatform.Activate), sign-in fails
// and the screens just say so.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        static Social()
        {
            Engine.Resetting += () => active = null;
        }

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new NoPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

        /// <summary>
        /// When no platform is set, sign-in always reports false and both screens only log. In the
        /// editor, Unity's default local platform signs in successfully.
        /// </summary>
        class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: no platform active; sign-in failed");
                if (callback != null)
                    callback(false);
            }

            public void ShowAchievementsUI() { Debug.Log("Social: no platform active"); }
            public void ShowLeaderboardUI() { Debug.Log("Social: no platform active"); }
        }
    }
}
