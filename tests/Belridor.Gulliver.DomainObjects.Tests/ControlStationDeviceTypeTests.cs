using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The types control-station devices are created with, read by the station's device gate and the database
/// comparison under the first commit's members.
/// </summary>
[Collection("Configured")]
public class ControlStationDeviceTypeTests
{
    private static ObjectType CreatedType<TDomainObject>() where TDomainObject : DomainObjectBase =>
        ((TDomainObject)Activator.CreateInstance(typeof(TDomainObject), nonPublic: true)!).ObjectType;

    [Fact]
    public void StationsTakeTheirDevicesAndTheComparisonSkipsDmxDevices()
    {
        // A station adds and loads a child device only when its type is one of the available device types.
        Assert.Contains(CreatedType<ControlStationDevice>(), ControlStationDevice.AvailableControlStationDeviceTypes);
        Assert.False(CreatedType<DMXControlStationDevice>().IsValidForDatabaseComparison());
    }
}
