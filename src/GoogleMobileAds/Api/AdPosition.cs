namespace GoogleMobileAds.Api
{
    // The position of your ad on your view. Like iOS, you can choose a position at the top or
    // bottom of the screen. In addition, you can choose the lower left or right corners or center of
    // the screen.
    public enum AdPosition
    {
        /// <summary>
        /// Fixed screen anchors. Custom x/y placement uses the other CreateBannerView overload.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }
}
