/*
 * Contract for starting repeated runs of a supplied action on an interval given in seconds.
 */
using System;

namespace Belridor.Gulliver.ConnectSyncService
{
    public interface IPlaceFirstContinuousUploadService
    {
        void StartUploadWhenScheduledOrOnline(Int32 timerIntervalInSeconds, Action action);
    }
}
