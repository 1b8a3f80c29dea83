using Com.Google.Android.Gms.Common.Api;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// <code>Interface com.google.android.gms.games.stats.Stats</code>
    /// <para> Entry point for loading stats on a per player basis. Instances of this class can be
    /// retrieved from GamesClass. </para>
    /// </summary>
    public interface Stats
    {

        /// <summary>
        /// The bool argument is passed straight through. The result is delivered through a
        /// PendingResult.
        /// </summary>
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1,
            bool arg_bool_2);
    }
}
