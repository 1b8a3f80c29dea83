using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This interface describes Banner ads, which are rectangular-shaped ads that can be "anchored" to,
    // for example, the top or bottom of the screen. They can stay on the screen while users are
    // interacting with the underlying content and they can refresh after a period of time.
    //
    // Along with ratangular-shaped ads, there are also smart banner ads.
    public interface IBannerClient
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

        // This creates a Banner given the ad unit ID and the size. The position of the banner is also specified.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
        // Creates a banner given the ad unit ID and the size. Its position is customized by supplying the x and y values.
        // Position is calculated from the top-left corner of the screen.
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

        // This loads a banner.
        void LoadAd(AdRequest request);
        // Showing the banner will make it visible. Calling show on a banner that is already visible has
        // no effect. Note that ads are shown automatically after loading unless the ad view is created
        // with visibility turned off.
        void ShowBannerView();
        // Hiding the banner will make it invisible. Calling hide on a banner that is already invisible
        // has no effect.
        void HideBannerView();
        // Call this when the banner is no longer needed. This removes it from the screen. You cannot
        // display it again after it has been destroyed. If you wish to display a banner, you must
        // create a new one.
        void DestroyBannerView();
    }
}
