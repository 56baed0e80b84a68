/*
 * Builds a ballast-link schedule table in memory and checks the area full-path accessor's row
 * span. Its two rows share area, zone and link node 7 but differ only in the Fixture cell.
 */
using System.Data;
using Belridor.Gulliver.QuantumResi.Reports;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Mends of 047's report files that a run shows without WPF.
/// </summary>
public class BallastLinkReportTests
{
    [Fact]
    public void ABallastLinkWithAnEmptyFixtureCellStillGetsItsAreaRowSpan()
    {
        var table = new DataTable();
        foreach (string name in new[] { "AreaFullPath", "ZoneName", "Voltage", "LoadType", "Interface", "Emergency", "Fixture" })
        {
            table.Columns.Add(name, typeof(string));
        }
        foreach (string name in new[] { "LinkNodeID", "FixtureQuantity", "FixtureGroupID", "ZoneSortOrder" })
        {
            table.Columns.Add(name, typeof(uint));
        }
        DataRow withFixture = table.Rows.Add("Lobby", "Zone 1", "120V", "Ballast", "None", "No", "Downlight", 7u, 1u, 0u, 1u);
        // Null in the Fixture column is stored as DBNull. This row gets a span of 2, while the row
        // with a fixture gets 1.
        DataRow withoutFixture = table.Rows.Add("Lobby", "Zone 1", "120V", "Ballast", "None", "No", null, 7u, 1u, 0u, 1u);

        Assert.Equal(2, new BallastLinkScheduleAreaFullPathAccessor().GetRowSpan(withoutFixture, true));
        Assert.Equal(1, new BallastLinkScheduleAreaFullPathAccessor().GetRowSpan(withFixture, true));
    }
}
