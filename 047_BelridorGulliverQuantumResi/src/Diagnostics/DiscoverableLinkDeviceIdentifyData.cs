/*
 * Written here (not in the first commit), from its callers: the diagnostics row of a KitKat smart lamp
 * link node (LeapDeviceIdentifyData.CreateLeapIdentifyDeviceDataCollection makes it). Besides what every
 * Leap row holds it keeps the discovery of the lights behind it: whether a discovery runs, how many
 * lights were found and how many communicate, and the discovery error; 033's DeviceStatusDataReaderViaLeap
 * fills them, ResetData clears them before a refresh (unknown, not zero) and the grid shows them.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Enums;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

public class DiscoverableLinkDeviceIdentifyData : LeapDeviceIdentifyData, IDiscoverableLinkDeviceIdentifyData
{
    private bool isDiscoveryInProgress;
    private uint? discoveredLightsCount;
    private uint? communicatingLightsCount;
    private X96DiagnosticError? errorCode;

    public DiscoverableLinkDeviceIdentifyData(LinkNodeModelView linkNodeModelView) : base(linkNodeModelView)
    {
    }

    public bool IsDiscoveryInProgress
    {
        get => isDiscoveryInProgress;
        set { isDiscoveryInProgress = value; OnPropertyChanged(nameof(IsDiscoveryInProgress)); }
    }

    public uint? DiscoveredLightsCount
    {
        get => discoveredLightsCount;
        set { discoveredLightsCount = value; OnPropertyChanged(nameof(DiscoveredLightsCount)); }
    }

    public uint? CommunicatingLightsCount
    {
        get => communicatingLightsCount;
        set { communicatingLightsCount = value; OnPropertyChanged(nameof(CommunicatingLightsCount)); }
    }

    public X96DiagnosticError? ErrorCode
    {
        get => errorCode;
        set { errorCode = value; OnPropertyChanged(nameof(ErrorCode)); }
    }

    public void ResetData()
    {
        IsDiscoveryInProgress = false;
        DiscoveredLightsCount = null;
        CommunicatingLightsCount = null;
        ErrorCode = null;
    }
}
