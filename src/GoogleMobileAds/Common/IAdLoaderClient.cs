using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    // This is an iOS only ad format that allows loading a single ad. Custom native ads *only* support
    // loads - they don't support things like refresh. Also, due to Unity limitations, only custom native
    // templates are supported, which makes this experience pretty different from other ad formats.
    public interface IAdLoaderClient
    {
        // This event is raised when an ad is unable to load. 
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        // This event is raised when a native ad is loaded for the CustomNativeTemplateId.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// The result arrives through the events. Listeners should be subscribed before calling.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
