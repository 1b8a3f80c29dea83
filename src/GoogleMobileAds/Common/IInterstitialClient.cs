using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This interface describes interstitial ads. Interstitial ads are full-screen ads that cover the
    // interface of their host app. They have several opportunities to present an ad:
    // 1. When loading is complete.
    // 2. Instead of showing an ad view, when a user taps a button that’s set to present an interstitial.
    // 3. When an app transistions naturally from one "screen" to another.
    // In all cases, apps should pause certain activities, such as game play, when the ad is about to
    // appear and resume after it dismisses.
    //
    // Interstitial ads differ from banner ads because they are intended to be shown at natural
    // breakpoints in an app, such as during transitions from one activity to another, or after
    // completing a level in a game.
    public interface IInterstitialClient
    {
        // This event is raised when an ad loading operation successfully completes.
        event EventHandler<EventArgs> OnAdLoaded;
        // This event is raised when an ad loading operation completes with an error.  This event
        // provides an error code which indicates the possible reason for ad failure.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        // This event is raised just before displaying a fullscreen view after the user taps on an ad.
        event EventHandler<EventArgs> OnAdOpening;
        // This event is raised when the user returned from the fullscreen view that was opened after
        // the user clicked on an ad.
        event EventHandler<EventArgs> OnAdClosed;
        // This event is raised when the user has left the app after clicking on an ad, e.g. to go to
        // the browser.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // This method creates an interstitial ad using the ad unit ID provided.
        void CreateInterstitialAd(string adUnitId);
        // This loads an interstitial.
        void LoadAd(AdRequest request);
        // Check if the interstitial ad has loaded. Calling show when the ad has not loaded
        // has no effect other than a log.
        bool IsLoaded();
        // Call this method if you would like to show an interstitial.
        void ShowInterstitial();
        // Call this when your interstitial is no longer needed to manage memory.
        void DestroyInterstitial();
    }
}
