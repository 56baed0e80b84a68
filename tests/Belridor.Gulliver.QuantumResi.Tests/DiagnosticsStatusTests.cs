using System.ComponentModel;
using System.Reflection;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Diagnostics;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Services.Core.LAPFramework;
using Xunit;
using DeviceStatus = Belridor.Gulliver.QuantumResi.Diagnostics.DeviceStatus;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Diagnostics: the status 033's LEAP reader writes on a radio device is the one 047's device export
/// filters by (the Verify screen's status drop-down: Connected, Not connected, Unknown).
/// </summary>
[Collection("Cloud")]
public class DiagnosticsStatusTests
{
    /// <summary>A radio device as the Verify screen hands it to the reader and the export (the model views are WPF types).</summary>
    private sealed class RadioDevice : IFirmwareUpgradableObject
    {
        public uint SerialNumber { get; set; }
        public DeviceClass DeviceClassType => default;
        public string FirmwareHref { get; set; }
        public FirmwareContent FirmwareContent { get; set; }
        public List<FirmwareContent> ExternalFirmwareContent { get; set; }
        public DeviceFirmwareStatusEnum DeviceFirmwareStatus { get; set; }
        public DeviceFirmwareUpgradeType DeviceFirmwareUpgradeType { get; set; }
        public Dictionary<string, DeviceFirmwareUpgradeType> DeviceExternalFirmwareUpgradeType { get; set; }
        public DeviceResponseStateEnum DeviceResponseState { get; set; }
        public DeviceDiagnosticsStatusEnum DeviceDiagnosticsStatus { get; set; }
        public string FullPathWithoutRootArea => "Lobby\\Keypad";
        public uint Id => 9;
        public bool IsResponding => false;
        public ObjectType ObjectType => ObjectType.ControlStationDevice;
        public ProcessorModelView ControllingProcessor => null;
        public bool IsActivationSupported => true;
        public bool IsActivated => true;
        public SerialNumberState SerialNumberState => default;
        public DeviceConnectionStates ConnectionState { get; set; }
        public DeviceActivationStates DeviceStatus { get; set; }
        public IActivatableObject ActivatableDevice => null;
        public ContextualValue<bool> IsSelected { get; set; }
        public ContextualValue<bool> IsExpanded { get; set; }
        public ContextualValue<bool> IsCut { get; set; }
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        public DomainObjectModelViewBase GetAncestorObject(ObjectType objectType) => null;
        public void ActivateDevice() => throw new NotSupportedException();
        public void DeactivateDevice(DateTime? timeOfDeactivation = null) => throw new NotSupportedException();
        public void DeactivateSerialNumberOnUnassignment() => throw new NotSupportedException();
    }

    /// <summary>The export's status filter, as DeviceDiagnosticDataExporter applies it to each device row.</summary>
    private sealed class StatusFilteredExport(DeviceStatus selected) : DeviceDiagnosticDataCsvExporterBase(selected)
    {
        public override string FileFilter => "";
        public override string DefaultFilename => "";
        protected override string GetCsvData() => "";
        protected override string GetReportHeader() => "";
        protected override List<string> GetReportColumns() => [];
        public bool Exports(IFirmwareUpgradableObject device) => this.ShouldExportDeviceForSelectedStatus(device);
    }

    /// <summary>033's reader applies the processor's answer for one device (its private step, as ReadDeviceStatus ends).</summary>
    private static RadioDevice ReadBack(string processorAnswer)
    {
        var device = new RadioDevice();
        typeof(DeviceStatusDataReaderViaLeap).GetMethod("UpdateLeapDeviceStatus", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, [device, processorAnswer]);
        return device;
    }

    [Fact]
    public void TheExportListsADeviceUnderTheStatusTheLeapReaderWrote()
    {
        RadioDevice available = ReadBack("Available"), unavailable = ReadBack("Unavailable"), unknown = ReadBack("Unknown");

        var connectedOnly = new StatusFilteredExport(DeviceStatus.Connected);
        Assert.True(connectedOnly.Exports(available));
        Assert.False(connectedOnly.Exports(unavailable));

        var notConnectedOrUnknown = new StatusFilteredExport(DeviceStatus.NotConnected | DeviceStatus.Unknown);
        Assert.True(notConnectedOrUnknown.Exports(unavailable));
        Assert.True(notConnectedOrUnknown.Exports(unknown));
        Assert.False(notConnectedOrUnknown.Exports(available));

        // No answer at all reads as not responding; an answer the reader does not know leaves the status as it was.
        Assert.True(notConnectedOrUnknown.Exports(ReadBack(null)));
        Assert.Equal(DeviceDiagnosticsStatusEnum.NotStarted, ReadBack("Booting").DeviceDiagnosticsStatus);
    }
}
