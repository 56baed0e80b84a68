using System.Linq;
using System.Reflection;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Mends of 047's PoE connection report that a run shows without WPF.
/// </summary>
public class PoeConnectionReportTests
{
    [Fact]
    public void AConnectedDeviceWithoutAPortAssignmentIsLeftOutOfThePageTallies()
    {
        // A connected device that is not on an Ethernet connection gets no port assignment.
        var page = new PoEPageData { PageNumber = 1 };
        var floor = new PoEFloorData(page) { FloorName = "Floor 1", PoEDevices = [] };
        var fedFromPageTwo = new PoEConnectedItemData { FloorName = "Floor 2", PageNumber = 2, ConnectionLevel = 3 };
        floor.ConnectedDevices =
        [
            new PoEPowerDrawingDeviceData(floor) { PageNumber = 1 },
            new PoEPowerDrawingDeviceData(floor) { PageNumber = 1, PoEPortAssignTo = fedFromPageTwo },
        ];
        page.Floors = [floor];

        Assert.Equal(1, page.GetMaxConnectionPerConnectionLevel()[3]);
        Assert.Equal(2, floor.GetAllConnectedItems().Count());
    }

    [Fact]
    public void APathOfOnePartLeavesNoLocationOnceItsLastPartIsChopped()
    {
        // An area directly below the root area has a path of one part.
        MethodInfo getFullPath = typeof(DOPathSplitter).GetMethod("GetFullPath", BindingFlags.NonPublic | BindingFlags.Static)!;

        Assert.Equal(string.Empty, getFullPath.Invoke(null, ["Floor 1", true]));
        Assert.Equal("Floor 1", getFullPath.Invoke(null, ["Floor 1\\Closet", true]));
    }
}
