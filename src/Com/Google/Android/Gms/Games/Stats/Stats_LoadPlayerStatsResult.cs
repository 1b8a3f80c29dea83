using Com.Google.Android.Gms.Common.Api;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// <code>Interface com.google.android.gms.games.stats.Stats.LoadPlayerStatsResult</code>
    /// <para> Result delivered when stats are loaded for a player. </para>
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Result
    {
        /// <summary>
        /// Returns the loaded stats for the player.
        /// </summary>
        PlayerStats getPlayerStats();
    }
}
