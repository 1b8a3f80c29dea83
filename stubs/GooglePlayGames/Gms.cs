// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms) named by the
// interfaces in src/Com: declared only so that they compile; nothing creates or calls them.
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class GoogleApiClient { }
    public class PendingResult<R> where R : Result { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        public Status getStatus() { return null; }
        public PlayerStats getPlayerStats() { return null; }
    }
}
