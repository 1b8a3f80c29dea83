using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Access to one loaded custom native ad. Asset keys come from GetAvailableAssetNames.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Returns the Custom Native Template ID.
        string GetTemplateId();
        // Returns data for "image" type assets.
        byte[] GetImageByteArray(string key);
        // Returns a list of the names of assets available in the custom native object.
        List<string> GetAvailableAssetNames();
        // Returns text data for "template" type assets.
        string GetText(string key);
        // Indicates that a user has clicked a custom asset.
        void PerformClick(string assetName);
        // Register the custom native ad view for user interactions.
        void RecordImpression();
    }
}
