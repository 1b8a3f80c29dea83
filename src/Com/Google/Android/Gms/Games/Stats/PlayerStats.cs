using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// <code> Interface com.google.android.gms.games.stats.PlayerStats</code>
    /// <para> An Object containing all the player stats fields defined at (INSERT URL HERE). Field
    /// descriptions can be found at that link as well. </para>
    /// </summary>
    public interface PlayerStats
    {

        /// <summary>
        /// Getters that mirror the Play Games player stats fields.
        /// </summary>
        float getAverageSessionLength();

        float getChurnProbability();

        int getDaysSinceLastPlayed();

        int getNumberOfPurchases();

        int getNumberOfSessions();

        float getSessionPercentile();

        float getSpendPercentile();

        float getSpendProbability();

        float getHighSpenderProbability();

        float getTotalSpendNext28Days();
    }
}
