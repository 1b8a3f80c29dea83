namespace DigitalRuby.LightningBolt
{

    /// <summary>
    /// Note that the Loop and PingPong summaries appear swapped relative to their names.
    /// </summary>
    public enum LightningBoltAnimationMode
    {
        /// <summary>
        /// No animation, the bolt just does fade in / out
        /// </summary>
        None,

        /// <summary>
        /// Cycle through all animation frames randomly
        /// </summary>
        Random,

        /// <summary>
        /// Cycle through animation frames once then remove the lightning bolt
        /// </summary>
        Loop,

        /// <summary>
        /// Cycle through all animation frames repeatedly (forward/backward)
        /// </summary>
        PingPong
    };
}
