using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

public class DBVersionToGUIVersionMapTests
{
    /// <summary>
    /// A project database without program-version columns is mapped through the shipped map (the SQL Server version
    /// readers' fallback): the map loads on first use and, holding no entries, gives the invalid version, which the
    /// readers compare by reference and answer with a database-only version.
    /// </summary>
    [Fact]
    public void TheShippedMapLoadsAndAnUnmappedDatabaseVersionGivesTheInvalidVersion()
    {
        DBVersionToGUIVersionWrapper map = DBVersionToGUIVersionWrapper.Instance;

        Assert.Same(DatabaseVersion.InvalidDatabaseVersion, map.GetGUIVersionForDBVersion(ProductType.QuantumResi, new DatabaseVersion(5, 12, 3)));
        Assert.False(map.GUIVersionExistsInMap(ProductType.QuantumResi, new DatabaseVersion(1, 140, 13)));
    }
}
