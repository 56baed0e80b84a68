using System.Reflection;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;
using UploadStatus = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadStatus;
using UploadType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadType;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The processor's upload progress. The upload type is the processor's byte (0x02 a device, 0x04 its presets,
/// 0x06 the compressed database); the monitor client hands each on to the transfer screen under that type.
/// </summary>
[Collection("Configured")]
public class UploadProgressTests
{
    [Fact]
    public void TheDevicePresetAndCompressedDatabaseProgressOfTheProcessorReachTheTransferScreen()
    {
        Belridor.Gulliver.CoreInfrastructure.CoreInfrastructureUtilities.IsInTestMode = true;
        string mode = GulliverConfiguration.Instance.CommunicationMode;
        GulliverConfiguration.Instance.CommunicationMode = "Online";
        try
        {
            Task.Run(FollowTheProgressOfOneDevice).Wait();
        }
        finally
        {
            GulliverConfiguration.Instance.CommunicationMode = mode ?? "Offline";
        }
    }

    private static void FollowTheProgressOfOneDevice()
    {
        const uint device = 0x9107;
        // The map's store is the project's SQL Server database; here the map of a project with nothing transferred yet.
        typeof(DeviceComponentMap).GetProperty("StoreFactory", BindingFlags.NonPublic | BindingFlags.Static)!
            .SetValue(null, (Func<IDeviceComponentMapStore>)(() => new NothingTransferredYet()));
        DeviceComponentMap.Add(device, 10, 4, 3);
        DeviceComponentMap.SetupForTransfer();
        var results = new List<UpdateDeviceArguments>();
        UpdateDeviceUploadProgressEventDelegate screen = (_, e) => results.AddRange(e.GetUploadResults);
        MonitorClient.GetInstance.UpdateDeviceUploadProgressEventHandler += screen;
        try
        {
            MonitorClient.GetInstance.Update(new List<ActivityValue>
            {
                Progress(device, 0x02, UploadStatus.Started, 0),
                Progress(device, 0x04, UploadStatus.Completed, 0),
                Progress(device, 0x06, UploadStatus.Started, 50),   // half the database sent
            });
        }
        finally
        {
            MonitorClient.GetInstance.UpdateDeviceUploadProgressEventHandler -= screen;
        }

        Assert.Equal(new[] { UploadType.Device, UploadType.Preset, UploadType.CompressedDatabase },
            results.Where(result => result.DomainObjectId == device).Select(result => result.UploadType));
        Assert.NotNull(results.Last().TransferProgressParameters);
    }

    private sealed class NothingTransferredYet : IDeviceComponentMapStore
    {
        public void LoadInto(DeviceComponentMap map) { }
    }

    /// <summary>A transfer-progress value as the processor handler fills it from the processor's upload progress event.</summary>
    private static ActivityValue Progress(uint device, byte uploadType, UploadStatus status, ushort component)
    {
        var value = new ActivityValue(new ActivityIdentifier(device, ObjectType.Device, ActivityType.TransferProgressActivity));
        value.AddParameters(ParameterTypeInActivityParametersDictionary.ComponentTransferType, uploadType);
        value.AddParameters(ParameterTypeInActivityParametersDictionary.TransferProgressStatus, status);
        value.AddParameters(ParameterTypeInActivityParametersDictionary.ComponentType, component);
        return value;
    }
}
