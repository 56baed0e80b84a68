/*
 * Holds the discovery progress, the counts of found and communicating lights and a diagnostic
 * error for a link device; ResetData clears them. The counts and error are nullable, so unknown
 * differs from zero.
 */
using Belridor.Gulliver.ModelViews.Enums;

namespace Belridor.Gulliver.ModelViews {
    public interface IDiscoverableLinkDeviceIdentifyData : ILeapDeviceIdentifyData {
        bool IsDiscoveryInProgress { get; set; }

        uint? DiscoveredLightsCount { get; set; }

        uint? CommunicatingLightsCount { get; set; }

        X96DiagnosticError? ErrorCode { get; set; }

        void ResetData();
    }
}
