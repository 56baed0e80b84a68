using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects;
using Xunit;

namespace Belridor.Gulliver.DataProviderObjects.Tests;

/// <summary>
/// The project record 014 hands to the processor reads each BACnet area property from the project's
/// flags, by the bit its column is paired with (the project table's columns follow the enum's bits).
/// </summary>
[Collection(nameof(ButtonSettingsFolder))]
public class ProjectRecordFlagsTests
{
    private static ProjectData ProjectWith(BACnetAreaPropertyType properties)
    {
        // the domain project needs WPF here: its stored flags are set as a loaded project holds them
        var project = (Project)RuntimeHelpers.GetUninitializedObject(typeof(Project));
        typeof(Project).GetField("bACNetAreaProperties", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(project, properties);
        var data = (ProjectData)RuntimeHelpers.GetUninitializedObject(typeof(ProjectData));
        typeof(ProjectData).GetField("project", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(data, project);
        return data;
    }

    [Fact]
    public void AnAreaPropertyReadsItsOwnBitAlone()
    {
        var data = ProjectWith(BACnetAreaPropertyType.LightingPowerUsed | BACnetAreaPropertyType.OccupancyMode);
        Assert.True(data.InstantPower);
        Assert.True(data.OccupancyActiveState);
        Assert.False(data.TotalPower);
        Assert.False(data.LoadShedAmount);
        Assert.False(data.OccupancyState);
        Assert.False(data.HyperionModeEnabled);

        var all = ProjectWith((BACnetAreaPropertyType)uint.MaxValue);
        Assert.True(all.TotalPower && all.NumberOfSensorFailures && all.ShadeGroupHyperionShadowSensorState && all.OccupancyEnabled);
    }
}
