namespace GoogleMobileAds.Api
{
    /// The gender assoicated with a user.
    public enum Gender
    {
        /// <summary>
        /// Unknown is the default value, 0.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
