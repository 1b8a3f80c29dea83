// Stand-in for the Google Mobile Ads (AdMob) SDK, GoogleMobileAds.Api: a plain test-ad service.
// Loads succeed on the next frame; Show raises opening, started, rewarded (rewarded videos) and
// closed, after which the ad must be loaded again; banner calls are logged.
using System;
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is ignored.
            /// </summary>
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        static RewardBasedVideoAd() { Engine.Resetting += () => instance = null; }
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067 // never raised: loads always succeed and nobody leaves the app
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        bool loaded;
        string adUnitId;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            NextFrame.Run(() =>
            {
                if (this != instance)
                    return;
                loaded = true;
                this.adUnitId = adUnitId;
                Raise(OnAdLoaded, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Unlike the SDK, which raises these events as the ad plays and is closed by the player,
        /// this stub raises them all before Show returns.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("Rewarded video ad not loaded; nothing shown");
                return;
            }
            loaded = false;
            Debug.Log("Rewarded video ad shown: " + adUnitId);
            Raise(OnAdOpening, EventArgs.Empty);
            Raise(OnAdStarted, EventArgs.Empty);
            // The reward is fixed here; the SDK reports the reward set for the ad unit.
            Raise(OnAdRewarded, new Reward { Type = "Reward", Amount = 1 });
            Raise(OnAdClosed, EventArgs.Empty);
        }

        // Handlers of a script whose object has been destroyed (an earlier scene's) are not called.
        void Raise<T>(EventHandler<T> handlers, T args)
        {
            if (handlers == null)
                return;
            foreach (EventHandler<T> h in handlers.GetInvocationList())
                if (!(h.Target is UnityEngine.Object o) || o != null)
                    h(this, args);
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { NextFrame.Run(() => loaded = true); }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("Interstitial ad not loaded; nothing shown");
                return;
            }
            loaded = false;
            Debug.Log("Interstitial ad shown: " + adUnitId);
        }

        public void Destroy() { loaded = false; Debug.Log("Interstitial ad destroyed: " + adUnitId); }
    }

    public class BannerView
    {
        readonly string adUnitId;

        /// <summary>
        /// adSize and position are ignored in this stub; the SDK uses them to size and place the
        /// banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) { Debug.Log("Banner ad loaded: " + adUnitId); }
        public void Show() { Debug.Log("Banner ad shown: " + adUnitId); }
        public void Hide() { Debug.Log("Banner ad hidden: " + adUnitId); }
        public void Destroy() { Debug.Log("Banner ad destroyed: " + adUnitId); }
    }
}
