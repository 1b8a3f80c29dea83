namespace GoogleMobileAds.Api
{

    /// <summary>
    /// Native template ad types.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Only custom templates are supported.
        /// </summary>
        CustomTemplate
    }
}
