// Stand-in for Unity Ads (UnityEngine.Advertisements): a plain test-ad service. Placements are
// ready the frame after Initialize; Show finishes at once (ShowResult.Finished) and the next ad is
// ready again a frame later.
using System;
using GoogleMobileAds.Common;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;
        static bool ready;

        static Advertisement()
        {
            Engine.Resetting += () => { initialized = false; ready = false; isShowing = false; };
        }

        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            if (initialized)
                return;
            initialized = true;
            NextFrame.Run(() => ready = true);
        }

        public static bool IsReady(string placementId) { return ready; }

        /// <summary>
        /// Unity Ads reports the result when the ad closes; this stub calls back before Show
        /// returns, so isShowing never reads true outside it.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
            if (!ready)
            {
                Debug.Log("Unity Ads: no ad ready for " + placementId);
                callback?.Invoke(ShowResult.Failed);
                return;
            }
            ready = false;
            isShowing = true;
            Debug.Log("Unity Ads: ad shown: " + placementId);
            isShowing = false;
            NextFrame.Run(() => ready = true);
            callback?.Invoke(ShowResult.Finished);
        }
    }
}
